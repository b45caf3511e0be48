/*
 * Drives a ventricle analysis across four projection viewports: frontal and lateral, each at end
 * diastole (ED) and end systole (ES). The constructor stores settings, builds the detection-type
 * map and subscribes to clipboard, patient-data and language events. Init creates the session
 * first, then the analysis control, define edits, events, images and commands, so everything after
 * it can rely on XvaSession and the image-area chain. Viewport properties are found by following
 * AnalysisControl to its first analysis area and then to that area's image area control. Most
 * other methods repeat one action over the four viewports, and Close detaches them, clears
 * handlers and closes the session.
 */
using ZalnoVex.AnalysisApplication.ApplicationModulesInterface;
using ZalnoVex.AnalysisApplication.BaseAnalysisModules;
using ZalnoVex.AnalysisApplication.Common;
using ZalnoVex.AnalysisApplication.ImageSet;
using ZalnoVex.AnalysisApplication.Settings;
using ZalnoVex.AnalysisApplication.UISnapshotTools;
using ZalnoVex.AnalysisApplication.Viewing;
using ZalnoVex.AnalysisApplication.XRayViewing;
using ZalnoVex.AnalysisModules.Common;
using ZalnoVex.Graph.Data;
using ZalnoVex.VentricleAnalysis.DefineEdit;
using ZalnoVex.Xva.Data;
using ZalnoVex.XrayCommon.MVVM;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Threading;

namespace ZalnoVex.Xva.UI
{
    public abstract partial class XvaBaseViewModel : MultipleImageSetAnalysisViewModel
    {
        #region Constants

        /// <summary>
        /// Save-dialog filter strings use the "description|pattern" form that file dialogs expect;
        /// the export type constants hold the matching extensions without a dot.
        /// </summary>
        protected const string SAVE_DIALOG_FILTERS_XML = "XML (*.XML)|*.XML";
        protected const string SAVE_DIALOG_FILTERS_CSV = "CSV (*.CSV)|*.CSV";
        protected const string EXPORT_FILE_TYPE_XML = "xml";
        protected const string EXPORT_FILE_TYPE_CSV = "csv";
        /// <summary>
        /// Error identifiers that derived classes share; each value is the same text as its
        /// constant name.
        /// </summary>
        protected const string ERROR_WRITING_FILE = "ERROR_WRITING_FILE";
        protected const string ERROR_DIRECTORY_NOT_FOUND = "ERROR_DIRECTORY_NOT_FOUND";
        protected const string ERROR_RUNNING_EXPORT_UTILITY = "ERROR_RUNNING_EXPORT_UTILITY";
        private const string FILE_TYPE = "ANALYSIS_RESULTS";
        private const string EMPTY_CALIBRATION_TYPE = "-";

        #endregion Constants

        #region Fields
        /// <summary>
        /// Holds one entry per ProjectionType, Unknown included, all filled by the constructor; the
        /// dictionary itself is readonly, but its values can be replaced.
        /// </summary>
        private readonly Dictionary<ProjectionType, VentricleDetectionType> m_DetectionTypes;
        /// <summary>
        /// Starts empty; it gains entries only when frames are stored for a projection.
        /// </summary>
        private readonly Dictionary<ProjectionType, IEnumerable<int>> m_MeasurementFrames = new Dictionary<ProjectionType, IEnumerable<int>>();
        /// <summary>
        /// Keyed by the general Enum type, so snapshot types from different enums can share this
        /// one dictionary.
        /// </summary>
        protected readonly Dictionary<Enum, Boolean> m_SnapshotLoadHandles = new Dictionary<Enum, bool>();
        private PropertyObserver<AdministrativeData> m_AdministrativeDataObserver;
        private List<ProjectionType> m_MaximizedViewports = new List<ProjectionType>();
        protected readonly AdministrativeData m_AdministrativeData = new AdministrativeData();
        protected readonly Dictionary<ProjectionType, ContrastBrightnessEffect> m_ContrastBrightnessPerProjection = new Dictionary<ProjectionType, ContrastBrightnessEffect>();
        private readonly log4net.ILog m_ExtendedLog = log4net.LogManager.GetLogger("ExtendedLogger");

        private Guid m_InitializedImageSetId = Guid.Empty;

