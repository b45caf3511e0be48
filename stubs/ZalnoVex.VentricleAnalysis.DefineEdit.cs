// Stand-in for the maker's ZalnoVex.VentricleAnalysis.DefineEdit namespace (the contour define/edit tool of a viewport): only the members this library calls.
using System;
using ZalnoVex.AnalysisApplication.Common;
using ZalnoVex.AnalysisApplication.DefineEditDrawing;
using ZalnoVex.AnalysisApplication.ImageSet;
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
    /// and optimisation of contours, the epicardial wall and the attaching to a viewport are the
    /// maker's engine; this stand-in does none of them and holds no contour. It keeps what it is
    /// given (session, settings, frame, measurement define-edit, calibration states, state info)
    /// and offers its events to subscribers.
    /// </summary>
    public class VentricleAnalysisDefineEdit : XvaDefineEdit
    {
        private readonly IXvaSession m_Session;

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
        /// The drawing helper of the attached viewport, null while detached (always, as attaching
        /// is the engine's part).
        /// </summary>
        public ContourDrawingHelper ContourDrawingHelper { get; private set; }

        /// <summary>
        /// When set, the maker's engine raises no edit events and takes no user input.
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
        /// True while the contour came from an automatic detection, the engine's part.
        /// </summary>
        public bool AutoContourDetected { get; private set; }

        /// <summary>
        /// True while an epicardial wall is drawn; drawing it is the engine's part.
        /// </summary>
        public bool IsEpicardialWallAvailable { get; private set; }

        #endregion

        #region Viewport

        /// <summary>
        /// Detaches from the viewport; on close the measurement define-edit is let go as well.
        /// </summary>
        public void DetachViewport(bool close)
        {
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
        /// Runs the automatic detection again on the current frame. Detection is the engine's part:
        /// the stand-in finds no contour. True when the define-edit holds one afterwards.
        /// </summary>
        public bool RedetectContour()
        {
            return false;
        }

        /// <summary>
        /// Deletes the contour. The stand-in holds none, so there is nothing to delete.
        /// </summary>
        public void DeleteContour()
        {
        }

        /// <summary>
        /// Deletes the contour and/or the epicardial wall (with the mode All also the calibration
        /// and measurement objects). The stand-in holds none of them.
        /// </summary>
        public void DeleteContours(bool deleteContour, bool deleteEpicardialWall, AnalysisMode mode)
        {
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
        /// Removes the epicardial wall; true when there was one. The stand-in draws none.
        /// </summary>
        public bool RemoveEpicardialWall()
        {
            return false;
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
        /// viewport; null otherwise or while detached (always, as attaching is the engine's part).
        /// </summary>
        public IImageFrame GetCalibrationFrame()
        {
            return null;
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
