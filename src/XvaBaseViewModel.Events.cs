using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ZalnoVex.AnalysisApplication.BaseAnalysisModules;
using ZalnoVex.AnalysisApplication.Common;
using ZalnoVex.AnalysisApplication.Utilities;
using ZalnoVex.AnalysisApplication.Viewing;
using ZalnoVex.AnalysisApplication.XRayViewing;
using ZalnoVex.VentricleAnalysis.DefineEdit;
using ZalnoVex.Xva.Data;

namespace ZalnoVex.Xva.UI
{
    public abstract partial class XvaBaseViewModel : MultipleImageSetAnalysisViewModel
    {
        #region Methods - Projection events

        /// <summary>
        /// Binds the image set now shown by the viewport of the projection to the projection: the
        /// set is taken over, its define edit is made once the set is there, and all events of the
        /// projection are wired.
        /// </summary>
        private void SetNewImageSet(Guid imageSetId, ProjectionType type)
        {
            var imageSet = ZalnoVex.AnalysisApplication.ImageSet.ImageSetManager.Instance.GetImageSet(imageSetId, false);
            if (imageSet != null && GetImageSet(type) != imageSet)
            {
                SetImageSet(type, imageSet);
            }

            if (GetDefineEdit(type) == null)
            {
                CreateDefineEdits(type);
            }

            SetEvents(type, true);
        }

        /// <summary>
        /// Wires the events of the viewport and viewing model of the projection, and with
        /// withDefineEdit also those of its define edit. An emptied viewport keeps its viewport and
        /// viewing events, so a new image set can still be dropped on it.
        /// </summary>
        private void SetEvents(ProjectionType type, bool withDefineEdit)
        {
            SetViewportEvents(type);
            SetViewModelEvents(GetViewingViewModel(type), type, true);
            if (withDefineEdit)
            {
                AttachAnalysisDefineEditHandlers(type, true);
            }
        }

        private void SetViewportEvents(ProjectionType type)
        {
            ChangeViewportEvents(type, true);
        }

        private void RemoveViewportEvents(ProjectionType type)
        {
            ChangeViewportEvents(type, false);
        }

        /// <summary>
        /// The handlers are always removed first, so attaching twice never subscribes twice.
        /// </summary>
        private void ChangeViewportEvents(ProjectionType type, bool attach)
        {
            var viewport = GetViewport(type);
            PropertyChangedEventHandler propertyChanged;
            Action<LiveSnapshotRetrievedEventArgs> snapshotRetrieved;
            switch (type)
            {
                case ProjectionType.FrontalEd:
                    propertyChanged = FrontalEDVentricleViewportOnPropertyChangedEventHandler;
                    snapshotRetrieved = FrontalEdViewportViewModelOnLiveSnapshotRetrievedEventHandler;
                    break;
                case ProjectionType.FrontalEs:
                    propertyChanged = FrontalESVentricleViewportOnPropertyChangedEventHandler;
                    snapshotRetrieved = FrontalEsViewportViewModelOnLiveSnapshotRetrievedEventHandler;
                    break;
                case ProjectionType.LateralEd:
                    propertyChanged = LateralEDVentricleViewportOnPropertyChangedEventHandler;
                    snapshotRetrieved = LateralEdViewportViewModelOnLiveSnapshotRetrievedEventHandler;
                    break;
                case ProjectionType.LateralEs:
                    propertyChanged = LateralESVentricleViewportOnPropertyChangedEventHandler;
                    snapshotRetrieved = LateralEsViewportViewModelOnLiveSnapshotRetrievedEventHandler;
                    break;
                default:
                    return;
            }

            if (viewport == null)
            {
                return;
            }

            viewport.PropertyChanged -= propertyChanged;
            viewport.LiveSnapshotRetrieved -= snapshotRetrieved;
            viewport.ContextMenuVisibilityChanged -= ViewportOnContextMenuVisibilityChanged;
            if (attach)
            {
                viewport.PropertyChanged += propertyChanged;
                viewport.LiveSnapshotRetrieved += snapshotRetrieved;
                viewport.ContextMenuVisibilityChanged += ViewportOnContextMenuVisibilityChanged;
            }
        }

