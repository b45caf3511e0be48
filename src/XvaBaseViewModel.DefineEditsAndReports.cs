/*
 * Builds and wires the objects behind the four ventricle projections (frontal and lateral, ED and
 * ES), captures viewport snapshots for the analysis report, and hooks up the result views.
 * CreateDefineEdits makes one VentricleAnalysisDefineEdit per projection that has an image set. A
 * snapshot request first moves the viewport to its contour frame and subscribes once to
 * ViewportAttached; that handler unsubscribes itself, saves and resets the viewport state, then
 * retrieves a live snapshot. RenderOffScreen records one load handle per expected page before
 * rendering. The radial and regional views use one-shot ViewportAdded handlers that create a
 * locked result define edit and enable snapshots once a contour is available; m_ViewEventsSet
 * makes SetViewsEvents wire its handlers only once.
 */
using log4net;
using MVVMFoundation.Command;
using ZalnoVex.AnalysisApplication.BaseAnalysisModules;
using ZalnoVex.AnalysisApplication.Common;
using ZalnoVex.AnalysisApplication.ImageSet;
using ZalnoVex.AnalysisApplication.UISnapshotTools;
using ZalnoVex.AnalysisApplication.Utilities;
using ZalnoVex.AnalysisApplication.Viewing;
using ZalnoVex.AnalysisApplication.XRayViewing;
using ZalnoVex.AnalysisApplicationUtilities.Properties;
using ZalnoVex.ApplicationInformation;
using ZalnoVex.Caas.Shared.CaasNetContour;
using ZalnoVex.Caas.Shared.CaasNetData;
using ZalnoVex.CalibrationControl.CalibrationAnalysis;
using ZalnoVex.CAASNET.Meas;
using ZalnoVex.CommonData;
using ZalnoVex.CommonLanguage;
using ZalnoVex.DrawingData;
using ZalnoVex.GraphControl;
using ZalnoVex.Messaging;
using ZalnoVex.Report;
using ZalnoVex.Settings;
using ZalnoVex.VentricleAnalysis.AnalysisCalibration.UI;
using ZalnoVex.VentricleAnalysis.AnalysisControl.UI;
using ZalnoVex.VentricleAnalysis.DefineEdit;
using ZalnoVex.VentricleAnalysis.DetectionReport.UI;
using ZalnoVex.Viewing;
using ZalnoVex.XrayCommon.MVVM;
using ZalnoVex.Xva.AnalysisSummaryReport.UI;
using ZalnoVex.Xva.Data;
using ZalnoVex.XvaIntegration;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;

using ImageSetMgr = ZalnoVex.ImageSetManager.ImageSetMgr;

namespace ZalnoVex.Xva.UI
{
    public abstract partial class XvaBaseViewModel : MultipleImageSetAnalysisViewModel
    {
        /// <summary>
        /// This function updates the report result for the orientation of the given projection
        /// </summary>
        /// <param name="type"></param>
        private void UpdateReportPagesForViewport(ProjectionType type)
        {
            // Without a report view model there is nothing to update, so neither partial result is
            // touched.
            if (ImageInfoReportViewModel == null)
            {
                return;
            }

            // ED and ES of one orientation rebuild the same partial result, because it combines
            // both image sets: FrontalEs maps to Frontal, and the RAO result is rebuilt from
            // FrontalEd and FrontalEs. An orientation that is neither Frontal nor Lateral changes
            // nothing.
            var imageSetOrientation = GetOrientation(type);
            if (imageSetOrientation == ImageSetOrientation.Frontal)
            {   //RAO
                // Uses whatever calibration the frontal calibration view model currently holds as
                // accepted, so the result reflects the calibration state at call time.
                ZalnoVex.AnalysisApplication.Common.Calibration acceptedCalibration =
                    WorkFlowControl.FrontalCalibrationViewModel.CalStateInfo.AcceptedCalibration;

                // Replaces the whole AnalysisResult object instead of updating it, so earlier
                // readers of the old result do not see the new values.
                ImageInfoReportViewModel.RAOPartialResult.AnalysisResult =
                    new VentricleOrientationResult(GetImageSet(ProjectionType.FrontalEd),
                                                   GetImageSet(ProjectionType.FrontalEs),
                                                   GetImageSetData(ProjectionType.FrontalEd),
                                                   GetImageSetData(ProjectionType.FrontalEs),
                                                   acceptedCalibration);
            }
            else if (imageSetOrientation == ImageSetOrientation.Lateral)
            {   //LAO
                // Lateral counterpart: the lateral calibration's accepted calibration feeds the
                // LAO result.
                ZalnoVex.AnalysisApplication.Common.Calibration acceptedCalibration =
                    WorkFlowControl.LateralCalibrationViewModel.CalStateInfo.AcceptedCalibration;

                // Rebuilt from both lateral image sets and their data, whichever of LateralEd or
                // LateralEs triggered the update.
                ImageInfoReportViewModel.LAOPartialResult.AnalysisResult =
                    new VentricleOrientationResult(GetImageSet(ProjectionType.LateralEd),
                                                   GetImageSet(ProjectionType.LateralEs),
                                                   GetImageSetData(ProjectionType.LateralEd),
                                                   GetImageSetData(ProjectionType.LateralEs),
                                                   acceptedCalibration);
            }
        }

