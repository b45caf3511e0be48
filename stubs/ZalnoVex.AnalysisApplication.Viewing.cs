// Stand-in for the maker's ZalnoVex.AnalysisApplication.Viewing namespace (viewing and viewport view models of the host): only the members this library calls.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using ZalnoVex.AnalysisApplication.ApplicationModulesInterface;
using ZalnoVex.AnalysisApplication.UISnapshotTools;
using ZalnoVex.AnalysisApplication.XRayImageSetManager;
using ZalnoVex.AnalysisApplication.XRayViewing;
using ZalnoVex.XrayCommon.MVVM;

namespace ZalnoVex.AnalysisApplication.Viewing
{
    /// <summary>
    /// Contrast and brightness an image is shown with (0..100 each).
    /// </summary>
    public class ContrastBrightnessEffect : ObservableObject
    {
        private float m_Contrast;
        private float m_Brightness;

        public float Contrast
        {
            get { return m_Contrast; }
            set { m_Contrast = value; RaisePropertyChanged("Contrast"); }
        }

        public float Brightness
        {
            get { return m_Brightness; }
            set { m_Brightness = value; RaisePropertyChanged("Brightness"); }
        }
    }

    public class LiveSnapshotRetrievedEventArgs : EventArgs
    {
        public LiveSnapshotRetrievedEventArgs(Snapshot snapshot)
        {
            Snapshot = snapshot;
        }

        public Snapshot Snapshot { get; private set; }
    }

    /// <summary>
    /// One entry of a viewport's context menu. The header is read from its source each time, so
    /// it follows the language.
    /// </summary>
    public class MenuItem : ObservableObject
    {
        private readonly Func<string> m_Header;
        private bool m_IsEnabled;
        // Kept as the number of the System.Windows.Visibility value (0 = Visible): a field of that
        // WPF type would keep the class from loading where PresentationCore is missing.
        private int m_Visibility;

        public MenuItem(Func<string> header, ICommand command, bool isEnabled, ObservableCollection<MenuItem> children = null)
        {
            m_Header = header;
            Command = command;
            m_IsEnabled = isEnabled;
            Children = children;
        }

        public string Header
        {
            get { return m_Header != null ? m_Header() : null; }
        }

        public ICommand Command { get; private set; }

        public ObservableCollection<MenuItem> Children { get; private set; }

        public bool IsEnabled
        {
            get { return m_IsEnabled; }
            set { m_IsEnabled = value; RaisePropertyChanged("IsEnabled"); }
        }

        public Visibility Visibility
        {
            get { return (Visibility)m_Visibility; }
            set { m_Visibility = (int)value; RaisePropertyChanged("Visibility"); }
        }
    }

    /// <summary>
    /// Shows image sets in viewports. It starts with one viewport (empty for Guid.Empty), which an
    /// added image set fills; a further set gets a viewport of its own. ViewportAdded is raised
    /// when a viewport starts showing an image set, RemovingViewport before it stops showing one.
    /// </summary>
    public class ViewingViewModel : ObservableObject
    {
        public delegate void AddedViewportDelegate(ViewportViewModel viewport);

        private int m_NumberOfViewports = 1;
        private int m_NumberOfViewportsControlsVisibility;

        /// <summary>
        /// The manufacturer texts only choose the vendor specific image processing of the host,
        /// which the stand-in does not render.
        /// </summary>
        public ViewingViewModel(Guid imageSetId, string manufacturerName, string manufacturerVersion, string manufacturerModelName = null)
        {
            Viewports = new ObservableCollection<ViewportViewModel>();
            ImageSets = new ObservableCollection<Guid>();
            Viewports.Add(new XRayViewportViewModel());
            if (imageSetId != Guid.Empty)
            {
                AddImageSet(imageSetId);
            }
        }

        public event AddedViewportDelegate ViewportAdded;

        public event AddedViewportDelegate RemovingViewport;

        /// <summary>
        /// Raised when thumbnails are dropped on a viewport; a handler that sets Cancel takes over
        /// the placement.
        /// </summary>
        public event Action<ThumbnailDroppingEventArgs> ThumbnailDropping;

        public ObservableCollection<ViewportViewModel> Viewports { get; private set; }

        /// <summary>
        /// Ids of the image sets added to this viewing.
        /// </summary>
        public ObservableCollection<Guid> ImageSets { get; private set; }