        /// <summary>
        /// Unknown is kept next to the four real projections, so lookups by ProjectionType.Unknown find
        /// an entry.
        /// </summary>
        private Dictionary<ProjectionType, Boolean> m_AddedViewports = new Dictionary<ProjectionType, bool>
                                                                       {
                                                                           {ProjectionType.FrontalEd, false},
                                                                           {ProjectionType.FrontalEs, false},
                                                                           {ProjectionType.LateralEd, false},
                                                                           {ProjectionType.LateralEs, false},
                                                                           {ProjectionType.Unknown, false}
                                                                       };
        private readonly Marker m_CurrentMarker;

        private readonly bool m_IsLva;
        private readonly bool m_IsLvaBiplaneLicenseAvailable;

        /// <summary>
        /// Frame numbers of the contoured frame in each of the four projections, one field per
        /// projection.
        /// </summary>
        private int m_FrontalEdFrameWithContour;
        private int m_FrontalEsFrameWithContour;
        private int m_LateralEdFrameWithContour;
        private int m_LateralEsFrameWithContour;

        /// <summary>
        /// Image set shown in each projection; UpdateImageSetMetadata compares their ImageSetID
        /// with the id it is given to choose which viewports to refresh.
        /// </summary>
        private IImageSet m_FrontalEdImageSet;
        private IImageSet m_FrontalEsImageSet;
        private IImageSet m_LateralEdImageSet;
        private IImageSet m_LateralEsImageSet;

        /// <summary>
        /// Recalibrate mode is kept per orientation (frontal or lateral), not per ED/ES projection.
        /// </summary>
        private bool m_IsFrontalInRecalibrateMode;
        private bool m_IsLateralInRecalibrateMode;
        private bool m_ImagesetMoving;
        /// <summary>
        /// volatile, so reads and writes of this flag are not cached per thread and each thread
        /// sees the latest value.
        /// </summary>
        private volatile bool m_SwapMessagesShown;
        private MovingImageSetManager m_MovingImageSetManager;
        private PropertyObserver<IXvaSession> m_SessionObserver;
        protected string m_VolumeMethod;
        protected MessageHelper m_MessageHelper;
        private bool m_IsFrontalSelected;
        private WorkFlowControlBaseViewModel m_WorkflowControl;
        private bool m_FrontalEdInitialized;
        private bool m_FrontalEsInitialized;
        private bool m_LateralEdInitialized;
        private bool m_LateralEsInitialized;
        private bool m_IsLooping;
        private bool m_RedetectingPlaneContour;
        private bool m_FrontalEdChanged;
        private bool m_ImageSetOverrideShown;
        private bool m_SetImageSets;

        #endregion Fields

        #region Properties
        /// <summary>
        /// Although it sits in the Properties region, this is a backing field; the workflow starts
        /// out visible.
        /// </summary>
        private bool m_IsWorkflowVisible = true;

        private List<ProjectionType> m_ViewportToSelect = new List<ProjectionType>();

        private bool m_ViewEventsSet;

        #endregion Properties

        #region Constructors

        /// <summary>
        /// imageSets[0] is read at the end of the constructor, so the list must hold at least one
        /// image set whose PatientData is not null, or construction throws.
        /// </summary>
        protected XvaBaseViewModel(IList<IImageSet> imageSets, string id, bool isLva,
            bool isLvaBiplaneLicenseAvailable, string moduleName, VentricleSettings ventricleSettings)
            : base(imageSets, id, moduleName)
        {
            m_IsLva = isLva;
            m_IsLvaBiplaneLicenseAvailable = isLvaBiplaneLicenseAvailable;
            VentricleSettings = ventricleSettings;
            m_MessageHelper = new MessageHelper();
            // The detection type of every projection, Unknown included, starts from
            // GetDefaultDetectionType, which is called again for each entry.
            m_DetectionTypes = new Dictionary<ProjectionType, VentricleDetectionType>
                               {
                                   {ProjectionType.FrontalEd, GetDefaultDetectionType()},
                                   {ProjectionType.FrontalEs, GetDefaultDetectionType()},
                                   {ProjectionType.LateralEd, GetDefaultDetectionType()},
                                   {ProjectionType.LateralEs, GetDefaultDetectionType()},
                                   {ProjectionType.Unknown, GetDefaultDetectionType()}
                               };

            // Close removes this subscription and the LanguageChanged one at 134; the PatientData
            // subscription above is not removed there.
            ClipboardManager.ClipboardUpdated += ClipboardManagerOnClipboardUpdatedEventHandler;
            
            // hook up an image patient data PropertyChanged event (when changes to patient name made we want to sync with session)
            imageSets[0].PatientData.PropertyChanged += OnImagePatientDataPropertyChangedEventHandler;
            SettingsUtils.LanguageChanged += OnLanguageChangedEventHandler;
        }