        private void FrontalEDVentricleViewingViewModelOnRemovingViewportEventHandler(ViewportViewModel viewport)
        {
            // ED and ES share one frontal calibration state, so removing either frontal viewport
            // clears the calibration for both before the shared removal runs.
            WorkFlowControl.FrontalCalibrationViewModel.CalStateInfo.Clear();
            RemoveViewportEventHandler(ProjectionType.FrontalEd);
        }

        private void FrontalESVentricleViewingViewModelOnRemovingViewportEventHandler(ViewportViewModel viewport)
        {
            // Same as the ED handler: the shared frontal calibration state is cleared, then
            // removal runs for FrontalEs.
            WorkFlowControl.FrontalCalibrationViewModel.CalStateInfo.Clear();
            RemoveViewportEventHandler(ProjectionType.FrontalEs);
        }

        private void LateralEDVentricleViewingViewModelOnRemovingViewportEventHandler(ViewportViewModel viewport)
        {
            // Removing either lateral viewport clears the shared lateral calibration state before
            // the removal for LateralEd.
            WorkFlowControl.LateralCalibrationViewModel.CalStateInfo.Clear();
            RemoveViewportEventHandler(ProjectionType.LateralEd);
        }

        private void LateralESVentricleViewingViewModelOnRemovingViewportEventHandler(ViewportViewModel viewport)
        {
            // Clears the lateral calibration shared with LateralEd, then runs removal for
            // LateralEs.
            WorkFlowControl.LateralCalibrationViewModel.CalStateInfo.Clear();
            RemoveViewportEventHandler(ProjectionType.LateralEs);
        }

        /// <summary>
        /// Unknown is the default and means all four projections; any other value builds only the
        /// define edit for that projection.
        /// </summary>
        private void CreateDefineEdits(ProjectionType type = ProjectionType.Unknown)
        {
            // Recurses once per projection; each recursive call takes the switch below. The early
            // return keeps Unknown out of the switch, which has no case for it.
            if (type == ProjectionType.Unknown)
            {
                CreateDefineEdits(ProjectionType.FrontalEd);
                CreateDefineEdits(ProjectionType.FrontalEs);
                CreateDefineEdits(ProjectionType.LateralEd);
                CreateDefineEdits(ProjectionType.LateralEs);
                return;
            }

            // A projection type other than the four listed builds nothing.
            switch (type)
            {
                case ProjectionType.FrontalEd:
                    CreateDefineEditsForFrontalEd();
                    break;

                case ProjectionType.FrontalEs:
                    CreateDefineEditsForFrontalEs();
                    break;

                case ProjectionType.LateralEd:
                    CreateDefineEditsForLateralEd();
                    break;

                case ProjectionType.LateralEs:
                    CreateDefineEditsForLateralEs();
                    break;
            }
        }

        private void CreateDefineEditsForFrontalEd()
        {
            // With no frontal ED image set, nothing is created and any define edit already stored
            // on the image area control is left as it was.
            if (FrontalEdImageSet != null)
            {
                // Every define edit receives both calibration states, so edits in one orientation
                // can use the other's calibration. It also receives the frame from
                // GetFrame(viewport, true), the viewport's measurement define edit and the
                // viewport instance id.
                VentricleImageAreaControl.FrontalEDViewportDefineEdit = new VentricleAnalysisDefineEdit(
                    XvaSession,
                    VentricleSettings,
                    GetFrame(VentricleImageAreaControl.FrontalEDViewport, true),
                    VentricleFrontalEDViewportViewModel.MeasDefineEdit,
                    m_IsLva,
                    ProjectionType.FrontalEd,
                    WorkFlowControl.FrontalCalibrationViewModel.CalStateInfo,
                    WorkFlowControl.LateralCalibrationViewModel.CalStateInfo,
                    VentricleImageAreaControl.FrontalEDViewport.InstanceId);
                // Events are locked exactly when the viewport has no measurement define edit.
                VentricleImageAreaControl.FrontalEDViewportDefineEdit.LockEvents =
                    (VentricleFrontalEDViewportViewModel.MeasDefineEdit == null);
            }
        }

