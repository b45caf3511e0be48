/*
 * Assigns image sets to four projection slots (frontal and lateral, each with an ED and an ES
 * phase), moves them between slots, empties slots and works out which viewport counts as selected.
 * SetupImageSet writes the new image set id into the session data and then attaches it to a
 * viewport; it runs only while m_SetImageSets is true, and ConfirmSetImageSet can set that flag
 * from the user's answer. MoveImageSet detaches events from the source and target slots, moves the
 * image set, exchanges per-slot state such as detection types, and then reattaches the events. Any
 * move touching a plane ends that plane's recalibrate mode.
 */
using System;
using System.Collections.Generic;
using System.IO.Packaging;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using log4net;
using GraphData.FrequencyData;
using ZalnoVex.Common;
using ZalnoVex.VentricleAnalysis;
using ZalnoVex.VentricleAnalysis.DefineEdit;
using ZalnoVex.Xva.Data;
using ZalnoVex.Xva.LvaIntegration;
using ZalnoVex.AnalysisApplication.AnalysisApplicationUtilities;
using ZalnoVex.AnalysisApplication.ApplicationModulesInterface;
using ZalnoVex.AnalysisApplication.BaseAnalysisModules;
using ZalnoVex.AnalysisApplication.Common;
using ZalnoVex.AnalysisApplication.ImageSet;
using ZalnoVex.AnalysisApplication.Report;
using ZalnoVex.AnalysisApplication.UISnapshotTools;
using ZalnoVex.AnalysisApplication.Viewing;
using ZalnoVex.AnalysisApplication.XRayImageSet;
using ZalnoVex.AnalysisApplication.XRayViewing;

namespace ZalnoVex.Xva.UI
{
    public abstract partial class XvaBaseViewModel : MultipleImageSetAnalysisViewModel
    {
        /// <summary>
        /// Returns without change when assignment is switched off, when the slot already holds this
        /// image set id, when a lateral slot is requested without lateral support, or when the new
        /// set does not match the other phase of the same plane. A type other than the four slots
        /// changes no id but still runs the viewport reset below. Only the FrontalEd branch raises
        /// m_FrontalEdChanged.
        /// </summary>
        private void SetupImageSet(ProjectionType type, IImageSet imageSet, bool checkCompatibility = true)
        {
            // m_SetImageSets takes the result of ContinueSetImages in ConfirmSetImageSet, so a
            // refusal there blocks every later assignment until the flag is set again.
            if (!m_SetImageSets)
                return;

            if (type == ProjectionType.FrontalEd)
            {
                if (XvaSession.FrontalEdData.ImageSetId == imageSet.ImageSetID)
                    return;

                // ED is checked against ES of the same plane, so both phases of one plane must
                // share rotation, angulation and aspect ratio.
                if (checkCompatibility && !CompatibleImageSets(imageSet, FrontalEsImageSet))
                    return;

                m_FrontalEdChanged = true;
                XvaSession.FrontalEdData.ImageSetId = imageSet.ImageSetID;
            }
            else if (type == ProjectionType.FrontalEs)
            {
                if (XvaSession.FrontalEsData.ImageSetId == imageSet.ImageSetID)
                    return;

                if (checkCompatibility && !CompatibleImageSets(imageSet, FrontalEdImageSet))
                    return;

                XvaSession.FrontalEsData.ImageSetId = imageSet.ImageSetID;
            }
            else if (type == ProjectionType.LateralEd)
            {
                if (!IsLateralAvailable)
                    return;

                if (XvaSession.LateralEdData.ImageSetId == imageSet.ImageSetID)
                    return;

                if (checkCompatibility && !CompatibleImageSets(imageSet, LateralEsImageSet))
                    return;

                XvaSession.LateralEdData.ImageSetId = imageSet.ImageSetID;
            }
            else if (type == ProjectionType.LateralEs)
            {
                if (!IsLateralAvailable)
                    return;

                if (XvaSession.LateralEsData.ImageSetId == imageSet.ImageSetID)
                    return;

                if (checkCompatibility && !CompatibleImageSets(imageSet, LateralEdImageSet))
                    return;

                XvaSession.LateralEsData.ImageSetId = imageSet.ImageSetID;
            }

            // Once the new id is stored, the layout goes back to normal and the slot's contour is
            // marked unavailable.
            SetViewportMaximizationState(ProjectionType.Unknown, FullscreenState.Normal);
            WorkFlowControl.SetContourAvailability(type, false);

            // Only warns, and assignment carries on even when the image set's orientation does not
            // fit the slot.
            ShowImageSetLocationWarnings(imageSet, type);

            var viewingViewModel = GetViewingViewModel(type);
            if (viewingViewModel != null)
            {
                SetInitialized(type, false);

                var viewport = GetViewport(type);
                // Define edits are created only on the first assignment to a slot, and
                // AttachElement is set only then.
                if (GetDefineEdit(type) == null)
                {
                    CreateDefineEdits(type);
                    viewport.AttachElement = true;
                }

                // A marked frame stored for this slot is dropped before the new image set is
                // attached.
                XvaSession.RemoveAlreadyMarkedFrame(type);
                SetImageSet(type, imageSet);
                viewingViewModel.SetImageSetOnViewport(viewport, imageSet.ImageSetID);
            }
        }

