// Stand-in for the maker's ZalnoVex.VentricleAnalysis.DefineEdit namespace (the contour define/edit tool of a viewport): only the members this library calls.
using System;
using ZalnoVex.AnalysisApplication.Common;
using ZalnoVex.AnalysisApplication.DefineEditDrawing;
using ZalnoVex.AnalysisApplication.ImageSet;
using ZalnoVex.AnalysisApplication.Viewing;
using ZalnoVex.AnalysisModules.Common;
using ZalnoVex.Xva.Data;

namespace ZalnoVex.VentricleAnalysis.DefineEdit
{
    /// <summary>
    /// Tells whether a contour is there after a change.
    /// </summary>
    public class AvailableEventArgs : EventArgs
    {
        public AvailableEventArgs(bool available)
        {
            Available = available;
        }

        public bool Available { get; private set; }
    }

    /// <summary>
    /// Raised when the contour of a define-edit was edited.
    /// </summary>
    public class CountourEditedEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Raised when a define-edit has been attached to its viewport.
    /// </summary>
    public class ViewportAttachedEventArgs : EventArgs
    {
    }

    /// <summary>
    /// The input of a ventricle contour detection (the points that the user or a detection gave).
    /// </summary>
    public class VentricleDetectionInput
    {
    }

    /// <summary>
    /// Base of the define-edits of the ventricle analysis (also the source type of their messages).
    /// </summary>
    public abstract class XvaDefineEdit
    {
    }

    /// <summary>
    /// The ventricle contour define/edit tool of one viewport. The drawing, detection, smoothing
    /// and optimisation of contours are the maker's engine; this stand-in does none of them and
    /// invents no contour. It keeps what it is given (session, settings, frame, measurement
    /// define-edit, calibration states, state info, viewport, contour) and raises its events when
    /// that state changes through its methods.
    /// </summary>
    public class VentricleAnalysisDefineEdit : XvaDefineEdit
    {
        private readonly IXvaSession m_Session;
        private VentricleDetectionInput m_Contour;

        public VentricleAnalysisDefineEdit(IXvaSession session, VentricleSettings ventricleSettings, IImageFrame frame,
            ZalnoVex.MeasDefineEdit.MeasDefineEdit measDefineEdit, bool isLva, ProjectionType projectionType,
            CalStateInfo frontalCalStateInfo, CalStateInfo lateralCalStateInfo, Guid viewportInstanceId)
        {
            m_Session = session;
            VentricleSettings = ventricleSettings;
            CurrentFrame = frame;
            MeasDefineEdit = measDefineEdit;
            IsLva = isLva;
            FrontalCalStateInfo = frontalCalStateInfo;
            LateralCalStateInfo = lateralCalStateInfo;
            ViewportInstanceId = viewportInstanceId;
            XvaStateInfo = new XvaStateInfo(ventricleSettings != null ? ventricleSettings.LastUsedCorrectionMethod : default(AnalysisCorrectionType))
            {
                ProjectionType = projectionType
            };
            if (ventricleSettings != null)
            {
                XvaStateInfo.SelectedVentricleDetectionType = ventricleSettings.VentricleDetectionType;
            }
        }

        #region Events

        public event EventHandler<ViewportAttachedEventArgs> ViewportAttached;

        public event EventHandler<AvailableEventArgs> ContourAvailable;

        public event EventHandler<AvailableEventArgs> EpicardialContourAvailable;

        /// <summary>
        /// Raised (unless events are locked) after the contour was deleted.
        /// </summary>
        public event EventHandler ContourDeleted;

        /// <summary>
        /// Asks to show the frame with the contour; the sender is its 0-based frame number, -1 for
        /// none. It answers a gesture in the viewport, which the engine handles: the stand-in does
        /// not raise it.
        /// </summary>
        public event EventHandler GoToFrameWithContourEvent;

        /// <summary>
        /// Raised when the user right-clicks the contour, before its context menu opens (sender =
        /// the define-edit). Mouse input is the engine's part: the stand-in does not raise it.
        /// </summary>
        public event EventHandler RightClickOccured;

        /// <summary>
        /// Raised (unless events are locked) when a present contour is replaced.
        /// </summary>
        public event EventHandler<CountourEditedEventArgs> ContourEdited;

        #endregion

        #region Properties

        public VentricleSettings VentricleSettings { get; private set; }

        public bool IsLva { get; private set; }

        public CalStateInfo FrontalCalStateInfo { get; private set; }

        public CalStateInfo LateralCalStateInfo { get; private set; }

        public Guid ViewportInstanceId { get; private set; }

        public XvaStateInfo XvaStateInfo { get; private set; }

        /// <summary>
        /// The projection of the define-edit, kept in its state info (a swap relabels it there).
        /// </summary>
        public ProjectionType ProjectionType
        {
            get { return XvaStateInfo.ProjectionType; }
        }