        #endregion Constructors

        /// <summary>
        /// Each derived analysis supplies its own name.
        /// </summary>
        protected abstract string GetAnalysisName();

        /// <summary>
        /// The list keeps the fixed order FrontalEd, FrontalEs, LateralEd, LateralEs, leaves out
        /// Unknown and drops missing viewports. For example, with only the frontal viewports
        /// present it holds two views.
        /// </summary>
        public override List<IView> GetViewingList()
        {
            return new[]
                   {
                       GetViewport(ProjectionType.FrontalEd),
                       GetViewport(ProjectionType.FrontalEs),
                       GetViewport(ProjectionType.LateralEd),
                       GetViewport(ProjectionType.LateralEs)
                   }.Where(x => x != null).Cast<IView>().ToList();
        }

        /// <summary>
        /// Each of the four projections is checked on its own, so an image set used in both ED and
        /// ES of one orientation refreshes both viewports. An id that matches none of them changes
        /// nothing.
        /// </summary>
        public void UpdateImageSetMetadata(Guid imagesetId)
        {
            if (VentricleLateralEDViewportViewModel != null && m_LateralEdImageSet != null && m_LateralEdImageSet.ImageSetID == imagesetId)
            {
                VentricleLateralEDViewportViewModel.UpdateFixedOverlays(imagesetId);
                VentricleImageAreaControl.LateralEDViewportDefineEdit.HandleUpdateImageSetMetaData();
            }

            if (VentricleLateralESViewportViewModel != null && m_LateralEsImageSet != null && m_LateralEsImageSet.ImageSetID == imagesetId)
            {
                VentricleLateralESViewportViewModel.UpdateFixedOverlays(imagesetId);
                VentricleImageAreaControl.LateralESViewportDefineEdit.HandleUpdateImageSetMetaData();
            }

            if (VentricleFrontalEDViewportViewModel != null && m_FrontalEdImageSet != null && m_FrontalEdImageSet.ImageSetID == imagesetId)
            {
                VentricleFrontalEDViewportViewModel.UpdateFixedOverlays(imagesetId);
                VentricleImageAreaControl.FrontalEDViewportDefineEdit.HandleUpdateImageSetMetaData();
            }

            if (VentricleFrontalESViewportViewModel != null && m_FrontalEsImageSet != null && m_FrontalEsImageSet.ImageSetID == imagesetId)
            {
                VentricleFrontalESViewportViewModel.UpdateFixedOverlays(imagesetId);
                VentricleImageAreaControl.FrontalESViewportDefineEdit.HandleUpdateImageSetMetaData();
            }
        }

        /// <summary>
        /// Renders off screen only when three things hold: FrontalEd has an image set, FrontalEd
        /// has image-set data, and its define edit has a contour with content. It returns quietly
        /// otherwise.
        /// </summary>
        public void UpdateImageSetPatientData()
        {
            // Starts as true so that a missing FrontalEd define edit or drawing helper counts as
            // an empty contour and skips rendering.
            bool contourEmpty = true;
            var frontalEdDefineEdit = GetDefineEdit(ProjectionType.FrontalEd);
            if (frontalEdDefineEdit != null && frontalEdDefineEdit.ContourDrawingHelper != null)
            {
                // contourEmpty follows IsEmpty, so rendering below needs a FrontalEd contour with
                // content.
                contourEmpty = frontalEdDefineEdit.ContourDrawingHelper.IsEmpty;
            }

            // GetImageSetData is called only after FrontalEdImageSet is found non-null, because &&
            // short-circuits.
            if (FrontalEdImageSet != null && GetImageSetData(ProjectionType.FrontalEd) != null
                && !contourEmpty)
            {
                RenderOffScreen();
            }
        }

        /// <summary>
        /// Each of the four viewport define edits gets the current state info, so an edit made in
        /// one viewport is seen by all of them.
        /// </summary>
        private void XvaStateInfoOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            // we need to copy over the XvaStateInfo whenever it changes so that all the viewports are synced
            SetXvaStateInfo(VentricleImageAreaControl.FrontalESViewportDefineEdit);
            SetXvaStateInfo(VentricleImageAreaControl.FrontalEDViewportDefineEdit);
            SetXvaStateInfo(VentricleImageAreaControl.LateralEDViewportDefineEdit);
            SetXvaStateInfo(VentricleImageAreaControl.LateralESViewportDefineEdit);
        }