        /// <summary>
        /// Only two XRayImageSet instances are compared; any other pair counts as compatible. The
        /// pair fails if both rotations are present and differ, or both angulations are present and
        /// differ, or both infos exist and the aspect ratios differ. A value missing on either side
        /// skips that test. Example: rotation 30 and 30 but angulation 0 and 10 gives false.
        /// </summary>
        private bool CompatibleImageSets(IImageSet newImageSet, IImageSet existingImageSet)
        {
            var compatible = true;
            if (newImageSet is XRayImageSet && existingImageSet is XRayImageSet)
            {
                if (((XRayGeneralImageInfo)existingImageSet.GeneralImageInfo).Rotation != null && ((XRayGeneralImageInfo)newImageSet.GeneralImageInfo).Rotation != null && 
                    ((XRayGeneralImageInfo)existingImageSet.GeneralImageInfo).Rotation.Value != ((XRayGeneralImageInfo)newImageSet.GeneralImageInfo).Rotation.Value ||
                    ((XRayGeneralImageInfo)existingImageSet.GeneralImageInfo).Angulation != null && ((XRayGeneralImageInfo)newImageSet.GeneralImageInfo).Angulation != null && 
                    ((XRayGeneralImageInfo)existingImageSet.GeneralImageInfo).Angulation.Value != ((XRayGeneralImageInfo)newImageSet.GeneralImageInfo).Angulation.Value ||
                    existingImageSet.GeneralImageInfo != null && newImageSet.GeneralImageInfo != null && existingImageSet.GeneralImageInfo.AspectRatio != newImageSet.GeneralImageInfo.AspectRatio)
                {
                    compatible = false;
                    // The error is reported here, and the caller then returns without storing the
                    // new id.
                    HandleException(Guid.Empty, "ErrorRotationMismatch", "ImageSetCompatibility");
                }
            }

            return compatible;
        }

        /// <summary>
        /// A frontal slot warns when the set is classed as lateral or not as frontal, and lateral
        /// slots do the reverse. A set classed as both, or as neither, therefore warns in every
        /// slot. Other projection types never warn.
        /// </summary>
        private void ShowImageSetLocationWarnings(IImageSet imageSet, ProjectionType type)
        {
            var isLateral = IsLateral(imageSet);
            var isFrontal = IsFrontal(imageSet);
            switch (type)
            {
                case ProjectionType.FrontalEd:
                case ProjectionType.FrontalEs:
                    if (isLateral || !isFrontal)
                        HandleException(imageSet.ImageSetID, "WarningInvalidRotationValue", "Show warnings on image set assigment");
                    break;
                case ProjectionType.LateralEd:
                case ProjectionType.LateralEs:
                    if (isFrontal || !isLateral)
                        HandleException(imageSet.ImageSetID, "WarningInvalidRotationValue", "Show warnings on image set assigment");
                    break;
            }
        }