        /// <summary>
        /// Wires the viewing model that now fills the slot of the projection with the handlers of
        /// that projection; a swap or move moves the viewing models between slots.
        /// </summary>
        private void SetViewModelEvents(XvaViewingViewModel viewingViewModel, ProjectionType type, bool attach)
        {
            ViewingViewModel.AddedViewportDelegate added;
            ViewingViewModel.AddedViewportDelegate removing;
            switch (type)
            {
                case ProjectionType.FrontalEd:
                    added = FrontalEDVentricleViewingViewModelOnViewportAddedEventHandler;
                    removing = FrontalEDVentricleViewingViewModelOnRemovingViewportEventHandler;
                    break;
                case ProjectionType.FrontalEs:
                    added = FrontalESVentricleViewingViewModelOnViewportAddedEventHandler;
                    removing = FrontalESVentricleViewingViewModelOnRemovingViewportEventHandler;
                    break;
                case ProjectionType.LateralEd:
                    added = LateralEDVentricleViewingViewModelOnViewportAddedEventHandler;
                    removing = LateralEDVentricleViewingViewModelOnRemovingViewportEventHandler;
                    break;
                case ProjectionType.LateralEs:
                    added = LateralESVentricleViewingViewModelOnViewportAddedEventHandler;
                    removing = LateralESVentricleViewingViewModelOnRemovingViewportEventHandler;
                    break;
                default:
                    return;
            }

            if (viewingViewModel == null)
            {
                return;
            }

            viewingViewModel.ViewportAdded -= added;
            viewingViewModel.RemovingViewport -= removing;
            viewingViewModel.ThumbnailDropping -= OnThumbnailDroppingEvent;
            if (attach)
            {
                viewingViewModel.ViewportAdded += added;
                viewingViewModel.RemovingViewport += removing;
                viewingViewModel.ThumbnailDropping += OnThumbnailDroppingEvent;
            }
        }

        /// <summary>
        /// Wires the define edit in the slot of the projection with the handlers of that projection.
        /// Only frontal ED has an epicardial wall.
        /// </summary>
        private void AttachAnalysisDefineEditHandlers(ProjectionType type, bool attach)
        {
            var defineEdit = GetDefineEdit(type);
            EventHandler<ViewportAttachedEventArgs> attached;
            EventHandler<AvailableEventArgs> available;
            EventHandler deleted;
            EventHandler goToFrame;
            switch (type)
            {
                case ProjectionType.FrontalEd:
                    attached = FrontalEDViewportAttachedEventHandler;
                    available = FrontalEdViewportDefineEditOnContourAvailableEventHandler;
                    deleted = FrontalEDViewportDefineEditOnContourDeleted;
                    goToFrame = FrontalEDGoToFrameWithContourEventHandler;
                    break;
                case ProjectionType.FrontalEs:
                    attached = FrontalESViewportAttachedEventHandler;
                    available = FrontalEsViewportDefineEditOnContourAvailableEventHandler;
                    deleted = FrontalESViewportDefineEditOnContourDeleted;
                    goToFrame = FrontalESGoToFrameWithContourEventHandler;
                    break;
                case ProjectionType.LateralEd:
                    attached = LateralEDViewportDefineEditOnViewportAttached;
                    available = LateralEdViewportDefineEditOnContourAvailableEventHandler;
                    deleted = LateralEDViewportDefineEditOnContourDeleted;
                    goToFrame = LateralEDGoToFrameWithContourEventHandler;
                    break;
                case ProjectionType.LateralEs:
                    attached = LateralESViewportDefineEditOnViewportAttached;
                    available = LateralEsViewportDefineEditOnContourAvailableEventHandler;
                    deleted = LateralESViewportDefineEditOnContourDeleted;
                    goToFrame = LateralESGoToFrameWithContourEventHandler;
                    break;
                default:
                    return;
            }

            if (defineEdit == null)
            {
                return;
            }

            defineEdit.ViewportAttached -= attached;
            defineEdit.ContourAvailable -= available;
            defineEdit.ContourDeleted -= deleted;
            defineEdit.GoToFrameWithContourEvent -= goToFrame;
            defineEdit.EpicardialContourAvailable -= FrontalEDViewportDefineEditOnEpicardialContourAvailable;
            defineEdit.RightClickOccured -= DefineEditOnRightClickOccured;
            if (attach)
            {
                defineEdit.ViewportAttached += attached;
                defineEdit.ContourAvailable += available;
                defineEdit.ContourDeleted += deleted;
                defineEdit.GoToFrameWithContourEvent += goToFrame;
                defineEdit.RightClickOccured += DefineEditOnRightClickOccured;
                if (type == ProjectionType.FrontalEd)
                {
                    defineEdit.EpicardialContourAvailable += FrontalEDViewportDefineEditOnEpicardialContourAvailable;
                }
            }
        }