        /// <summary>
        /// TimeFrameNumber counts from 1 but frame indexes count from 0, so viewport frame 1 reads
        /// index 0. loadOriginalFrame picks between GetFrameForImageSet and the Frames collection
        /// of the set returned by GetImageSet(id, false).
        /// </summary>
        private IImageFrame GetFrame(ViewportViewModel viewportViewModel, bool loadOriginalFrame)
        {
            int frameIndex = viewportViewModel.TimeFrameNumber - 1;
            if (loadOriginalFrame)
            {
                return ZalnoVex.AnalysisApplication.ImageSet.ImageSetManager.Instance.GetFrameForImageSet(viewportViewModel.ImageSetId, frameIndex);
            }

            return ZalnoVex.AnalysisApplication.ImageSet.ImageSetManager.Instance.GetImageSet(viewportViewModel.ImageSetId, false).Frames[frameIndex];
        }

        #region Command Handlers
        protected void ViewportDefineEditOnContourEditedEventHandler()
        {
        }
        #endregion Command Handlers

        #region Methods - AddImageSetExecute

        /// <summary>
        /// Returns false and does nothing more when the session cannot be created; every later step
        /// uses XvaSession, so none of them may run before InitializeSession succeeds.
        /// </summary>
        protected bool Init(List<AnalysisValidationMessageId> analysisValidationMessageIds)
        {
            // Clears any previous selection before the define edits are rebuilt below.
            SelectedVentricleAnalysisDefineEdit = null;

            // The result is also stored in the base class's AnalysisSessionCreated, so other code
            // can tell whether Init got past this point.
            base.AnalysisSessionCreated = this.InitializeSession(analysisValidationMessageIds);

            if (!base.AnalysisSessionCreated)
            {
                return false;
            }

            // A lambda forwards only the event args to OnRequestViewChange; the sender is dropped.
            XvaSession.RequestViewChange += (sender, args) => OnRequestViewChange(args);

            m_SessionObserver = new PropertyObserver<IXvaSession>(XvaSession);
            // The observer calls VentricleAnalysisResultChanged whenever the session raises a
            // change for its VentricleAnalysisResult property.
            m_SessionObserver.RegisterHandler(s => s.VentricleAnalysisResult, this.VentricleAnalysisResultChanged);

            // Must come before anything that touches viewports, because VentricleImageAreaControl
            // and every viewport property return null until AnalysisControl is set.
            CreateAnalysisControl();

            // Define edits are created for Unknown, then events are wired and images set, again
            // for Unknown; the images need the define edits and events in place first.
            CreateDefineEdits(ProjectionType.Unknown);

            SetEvents();

            SetImages(null, ProjectionType.Unknown);

            RegisterObserverToAdministrativeData();

            // Each command is built with a null second argument, so no can-execute predicate is
            // supplied.
            DeleteVentricleContourCommand = new RelayCommand(DeleteVentricleContourExecute, null);

            DeleteAllVentricleContoursCommand = new RelayCommand(DeleteAllVentricleContoursExecute, null);

            SwapPlanesCommand = new RelayCommand(SwapPlanesExecute, null);

            SmoothContourCommand = new RelayCommand(SmoothContourExecute, null);

            OptimizeContourCommand = new RelayCommand(OptimizeContourExecute, null);

            DrawEpicardWallCommand = new RelayCommand(DrawEpicardWallExecute, null);

            RemoveEpicardWallCommand = new RelayCommand(RemoveEpicardWallExecute, null);

            XvaSession.AnalysesUpdated += XvaSessionOnAnalysesUpdated;

            SetViewsEvents();

            // Each projection with no image set gets an empty viewport, so a single-plane analysis
            // still shows all four slots.
            if (FrontalEdImageSet == null)
            {
                SetEmptyViewport(ProjectionType.FrontalEd);
            }

            if (FrontalEsImageSet == null)
            {
                SetEmptyViewport(ProjectionType.FrontalEs);
            }

            if (LateralEdImageSet == null)
            {
                SetEmptyViewport(ProjectionType.LateralEd);
            }

            if (LateralEsImageSet == null)
            {
                SetEmptyViewport(ProjectionType.LateralEs);
            }

            // In cathlab view the results panel's utility button command runs once at startup,
            // with the parameter that the button itself holds.
            if (VentricleSettings.UseCathlabView)
            {
                VentricleViewResults.UtilityButtonViewModel.Command.Execute(VentricleViewResults.UtilityButtonViewModel.CommandParameter);
            }

            return true;
        }