        private void CreateDefineEditsForFrontalEs()
        {
            // Same rules as the frontal ED builder, applied to the FrontalEs image set, viewport
            // and view model.
            if (FrontalEsImageSet != null)
            {
                VentricleImageAreaControl.FrontalESViewportDefineEdit = new VentricleAnalysisDefineEdit(
                    XvaSession,
                    VentricleSettings,
                    GetFrame(VentricleImageAreaControl.FrontalESViewport, true),
                    VentricleFrontalESViewportViewModel.MeasDefineEdit,
                    m_IsLva,
                    ProjectionType.FrontalEs,
                    WorkFlowControl.FrontalCalibrationViewModel.CalStateInfo,
                    WorkFlowControl.LateralCalibrationViewModel.CalStateInfo,
                    VentricleImageAreaControl.FrontalESViewport.InstanceId);
                // Locked when the FrontalEs viewport has no measurement define edit.
                VentricleImageAreaControl.FrontalESViewportDefineEdit.LockEvents =
                    (VentricleFrontalESViewportViewModel.MeasDefineEdit == null);
            }
        }

        private void CreateDefineEditsForLateralEd()
        {
            // Needs lateral to be available with at least one lateral image set, and its own
            // LateralEd set present. With lateral available but only LateralEs loaded, no ED
            // define edit is built.
            if (IsLateralAvailableAndHasImages && LateralEdImageSet != null)
            {
                VentricleImageAreaControl.LateralEDViewportDefineEdit = new VentricleAnalysisDefineEdit(
                    XvaSession,
                    VentricleSettings,
                    GetFrame(VentricleImageAreaControl.LateralEDViewport, true),
                    VentricleLateralEDViewportViewModel.MeasDefineEdit,
                    m_IsLva,
                    ProjectionType.LateralEd,
                    WorkFlowControl.FrontalCalibrationViewModel.CalStateInfo,
                    WorkFlowControl.LateralCalibrationViewModel.CalStateInfo,
                    VentricleImageAreaControl.LateralEDViewport.InstanceId);
                VentricleImageAreaControl.LateralEDViewportDefineEdit.LockEvents =
                    (VentricleLateralEDViewportViewModel.MeasDefineEdit == null);
            }
        }

        private void CreateDefineEditsForLateralEs()
        {
            // The ES lateral builder applies the same two checks, using LateralEsImageSet.
            if (IsLateralAvailableAndHasImages && LateralEsImageSet != null)
            {
                VentricleImageAreaControl.LateralESViewportDefineEdit = new VentricleAnalysisDefineEdit(
                    XvaSession,
                    VentricleSettings,
                    GetFrame(VentricleImageAreaControl.LateralESViewport, true),
                    VentricleLateralESViewportViewModel.MeasDefineEdit,
                    m_IsLva,
                    ProjectionType.LateralEs,
                    WorkFlowControl.FrontalCalibrationViewModel.CalStateInfo,
                    WorkFlowControl.LateralCalibrationViewModel.CalStateInfo,
                    VentricleImageAreaControl.LateralESViewport.InstanceId);
                // Locked when the LateralEs viewport has no measurement define edit.
                VentricleImageAreaControl.LateralESViewportDefineEdit.LockEvents =
                    (VentricleLateralESViewportViewModel.MeasDefineEdit == null);
            }
        }

        private void AttachMenuItems(ViewportViewModel viewport)
        {
            // LVA passes the epicardial wall draw and remove commands and null for the optimize
            // slot. Other modes pass OptimizeContourCommand and null for both epicardial slots.
            // Swap, smooth and delete commands are passed in both modes.
            if (m_IsLva)
            {
                VentricleImageAreaControl.CreateContextMenuItems(SwapPlanesCommand,
                    SmoothContourCommand, null,
                    DrawEpicardWallCommand, RemoveEpicardWallCommand,
                    DeleteVentricleContourCommand,
                    DeleteAllVentricleContoursCommand,
                    viewport);
            }
            else
            {
                VentricleImageAreaControl.CreateContextMenuItems(SwapPlanesCommand,
                    SmoothContourCommand, OptimizeContourCommand, null, null,
                    DeleteVentricleContourCommand,
                    DeleteAllVentricleContoursCommand,
                    viewport);
            }
        }

        private bool CanUpdateReport(ViewportViewModel viewport)
        {
            // A positive ContourFrame pins the report to that frame. ContourFrame 12 with
            // TimeFrameNumber 10 gives false, and 12 with 12 gives true. ContourFrame 0 or -1 (the
            // value ClearFrameContour sets) always gives true.
            if (viewport.ContourFrame > 0 && viewport.TimeFrameNumber != viewport.ContourFrame)
                return false;
            return true;
        }