        #endregion Methods - Projection events

        #region Event Handlers

        /// <summary>
        /// The context menu commands act on the define edit that was right-clicked.
        /// </summary>
        private void DefineEditOnRightClickOccured(object sender, EventArgs eventArgs)
        {
            SelectedVentricleAnalysisDefineEdit = sender as VentricleAnalysisDefineEdit;
        }

        /// <summary>
        /// Runs once after a swap or move, when the define edit reaches its new viewport: a moved
        /// automatic contour is detected again, the saved measurement frames are given back, a
        /// viewport that was maximized before the swap is maximized again, and the report pages of
        /// the projection are updated.
        /// </summary>
        private void ChangeDefineEditOnViewportAttached(object sender, ViewportAttachedEventArgs eventArgs)
        {
            var defineEdit = sender as VentricleAnalysisDefineEdit;
            if (defineEdit == null)
            {
                return;
            }

            defineEdit.ViewportAttached -= ChangeDefineEditOnViewportAttached;
            var type = GetProjectionType(defineEdit);
            try
            {
                if (m_MovingImageSetManager != null && m_MovingImageSetManager.Count > 0)
                {
                    m_MovingImageSetManager.Finish(RedetectContour(type));
                }

                RestoreMeasurementFrames(type);
                if (m_MaximizedViewports.Remove(type))
                {
                    SetViewportMaximizationState(type, FullscreenState.Maximize);
                }

                UpdateReportPagesForViewport(type);
            }
            finally
            {
                // Ends the loading started in SetViewportAttachedChangeHandler.
                CursorsManager.StopLoading(false);
            }
        }

        /// <summary>
        /// Gives the viewport of the projection the measurement frames saved for it before the swap
        /// or move, so the frames follow their images.
        /// </summary>
        private void RestoreMeasurementFrames(ProjectionType type)
        {
            var viewport = GetViewport(type);
            IEnumerable<int> frames;
            if (viewport == null || viewport.TimeMeasurementsFrames == null || !m_MeasurementFrames.TryGetValue(type, out frames))
            {
                return;
            }

            var savedFrames = frames.ToList();
            viewport.TimeMeasurementsFrames.Clear();
            foreach (var frame in savedFrames)
            {
                viewport.TimeMeasurementsFrames.Add(frame);
            }
        }

        /// <summary>
        /// Pasting is offered in the ED viewport of each plane while the clipboard holds something
        /// for this examination.
        /// </summary>
        private void ClipboardManagerOnClipboardUpdatedEventHandler(object sender, EventArgs eventArgs)
        {
            var examination = BaseAnalysisModule.GetExamination(this);
            if (examination == null || VentricleImageAreaControl == null)
            {
                return;
            }

            SetPasteMenuEnabled(!ClipboardManager.IsEmpty(examination.Examination.ExaminationId));
        }