        /// <summary>
        /// The default returns false, so Init stops at once unless a derived class overrides this
        /// to create the session.
        /// </summary>
        protected virtual bool InitializeSession(List<AnalysisValidationMessageId> analysisValidationMessageIds)
        {
            return false;
        }

        #endregion Methods - AddImageSetExecute
        #region Methods - AnalysisControl

        protected virtual void CreateAnalysisControl()
        {
        }

        #endregion Methods - AnalysisControl

        #region Methods - Snapshot

        protected virtual void SnapshotAvailable(IView sender, Snapshot snapshot, Enum type)
        {
        }

        #endregion Methods - Snapshot

        #region Methods - Report

        /// <summary>
        /// The fields are set on the object returned by Clone and then passed back through
        /// UpdateAnalysisInfo with true. Only free text, trial name and heart rate are copied from
        /// the administrative data, and nothing happens when there is no session.
        /// </summary>
        protected virtual void UpdateReportAdministrativeData(AdministrativeData administrativeData)
        {
            if (XvaSession != null)
            {
                var info = (VentricleAnalysisInfo)XvaSession.AnalysisInfo.Clone();

                info.FreeText = administrativeData.FreeText;
                info.TrialName = administrativeData.TrialName;
                info.PatientHeartRate = administrativeData.HeartRate;

                XvaSession.UpdateAnalysisInfo(info, true);
            }
        }

        /// <summary>
        /// The default reports that no report pages were removed.
        /// </summary>
        public virtual bool RemoveReportPages()
        {
            return false;
        }

        public virtual void RemoveResultReportPages()
        {
        }

        #endregion Methods - Report

        #region Methods - Overlays

        protected virtual void SetResults()
        {
        }

        #endregion Methods - Overlays        
        /// <summary>
        /// With close false each present define edit is only detached. With close true its event
        /// handlers are also cleared, for the four ventricle viewports and for the centerline,
        /// radial, regional and Slager areas. Any area or define edit that is null is skipped.
        /// </summary>
        public void DetachViewports(bool close = false)
        {
            if (VentricleImageAreaControl != null)
            {
                if (VentricleImageAreaControl.FrontalEDViewportDefineEdit != null)
                {
                    VentricleImageAreaControl.FrontalEDViewportDefineEdit.DetachViewport(close);
                    if (close)
                    {
                        VentricleImageAreaControl.FrontalEDViewportDefineEdit.ClearAllEventHandlers();
                    }
                }

                if (VentricleImageAreaControl.FrontalESViewportDefineEdit != null)
                {
                    VentricleImageAreaControl.FrontalESViewportDefineEdit.DetachViewport(close);
                    if (close)
                    {
                        VentricleImageAreaControl.FrontalESViewportDefineEdit.ClearAllEventHandlers();
                    }
                }

                if (VentricleImageAreaControl.LateralESViewportDefineEdit != null)
                {
                    VentricleImageAreaControl.LateralESViewportDefineEdit.DetachViewport(close);
                    if (close)
                    {
                        VentricleImageAreaControl.LateralESViewportDefineEdit.ClearAllEventHandlers();
                    }
                }

                if (VentricleImageAreaControl.LateralEDViewportDefineEdit != null)
                {
                    VentricleImageAreaControl.LateralEDViewportDefineEdit.DetachViewport(close);
                    if (close)
                    {
                        VentricleImageAreaControl.LateralEDViewportDefineEdit.ClearAllEventHandlers();
                    }
                }
            }

            if (CenterlineImageAreaControl != null && CenterlineImageAreaControl.CenterlineViewportDefineEdit != null)
            {
                CenterlineImageAreaControl.CenterlineViewportDefineEdit.DetachViewport(close);
                if (close)
                {
                    CenterlineImageAreaControl.CenterlineViewportDefineEdit.ClearAllEventHandlers();
                }
            }

            if (RadialImageAreaControl != null && RadialImageAreaControl.RadialViewportDefineEdit != null)
            {
                RadialImageAreaControl.RadialViewportDefineEdit.DetachViewport(close);
                if (close)
                {
                    RadialImageAreaControl.RadialViewportDefineEdit.ClearAllEventHandlers();
                }
            }

            if (RegionalImageAreaControl != null && RegionalImageAreaControl.RegionalViewportDefineEdit != null)
            {
                RegionalImageAreaControl.RegionalViewportDefineEdit.DetachViewport(close);
                if (close)
                {
                    RegionalImageAreaControl.RegionalViewportDefineEdit.ClearAllEventHandlers();
                }
            }

            if (SlagerImageAreaControl != null && SlagerImageAreaControl.SlagerViewportDefineEdit != null)
            {
                SlagerImageAreaControl.SlagerViewportDefineEdit.DetachViewport(close);
                if (close)
                {
                    SlagerImageAreaControl.SlagerViewportDefineEdit.ClearAllEventHandlers();
                }
            }
        }