        public IImageFrame CurrentFrame { get; private set; }

        public ZalnoVex.MeasDefineEdit.MeasDefineEdit MeasDefineEdit { get; private set; }

        /// <summary>
        /// The viewport the define-edit is attached to, null while detached.
        /// </summary>
        public ViewportViewModel Viewport { get; private set; }

        /// <summary>
        /// The drawing helper of the attached viewport, null while detached.
        /// </summary>
        public ContourDrawingHelper ContourDrawingHelper { get; private set; }

        /// <summary>
        /// When set, the define-edit raises no edit events (ContourEdited, ContourDeleted); in the
        /// maker's engine it also takes no user input then.
        /// </summary>
        public bool LockEvents { get; set; }

        /// <summary>
        /// A result viewport shows a result and is not edited.
        /// </summary>
        public bool IsResultViewport { get; set; }

        public bool IsLooping { get; private set; }

        public int TimeFrameNumber { get; private set; }

        public bool LockRelativeOverlays { get; set; }

        public bool IsContourVisible { get; set; }

        public bool AnalysisObjectsVisible { get; private set; }

        public bool CalibrationObjectsVisible { get; private set; }

        public bool MeasObjectsVisible { get; private set; }

        /// <summary>
        /// True while the contour held came from an automatic detection.
        /// </summary>
        public bool AutoContourDetected { get; private set; }

        /// <summary>
        /// True while an epicardial wall is drawn; drawing it is the engine's part.
        /// </summary>
        public bool IsEpicardialWallAvailable { get; private set; }

        #endregion

        #region Viewport

        /// <summary>
        /// Attaches the define-edit to its viewport (done by the view) and raises ViewportAttached.
        /// </summary>
        public void AttachViewport(ViewportViewModel viewport)
        {
            Viewport = viewport;
            ContourDrawingHelper = new ContourDrawingHelper(viewport) { Contour = m_Contour };
            ViewportAttached?.Invoke(this, new ViewportAttachedEventArgs());
        }

        /// <summary>
        /// Detaches from the viewport; on close the measurement define-edit is let go as well.
        /// </summary>
        public void DetachViewport(bool close)
        {
            Viewport = null;
            ContourDrawingHelper = null;
            if (close)
            {
                MeasDefineEdit = null;
            }
        }

        public void SetMeasDefineEdit(ZalnoVex.MeasDefineEdit.MeasDefineEdit measDefineEdit)
        {
            MeasDefineEdit = measDefineEdit;
        }

        public void SetFrame(IImageFrame frame)
        {
            CurrentFrame = frame;
        }

        /// <summary>
        /// Keeps the loop state of the viewport and its (1-based) time frame number.
        /// </summary>
        public void SetLooping(bool isLooping, int timeFrameNumber)
        {
            IsLooping = isLooping;
            TimeFrameNumber = timeFrameNumber;
        }

        /// <summary>
        /// Drops every subscriber of the define-edit's events.
        /// </summary>
        public void ClearAllEventHandlers()
        {
            ViewportAttached = null;
            ContourAvailable = null;
            EpicardialContourAvailable = null;
            ContourDeleted = null;
            GoToFrameWithContourEvent = null;
            RightClickOccured = null;
            ContourEdited = null;
        }

        #endregion

        #region Objects shown

        public void SetObjectsVisible(bool visible)
        {
            AnalysisObjectsVisible = visible;
            CalibrationObjectsVisible = visible;
            MeasObjectsVisible = visible;
        }

        public void SetAnalysisObjectsVisible(bool visible)
        {
            AnalysisObjectsVisible = visible;
        }

        public void SetCalibrationObjectsVisible(bool visible)
        {
            CalibrationObjectsVisible = visible;
        }

        public void SetMeasObjectsVisible(bool visible)
        {
            MeasObjectsVisible = visible;
        }

        public void ToggleContourVisibility(bool visible)
        {
            IsContourVisible = visible;
        }

        /// <summary>
        /// Drawing is the engine's part: nothing to redraw in the stand-in.
        /// </summary>
        public void RedrawObjects()
        {
        }

        /// <summary>
        /// The image set's metadata changed: the objects are redrawn with it.
        /// </summary>
        public void HandleUpdateImageSetMetaData()
        {
            RedrawObjects();
        }

        /// <summary>
        /// Mouse input is the engine's part: the stand-in takes none.
        /// </summary>
        public void MouseEnter()
        {
        }

        /// <summary>
        /// Ends a drawing in progress; drawing is the engine's part, so the stand-in has none.
        /// </summary>
        public void OnApplicationDeactivated()
        {
        }

        #endregion

        #region Contours