        /// <summary>
        /// Asks only while the override prompt has not been shown and the target slot already has a
        /// contour; otherwise m_SetImageSets keeps its current value.
        /// </summary>
        private void ConfirmSetImageSet(ProjectionType type)
        {
            if (!m_ImageSetOverrideShown)
            {
                switch (type)
                {
                    case ProjectionType.FrontalEd:
                        if (WorkFlowControl.IsFrontalEDContourAvailable)
                            m_SetImageSets = ContinueSetImages(false);
                        break;
                    case ProjectionType.FrontalEs:
                        if (WorkFlowControl.IsFrontalESContourAvailable)
                            m_SetImageSets = ContinueSetImages(false);
                        break;
                    case ProjectionType.LateralEd:
                        if (WorkFlowControl.IsLateralEDContourAvailable)
                            m_SetImageSets = ContinueSetImages(false);
                        break;
                    case ProjectionType.LateralEs:
                        if (WorkFlowControl.IsLateralESContourAvailable)
                            m_SetImageSets = ContinueSetImages(false);
                        break;
                }
            }
        }

        /// <summary>
        /// fromList holds the slots that currently show the image set, so an empty list returns
        /// false. With one target, the first source slot moves there unless it is the same slot or
        /// the target is Unknown. With two targets and two sources, index 0 is the frontal pair and
        /// index 1 the lateral pair. Any other count moves nothing and returns false.
        /// </summary>
        private bool MoveImageSet(IImageSet imageSet, IList<ProjectionType> toList, bool checkPairIntegrity = true)
        {
            // Cleared on every call, even when nothing ends up being moved.
            m_MeasurementFrames.Clear();
            var fromList = GetProjectionType(imageSet);

            var moved = false;

            if (!fromList.Any())
                return false;

            //Recalibrate mode is applied only to one image set from the same orientation (lateral or frontal)
            if (m_IsLateralInRecalibrateMode)
            {
                // A move that has a lateral slot as source or target ends lateral recalibrate
                // mode, and the frontal check below works the same way.
                if (fromList.Any(projection => GetOrientation(projection) == ImageSetOrientation.Lateral) ||
                    toList.Any(projection => GetOrientation(projection) == ImageSetOrientation.Lateral))
                {
                    m_IsLateralInRecalibrateMode = false;
                }
            }

            if (m_IsFrontalInRecalibrateMode)
            {
                if (fromList.Any(projection => GetOrientation(projection) == ImageSetOrientation.Frontal) ||
                    toList.Any(projection => GetOrientation(projection) == ImageSetOrientation.Frontal))
                {
                    m_IsFrontalInRecalibrateMode = false;
                }
            }

            if (toList.Count == 1)
            {
                var from = fromList.FirstOrDefault();
                var to = toList.FirstOrDefault();
                if (from != to
                    && to != ProjectionType.Unknown)
                {
                    // Calibration state is swapped only when the move changes plane, for example
                    // FrontalEd to LateralEd; FrontalEd to FrontalEs swaps nothing.
                    var doSwapCalStateInfo = (GetOrientation(from) != GetOrientation(to));
                    moved = MoveImageSet(imageSet, from, to, checkPairIntegrity, doSwapCalStateInfo);
                }
            }
            else if (toList.Count == 2 && fromList.Count == 2)
            {
                var toFrontal = toList[0];
                var toLateral = toList[1];
                var fromFrontal = fromList[0];
                var fromLateral = fromList[1];

                // Only the frontal pair's orientations decide the swap, and the lateral move below
                // passes no swap flag.
                var doSwapCalStateInfo = (GetOrientation(toFrontal) != GetOrientation(fromFrontal));
                moved = MoveImageSet(imageSet, fromFrontal, toFrontal, checkPairIntegrity, doSwapCalStateInfo);
                // If the frontal move returns false, the lateral move is skipped.
                moved = moved && MoveImageSet(imageSet, fromLateral, toLateral, checkPairIntegrity);
                RefreshContextMenu();
            }

            return moved;
        }