        /// <summary>
        /// How many viewports the user lays out; 0 leaves the viewports to the image sets added.
        /// </summary>
        public int NumberOfViewports
        {
            get { return m_NumberOfViewports; }
            set { m_NumberOfViewports = value; RaisePropertyChanged("NumberOfViewports"); }
        }

        public Visibility NumberOfViewportsControlsVisibility
        {
            get { return (Visibility)m_NumberOfViewportsControlsVisibility; }
            set { m_NumberOfViewportsControlsVisibility = (int)value; RaisePropertyChanged("NumberOfViewportsControlsVisibility"); }
        }

        /// <summary>
        /// Shows the image set in the first empty viewport, or in a new one when none is empty.
        /// </summary>
        public void AddImageSet(Guid imageSetId)
        {
            ViewportViewModel viewport = null;
            foreach (var candidate in Viewports)
            {
                if (candidate.ImageSetId == Guid.Empty)
                {
                    viewport = candidate;
                    break;
                }
            }

            if (viewport == null)
            {
                viewport = new XRayViewportViewModel();
                Viewports.Add(viewport);
            }

            SetImageSetOnViewport(viewport, imageSetId);
        }

        /// <summary>
        /// Loads the image set into the viewport (again, when it already shows it): the viewport
        /// leaves its old set first and starts on frame 1 of the new one. Without a viewport the set
        /// is added like AddImageSet does.
        /// </summary>
        public void SetImageSetOnViewport(ViewportViewModel viewport, Guid imageSetId)
        {
            if (viewport == null)
            {
                AddImageSet(imageSetId);
                return;
            }

            if (viewport.ImageSetId != Guid.Empty)
            {
                RemovingViewport?.Invoke(viewport);
            }

            if (imageSetId != Guid.Empty && !ImageSets.Contains(imageSetId))
            {
                ImageSets.Add(imageSetId);
            }

            viewport.ShowImageSet(imageSetId);
            if (imageSetId != Guid.Empty)
            {
                ViewportAdded?.Invoke(viewport);
            }
        }

        /// <summary>
        /// Takes the image set out of the viewing. Its viewports are removed, or with
        /// removeViewports false kept empty.
        /// </summary>
        public void RemoveImageSet(Guid imageSetId, bool removeViewports)
        {
            ImageSets.Remove(imageSetId);
            if (imageSetId == Guid.Empty)
            {
                return;
            }

            foreach (var viewport in new List<ViewportViewModel>(Viewports))
            {
                if (viewport.ImageSetId == imageSetId)
                {
                    RemovingViewport?.Invoke(viewport);
                    if (removeViewports)
                    {
                        Viewports.Remove(viewport);
                    }
                    else
                    {
                        viewport.ShowImageSet(Guid.Empty);
                    }
                }
            }
        }

        public override void ClearAllEventHandlers()
        {
            base.ClearAllEventHandlers();
            ViewportAdded = null;
            RemovingViewport = null;
            ThumbnailDropping = null;
        }
    }

    /// <summary>
    /// One viewport of a viewing: the image set and frame it shows and its display state. Image
    /// rendering is the host's engine and is not rebuilt: snapshots carry no image.
    /// </summary>
    public class ViewportViewModel : ObservableObject, IView
    {
        private Guid m_ImageSetId;
        private int m_TimeFrameNumber;
        private int m_ContourFrame = -1;
        private int m_OtherContourFrame = -1;
        private int m_CalibrationFrame = -1;
        private bool m_IsSelected;
        private bool m_IsLooping;
        private bool m_IsLoading;
        private bool m_RelativeOverlayVisible;
        private bool m_LockRelativeOverlays;
        private bool m_ObjectsVisible = true;
        private bool m_IsContextMenuShown;
        private float m_Brightness = 50f;
        private float m_Contrast = 50f;
        private double m_ZoomFactor = 1.0;
        private object m_AttachedMenuItemsInsertOne;
        private object m_AttachedMenuItemsInsertTwo;
        private SnapshotMode m_SnapshotMode;
        // The number of the System.Windows.Visibility value (0 = Visible), see MenuItem.
        private int m_ViewportControlsVisibility;

        public ViewportViewModel()
        {
            InstanceId = Guid.NewGuid();
            TimeMeasurementsFrames = new List<int>();
        }

        #region Events