        /// <summary>
        /// This function is used to update the Snapshot for respective images of current viewport
        /// </summary>
        /// <param name="isFrontal"></param>
        /// <param name="isEd"></param>
        private void GetViewportSnapshotAndUpdateAnalysisReportPages(bool isFrontal, bool isEd)
        {
            // The loading cursor is stopped in finally, so it is reset even when saving state or
            // taking the snapshot throws. It is also started and stopped when no branch takes a
            // snapshot.
            CursorsManager.StartLoading(true);
            try
            {
                if (isFrontal)
                {
                    if (isEd)
                    {
                        // Each branch needs a non-null image area control and viewport, and
                        // CanUpdateReport must allow the viewport's current frame. Otherwise that
                        // projection gets no snapshot.
                        if (VentricleImageAreaControl != null && VentricleImageAreaControl.FrontalEDViewport != null
                            && CanUpdateReport(VentricleImageAreaControl.FrontalEDViewport))
                        {
                            // State is saved and a zoomed viewport reset before
                            // RetrieveLiveSnapshot, so the report image is not captured at the
                            // user's zoom. The define edit comes from
                            // VentricleAnalysisAreaControl.VentricleImageAreaControl, and the
                            // viewport from VentricleImageAreaControl.
                            SaveViewportState(VentricleAnalysisAreaControl.VentricleImageAreaControl.FrontalEDViewportDefineEdit, VentricleImageAreaControl.FrontalEDViewport);
                            VentricleImageAreaControl.FrontalEDViewport.RetrieveLiveSnapshot();
                        }
                    }
                    else
                    {
                        if (VentricleImageAreaControl != null && VentricleImageAreaControl.FrontalESViewport != null
                            && CanUpdateReport(VentricleImageAreaControl.FrontalESViewport))
                        {
                            // The same save-then-snapshot order, applied to the FrontalEs define
                            // edit and viewport.
                            SaveViewportState(VentricleAnalysisAreaControl.VentricleImageAreaControl.FrontalESViewportDefineEdit, VentricleImageAreaControl.FrontalESViewport);
                            VentricleImageAreaControl.FrontalESViewport.RetrieveLiveSnapshot();
                        }
                    }
                }
                else if (isEd)
                {
                    if (VentricleImageAreaControl != null && VentricleImageAreaControl.LateralEDViewport != null
                        && CanUpdateReport(VentricleImageAreaControl.LateralEDViewport))
                    {
                        // The same save-then-snapshot order, applied to the LateralEd define edit
                        // and viewport.
                        SaveViewportState(VentricleAnalysisAreaControl.VentricleImageAreaControl.LateralEDViewportDefineEdit, VentricleImageAreaControl.LateralEDViewport);
                        VentricleImageAreaControl.LateralEDViewport.RetrieveLiveSnapshot();
                    }
                }
                else
                {
                    if (VentricleImageAreaControl != null && VentricleImageAreaControl.LateralESViewport != null
                        && CanUpdateReport(VentricleImageAreaControl.LateralESViewport))
                    {
                        // The same save-then-snapshot order, applied to the LateralEs define edit
                        // and viewport.
                        SaveViewportState(VentricleAnalysisAreaControl.VentricleImageAreaControl.LateralESViewportDefineEdit, VentricleImageAreaControl.LateralESViewport);
                        VentricleImageAreaControl.LateralESViewport.RetrieveLiveSnapshot();
                    }
                }
            }
            finally
            {
                CursorsManager.StopLoading(false);
            }
        }

        private void SaveViewportState(VentricleAnalysisDefineEdit defineEdit,
                                       ViewportViewModel viewport)
        {
            // A missing define edit or contour drawing helper means the state is neither saved nor
            // reset, and the snapshot is taken as the viewport stands.
            if (defineEdit != null
                && defineEdit.ContourDrawingHelper != null)
            {
                //Save the current state of viewport
                defineEdit.ContourDrawingHelper.SaveViewportState(false);

                // Only a zoom above 1.0 triggers the reset. At 2.0 it runs; at exactly 1.0 or
                // below, the saved state is left applied.
                if (viewport.ZoomFactor > 1.0)
                {
                    //Reset viewport back to previous ZoomFactor, white/black levels and center
                    defineEdit.ContourDrawingHelper.ResetViewportState();
                }
            }
        }
        private void GetViewportSnapshotAndUpdateAnalysisReportPagesIfImageSetAvailable(ProjectionType type)
        {
            // The frame is moved before subscribing: a contour on frame 7 while frame 3 is shown
            // sets TimeFrameNumber to 7. A negative contour frame or a missing contour leaves the
            // frame unchanged.
            var imageSetData = GetImageSetData(type);

            //Load image on correct frame before taking off screen snapshot
            if (imageSetData.CountourAvailable && imageSetData.ContourFrameNumber >= 0 && imageSetData.ContourFrameNumber != imageSetData.CurrentFrameNumber)
                GetViewport(type).TimeFrameNumber = imageSetData.ContourFrameNumber;

            // The snapshot is not taken here. It waits for the define edit's viewport to attach,
            // and only when a define edit exists and the image set id is not Guid.Empty.
            var ventricleAnalysisDefineEdit = GetDefineEdit(type);
            if (ventricleAnalysisDefineEdit != null
                && imageSetData.ImageSetId != Guid.Empty)
            {
                // Each call adds another subscription, and each raised ViewportAttached removes
                // one, so a call is matched to one snapshot.
                ventricleAnalysisDefineEdit.ViewportAttached += OffScreenSnapshotDefineEditViewportAttached;
            }
        }

