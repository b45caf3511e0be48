/*
 * Wires the events of four ventricle viewports (frontal and lateral, each at ED and ES) into
 * shared helpers keyed by ProjectionType. Viewport-added handlers configure a new viewport and set
 * its m_AddedViewports flag. When the define-edit later attaches, UpdateCursor clears that flag
 * and stops the loading cursor. Contour-available handlers store an ImageSetData in XvaSession and
 * pass the contour frame to the other phase's viewport in the same plane. They also queue a report
 * snapshot at Render priority. Contour deletion clears both frame markers to -1.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using ZalnoVex.AnalysisApplication.BaseAnalysisModules;
using ZalnoVex.AnalysisApplication.Common;
using ZalnoVex.AnalysisApplication.ImageSet;
using ZalnoVex.AnalysisApplication.XRayImageSet;
using ZalnoVex.AnalysisApplication.XRayViewing;
using ZalnoVex.Xva.Data;
using ZalnoVex.Language.Properties;
using ZalnoVex.AnalysisApplication.MeasurementGraph;
using ZalnoVex.VentricleAnalysis.DefineEdit;
using ZalnoVex.Measurements.MeasDefineEdit;
using ZalnoVex.AnalysisApplication.XRayManipulation;
using ZalnoVex.AnalysisApplication.UISnapshot;
using ZalnoVex.Caas;
using ZalnoVex.AnalysisApplication.Examinations;
using ZalnoVex.AnalysisApplication.Viewing;
using MVVMFoundation.Commands;
using ZalnoVex.AnalysisApplication.Viewing.ReferencedObservables;
using ZalnoVex.VentricleAnalysis.DefineEdit.XvaDetector;
using System.Windows.Threading;

namespace ZalnoVex.Xva.UI
{
    /// <summary>
    /// It is base view model for XVA ViewModel for different clients
    /// </summary>
    public abstract partial class XvaBaseViewModel : MultipleImageSetAnalysisViewModel
    {
        /// <summary>
        /// Sends one frame number to the centerline, radial, regional and Slager result viewports.
        /// Any control or viewport that is still null is skipped, so this can run before those
        /// pages are built.
        /// </summary>
        private void SetImageAreaFrame(int currentFrameNumber)
        {
            if (CenterlineImageAreaControl != null && CenterlineImageAreaControl.CenterlineViewport != null)
            {
                CenterlineImageAreaControl.CenterlineViewport.TimeFrameNumber = currentFrameNumber;
            }
            if (RadialImageAreaControl != null && RadialImageAreaControl.RadialViewport != null)
            {
                RadialImageAreaControl.RadialViewport.TimeFrameNumber = currentFrameNumber;
            }
            if (RegionalImageAreaControl != null && RegionalImageAreaControl.RegionalViewport != null)
            {
                RegionalImageAreaControl.RegionalViewport.TimeFrameNumber = currentFrameNumber;
            }
            if (SlagerImageAreaControl != null && SlagerImageAreaControl.SlagerViewport != null)
            {
                SlagerImageAreaControl.SlagerViewport.TimeFrameNumber = currentFrameNumber;
            }
        }

        /// <summary>
        /// Selection is reported before the define-edit check, so selecting still works while no
        /// define-edit is attached. Other property changes go to ViewportPropertyChanged along with
        /// the frame last stored for a frontal ED contour.
        /// </summary>
        private void FrontalEDVentricleViewportOnPropertyChangedEventHandler(object sender, PropertyChangedEventArgs eventArgs)
        {
            var vp = sender as ViewportViewModel;
            if (vp == null) return;

            // Only a change that leaves the viewport selected counts; a change to IsSelected that
            // deselects it reports nothing.
            if (eventArgs.PropertyName == "IsSelected" && vp.IsSelected)
            {
                ViewportSelected(ProjectionType.FrontalEd);
            }

            if (VentricleImageAreaControl.FrontalEDViewportDefineEdit == null) return;

            ViewportPropertyChanged(vp, VentricleImageAreaControl.FrontalEDViewportDefineEdit, eventArgs, ProjectionType.FrontalEd, m_FrontalEdFrameWithContour);
        }

        /// <summary>
        /// Same steps as the frontal ED handler, for frontal ES and its stored contour frame.
        /// </summary>
        private void FrontalESVentricleViewportOnPropertyChangedEventHandler(object sender, PropertyChangedEventArgs eventArgs)
        {
            var vp = sender as ViewportViewModel;
            if (vp == null) return;

            if (eventArgs.PropertyName == "IsSelected" && vp.IsSelected)
            {
                ViewportSelected(ProjectionType.FrontalEs);
            }

            if (VentricleImageAreaControl.FrontalESViewportDefineEdit == null) return;

            ViewportPropertyChanged(vp, VentricleImageAreaControl.FrontalESViewportDefineEdit, eventArgs, ProjectionType.FrontalEs, m_FrontalEsFrameWithContour);
        }

        /// <summary>
        /// Same steps as the frontal ED handler, for lateral ED.
        /// </summary>
        private void LateralEDVentricleViewportOnPropertyChangedEventHandler(object sender, PropertyChangedEventArgs eventArgs)
        {
            var vp = sender as ViewportViewModel;
            if (vp == null) return;

            if (eventArgs.PropertyName == "IsSelected" && vp.IsSelected)
            {
                ViewportSelected(ProjectionType.LateralEd);
            }


            if (VentricleImageAreaControl.LateralEDViewportDefineEdit == null) return;

            ViewportPropertyChanged(vp, VentricleImageAreaControl.LateralEDViewportDefineEdit, eventArgs, ProjectionType.LateralEd, m_LateralEdFrameWithContour);
        }

        /// <summary>
        /// Same steps as the frontal ED handler, for lateral ES.
        /// </summary>
        private void LateralESVentricleViewportOnPropertyChangedEventHandler(object sender, PropertyChangedEventArgs eventArgs)
        {
            var vp = sender as ViewportViewModel;
            if (vp == null) return;

            if (eventArgs.PropertyName == "IsSelected" && vp.IsSelected)
            {
                ViewportSelected(ProjectionType.LateralEs);
            }

            if (VentricleImageAreaControl.LateralESViewportDefineEdit == null) return;

            ViewportPropertyChanged(vp, VentricleImageAreaControl.LateralESViewportDefineEdit, eventArgs, ProjectionType.LateralEs, m_LateralEsFrameWithContour);
        }

        /// <summary>
        /// The four viewport-added handlers ignore the viewport they receive.
        /// ViewModelViewportAdded looks it up again through GetViewport(type).
        /// </summary>
        private void FrontalEDVentricleViewingViewModelOnViewportAddedEventHandler(ViewportViewModel viewport)
        {
            ViewModelViewportAdded(ProjectionType.FrontalEd);
        }

        private void FrontalESVentricleViewingViewModelOnViewportAddedEventHandler(ViewportViewModel viewport)
        {
            ViewModelViewportAdded(ProjectionType.FrontalEs);
        }

        private void LateralEDVentricleViewingViewModelOnViewportAddedEventHandler(ViewportViewModel viewport)
        {
            ViewModelViewportAdded(ProjectionType.LateralEd);
        }

        private void LateralESVentricleViewingViewModelOnViewportAddedEventHandler(ViewportViewModel viewport)
        {
            ViewModelViewportAdded(ProjectionType.LateralEs);
        }

        /// <summary>
        /// Sets up a viewport that has just been added for one projection. If no viewport is found,
        /// nothing happens and the added flag stays unset.
        /// </summary>
        private void ViewModelViewportAdded(ProjectionType type)
        {
            // Unknown maps to no viewport, so nothing is set up.
            if (type == ProjectionType.Unknown)
            {
                return;
            }
            var imageSet = GetImageSet(type) as XRayImageSet;
            var viewport = GetViewport(type);

            if (viewport != null)
            {
                viewport.Selectable = true;

                viewport.FullScreenState = GetFullscreenState(type);

                // Marks a load in progress for this projection. SetFrameOnNewViewport and
                // UpdateCursor read this flag when the define-edit attaches, and UpdateCursor
                // clears it.
                m_AddedViewports[type] = true;

                viewport.Tag = AnalysisSession.Name;

                AddXvaOverlayButton(viewport);

                // The loop button shows only when the image set has more than one time frame or
                // space frame. A single image with 1 and 1 hides it, and so does an image set that
                // is not an XRayImageSet.
                viewport.IsLoopUnderContourButtonVisible = (imageSet != null && (imageSet.TimeFramesCount > 1 || imageSet.SpaceFramesCount > 1));

                // A null AttachedMenuItemsInsertOne is the test for menus not yet attached, so a
                // viewport added again does not get a second set of items.
                if (viewport.AttachedMenuItemsInsertOne == null)
                {
                    AttachMenuItems(viewport);
                    viewport.ClearViewportEnabled = false;
                }

                // The image set is applied only the first time for each projection, and the
                // initialized flag is set afterwards.
                if (!GetInitialized(type))
                {
                    SetNewImageSet(viewport.ImageSetId, type);
                    SetInitialized(type, true);
                }

                viewport.RelativeOverlayVisible = true;
                viewport.FullScreenButtonVisibility = Visibility.Visible;
                var isFrontal = GetOrientation(type) == ImageSetOrientation.Frontal;
                // Whether the viewport shows the ED phase of its plane.
                var isEd = isFrontal ? type == ProjectionType.FrontalEd : type == ProjectionType.LateralEd;
                var examination = BaseAnalysisModule.GetExamination(this);
                // Paste is enabled only if an examination exists and the clipboard holds something
                // for its examination id.
                if (examination != null && !ClipboardManager.IsEmpty(examination.Examination.ExaminationId))
                {
                    VentricleImageAreaControl.SetMenuEnabled(Resources.LBL_PASTE_CF, true, isFrontal, isEd,
                         Visibility.Visible);
                }
            }
        }

        /// <summary>
        /// Adds the result-area button to the utility panel. If the viewport has no panel, no
        /// button is added.
        /// </summary>
        private void AddXvaOverlayButton(XRayViewportViewModel viewport)
        {
            if (viewport == null)
            {
                return;
            }
            if (viewport.XrayViewportUtilityButtonsPanel != null)
            {
                viewport.XrayViewportUtilityButtonsPanel.AddButton(
                OverlayHelper.CreateResultAreaCathlabButton(viewport, MaximizeWithResultsCallback));
            }
        }

        /// <summary>
        /// Ignores its argument and refreshes the results from the current XvaSession.
        /// </summary>
        private void MaximizeWithResultsCallback(object xRayViewportViewModel)
        {
            VentricleAnalysisResultChanged(XvaSession);
        }

        /// <summary>
        /// Change full screen visibility of current viewport
        /// </summary>
        /// <param name="viewport">Viewport</param>
        /// <param name="projection">Projection</param>
        private void ChangeFullScreenVisibility(XRayViewportViewModel viewport, ProjectionType projection)
        {
            // The new state is stored for the projection only while VentricleImageAreaControl
            // exists. The viewport itself is always updated below.
            if (viewport == null)
            {
                return;
            }

            if (VentricleImageAreaControl != null)
            {
                SetFullscreenState(projection, viewport.FullScreenState);
            }

            // FullScreen and Normal both make the viewport selectable and select it. Maximize
            // makes it unselectable. Any other state leaves selection as it was.
            if (viewport.FullScreenState == FullscreenState.FullScreen ||
               viewport.FullScreenState == FullscreenState.Normal)
            {
                OverlayHelper.UpdateCathlabOverlays(viewport, false);
                viewport.Selectable = true;
                viewport.IsSelected = true;
            }
            else if (viewport.FullScreenState == FullscreenState.Maximize)
            {
                viewport.Selectable = false;
            }

            RefreshContextMenu(GetOrientation(projection));
            SetControlsVisibility(viewport.FullScreenState);
        }

        /// <summary>
        /// The workflow is hidden only in FullScreen, and the analysis control shows only in
        /// Normal. For example, Maximize keeps the workflow visible but hides the analysis control.
        /// </summary>
        private void SetControlsVisibility(FullscreenState state)
        {
            IsWorkflowVisible = state != FullscreenState.FullScreen;

            if (AnalysisControl != null)
            {
                AnalysisControl.IsVisible = state == FullscreenState.Normal;
            }

            UpdateResultsVisibility();
        }

        /// <summary>
        /// Results show only when every viewport of the selected orientation is missing or in
        /// Normal state. For example, frontal ED in Normal with frontal ES maximized hides them.
        /// </summary>
        private void UpdateResultsVisibility()
        {
            if (VentricleViewResults != null)
            {
                if (IsFrontalSelected)
                {
                    VentricleViewResults.IsVisible = GetProjectionTypes(ImageSetOrientation.Frontal).All(p => GetViewport(p) == null || GetViewport(p).FullScreenState == FullscreenState.Normal);
                }
                else
                {
                    VentricleViewResults.IsVisible = GetProjectionTypes(ImageSetOrientation.Lateral).All(p => GetViewport(p) == null || GetViewport(p).FullScreenState == FullscreenState.Normal);
                }
            }
        }

        /// <summary>
        /// Clears m_ImagesetMoving once the viewport for this projection exists and was just added.
        /// Otherwise the flag is left as it is.
        /// </summary>
        private void SetFrameOnNewViewport(ProjectionType type)
        {
            if (GetViewport(type) != null && m_AddedViewports[type] && m_ImagesetMoving)
            {
                m_ImagesetMoving = false;
            }
        }

        /// <summary>
        /// Stops the loading cursor once per add. Clearing the flag first means a later attach for
        /// the same projection does not stop it again.
        /// </summary>
        private void UpdateCursor(ProjectionType type)
        {
            if (m_AddedViewports[type])
            {
                m_AddedViewports[type] = false;
                CursorsManager.StopLoading(false);
            }
        }

        #region DefineEdit Events Handlers

        /// <summary>
        /// The four attach handlers only add their projection. The shared method checks the sender
        /// type.
        /// </summary>
        private void FrontalEDViewportAttachedEventHandler(object sender, ViewportAttachedEventArgs eventArgs)
        {
            ViewportDefineEditOnViewportAttached(ProjectionType.FrontalEd, sender);
        }

        private void FrontalESViewportAttachedEventHandler(object sender, ViewportAttachedEventArgs eventArgs)
        {
            ViewportDefineEditOnViewportAttached(ProjectionType.FrontalEs, sender);
        }

        private void LateralEDViewportDefineEditOnViewportAttached(object sender, ViewportAttachedEventArgs viewportAttachedEventArgs)
        {
            ViewportDefineEditOnViewportAttached(ProjectionType.LateralEd, sender);
        }

        private void LateralESViewportDefineEditOnViewportAttached(object sender, ViewportAttachedEventArgs viewportAttachedEventArgs)
        {
            ViewportDefineEditOnViewportAttached(ProjectionType.LateralEs, sender);
        }

        /// <summary>
        /// Runs each time a define-edit attaches to the viewport of one projection. A sender that
        /// is not a VentricleAnalysisDefineEdit is ignored.
        /// </summary>
        private void ViewportDefineEditOnViewportAttached(ProjectionType type, object sender)
        {
            var defineEdit = sender as VentricleAnalysisDefineEdit;
            if (defineEdit == null)
                return;

            defineEdit.RedrawObjects();
            // Only frontal ED refreshes the result pages, because UpdateResultPagesImageSet always
            // takes the frontal ED image set.
            if (type == ProjectionType.FrontalEd)
            {
                UpdateResultPagesImageSet();
            }
            var currDefineEdit = GetDefineEdit(type);
            var currViewport = GetViewport(type);
            if (currDefineEdit != null && currViewport != null)
            {
                // The link is made only when the viewport already has a measurement define-edit.
                if (currViewport.MeasDefineEdit != null)
                {
                    currDefineEdit.SetMeasDefineEdit(currViewport.MeasDefineEdit);
                }
                // Events stay locked while there is no measurement define-edit to work with.
                currDefineEdit.LockEvents = currViewport.MeasDefineEdit == null;
                // The detection type comes from the per-projection map. The correction type is
                // copied from the workflow control, so it matches the workflow each time a
                // define-edit attaches.
                currDefineEdit.XvaStateInfo.SelectedVentricleDetectionType = m_DetectionTypes[type];
                currDefineEdit.XvaStateInfo.CorrectionType = WorkFlowControl.XvaStateInfo.CorrectionType;
            }

            RefreshContextMenu(type);
            SetFrameOnNewViewport(type);

            SetAutoDetectedFrameOnNewViewport(type);
            // Remove returns true only if this projection was waiting to be selected, so a
            // requested selection is applied once.
            if (m_ViewportToSelect.Remove(type) && currViewport != null)
            {
                currViewport.IsSelected = true;
            }
            // Fallback: if nothing is selected in this orientation, this viewport is selected so
            // the orientation always ends up with one.
            if (GetSelectedViewport(GetOrientation(type)) == null && currViewport != null)
            {
                currViewport.IsSelected = true;
            }

            // The cursor is released only after all the setup above, then the report snapshot is
            // taken.
            UpdateCursor(type);
            GetViewportSnapshotAndUpdateAnalysisReportPages(type);
        }

        /// <summary>
        /// Empty hook in this class; the base version does nothing with the image set or
        /// orientation.
        /// </summary>
        protected virtual void DetermineAutoEdEsFrames(IImageSet imageSet, ImageSetOrientation imageSetOrientation)
        {
        }

        #endregion

        /// <summary>
        /// Puts the frontal ED image set on the centerline result page and refreshes that page's
        /// define-edit and graph. It returns early without a frontal ED set or a centerline
        /// control.
        /// </summary>
        private void UpdateResultPagesImageSet()
        {
            if (FrontalEdImageSet == null || CenterlineAnalysisAreaControl == null)
            {
                return;
            }

            var centerlineImageArea = CenterlineAnalysisAreaControl.CenterlineImageAreaBaseControl;

            var id = FrontalEdImageSet.ImageSetID;

            centerlineImageArea.CenterlineViewingViewModel.SetImageSetOnViewport(
                centerlineImageArea.CenterlineViewport, id);
            centerlineImageArea.RefreshDefineEdit();

            CenterlineAnalysisAreaControl.CenterlineBaseGraphAreaBaseControl.UpdateImage(id);

            // The radial, regional and Slager pages follow only when m_IsLva is set and the
            // lateral plane is available.
            if (m_IsLva && IsLateralAvailable)
            {
                var radialImageArea = RadialAnalysisAreaControl.RadialImageAreaControl;
                var regionalImageArea = RegionalAnalysisAreaControl.RegionalImageAreaControl;
                var slagerImageArea = SlagerAnalysisAreaControl.SlagerImageAreaControl;

                radialImageArea.RadialViewingViewModel.SetImageSetOnViewport(radialImageArea.RadialViewport, id);
                radialImageArea.RefreshDefineEdit();
                RadialAnalysisAreaControl.RadialGraphAreaControl.UpdateData(id);

                regionalImageArea.RegionalViewingViewModel.SetImageSetOnViewport(regionalImageArea.RegionalViewport, id);
                regionalImageArea.RefreshDefineEdit();
                RegionalAnalysisAreaControl.RegionalGraphAreaControl.UpdateData(id);

                slagerImageArea.SlagerViewingViewModel.SetImageSetOnViewport(slagerImageArea.SlagerViewport, id);
                slagerImageArea.RefreshDefineEdit();
                SlagerAnalysisAreaControl.SlagerGraphAreaControl.UpdateData(id);
            }
        }

        /// <summary>
        /// The sender carries the frame as a boxed int; anything else makes the unboxing cast
        /// throw. A value of -1 is ignored. Other values are raised by one before being set, so
        /// sender 0 moves the viewport to TimeFrameNumber 1.
        /// </summary>
        private void FrontalEDGoToFrameWithContourEventHandler(object sender, EventArgs eventArgs)
        {
            var frameNumber = (int)sender;

            if (frameNumber != -1)
            {
                VentricleImageAreaControl.FrontalEDViewport.TimeFrameNumber = frameNumber + 1;
            }
        }

        /// <summary>
        /// Same as the frontal ED handler, for the frontal ES viewport.
        /// </summary>
        private void FrontalESGoToFrameWithContourEventHandler(object sender, EventArgs eventArgs)
        {
            var frameNumber = (int)sender;

            if (frameNumber != -1)
            {
                VentricleImageAreaControl.FrontalESViewport.TimeFrameNumber = frameNumber + 1;
            }
        }

        /// <summary>
        /// Same as the frontal ED handler, for the lateral ED viewport.
        /// </summary>
        private void LateralEDGoToFrameWithContourEventHandler(object sender, EventArgs eventArgs)
        {
            var frameNumber = (int)sender;

            if (frameNumber != -1)
            {
                VentricleImageAreaControl.LateralEDViewport.TimeFrameNumber = frameNumber + 1;
            }
        }

        /// <summary>
        /// Same as the frontal ED handler, for the lateral ES viewport.
        /// </summary>
        private void LateralESGoToFrameWithContourEventHandler(object sender, EventArgs eventArgs)
        {
            var frameNumber = (int)sender;

            if (frameNumber != -1)
            {
                VentricleImageAreaControl.LateralESViewport.TimeFrameNumber = frameNumber + 1;
            }
        }

        #region Edit Contours

        /// <summary>
        /// Builds a message key from the phase of the given type. ED is chosen when the lower-cased
        /// enum name contains "ed". FrontalEd ("frontaled") gives "WarningEDRedetectBasedOnES".
        /// FrontalEs ("frontales") and Unknown give "WarningESRedetectBasedOnED".
        /// </summary>
        private string GetRedetectMessage(ProjectionType type)
        {
            var redetectedPhase = "ES";
            var basePhase = "ED";

            // This is a plain substring test on the enum name, so every projection name matters.
            if (type.ToString().ToLower().Contains("ed"))
            {
                redetectedPhase = "ED";
                basePhase = "ES";
            }

            return string.Format("Warning{0}RedetectBasedOn{1}", redetectedPhase, basePhase);
        }

        /// <summary>
        /// After a contour appears on one phase, the other phase in the same plane is redetected.
        /// This happens only when ShouldRedetect allows it, that phase already has a contour, and
        /// this phase's contour was auto-detected.
        /// </summary>
        private void RedetectAutoContour(ProjectionType type)
        {
            var otherProjType = GetOtherPhaseInSamePlane(type);
            if (ShouldRedetect(otherProjType) && GetImageSetData(otherProjType).CountourAvailable && GetDefineEdit(type).AutoContourDetected)
            {
                // The flag is true only while RedetectContour runs for the other phase.
                m_RedetectingPlaneContour = true;
                // The warning goes through HandleException with an empty Guid, and the key names
                // the phase being redetected.
                HandleException(Guid.Empty, GetRedetectMessage(otherProjType), "RedetectAutoContour");
                RedetectContour(otherProjType);
                m_RedetectingPlaneContour = false;
            }
        }

        /// <summary>
        /// The loading cursor is started here and stopped in finally, so it stops even if a step
        /// throws.
        /// </summary>
        private void FrontalEdViewportDefineEditOnContourAvailableEventHandler(object sender, AvailableEventArgs eventArgs)
        {
            try
            {
                CursorsManager.StartLoading(true);

                if (eventArgs.Available)
                {
                    // The current frame becomes the contour frame, in both the handler field and
                    // the viewport, before the redetect step reads it.
                    m_FrontalEdFrameWithContour = VentricleImageAreaControl.FrontalEDViewport.TimeFrameNumber;
                    VentricleImageAreaControl.FrontalEDViewport.ContourFrame = VentricleImageAreaControl.FrontalEDViewport.TimeFrameNumber;
                    RedetectAutoContour(ProjectionType.FrontalEd);
                }

                // The stored ContourFrameNumber is -1 when the contour is gone. CurrentFrameNumber
                // and FrameCount are still recorded.
                XvaSession.SetProjectionData(ProjectionType.FrontalEd, new ImageSetData()
                {
                    CountourAvailable = eventArgs.Available,
                    ImageSetId = FrontalEdImageSet.ImageSetID,
                    ContourFrameNumber = eventArgs.Available ? VentricleImageAreaControl.FrontalEDViewport.TimeFrameNumber : -1,
                    FrameCount = VentricleImageAreaControl.FrontalEDViewport.TimeFramesCount,
                    CurrentFrameNumber = VentricleImageAreaControl.FrontalEDViewport.TimeFrameNumber
                });

                // Passes the stored contour frame to the ES viewport, so a removed contour gives
                // it -1.
                SetOtherProjectionFrame(ProjectionType.FrontalEd, GetImageSetData(ProjectionType.FrontalEd).ContourFrameNumber);

                // The snapshot is queued on the current thread's dispatcher at Render priority, so
                // it runs after this handler returns. The flags are (true, true) here, (true,
                // false) for frontal ES, (false, true) for lateral ED and (false, false) for
                // lateral ES.
                Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
                {
                    GetViewportSnapshotAndUpdateAnalysisReportPages(true, true);
                }));

                RefreshContextMenu(ProjectionType.FrontalEd);
            }
            finally
            {
                CursorsManager.StopLoading(true);
            }
        }


        /// <summary>
        /// The snapshot is queued as in the contour handlers. The menus follow the frontal ED
        /// contour and the epicardial wall. The wall menu needs the contour, Draw also needs no
        /// wall, and Remove also needs a wall. For example, with a contour and a new wall, Draw is
        /// disabled and Remove is enabled.
        /// </summary>
        private void FrontalEDViewportDefineEditOnEpicardialContourAvailable(object sender, AvailableEventArgs e)
        {
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
            {
                GetViewportSnapshotAndUpdateAnalysisReportPages(true, true);
            }));

            VentricleImageAreaControl.SetMenuEnabled(Resources.LBL_EPICARD_WALL, m_WorkflowControl.IsFrontalEDContourAvailable, true, true, Visibility.Visible);
            VentricleImageAreaControl.SetMenuEnabled(Resources.LBL_DRAW_EPICARD_WALL, m_WorkflowControl.IsFrontalEDContourAvailable && !e.Available, true, true, Visibility.Visible);
            VentricleImageAreaControl.SetMenuEnabled(Resources.LBL_REMOVE_EPICARD_WALL, m_WorkflowControl.IsFrontalEDContourAvailable && e.Available, true, true, Visibility.Visible);
        }

        /// <summary>
        /// Same sequence as the frontal ED handler, for frontal ES; the redetect step targets
        /// frontal ED.
        /// </summary>
        private void FrontalEsViewportDefineEditOnContourAvailableEventHandler(object sender, AvailableEventArgs eventArgs)
        {
            try
            {
                CursorsManager.StartLoading(true);
                if (eventArgs.Available)
                {
                    m_FrontalEsFrameWithContour = VentricleImageAreaControl.FrontalESViewport.TimeFrameNumber;
                    VentricleImageAreaControl.FrontalESViewport.ContourFrame = VentricleImageAreaControl.FrontalESViewport.TimeFrameNumber;
                    RedetectAutoContour(ProjectionType.FrontalEs);
                }

                XvaSession.SetProjectionData(ProjectionType.FrontalEs, new ImageSetData()
                {
                    CountourAvailable = eventArgs.Available,
                    ImageSetId = FrontalEsImageSet.ImageSetID,
                    ContourFrameNumber = eventArgs.Available ? VentricleImageAreaControl.FrontalESViewport.TimeFrameNumber : -1,
                    FrameCount = VentricleImageAreaControl.FrontalESViewport.TimeFramesCount,
                    CurrentFrameNumber = VentricleImageAreaControl.FrontalESViewport.TimeFrameNumber
                });

                SetOtherProjectionFrame(ProjectionType.FrontalEs, GetImageSetData(ProjectionType.FrontalEs).ContourFrameNumber);

                Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
                {
                    GetViewportSnapshotAndUpdateAnalysisReportPages(true, false);
                }));

                RefreshContextMenu(ProjectionType.FrontalEs);
            }
            finally
            {
                CursorsManager.StopLoading(true);
            }
        }

        /// <summary>
        /// Same sequence as the frontal ED handler, for lateral ED; the redetect step targets
        /// lateral ES.
        /// </summary>
        private void LateralEdViewportDefineEditOnContourAvailableEventHandler(object sender, AvailableEventArgs eventArgs)
        {
            try
            {
                CursorsManager.StartLoading(true);
                if (eventArgs.Available)
                {
                    m_LateralEdFrameWithContour = VentricleImageAreaControl.LateralEDViewport.TimeFrameNumber;
                    VentricleImageAreaControl.LateralEDViewport.ContourFrame = VentricleImageAreaControl.LateralEDViewport.TimeFrameNumber;
                    RedetectAutoContour(ProjectionType.LateralEd);
                }

                XvaSession.SetProjectionData(ProjectionType.LateralEd, new ImageSetData()
                {
                    CountourAvailable = eventArgs.Available,
                    ImageSetId = LateralEdImageSet.ImageSetID,
                    ContourFrameNumber = eventArgs.Available ? VentricleImageAreaControl.LateralEDViewport.TimeFrameNumber : -1,
                    FrameCount = VentricleImageAreaControl.LateralEDViewport.TimeFramesCount,
                    CurrentFrameNumber = VentricleImageAreaControl.LateralEDViewport.TimeFrameNumber
                });

                SetOtherProjectionFrame(ProjectionType.LateralEd, GetImageSetData(ProjectionType.LateralEd).ContourFrameNumber);

                Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
                {
                    GetViewportSnapshotAndUpdateAnalysisReportPages(false, true);
                }));

                RefreshContextMenu(ProjectionType.LateralEd);
            }
            finally
            {
                CursorsManager.StopLoading(true);
            }
        }

        /// <summary>
        /// Same sequence as the frontal ED handler, for lateral ES; the redetect step targets
        /// lateral ED.
        /// </summary>
        private void LateralEsViewportDefineEditOnContourAvailableEventHandler(object sender, AvailableEventArgs eventArgs)
        {
            try
            {
                CursorsManager.StartLoading(true);
                if (eventArgs.Available)
                {
                    m_LateralEsFrameWithContour = VentricleImageAreaControl.LateralESViewport.TimeFrameNumber;
                    VentricleImageAreaControl.LateralESViewport.ContourFrame = VentricleImageAreaControl.LateralESViewport.TimeFrameNumber;
                    RedetectAutoContour(ProjectionType.LateralEs);
                }

                XvaSession.SetProjectionData(ProjectionType.LateralEs, new ImageSetData()
                {
                    CountourAvailable = eventArgs.Available,
                    ImageSetId = LateralEsImageSet.ImageSetID,
                    ContourFrameNumber = eventArgs.Available ? VentricleImageAreaControl.LateralESViewport.TimeFrameNumber : -1,
                    FrameCount = VentricleImageAreaControl.LateralESViewport.TimeFramesCount,
                    CurrentFrameNumber = VentricleImageAreaControl.LateralESViewport.TimeFrameNumber
                });

                SetOtherProjectionFrame(ProjectionType.LateralEs, GetImageSetData(ProjectionType.LateralEs).ContourFrameNumber);

                Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
                {
                    GetViewportSnapshotAndUpdateAnalysisReportPages(false, false);
                }));

                RefreshContextMenu(ProjectionType.LateralEs);
            }
            finally
            {
                CursorsManager.StopLoading(true);
            }
        }

        /// <summary>
        /// Tells the other phase's viewport in the same plane where this phase's contour is, and -1
        /// clears it. Nothing happens if that viewport is missing.
        /// </summary>
        private void SetOtherProjectionFrame(ProjectionType type, int contourFrame)
        {
            var otherViewport = GetViewport(GetOtherPhaseInSamePlane(type));
            if (otherViewport != null)
                otherViewport.OtherContourFrame = contourFrame;
        }

        private void FrontalEDViewportDefineEditOnContourDeleted(object sender, EventArgs eventArgs)
        {
            HandleContourDeleted(ProjectionType.FrontalEd);
        }

        private void FrontalESViewportDefineEditOnContourDeleted(object sender, EventArgs eventArgs)
        {
            HandleContourDeleted(ProjectionType.FrontalEs);
        }

        private void LateralEDViewportDefineEditOnContourDeleted(object sender, EventArgs eventArgs)
        {
            HandleContourDeleted(ProjectionType.LateralEd);
        }

        private void LateralESViewportDefineEditOnContourDeleted(object sender, EventArgs eventArgs)
        {
            HandleContourDeleted(ProjectionType.LateralEs);
        }

        /// <summary>
        /// Clears the deleted contour's frame on its own viewport and on the other phase's
        /// viewport. The ImageSetData stored in XvaSession is not changed here.
        /// </summary>
        private void HandleContourDeleted(ProjectionType type)
        {
            var viewport = GetViewport(type);
            if (viewport != null)
            {
                viewport.ContourFrame = -1;
            }

            SetOtherProjectionFrame(type, -1);
        }
        #endregion
    }
}