        /// <summary>
        /// When the pair check fails, this returns true after doing no more than restoring the
        /// layout and calling SaveMeasurementFrames. Otherwise it detaches events from both slots,
        /// moves the image set, rewrites the slot state, and reattaches events at the end.
        /// </summary>
        private bool MoveImageSet(IImageSet imageSet, ProjectionType from, ProjectionType to, bool checkPairIntegrity = true, bool swapCalStateInfo = false)
        {
            if (IsViewportMaximized())
                SetViewportMaximizationState(ProjectionType.Unknown, FullscreenState.Normal);

            SaveMeasurementFrames(from, to);

            // Checks the moving image set against whatever holds the other phase in the target's
            // plane.
            if (checkPairIntegrity && !GetPairIntegrity(imageSet, GetImageSet(GetOtherPhaseInSamePlane(to))))
                return true;

            // The moving manager runs only when the source uses automatic ventricle detection and
            // already has a contour. It is created once and reused on later moves.
            var xvaDefineEdit = GetDefineEdit(from);
            if (xvaDefineEdit != null
                && xvaDefineEdit.XvaStateInfo.SelectedVentricleDetectionType == VentricleDetectionType.Auto
                && GetImageSetData(from).CountourAvailable)
            {
                if (m_MovingImageSetManager == null)
                    m_MovingImageSetManager = new MovingImageSetManager(XvaSession.LogHelper.Examination, XvaSession.LogHelper.ModuleName);
                m_MovingImageSetManager.Start();
            }

            // The target takes the image set and the source's contour frame before either slot's
            // initialized flag changes.
            SetImageSet(to, imageSet);
            SetFrameWithContour(to, GetFrameWithContour(from));

            SetInitialized(to, true);
            SetInitialized(from, false);

            // Viewport events, view model handlers and define-edit handlers are removed from both
            // slots here and added back after the slot data below is rewritten.
            RemoveViewportEvents(to);
            RemoveViewportEvents(from);

            SetViewModelEvents(GetViewingViewModel(to), to, false);
            SetViewModelEvents(GetViewingViewModel(from), from, false);

            AttachAnalysisDefineEditHandlers(to, false);
            AttachAnalysisDefineEditHandlers(from, false);

            var viewport = GetViewport(from);
            if (viewport != null)
                viewport.IsSelected = false;

            // The image area control moves its own projection from source to target as well.
            VentricleAnalysisAreaControl.VentricleImageAreaControl.MoveProjection(from, to);

            if (swapCalStateInfo)
            {
                // After the swap, the viewport for the other phase in the source plane is
                // selected; a move from FrontalEd selects FrontalEs.
                SwapCalStateInfo();
                var oppositeViewport = GetViewport(GetOtherPhaseInSamePlane(from));
                if (oppositeViewport != null)
                    oppositeViewport.IsSelected = true;
            }

            // The target's session data is reset to empty values before SwitchImageSetData
            // exchanges the source and target data.
            var imageSetData = XvaSession.GetImageSetData(to);
            imageSetData.CountourAvailable = false;
            imageSetData.ContourFrameNumber = 0;
            imageSetData.CurrentFrameNumber = 0;
            imageSetData.FrameCount = 0;
            imageSetData.ImageSetId = Guid.Empty;

            SetImageSet(from, null);

            XvaSession.RemoveAlreadyMarkedFrame(to);
            XvaSession.RemoveAlreadyMarkedFrame(from);

            // Detection types are exchanged; with Auto on the source and Manual on the target,
            // afterwards the source is Manual and the target is Auto.
            var tmpDetectionType = m_DetectionTypes[from];
            m_DetectionTypes[from] = m_DetectionTypes[to];
            m_DetectionTypes[to] = tmpDetectionType;

            WorkFlowControl.SetContourAvailability(from, false);
            WorkFlowControl.SetContourAvailability(to, false);

            SwitchImageSetData(from, to);

            // The target is queued in m_ViewportToSelect.
            m_ViewportToSelect.Add(to);
            SetViewportEvents(from);
            SetViewportEvents(to);

            AttachAnalysisDefineEditHandlers(from, true);
            AttachAnalysisDefineEditHandlers(to, true);
            SetViewModelEvents(GetViewingViewModel(from), from, true);
            SetViewModelEvents(GetViewingViewModel(to), to, true);

            SetViewportAttachedChangeHandler(to);

            // Report pages are updated only for the source slot.
            UpdateReportPagesForViewport(from);

            return true;
        }