        public event Action<SnapshotTakenEventArgs> SnapshotTakenEvent;

        public event Action<LiveSnapshotRetrievedEventArgs> LiveSnapshotRetrieved;

        /// <summary>
        /// Raised when the context menu opens or closes (sender = this viewport).
        /// </summary>
        public event EventHandler ContextMenuVisibilityChanged;

        #endregion

        #region Image and frames

        public Guid InstanceId { get; private set; }

        /// <summary>
        /// Title the application shows for the viewport.
        /// </summary>
        public string Title { get; set; }

        public Guid ImageSetId
        {
            get { return m_ImageSetId; }
            private set { Set(ref m_ImageSetId, value, "ImageSetId"); }
        }

        public int TimeFramesCount { get; private set; }

        /// <summary>
        /// 1-based frame shown, kept within the time frames of the image set; 0 while empty.
        /// </summary>
        public int TimeFrameNumber
        {
            get { return m_TimeFrameNumber; }
            set { Set(ref m_TimeFrameNumber, TimeFramesCount > 0 ? Math.Max(1, Math.Min(value, TimeFramesCount)) : value, "TimeFrameNumber"); }
        }

        /// <summary>
        /// Frame with the contour, -1 for none.
        /// </summary>
        public int ContourFrame
        {
            get { return m_ContourFrame; }
            set { Set(ref m_ContourFrame, value, "ContourFrame"); }
        }

        /// <summary>
        /// Contour frame of the other phase of the plane, -1 for none.
        /// </summary>
        public int OtherContourFrame
        {
            get { return m_OtherContourFrame; }
            set { Set(ref m_OtherContourFrame, value, "OtherContourFrame"); }
        }

        /// <summary>
        /// Frame of the accepted calibration, -1 for none.
        /// </summary>
        public int CalibrationFrame
        {
            get { return m_CalibrationFrame; }
            set { Set(ref m_CalibrationFrame, value, "CalibrationFrame"); }
        }

        /// <summary>
        /// 1-based frames that hold measurements.
        /// </summary>
        public IList<int> TimeMeasurementsFrames { get; private set; }

        /// <summary>
        /// The measurement define-edit of the image shown; null while the viewport is empty.
        /// </summary>
        public ZalnoVex.MeasDefineEdit.MeasDefineEdit MeasDefineEdit { get; private set; }

        #endregion

        #region Display state

        public bool IsSelected
        {
            get { return m_IsSelected; }
            set { Set(ref m_IsSelected, value, "IsSelected"); }
        }

        public bool IsLooping
        {
            get { return m_IsLooping; }
            set { Set(ref m_IsLooping, value, "IsLooping"); }
        }

        public bool IsLoading
        {
            get { return m_IsLoading; }
            set { Set(ref m_IsLoading, value, "IsLoading"); }
        }

        public bool RelativeOverlayVisible
        {
            get { return m_RelativeOverlayVisible; }
            set { Set(ref m_RelativeOverlayVisible, value, "RelativeOverlayVisible"); }
        }

        public bool LockRelativeOverlays
        {
            get { return m_LockRelativeOverlays; }
            set { Set(ref m_LockRelativeOverlays, value, "LockRelativeOverlays"); }
        }

        public bool ObjectsVisible
        {
            get { return m_ObjectsVisible; }
            set { Set(ref m_ObjectsVisible, value, "ObjectsVisible"); }
        }

        public float Brightness
        {
            get { return m_Brightness; }
            set { Set(ref m_Brightness, value, "Brightness"); }
        }

        public float Contrast
        {
            get { return m_Contrast; }
            set { Set(ref m_Contrast, value, "Contrast"); }
        }

        public double ZoomFactor
        {
            get { return m_ZoomFactor; }
            set { Set(ref m_ZoomFactor, value, "ZoomFactor"); }
        }