        /// <summary>
        /// Gives the define-edit its contour on the current frame (drawn by the user or found by a
        /// detection, both the engine's part); null removes it. A contour of one of the four
        /// projections marks its frame in the session. Raises ContourAvailable when the
        /// availability changes, ContourEdited (unless locked) when a present contour is replaced.
        /// </summary>
        public void SetContour(VentricleDetectionInput contour, bool autoDetected)
        {
            bool wasAvailable = m_Contour != null;
            m_Contour = contour;
            if (ContourDrawingHelper != null)
            {
                ContourDrawingHelper.Contour = contour;
            }
            AutoContourDetected = contour != null && autoDetected;
            if (contour != null && ProjectionType != ProjectionType.Unknown)
            {
                m_Session.MarkFrame(ProjectionType, CurrentFrame);
            }
            if (wasAvailable != (contour != null))
            {
                ContourAvailable?.Invoke(this, new AvailableEventArgs(contour != null));
            }
            else if (contour != null && !LockEvents)
            {
                ContourEdited?.Invoke(this, new CountourEditedEventArgs());
            }
        }

        /// <summary>
        /// Runs the automatic detection again on the current frame. Detection is the engine's part:
        /// the stand-in finds nothing new and keeps the contour it holds. True when it holds one.
        /// </summary>
        public bool RedetectContour()
        {
            return m_Contour != null;
        }

        /// <summary>
        /// Deletes the contour: ContourAvailable(false) and, unless locked, ContourDeleted are
        /// raised when there was one.
        /// </summary>
        public void DeleteContour()
        {
            if (m_Contour == null)
            {
                return;
            }
            SetContour(null, false);
            if (!LockEvents)
            {
                ContourDeleted?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Deletes the contour and/or the epicardial wall. The mode All also concerns calibration
        /// and measurement objects, which belong to the engine and are not held here.
        /// </summary>
        public void DeleteContours(bool deleteContour, bool deleteEpicardialWall, AnalysisMode mode)
        {
            if (deleteEpicardialWall)
            {
                RemoveEpicardialWall();
            }
            if (deleteContour)
            {
                DeleteContour();
            }
        }

        /// <summary>
        /// Smoothing is the engine's part: the stand-in leaves the contour as it is.
        /// </summary>
        public void SmoothContour()
        {
        }

        /// <summary>
        /// Optimisation is the engine's part: the stand-in leaves the contour as it is.
        /// </summary>
        public void OptimizeContour()
        {
        }

        /// <summary>
        /// Starts drawing the epicardial wall, which is the engine's part.
        /// </summary>
        public void StartDrawEpicardWall()
        {
        }

        /// <summary>
        /// Removes the epicardial wall; true (and EpicardialContourAvailable(false)) when there was one.
        /// </summary>
        public bool RemoveEpicardialWall()
        {
            if (!IsEpicardialWallAvailable)
            {
                return false;
            }
            IsEpicardialWallAvailable = false;
            EpicardialContourAvailable?.Invoke(this, new AvailableEventArgs(false));
            return true;
        }

        /// <summary>
        /// Removes the frame marked for this projection from the session.
        /// </summary>
        public void UnmarkFrame()
        {
            if (ProjectionType != ProjectionType.Unknown)
            {
                m_Session.RemoveAlreadyMarkedFrame(ProjectionType);
            }
        }

        #endregion

        #region Calibration

        /// <summary>
        /// The calibration state of the define-edit's plane.
        /// </summary>
        private CalStateInfo PlaneCalStateInfo
        {
            get
            {
                return ProjectionType == ProjectionType.LateralEd || ProjectionType == ProjectionType.LateralEs
                    ? LateralCalStateInfo
                    : FrontalCalStateInfo;
            }
        }

        /// <summary>
        /// The frame of the plane's accepted calibration when it was made on this define-edit's
        /// viewport (its 0-based FrameNumber); null otherwise or while detached.
        /// </summary>
        public IImageFrame GetCalibrationFrame()
        {
            var calibration = PlaneCalStateInfo != null ? PlaneCalStateInfo.AcceptedCalibration : null;
            if (calibration == null || calibration.ViewportInstanceId != ViewportInstanceId || ContourDrawingHelper == null)
            {
                return null;
            }
            return ContourDrawingHelper.GetFrame(false, calibration.FrameNumber + 1);
        }

        /// <summary>
        /// Discards the calibration objects drawn for a calibration in progress on this
        /// define-edit's viewport (the calibration itself goes on); true when there were some.
        /// </summary>
        public bool DiscardCalibrationContour()
        {
            var calStateInfo = PlaneCalStateInfo;
            if (calStateInfo == null || !calStateInfo.IsCalibrating
                || calStateInfo.PreliminaryCalibration.ViewportInstanceId != ViewportInstanceId
                || calStateInfo.CalibrationObjects.Count == 0)
            {
                return false;
            }
            calStateInfo.CalibrationObjects.Clear();
            return true;
        }

        #endregion
    }
}