        private void SetPasteMenuEnabled(bool enabled)
        {
            VentricleImageAreaControl.SetMenuEnabled(Language.Properties.Resources.LBL_PASTE_CF, enabled, true, true);
            VentricleImageAreaControl.SetMenuEnabled(Language.Properties.Resources.LBL_PASTE_CF, enabled, false, true);
        }

        /// <summary>
        /// Changed patient data (e.g. the name) is taken into the session, and the report is drawn
        /// again with it.
        /// </summary>
        private void OnImagePatientDataPropertyChangedEventHandler(object sender, PropertyChangedEventArgs eventArgs)
        {
            if (XvaSession == null || ImageSetList.Count == 0)
            {
                return;
            }

            XvaSession.InitializeAnalysisInfo(ImageSetList.First());
            UpdateImageSetPatientData();
        }

        /// <summary>
        /// The workflow's clone (new session) button: the host opens the new session.
        /// </summary>
        private void WorkFlowControlOnCloneAnalysis(object sender, EventArgs eventArgs)
        {
            StopAnimation();
            RequestClone();
        }

        /// <summary>
        /// While the analysis controls are disabled (e.g. during a calibration), swapping the planes
        /// is disabled in every viewport; it is enabled again with them.
        /// </summary>
        private void WorkFlowControlOnAnalysisControlsEnabledChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            if (eventArgs.PropertyName != "AreAnalysisControlsEnabled" || WorkFlowControl == null)
            {
                return;
            }

            if (WorkFlowControl.AreAnalysisControlsEnabled)
            {
                RefreshContextMenu();
            }
            else
            {
                DisableSwapPlanesMenu();
            }
        }

        private void DisableSwapPlanesMenu()
        {
            foreach (var projection in GetProjectionTypes(ImageSetOrientation.Both))
            {
                SetMenuEnabled(projection, Language.Properties.Resources.LBL_SWAP_PLANES, false);
            }
        }

        /// <summary>
        /// The off-screen copy of the screen is loaded: each projection still waiting for its
        /// snapshot is put on its contour frame and snapshotted once its define edit attaches.
        /// </summary>
        private void SnapshotUtilsOnOffScreenControlLoaded(object sender, EventArgs eventArgs)
        {
            SnapshotUtils.OffScreenControlLoaded -= SnapshotUtilsOnOffScreenControlLoaded;
            foreach (var projection in m_SnapshotLoadHandles.Keys.OfType<ProjectionType>().ToList())
            {
                GetViewportSnapshotAndUpdateAnalysisReportPagesIfImageSetAvailable(projection);
            }
        }

        /// <summary>
        /// The new result is handed to every result overlay shown in the viewports, then the
        /// derived screen sets its results.
        /// </summary>
        private void VentricleAnalysisResultChanged(IXvaSession session)
        {
            foreach (var projection in GetProjectionTypes(ImageSetOrientation.Both))
            {
                var viewport = GetViewport(projection);
                if (viewport != null && viewport.XrayResultOverlay != null)
                {
                    viewport.XrayResultOverlay.UpdateResult(session.VentricleAnalysisResult);
                }
            }

            SetResults();
        }

        /// <summary>
        /// The session asks to show a result page: the tab of the area showing that page is
        /// selected.
        /// </summary>
        protected virtual void OnRequestViewChange(RequestViewChangeEventArgs args)
        {
            if (AnalysisControl == null || args == null)
            {
                return;
            }

            var area = AnalysisControl.AnalysisAreas.FirstOrDefault(a => a.VentricleResultPage == args.ResultPage);
            var tab = area != null ? AnalysisControl.TabControls.FirstOrDefault(t => t.Control == area) : null;
            if (tab != null)
            {
                AnalysisControl.SelectedTab = tab;
            }
        }

        #endregion Event Handlers
    }
}