        /// <summary>
        /// The steps run in this order: base close, viewports detached with close, result areas
        /// detached, workflow handlers cleared and the workflow dropped. WorkFlowControl must be
        /// non-null here, or the call at 438 throws.
        /// </summary>
        public override void Close()
        {
            base.Close();

            DetachViewports(true);
            DetachResultAreas();

            WorkFlowControl.ClearAllEventHandlers();
            WorkFlowControl = null;
            // Tells bindings that WorkFlowControl is now null.
            RaisePropertyChanged("WorkFlowControl");

            // Session handlers are cleared and the session is closed only when it is an
            // ObservableObject; any other session type is left open.
            var observable = XvaSession as ObservableObject;
            if (observable != null)
            {
                observable.ClearAllEventHandlers();
                XvaSession.Close();
            }            

            ClipboardManager.ClipboardUpdated -= ClipboardManagerOnClipboardUpdatedEventHandler;
            SettingsUtils.LanguageChanged -= OnLanguageChangedEventHandler;
        }

        /// <summary>
        /// Only viewports that exist and are looping are stopped; the others are left as they are.
        /// </summary>
        public override void StopAnimation()
        {
            if (VentricleFrontalEDViewportViewModel != null)
            {
                if (VentricleFrontalEDViewportViewModel.IsLooping)
                {
                    VentricleFrontalEDViewportViewModel.StopAnimation();
                }
            }

            if (VentricleFrontalESViewportViewModel != null)
            {
                if (VentricleFrontalESViewportViewModel.IsLooping)
                {
                    VentricleFrontalESViewportViewModel.StopAnimation();
                }
            }

            if (VentricleLateralESViewportViewModel != null)
            {
                if (VentricleLateralESViewportViewModel.IsLooping)
                {
                    VentricleLateralESViewportViewModel.StopAnimation();
                }
            }

            if (VentricleLateralEDViewportViewModel != null)
            {
                if (VentricleLateralEDViewportViewModel.IsLooping)
                {
                    VentricleLateralEDViewportViewModel.StopAnimation();
                }
            }
        }

        #region Methods - AnalysisApplicationModule

        /// <summary>
        /// VentricleImageAreaControl must be non-null here, since it is read without a check. For
        /// each define edit present, it deactivates the edit, shows its fixed overlay and shows its
        /// contours if available, then calibration contours are discarded per orientation.
        /// </summary>
        public override void OnApplicationDeactivated()
        {
            if (VentricleImageAreaControl.FrontalEDViewportDefineEdit != null)
            {
                VentricleImageAreaControl.FrontalEDViewportDefineEdit.OnApplicationDeactivated();
                VentricleImageAreaControl.FrontalEDViewport.ShowFixedOverlay(true);
                ShowContoursIfAvailable(VentricleImageAreaControl.FrontalEDViewport, VentricleImageAreaControl.FrontalEDViewportDefineEdit, true);
            }

            if (VentricleImageAreaControl.FrontalESViewportDefineEdit != null)
            {
                VentricleImageAreaControl.FrontalESViewportDefineEdit.OnApplicationDeactivated();
                VentricleImageAreaControl.FrontalESViewport.ShowFixedOverlay(true);
                ShowContoursIfAvailable(VentricleImageAreaControl.FrontalESViewport, VentricleImageAreaControl.FrontalESViewportDefineEdit, true);
            }

            // For each orientation, ED is tried first and ES only when ED discarded nothing, so at
            // most one calibration contour per orientation is discarded. For example, if FrontalEd
            // returns true, FrontalEs keeps its own.
            bool calibrationContourDiscarded = false;
            if (VentricleImageAreaControl.FrontalEDViewportDefineEdit != null)
            {
                calibrationContourDiscarded = VentricleImageAreaControl.FrontalEDViewportDefineEdit.DiscardCalibrationContour();
            }
            if (VentricleImageAreaControl.FrontalESViewportDefineEdit != null && !calibrationContourDiscarded)
            {
                VentricleImageAreaControl.FrontalESViewportDefineEdit.DiscardCalibrationContour();
            }

            if (VentricleImageAreaControl.LateralEDViewportDefineEdit != null)
            {
                VentricleImageAreaControl.LateralEDViewportDefineEdit.OnApplicationDeactivated();
                VentricleImageAreaControl.LateralEDViewport.ShowFixedOverlay(true);
                ShowContoursIfAvailable(VentricleImageAreaControl.LateralEDViewport, VentricleImageAreaControl.LateralEDViewportDefineEdit, true);
            }

            if (VentricleImageAreaControl.LateralESViewportDefineEdit != null)
            {
                VentricleImageAreaControl.LateralESViewportDefineEdit.OnApplicationDeactivated();
                VentricleImageAreaControl.LateralESViewport.ShowFixedOverlay(true);
                ShowContoursIfAvailable(VentricleImageAreaControl.LateralESViewport, VentricleImageAreaControl.LateralESViewportDefineEdit, true);
            }

            // Reset so that the frontal result does not suppress the lateral discard.
            calibrationContourDiscarded = false;
            if (VentricleImageAreaControl.LateralEDViewportDefineEdit != null)
            {
                calibrationContourDiscarded = VentricleImageAreaControl.LateralEDViewportDefineEdit.DiscardCalibrationContour();
            }
            if (VentricleImageAreaControl.LateralESViewportDefineEdit != null && !calibrationContourDiscarded)
            {
                VentricleImageAreaControl.LateralESViewportDefineEdit.DiscardCalibrationContour();
            }
        }