        private void OffScreenSnapshotDefineEditViewportAttached(object sender, ViewportAttachedEventArgs viewportAttachedEventArgs)
        {
            // The sender is cast directly, so this handler expects to be subscribed only on
            // VentricleAnalysisDefineEdit instances.
            var defineEdit = (VentricleAnalysisDefineEdit)sender;
            // Unsubscribing first makes the handler one-shot, so later re-attachments of the same
            // viewport do not take further snapshots.
            defineEdit.ViewportAttached -= OffScreenSnapshotDefineEditViewportAttached;
            // The define edit's own ProjectionType chooses which viewport to snapshot, so one
            // handler serves all four projections.
            GetViewportSnapshotAndUpdateAnalysisReportPages(defineEdit.ProjectionType);
        }

        /// <summary>
        /// Update all image headers if language has changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnLanguageChangedEventHandler(object sender, EventArgs e)
        {
            // Sender and arguments are ignored; every language change calls SetResults on the
            // session with true and false.
            XvaSession.SetResults(true, false);
        }

        /// <summary>
        /// This function is used to update the Snapshot for respective images
        /// </summary>
        /// <param name="type"></param>
        private void GetViewportSnapshotAndUpdateAnalysisReportPages(ProjectionType type)
        {
            // Maps the projection onto the (isFrontal, isEd) pair: LateralEs becomes (false,
            // false). Unknown and other values take no snapshot.
            switch (type)
            {
                case ProjectionType.FrontalEd:
                    GetViewportSnapshotAndUpdateAnalysisReportPages(true, true);
                    break;

                case ProjectionType.FrontalEs:
                    GetViewportSnapshotAndUpdateAnalysisReportPages(true, false);
                    break;

                case ProjectionType.LateralEd:
                    GetViewportSnapshotAndUpdateAnalysisReportPages(false, true);
                    break;

                case ProjectionType.LateralEs:
                    GetViewportSnapshotAndUpdateAnalysisReportPages(false, false);
                    break;
            }
        }

        private void SetXvaStateInfo(VentricleAnalysisDefineEdit defineEdit)
        {
            // A null define edit is skipped.
            if (defineEdit != null)
            {
                // The detection type is looked up in m_DetectionTypes by the define edit's
                // projection type, so each projection keeps its own selection.
                defineEdit.XvaStateInfo.SelectedVentricleDetectionType =
                    m_DetectionTypes[defineEdit.XvaStateInfo.ProjectionType];

                // The correction type is not per projection; it is copied from the workflow
                // control's state into each define edit.
                defineEdit.XvaStateInfo.CorrectionType =
                    WorkFlowControl.XvaStateInfo.CorrectionType;
            }
        }

        private void SetViewsEvents()
        {
            // m_ViewEventsSet is set at the end whether or not each area existed, so an area that
            // was null on the first call is not wired by later calls.
            if (m_ViewEventsSet)
            {
                return;
            }
            
            // Each result area gets a ViewportAdded and a RemovingViewport handler. The radial and
            // regional pairs add and remove the snapshot subscriptions on their viewports.
            if (CenterlineAnalysisAreaControl != null)
            {
                CenterlineAnalysisAreaControl.CenterlineImageAreaBaseControl.CenterlineViewingViewModel.ViewportAdded += CenterlineViewingViewModelOnViewportAddedEventHandler;

                CenterlineAnalysisAreaControl.CenterlineImageAreaBaseControl.CenterlineViewingViewModel.RemovingViewport += CenterlineViewingViewModelOnRemovingViewportEventHandler;
            }

            if (RadialAnalysisAreaControl != null)
            {
                RadialAnalysisAreaControl.RadialImageAreaControl.RadialViewingViewModel.ViewportAdded += RadialViewingViewModelOnViewportAddedEventHandler;

                RadialAnalysisAreaControl.RadialImageAreaControl.RadialViewingViewModel.RemovingViewport += RadialViewingViewModelOnRemovingViewportEventHandler;
            }

            if (RegionalAnalysisAreaControl != null)
            {
                RegionalAnalysisAreaControl.RegionalImageAreaControl.RegionalViewingViewModel.ViewportAdded += RegionalViewingViewModelOnViewportAdded;

                RegionalAnalysisAreaControl.RegionalImageAreaControl.RegionalViewingViewModel.RemovingViewport += RegionalViewingViewModelOnRemovingViewport;
            }

            if (SlagerAnalysisAreaControl != null)
            {
                SlagerAnalysisAreaControl.SlagerImageAreaControl.SlagerViewingViewModel.ViewportAdded += SlagerViewingViewModelOnViewportAdded;

                SlagerAnalysisAreaControl.SlagerImageAreaControl.SlagerViewingViewModel.RemovingViewport += SlagerViewingViewModelOnRemovingViewport;
            }

            // Marks the handlers as wired so a repeated call does not subscribe them twice.
            m_ViewEventsSet = true;
        }
        /// <summary>
        /// This function clear the contour for respective ImageSetViewport and updates the T-Bar
        /// </summary>
        /// <param name="type"></param>
        private void ClearFrameContour(ProjectionType type)
        {
            // GetViewport may return null. The other projection's frame is still set to -1 even
            // when this viewport is missing.
            var viewport = GetViewport(type);
            // -1 means no contour frame; CanUpdateReport then allows snapshots on any frame.
            if (viewport != null)
                viewport.ContourFrame = -1;
            SetOtherProjectionFrame(type, -1);
        }