        /// <summary>
        /// Clears the slot's image set, define edit and initialized flag, then turns its contour
        /// off and gives the session a fresh ImageSetData. A type outside the four slots skips the
        /// switch but still gets those last two steps.
        /// </summary>
        private void SetEmptyViewport(ProjectionType type)
        {
            switch (type)
            {
                case ProjectionType.FrontalEd:
                    FrontalEdImageSet = null;
                    VentricleImageAreaControl.FrontalEDViewportDefineEdit = null;
                    m_FrontalEdInitialized = false;
                    break;
                case ProjectionType.FrontalEs:
                    FrontalEsImageSet = null;
                    VentricleImageAreaControl.FrontalESViewportDefineEdit = null;
                    m_FrontalEsInitialized = false;
                    break;
                case ProjectionType.LateralEd:
                    LateralEdImageSet = null;
                    VentricleImageAreaControl.LateralEDViewportDefineEdit = null;
                    m_LateralEdInitialized = false;
                    break;
                case ProjectionType.LateralEs:
                    LateralEsImageSet = null;
                    VentricleImageAreaControl.LateralESViewportDefineEdit = null;
                    m_LateralEsInitialized = false;
                    break;
            }
            WorkFlowControl.SetContourAvailability(type, false);
            XvaSession.SetProjectionData(type, new ImageSetData());

            // Event removal and the blank snapshot are deferred to Render priority on the current
            // dispatcher, so they run after the current work.
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Render, (Action)(() =>
            {
                SetEvents(type, false);
                // this refreshes the image area control image window
                SnapshotAvailable(VentricleAnalysisAreaControl, new Snapshot(null, true), type);
            }));
        }

        /// <summary>
        /// Rebuilds both lists in the fixed order FrontalEd, FrontalEs, LateralEd, LateralEs and
        /// skips empty slots. One image set held in two slots is added twice.
        /// </summary>
        private void RecreateImageSetList()
        {
            var imageSets = new List<IImageSet>();
            if (FrontalEdImageSet != null)
                imageSets.Add(FrontalEdImageSet);
            if (FrontalEsImageSet != null)
                imageSets.Add(FrontalEsImageSet);
            if (LateralEdImageSet != null)
                imageSets.Add(LateralEdImageSet);
            if (LateralEsImageSet != null)
                imageSets.Add(LateralEsImageSet);

            ImageSetList.Clear();
            AnalysisSession.ImageSets.Clear();
            foreach (var imageSet in imageSets)
            {
                ImageSetList.Add(imageSet);
                AnalysisSession.ImageSets.Add(imageSet.ImageSetID);
            }
        }
        /// <summary>
        /// Resets the centerline viewport count to zero and adds only the frontal ED image set when
        /// one is present. The handler subscribed here removes itself when it first runs.
        /// </summary>
        private void SetEventsOnCenterline()
        {
            CenterlineImageAreaControl.CenterlineViewingViewModel.NumberOfViewports = 0;
            if (FrontalEdImageSet != null)
                CenterlineImageAreaControl.CenterlineViewingViewModel.AddImageSet(FrontalEdImageSet.ImageSetID);
            CenterlineImageAreaControl.CenterlineViewport.ViewportControlsVisibility = Visibility.Collapsed;

            CenterlineImageAreaControl.CenterlineViewingViewModel.ViewportAdded +=
                CenterlineViewingViewModelOnViewportAdded;
        }