        #endregion Methods - AnalysisApplicationModule

        #region Methods - AnalysisModule

        /// <summary>
        /// Assumes WorkFlowControl is set; after Close has set it to null this would throw.
        /// </summary>
        protected override void SetCloneEnable(bool enable)
        {
            WorkFlowControl.CloneEnabled = enable;
        }

        #endregion Methods - AnalysisModule
        /// <summary>
        /// The workflow control is copied to a local first, so the queued action uses the instance
        /// current at call time even if the property changes before it runs. The command is queued
        /// at Background priority on the calling thread's dispatcher, so it runs after
        /// higher-priority work already waiting there.
        /// </summary>
        public void CloseAnalysis()
        {
            var workFlowControl = WorkFlowControl;

            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                workFlowControl.CloseAnalysisCommand.Execute(null);
            }));
        }

        public void RefreshFixedOverlay()
        {
            // Every ProjectionType value is visited, including Unknown; GetViewport may return null
            // for any of them.
            foreach (var projection in Enum.GetValues(typeof(ProjectionType)).Cast<ProjectionType>())
            {
                var viewport = GetViewport(projection);
                if (viewport != null)
                {
                    viewport.RefreshFixedOverlay();
                }
            }
        }

        public bool IsImageSetInUse(Guid imagesetId)
        {
            // The search also covers the Unknown projection, so an image set held under Unknown counts
            // as in use.
            foreach (var projection in Enum.GetValues(typeof(ProjectionType)).Cast<ProjectionType>())
            {
                var imageSet = GetImageSet(projection);
                if (imageSet != null && imageSet.ImageSetID == imagesetId)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Frontal orientation selects the frontal ED viewport's define edit; every other
        /// orientation selects the lateral one. Either viewport property can be null, and then
        /// reading MeasDefineEdit throws.
        /// </summary>
        protected ZalnoVex.MeasDefineEdit.MeasDefineEdit GetEdMeasDefineEdit(ProjectionType type)
        {
            return GetOrientation(type) == ImageSetOrientation.Frontal ?
                VentricleFrontalEDViewportViewModel.MeasDefineEdit :
                VentricleLateralEDViewportViewModel.MeasDefineEdit;
        }

        /// <summary>
        /// Same orientation rule as GetEdMeasDefineEdit, applied to the ES viewports.
        /// </summary>
        protected ZalnoVex.MeasDefineEdit.MeasDefineEdit GetEsMeasDefineEdit(ProjectionType type)
        {
            return GetOrientation(type) == ImageSetOrientation.Frontal ?
                VentricleFrontalESViewportViewModel.MeasDefineEdit :
                VentricleLateralESViewportViewModel.MeasDefineEdit;
        }

        #region Properties

        /// <summary>
        /// Each of the four viewport properties returns null until the analysis control and its
        /// image area exist.
        /// </summary>
        public ViewportViewModel VentricleFrontalEDViewportViewModel
        {
            get
            {
                return VentricleImageAreaControl != null ? VentricleImageAreaControl.FrontalEDViewport : null;
            }
        }

        public ViewportViewModel VentricleFrontalESViewportViewModel
        {
            get
            {
                return VentricleImageAreaControl != null ? VentricleImageAreaControl.FrontalESViewport : null;
            }
        }

        public ViewportViewModel VentricleLateralEDViewportViewModel
        {
            get
            {
                return VentricleImageAreaControl != null ? VentricleImageAreaControl.LateralEDViewport : null;
            }
        }

        public ViewportViewModel VentricleLateralESViewportViewModel
        {
            get
            {
                return VentricleImageAreaControl != null ? VentricleImageAreaControl.LateralESViewport : null;
            }
        }

        /// <summary>
        /// Set by derived classes in CreateAnalysisControl; the ventricle, centerline, regional and
        /// radial accessors all start from it.
        /// </summary>
        public AnalysisControlBaseViewModel AnalysisControl { get; protected set; }

        /// <summary>
        /// Always reads the first analysis area and uses a direct cast, so if that area's selected
        /// view is not a ventricle area this throws instead of returning null.
        /// </summary>
        public VentricleAnalysisAreaControlBaseViewModel VentricleAnalysisAreaControl
        {
            get
            {
                return AnalysisControl != null
                    ? (VentricleAnalysisAreaControlBaseViewModel)AnalysisControl.AnalysisAreas[0].SelectedAnalysisView
                    : null;
            }
        }

        /// <summary>
        /// Only AnalysisControl is checked for null; VentricleAnalysisAreaControl is assumed to be
        /// non-null whenever AnalysisControl is set.
        /// </summary>
        public VentricleImageAreaControlBaseViewModel VentricleImageAreaControl
        {
            get
            {
                return AnalysisControl != null
                    ? VentricleAnalysisAreaControl.VentricleImageAreaControl
                    : null;
            }
        }
        /// <summary>
        /// Unlike the ventricle accessor, this searches every analysis area for the first one whose
        /// selected view is a centerline area, and returns null when none matches.
        /// </summary>
        public CenterlineAnalysisAreaControlBaseViewModel CenterlineAnalysisAreaControl
        {
            get
            {
                if(AnalysisControl != null)
                {
                    var area = AnalysisControl.AnalysisAreas.FirstOrDefault(a => a.SelectedAnalysisView is CenterlineAnalysisAreaControlBaseViewModel);
                    if(area != null)
                    {
                        return area.SelectedAnalysisView as CenterlineAnalysisAreaControlBaseViewModel;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// CenterlineAnalysisAreaControl is read twice here, so the search over analysis areas runs
        /// twice per call.
        /// </summary>
        public CenterlineImageAreaControlBaseViewModel CenterlineImageAreaControl
        {
            get
            {
                return CenterlineAnalysisAreaControl != null
                    ? CenterlineAnalysisAreaControl.CenterlineImageAreaBaseControl
                    : null;
           }
        }
        /// <summary>
        /// Takes the first analysis area whose selected view is a regional area, or null when no
        /// area has one.
        /// </summary>
        public RegionalAnalysisAreaControlBaseViewModel RegionalAnalysisAreaControl
        {
            get
            {
                if (AnalysisControl != null)
                {
                    var area = AnalysisControl.AnalysisAreas.FirstOrDefault(a => a.SelectedAnalysisView is RegionalAnalysisAreaControlBaseViewModel);
                    if (area != null)
                    {
                        return area.SelectedAnalysisView as RegionalAnalysisAreaControlBaseViewModel;
                    }
                }
                return null;
            }
        }

        public RegionalImageAreaControlBaseViewModel RegionalImageAreaControl
        {
            get
            {
                return RegionalAnalysisAreaControl != null
                    ? RegionalAnalysisAreaControl.RegionalImageAreaControl
                    : null;
            }
        }

        /// <summary>
        /// Takes the first analysis area whose selected view is a radial area, or null when no area
        /// has one.
        /// </summary>
        public RadialAnalysisAreaControlBaseViewModel RadialAnalysisAreaControl
        {
            get
            {
                if (AnalysisControl != null)
                {
                    var area = AnalysisControl.AnalysisAreas.FirstOrDefault(a => a.SelectedAnalysisView is RadialAnalysisAreaControlBaseViewModel);
                    if (area != null)
                    {
                        return area.SelectedAnalysisView as RadialAnalysisAreaControlBaseViewModel;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Returns null whenever no radial analysis area is selected.
        /// </summary>
        public RadialImageAreaControlBaseViewModel RadialImageAreaControl
        {
            get
            {
                return RadialAnalysisAreaControl != null
                    ? RadialAnalysisAreaControl.RadialImageAreaControl
                    : null;
            }
        }

        #endregion Properties
    }
}
