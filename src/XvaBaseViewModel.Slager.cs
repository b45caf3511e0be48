/*
 * Sets up the Slager result view and passes its snapshots on to the report. SetEventsOnSlager
 * empties the Slager viewing model, loads the frontal ED image set into it and waits for the first
 * viewport, which becomes a locked result define edit. When that define edit reports a contour,
 * snapshot mode is switched on once the dispatcher is idle. Snapshots from the regional and Slager
 * viewports then reach SnapshotAvailable under their result page.
 */
using System;
using System.Windows.Threading;
using ZalnoVex.AnalysisApplication.BaseAnalysisModules;
using ZalnoVex.AnalysisApplication.Common;
using ZalnoVex.AnalysisApplication.UISnapshotTools;
using ZalnoVex.AnalysisApplication.Viewing;
using ZalnoVex.VentricleAnalysis.DefineEdit;
using ZalnoVex.Xva.Data;

namespace ZalnoVex.Xva.UI
{
    public abstract partial class XvaBaseViewModel : MultipleImageSetAnalysisViewModel
    {
        #region Methods - Regional and Slager result views

        private void RegionalViewingViewModelOnViewportAdded(ViewportViewModel viewport)
        {
            viewport.SnapshotTakenEvent += RegionalViewportOnSnapshotTakenEvent;
        }

        /// <summary>
        /// Same as the regional setup: the Slager view shows only the frontal ED image set.
        /// </summary>
        private void SetEventsOnSlager()
        {
            // Setting zero viewports first drops any viewports from an earlier setup, so the
            // Slager view holds only the image set added next.
            SlagerImageAreaControl.SlagerViewingViewModel.NumberOfViewports = 0;

            if (FrontalEdImageSet != null)
            {
                SlagerImageAreaControl.SlagerViewingViewModel.AddImageSet(FrontalEdImageSet.ImageSetID);
            }

            // Subscribed after AddImageSet. Viewports raised before this line are not seen by the
            // handler.
            SlagerImageAreaControl.SlagerViewingViewModel.ViewportAdded += SlagerViewViewModelOnViewportAdded;
        }

        /// <summary>
        /// Unsubscribes itself, so only one Slager result define edit is made: locked, not tied to
        /// a projection, used as the result viewport.
        /// </summary>
        private void SlagerViewViewModelOnViewportAdded(ViewportViewModel viewport)
        {
            // The handler removes itself first, so later viewports get no define edit of their
            // own.
            SlagerImageAreaControl.SlagerViewingViewModel.ViewportAdded -= SlagerViewViewModelOnViewportAdded;

            SlagerImageAreaControl.SlagerViewport.ViewportControlsVisibility = System.Windows.Visibility.Collapsed;

            // The define edit uses ProjectionType.Unknown, so it stands for no plane. It reads
            // both calibration states from WorkFlowControl, which must be set by this time.
            SlagerImageAreaControl.SlagerViewportDefineEdit = new VentricleAnalysisDefineEdit(XvaSession,
                VentricleSettings,
                GetFrame(SlagerImageAreaControl.SlagerViewport, true),
                SlagerImageAreaControl.SlagerViewport.MeasDefineEdit,
                m_IsLva,
                ProjectionType.Unknown,
                WorkFlowControl.FrontalCalibrationViewModel.CalStateInfo,
                WorkFlowControl.LateralCalibrationViewModel.CalStateInfo,
                viewport.InstanceId)
            {
                LockEvents = true,
                IsResultViewport = true
            };
            SlagerImageAreaControl.SlagerViewportDefineEdit.ViewportAttached += SlagerImageAreaControl.SlagerViewportDefineEditOnViewportAttached;
            SlagerImageAreaControl.SlagerViewportDefineEdit.ContourAvailable += SlagerViewportDefineEditOnContourAvailableEventHandler;
        }

        /// <summary>
        /// Switches the Slager snapshot on once the result viewport has drawn the new contour.
        /// </summary>
        private void SlagerViewportDefineEditOnContourAvailableEventHandler(object sender, EventArgs eventArgs)
        {
            // Each StartLoading is paired with the StopLoading in the finally block, so the
            // loading count goes back down even if the queued work throws.
            CursorsManager.StartLoading(true);
            // ContextIdle queues the work behind rendering and input on the thread that raised the
            // event, so the viewport can draw the contour before the snapshot is taken.
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(() =>
            {
                try
                {
                    // The Slager area is looked up again here because the view may have closed or
                    // changed before the queued work runs.
                    if (SlagerAnalysisAreaControl != null && SlagerAnalysisAreaControl.Viewport != null)
                    {
                        SlagerAnalysisAreaControl.Viewport.SnapshotMode = SnapshotMode.Enabled;
                    }
                }
                finally
                {
                    CursorsManager.StopLoading(false);
                }
            }));
        }

        private void SlagerViewingViewModelOnViewportAdded(ViewportViewModel viewport)
        {
            viewport.SnapshotTakenEvent += SlagerViewportOnSnapshotTakenEvent;
        }

        /// <summary>
        /// Unsubscribing here balances the subscription made when the viewport was added, so a
        /// removed viewport sends no more snapshots.
        /// </summary>
        private void SlagerViewingViewModelOnRemovingViewport(ViewportViewModel viewport)
        {
            viewport.SnapshotTakenEvent -= SlagerViewportOnSnapshotTakenEvent;
        }

        private void SlagerViewportOnSnapshotTakenEvent(SnapshotTakenEventArgs args)
        {
            SnapshotAvailable(SlagerAnalysisAreaControl, args.Snapshot, VentricleResultPage.Slager);
        }

        #endregion Methods - Regional and Slager result views
    }
}