        /// <summary>
        /// Unsubscribes first, so it runs once for each SetEventsOnCenterline call. The centerline
        /// define edit has projection Unknown, takes both the frontal and lateral calibration
        /// states, and is created with LockEvents and IsResultViewport set.
        /// </summary>
        private void CenterlineViewingViewModelOnViewportAdded(ViewportViewModel viewport)
        {
            CenterlineImageAreaControl.CenterlineViewingViewModel.ViewportAdded -=
                CenterlineViewingViewModelOnViewportAdded;
            CenterlineImageAreaControl.CenterlineViewport.ViewportControlsVisibility = Visibility.Collapsed;

            CenterlineImageAreaControl.CenterlineViewportDefineEdit = new VentricleAnalysisDefineEdit(XvaSession,
                VentricleSettings,
                GetFrame(CenterlineImageAreaControl.CenterlineViewport, true),
                CenterlineImageAreaControl.CenterlineViewport.MeasDefineEdit,
                m_IsLva, ProjectionType.Unknown,
                WorkFlowControl.FrontalCalibrationViewModel.CalStateInfo,
                WorkFlowControl.LateralCalibrationViewModel.CalStateInfo,
                viewport.InstanceId)
            { LockEvents = true, IsResultViewport = true };

            CenterlineImageAreaControl.CenterlineViewportDefineEdit.ViewportAttached +=
                CenterlineImageAreaControl.CenterlineViewportDefineEditOnViewportAttached;

            CenterlineImageAreaControl.CenterlineViewportDefineEdit.ContourAvailable +=
                CenterlineViewportDefineEditOnContourAvailableEventHandler;

        }