        public bool IsContextMenuShown
        {
            get { return m_IsContextMenuShown; }
            set
            {
                if (Set(ref m_IsContextMenuShown, value, "IsContextMenuShown"))
                {
                    ContextMenuVisibilityChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Menu items an analysis inserts into the viewport's context menu (first and second place).
        /// </summary>
        public object AttachedMenuItemsInsertOne
        {
            get { return m_AttachedMenuItemsInsertOne; }
            set { Set(ref m_AttachedMenuItemsInsertOne, value, "AttachedMenuItemsInsertOne"); }
        }

        public object AttachedMenuItemsInsertTwo
        {
            get { return m_AttachedMenuItemsInsertTwo; }
            set { Set(ref m_AttachedMenuItemsInsertTwo, value, "AttachedMenuItemsInsertTwo"); }
        }

        public Visibility ViewportControlsVisibility
        {
            get { return (Visibility)m_ViewportControlsVisibility; }
            set { m_ViewportControlsVisibility = (int)value; RaisePropertyChanged("ViewportControlsVisibility"); }
        }

        /// <summary>
        /// Enabled takes a snapshot now; Auto does so now and whenever the frame changes.
        /// </summary>
        public SnapshotMode SnapshotMode
        {
            get { return m_SnapshotMode; }
            set
            {
                m_SnapshotMode = value;
                RaisePropertyChanged("SnapshotMode");
                if (value != SnapshotMode.Disabled)
                {
                    SnapshotTakenEvent?.Invoke(new SnapshotTakenEventArgs(TakeSnapshot()));
                }
            }
        }

        #endregion

        #region Methods

        public void StopAnimation()
        {
            IsLooping = false;
        }

        /// <summary>
        /// Shows or hides the fixed overlays (image and patient texts); drawing them is the host's
        /// renderer, which is not rebuilt.
        /// </summary>
        public void ShowFixedOverlay(bool show)
        {
        }

        /// <summary>
        /// Redraws the fixed overlays (they show the image set's meta data): the host's renderer.
        /// </summary>
        public void RefreshFixedOverlay()
        {
        }

        /// <summary>
        /// Redraws the fixed overlays when the meta data of the image set shown has changed: the
        /// host's renderer.
        /// </summary>
        public void UpdateFixedOverlays(Guid imageSetId)
        {
        }

        /// <summary>
        /// Takes a snapshot of the viewport as shown now and hands it to LiveSnapshotRetrieved.
        /// </summary>
        public void RetrieveLiveSnapshot()
        {
            LiveSnapshotRetrieved?.Invoke(new LiveSnapshotRetrievedEventArgs(TakeSnapshot()));
        }

        public override void ClearAllEventHandlers()
        {
            base.ClearAllEventHandlers();
            SnapshotTakenEvent = null;
            LiveSnapshotRetrieved = null;
            ContextMenuVisibilityChanged = null;
        }

        /// <summary>
        /// Shows the image set (Guid.Empty empties the viewport) from its first frame, with no
        /// contour, calibration or measurement frames and a new measurement define-edit.
        /// </summary>
        internal void ShowImageSet(Guid imageSetId)
        {
            IsLooping = false;
            var imageSet = imageSetId != Guid.Empty ? ZalnoVex.AnalysisApplication.ImageSet.ImageSetManager.Instance.GetImageSet(imageSetId, false) : null;
            var xRayImageSet = imageSet as ZalnoVex.AnalysisApplication.XRayImageSet.XRayImageSet;
            TimeFramesCount = xRayImageSet != null ? xRayImageSet.TimeFramesCount : imageSet != null ? imageSet.FrameCount : 0;
            TimeMeasurementsFrames.Clear();
            ContourFrame = -1;
            OtherContourFrame = -1;
            CalibrationFrame = -1;
            MeasDefineEdit = imageSetId != Guid.Empty ? new ZalnoVex.MeasDefineEdit.MeasDefineEdit() : null;
            ImageSetId = imageSetId;
            TimeFrameNumber = imageSetId != Guid.Empty ? 1 : 0;
            RaisePropertyChanged("TimeFramesCount");
            RaisePropertyChanged("MeasDefineEdit");
        }

        private Snapshot TakeSnapshot()
        {
            return new Snapshot(null, !IsLoading);
        }

        /// <summary>
        /// Stores the value and raises PropertyChanged when it differs; in Auto snapshot mode a new
        /// frame is snapshot as well.
        /// </summary>
        private bool Set<T>(ref T field, T value, string propertyName)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }

            field = value;
            RaisePropertyChanged(propertyName);
            if (propertyName == "TimeFrameNumber" && m_SnapshotMode == SnapshotMode.Auto)
            {
                SnapshotTakenEvent?.Invoke(new SnapshotTakenEventArgs(TakeSnapshot()));
            }

            return true;
        }

        #endregion
    }
}