        protected AnalysisAreaBaseViewModel GetAnalysisArea<T>()
        {
            // Returns the first analysis area whose selected view is of type T, or null when none
            // matches. T is unconstrained, so any type compiles.
            return (from a in AnalysisControl.AnalysisAreas where a.SelectedAnalysisView is T select a).FirstOrDefault();
        }

        private bool IsLateralAvailableAndHasImages
        {
            get
            {
                // True when lateral is available and at least one of the two lateral image sets is
                // loaded. The lateral define edit builders also check their own set.
                return IsLateralAvailable
                       && ((LateralEdImageSet != null)
                           || (LateralEsImageSet != null));
            }
        }

        private void ShowContoursIfAvailable(ViewportViewModel viewport,
                                             VentricleAnalysisDefineEdit defineEdit,
                                             bool show)
        {
            // Analysis objects show only when showing is requested and either the viewport is on
            // its contour frame or relative overlays are locked. Otherwise they are hidden.
            if (show && (viewport.TimeFrameNumber == viewport.ContourFrame || viewport.LockRelativeOverlays))
            {
                defineEdit.SetAnalysisObjectsVisible(true);
            }
            else
            {
                defineEdit.SetAnalysisObjectsVisible(false);
            }

            var calibrationFrameNumber = -1;
            // No calibration frame leaves the number at -1, so calibration objects stay hidden
            // unless TimeFrameNumber is -1.
            var calibrationFrame = defineEdit.GetCalibrationFrame();
            if (calibrationFrame != null)
            {
                // One is added before comparing: a calibration FrameNumber of 4 makes calibration
                // objects visible only at TimeFrameNumber 5.
                calibrationFrameNumber = calibrationFrame.FrameNumber + 1;
            }

            if (show && viewport.TimeFrameNumber == calibrationFrameNumber)
            {
                defineEdit.SetCalibrationObjectsVisible(true);
            }
            else
            {
                defineEdit.SetCalibrationObjectsVisible(false);
            }

            // A null or empty measurement frame list leaves measurement visibility as it was. Even
            // show == false does not hide them in that case.
            if (viewport.TimeMeasurementsFrames != null && viewport.TimeMeasurementsFrames.Count > 0)
            {
                if (show && viewport.TimeMeasurementsFrames.Contains(viewport.TimeFrameNumber))
                {
                    defineEdit.SetMeasObjectsVisible(true);
                }
                else
                {
                    defineEdit.SetMeasObjectsVisible(false);
                }
            }
        }

        private void InitializeSnapshotLoadHandles()
        {
            // Cleared first, so a repeated render starts from a fresh set instead of adding the
            // same keys again.
            m_SnapshotLoadHandles.Clear();
            // Adds one handle per projection whose image set id is not Guid.Empty, so only loaded
            // projections are waited on.
            if (GetImageSetData(ProjectionType.FrontalEd).ImageSetId != Guid.Empty)
            {
                m_SnapshotLoadHandles.Add(ProjectionType.FrontalEd, true);
            }
            if (GetImageSetData(ProjectionType.FrontalEs).ImageSetId != Guid.Empty)
            {
                m_SnapshotLoadHandles.Add(ProjectionType.FrontalEs, true);
            }
            if (GetImageSetData(ProjectionType.LateralEd).ImageSetId != Guid.Empty)
            {
                m_SnapshotLoadHandles.Add(ProjectionType.LateralEd, true);
            }
            if (GetImageSetData(ProjectionType.LateralEs).ImageSetId != Guid.Empty)
            {
                m_SnapshotLoadHandles.Add(ProjectionType.LateralEs, true);
            }
            // The centerline page is always expected. LVA adds the regional, summary and radial
            // pages, giving up to eight handles with all four projections loaded.
            m_SnapshotLoadHandles.Add(VentricleResultPage.Centerline, true);
            if (m_IsLva)
            {
                m_SnapshotLoadHandles.Add(VentricleResultPage.RegionalView, true);
                m_SnapshotLoadHandles.Add(VentricleResultPage.Summary, true);
                m_SnapshotLoadHandles.Add(VentricleResultPage.RadialView, true);
            }
        }