        /// <summary>
        /// The loading cursor starts at once and stops at ContextIdle priority. The centerline
        /// viewport's snapshot mode becomes Auto only when the whole control chain is non-null.
        /// </summary>
        protected void CenterlineViewportDefineEditOnContourAvailableEventHandler(object sender, EventArgs eventArgs)
        {
            CursorsManager.StartLoading(true);
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.ContextIdle, (Action)(() =>
            {
                CursorsManager.StopLoading(false);
                if (CenterlineAnalysisAreaControl != null
                    && CenterlineAnalysisAreaControl.CenterlineImageAreaBaseControl != null
                    && CenterlineAnalysisAreaControl.CenterlineImageAreaBaseControl.CenterlineViewport != null)
                {
                    CenterlineAnalysisAreaControl.CenterlineImageAreaBaseControl.CenterlineViewport.SnapshotMode = SnapshotMode.Auto;
                }

            }));

        }

        /// <summary>
        /// Subscribes each added centerline viewport to snapshots, and the removing handler below
        /// undoes this.
        /// </summary>
        private void CenterlineViewingViewModelOnViewportAddedEventHandler(ViewportViewModel viewport)
        {
            viewport.SnapshotTakenEvent += CenterlineViewportOnSnapshotTakenEvent;
        }

        private void CenterlineViewingViewModelOnRemovingViewportEventHandler(ViewportViewModel viewport)
        {
            viewport.SnapshotTakenEvent -= CenterlineViewportOnSnapshotTakenEvent;
        }

        /// <summary>
        /// Every centerline snapshot goes to the Centerline result page.
        /// </summary>
        private void CenterlineViewportOnSnapshotTakenEvent(SnapshotTakenEventArgs args)
        {
            SnapshotAvailable(CenterlineAnalysisAreaControl, args.Snapshot, VentricleResultPage.Centerline);
        }

        /// <summary>
        /// Deselecting the other phase of the same plane leaves at most one selected viewport per
        /// plane on this path. The detection type is pushed to the workflow only when the viewport
        /// belongs to the plane that is currently active.
        /// </summary>
        private void ViewportSelected(ProjectionType type)
        {
            DeselectViewport(GetOtherPhaseInSamePlane(type));

            if ((IsFrontalSelected && GetOrientation(type) == ImageSetOrientation.Frontal) ||
                (!IsFrontalSelected && GetOrientation(type) == ImageSetOrientation.Lateral))
            {
                WorkFlowControl.SelectedVentricleDetectionType = m_DetectionTypes[type];
                WorkFlowControl.UpdateAreVentricleDetectionTypesEnabledProperty();

                var defineEdit = GetDefineEdit(type);
                if (defineEdit != null)
                    defineEdit.MouseEnter();
            }
        }

        /// <summary>
        /// The default Unknown deselects all four slots by calling itself once for each.
        /// </summary>
        private void DeselectViewport(ProjectionType type = ProjectionType.Unknown)
        {
            if (type == ProjectionType.Unknown)
            {
                DeselectViewport(ProjectionType.FrontalEd);
                DeselectViewport(ProjectionType.FrontalEs);
                DeselectViewport(ProjectionType.LateralEd);
                DeselectViewport(ProjectionType.LateralEs);
                return;
            }

            var viewport = GetViewport(type);
            if (viewport != null)
                viewport.IsSelected = false;
        }

        /// <summary>
        /// The chosen detection type goes to both phases of the active plane, then to the define
        /// edit of the selected viewport if that viewport has one.
        /// </summary>
        private void WorkflowDetectionTypeChange()
        {
            var selectedType = GetProjectionType(GetSelectedViewport());

            if (IsFrontalSelected)
            {
                m_DetectionTypes[ProjectionType.FrontalEd] = WorkFlowControl.SelectedVentricleDetectionType;
                m_DetectionTypes[ProjectionType.FrontalEs] = WorkFlowControl.SelectedVentricleDetectionType;
            }
            else
            {
                m_DetectionTypes[ProjectionType.LateralEd] = WorkFlowControl.SelectedVentricleDetectionType;
                m_DetectionTypes[ProjectionType.LateralEs] = WorkFlowControl.SelectedVentricleDetectionType;
            }

            var defineEdit = GetDefineEdit(selectedType);
            if (defineEdit != null)
            {
                defineEdit.XvaStateInfo.SelectedVentricleDetectionType = WorkFlowControl.SelectedVentricleDetectionType;
            }

        }

        /// <summary>
        /// Returns false when neither phase of the active plane is selected.
        /// </summary>
        protected bool GetSelectedViewportContourAvailable()
        {
            var selectedViewport = GetSelectedViewport();
            return selectedViewport != null && WorkFlowControl.GetContourAvailability(GetProjectionType(selectedViewport));
        }

        /// <summary>
        /// Checks only the active plane, trying ED before ES.
        /// </summary>
        protected ViewportViewModel GetSelectedViewport() =>
            !IsFrontalSelected
                ? (GetViewportIfSelected(ProjectionType.LateralEd) ??
                    GetViewportIfSelected(ProjectionType.LateralEs))
                : (GetViewportIfSelected(ProjectionType.FrontalEd) ??
                    GetViewportIfSelected(ProjectionType.FrontalEs));

        /// <summary>
        /// Both returns null, and any value other than Frontal or Both is treated as lateral.
        /// </summary>
        protected ViewportViewModel GetSelectedViewport(ImageSetOrientation orientation)
        {
            if (orientation == ImageSetOrientation.Both)
                return null;

            return orientation == ImageSetOrientation.Frontal
                ? (GetViewportIfSelected(ProjectionType.FrontalEd) ??
                    GetViewportIfSelected(ProjectionType.FrontalEs))
                : (GetViewportIfSelected(ProjectionType.LateralEd) ??
                    GetViewportIfSelected(ProjectionType.LateralEs));
        }

        /// <summary>
        /// A maximized viewport counts as selected even when IsSelected is false.
        /// </summary>
        private ViewportViewModel GetViewportIfSelected(ProjectionType type)
        {
            var viewport = GetViewport(type);
            if (viewport != null)
            {
                if (viewport.IsSelected || viewport.FullScreenState == FullscreenState.Maximize)
                    return viewport;
            }
            return null;
        }

        public delegate void UpdateReportPagesDelegate(IView reportPage, bool add, string sessionName);
    }
}