        private void RenderOffScreen()
        {
            InitializeSnapshotLoadHandles();
            // The load handler is subscribed before rendering starts, so a load raised during
            // RenderOffScreen still reaches it. The render uses a fixed 1100 by 720 size.
            SnapshotUtils.OffScreenControlLoaded += SnapshotUtilsOnOffScreenControlLoaded;
            SnapshotUtils.RenderOffScreen(this, new Size(1100.0, 720.0));
        }

        private bool ImageSetsAlreadyPresent(IEnumerable<IImageSet> imageSets)
        {
            // Returns false at the first set that is none of the four current sets, and true
            // otherwise. Empty input gives true, and a null entry counts as present whenever any
            // current set is null.
            foreach (var imageSet in imageSets)
            {
                if (imageSet != FrontalEdImageSet
                    && imageSet != FrontalEsImageSet
                    && imageSet != LateralEdImageSet
                    && imageSet != LateralEsImageSet)
                    return false;
            }
            return true;
        }

        private VentricleDetectionType GetDefaultDetectionType()
        {
            // The default comes from the ventricle settings, not from any per-projection
            // selection.
            return VentricleSettings.VentricleDetectionType;
        }

        /// <summary>
        /// An empty hook that derived view models may override.
        /// </summary>
        protected virtual void UpdateVolumeMethod()
        {
        }

        private void SetEventsOnRadial()
        {
            // The radial view is reset to zero viewports and then given only the frontal ED image
            // set. Without that set it gets no image set here.
            RadialImageAreaControl.RadialViewingViewModel.NumberOfViewports = 0;

            if (FrontalEdImageSet != null)
            {
                RadialImageAreaControl.RadialViewingViewModel.AddImageSet(FrontalEdImageSet.ImageSetID);
            }

            // A one-shot subscription: the handler removes itself when the first viewport arrives.
            RadialImageAreaControl.RadialViewingViewModel.ViewportAdded += RadialViewingViewModelOnViewportAdded;
        }

        private void RadialViewportDefineEditOnContourAvailableEventHandler(object sender, EventArgs eventArgs)
        {
            // The cursor is stopped only inside the deferred action, so loading stays on until the
            // dispatcher reaches ContextIdle and snapshot mode is enabled.
            CursorsManager.StartLoading(true);
            // Dispatcher.CurrentDispatcher is the calling thread's dispatcher. ContextIdle
            // priority runs the action after pending higher-priority work such as layout and
            // render.
            Dispatcher.CurrentDispatcher.BeginInvoke(
                DispatcherPriority.ContextIdle,
                new Action(() =>
                {
                    try
                    {
                        if (RadialAnalysisAreaControl != null && RadialAnalysisAreaControl.Viewport != null)
                        {
                            RadialAnalysisAreaControl.Viewport.SnapshotMode = SnapshotMode.Enabled;
                        }
                    }
                    finally
                    {
                        CursorsManager.StopLoading(false);
                    }
                }));
        }

        private void RadialViewingViewModelOnViewportAdded(ViewportViewModel viewport)
        {
            // Unsubscribed first, so only the first added radial viewport gets a result define
            // edit.
            RadialImageAreaControl.RadialViewingViewModel.ViewportAdded -= RadialViewingViewModelOnViewportAdded;

            RadialImageAreaControl.RadialViewport.ViewportControlsVisibility = System.Windows.Visibility.Collapsed;

            // The radial result define edit has no projection (Unknown). Events are locked and it
            // is marked as a result viewport, with the radial viewport's frame and measurement
            // define edit.
            RadialImageAreaControl.RadialViewportDefineEdit = new VentricleAnalysisDefineEdit(XvaSession,
                                                                          VentricleSettings,
                                                                          GetFrame(RadialImageAreaControl.RadialViewport, true),
                                                                          RadialImageAreaControl.RadialViewport.MeasDefineEdit,
                                                                          m_IsLva,
                                                                          ProjectionType.Unknown,
                                                                          WorkFlowControl.FrontalCalibrationViewModel.CalStateInfo,
                                                                          WorkFlowControl.LateralCalibrationViewModel.CalStateInfo,
                                                                          viewport.InstanceId)
            {
                LockEvents = true,
                IsResultViewport =
                    true
            };
            // The image area control handles viewport attachment. Contour availability triggers
            // the deferred switch to snapshot mode.
            RadialImageAreaControl.RadialViewportDefineEdit.ViewportAttached += RadialImageAreaControl.RadialViewportDefineEditOnViewportAttached;
            RadialImageAreaControl.RadialViewportDefineEdit.ContourAvailable += RadialViewportDefineEditOnContourAvailableEventHandler;
        }

        private void RadialViewingViewModelOnViewportAddedEventHandler(ViewportViewModel viewport)
        {
            // This persistent handler, wired by SetViewsEvents, is separate from the one-shot
            // ViewportAdded handler. It forwards every snapshot of the viewport as the radial
            // report page.
            viewport.SnapshotTakenEvent += RadialViewportOnSnapshotTakenEvent;
        }

        private void RadialViewportOnSnapshotTakenEvent(SnapshotTakenEventArgs args)
        {
            // Passes the radial area control and the snapshot to SnapshotAvailable, tagged as the
            // RadialView page.
            SnapshotAvailable(RadialAnalysisAreaControl, args.Snapshot, VentricleResultPage.RadialView);
        }

        private void RadialViewingViewModelOnRemovingViewportEventHandler(ViewportViewModel viewport)
        {
            // Unsubscribes when the viewport is being removed, so a removed viewport no longer
            // feeds the report.
            viewport.SnapshotTakenEvent -= RadialViewportOnSnapshotTakenEvent;
        }

        private void SetEventsOnRegional()
        {
            // The regional view mirrors the radial one: it is reset to zero viewports and given
            // only the frontal ED image set, if loaded.
            RegionalImageAreaControl.RegionalViewingViewModel.NumberOfViewports = 0;

            if (FrontalEdImageSet != null)
            {
                RegionalImageAreaControl.RegionalViewingViewModel.AddImageSet(FrontalEdImageSet.ImageSetID);
            }

            // One-shot, like the radial handler; RegionalViewViewModelOnViewportAdded unsubscribes
            // itself.
            RegionalImageAreaControl.RegionalViewingViewModel.ViewportAdded += RegionalViewViewModelOnViewportAdded;
        }

        private void RegionalViewportDefineEditOnContourAvailableEventHandler(object sender, EventArgs eventArgs)
        {
            // The cursor stays in loading state until the ContextIdle action has enabled regional
            // snapshot mode, and finally stops it even if that throws.
            CursorsManager.StartLoading(true);
            Dispatcher.CurrentDispatcher.BeginInvoke(
                DispatcherPriority.ContextIdle,
                new Action(() =>
                {
                    try
                    {
                        if (RegionalAnalysisAreaControl != null && RegionalAnalysisAreaControl.Viewport != null)
                        {
                            RegionalAnalysisAreaControl.Viewport.SnapshotMode = SnapshotMode.Enabled;
                        }
                    }
                    finally
                    {
                        CursorsManager.StopLoading(false);
                    }
                }));
        }

        private void RegionalViewViewModelOnViewportAdded(ViewportViewModel viewport)
        {
            // Removed at once, so a second regional viewport does not replace the result define
            // edit.
            RegionalImageAreaControl.RegionalViewingViewModel.ViewportAdded -= RegionalViewViewModelOnViewportAdded;

            RegionalImageAreaControl.RegionalViewport.ViewportControlsVisibility = System.Windows.Visibility.Collapsed;

            // Built like the radial result define edit: Unknown projection, events locked, marked
            // as a result viewport.
            RegionalImageAreaControl.RegionalViewportDefineEdit = new VentricleAnalysisDefineEdit(XvaSession,
                                                                               VentricleSettings,
                                                                               GetFrame(RegionalImageAreaControl.RegionalViewport, true),
                                                                               RegionalImageAreaControl.RegionalViewport.MeasDefineEdit,
                                                                               m_IsLva,
                                                                               ProjectionType.Unknown,
                                                                               WorkFlowControl.FrontalCalibrationViewModel.CalStateInfo,
                                                                               WorkFlowControl.LateralCalibrationViewModel.CalStateInfo,
                                                                               viewport.InstanceId)
            {
                LockEvents = true,
                IsResultViewport =
                    true
            };
            // The same wiring as radial: attachment goes to the image area control, and contour
            // availability enables snapshot mode later.
            RegionalImageAreaControl.RegionalViewportDefineEdit.ViewportAttached += RegionalImageAreaControl.RegionalViewportDefineEditOnViewportAttached;
            RegionalImageAreaControl.RegionalViewportDefineEdit.ContourAvailable += RegionalViewportDefineEditOnContourAvailableEventHandler;
        }

        private void RegionalViewingViewModelOnRemovingViewport(ViewportViewModel viewport)
        {
            // Removes the snapshot subscription added through SetViewsEvents when a regional
            // viewport goes away.
            viewport.SnapshotTakenEvent -= RegionalViewportOnSnapshotTakenEvent;
        }

        private void RegionalViewportOnSnapshotTakenEvent(SnapshotTakenEventArgs args)
        {
            // Forwards the regional snapshot with the regional area control, tagged as the
            // RegionalView page.
            SnapshotAvailable(RegionalAnalysisAreaControl, args.Snapshot, VentricleResultPage.RegionalView);
        }
    }
}
