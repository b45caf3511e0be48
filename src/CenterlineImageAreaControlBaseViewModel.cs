/*
 * Acts as an abstract base for the centerline image area. It owns a viewing view model that starts
 * with no viewports, and watches the session and its frontal image data. A change of the session's
 * ventricle result redraws the contour through the subclass's DrawCountour, but only when a
 * define-edit with a non-empty drawing helper is attached. A new frontal image set id adds that
 * image set once. A one-shot handler then hides the controls of the viewport this creates.
 * RefreshDefineEdit forces the view to rebind the define-edit by briefly setting it to null.
 */
using ZalnoVex.AnalysisApplication.Application;
using Point = System.Drawing.Point;
using System.Windows;
using System.Windows.Threading;
using ZalnoVex.AnalysisApplication.Viewing;
using ZalnoVex.AnalysisModules.ContourData.Models;
using ZalnoVex.VentricleAnalysis.DefineEdit;
using ZalnoVex.XrayCommon.MVVM;
using Caas.Models;
using ZalnoVex.Xva.Data;

namespace ZalnoVex.Xva.UI
{
    public abstract class CenterlineImageAreaControlBaseViewModel : RestultImageAreaControlBaseViewModel
    {
        private VentricleAnalysisDefineEdit m_CenterlineViewportDefineEdit;
        private PropertyObserver<IXvaSession> m_Observer;
        private PropertyObserver<ImageSetData> m_ImageSetObserver;
        private ViewingViewModel m_CenterlineViewingViewModel;

        protected abstract void DrawCountour(IXvaSession xvaSession);

        protected CenterlineImageAreaControlBaseViewModel(IXvaSession xvaSession)
        {
            // Set first because the image set observer below reads XvaSession.FrontalEdData.
            this.XvaSession = xvaSession;
            // The viewport-count controls are collapsed and the count is 0, so no viewport exists
            // until an image set is added in the observer below.
            this.CenterlineViewingViewModel = new ViewingViewModel(System.Guid.Empty, string.Empty, string.Empty, null)
            {
                NumberOfViewportsControlsVisibility = Visibility.Collapsed,
                NumberOfViewports = 0 // manually create viewport
            };

            m_Observer = new PropertyObserver<IXvaSession>(xvaSession);
            this.m_Observer.RegisterHandler(
                s => s.VentricleAnalysisResult,
                s =>
                {
                    // The contour is drawn only when a result exists and the define-edit has a
                    // drawing helper with content. Otherwise the change is ignored.
                    if (null != s.VentricleAnalysisResult && null != this.CenterlineViewportDefineEdit
                        && null != this.CenterlineViewportDefineEdit.ContourDrawingHelper
                        && !this.CenterlineViewportDefineEdit.ContourDrawingHelper.IsEmpty)
                    {
                        DrawCountour(s);
                    }
                });
            // Only the frontal image data is observed; lateral image sets are never added to this
            // viewing view model.
            m_ImageSetObserver = new PropertyObserver<ImageSetData>(XvaSession.FrontalEdData);
            m_ImageSetObserver.RegisterHandler(
                d => d.ImageSetId,
                d =>
                {
                    // An empty id is skipped, and the Contains check stops the same image set from
                    // being added twice when the id is raised again.
                    if (d.ImageSetId != System.Guid.Empty && !CenterlineViewingViewModel.ImageSets.Contains(d.ImageSetId))
                    {
                        // Subscribes before AddImageSet, so the handler catches the viewport that
                        // AddImageSet creates.
                        CenterlineViewingViewModel.ViewportAdded += CenterlineViewingViewModelOnViewportAddedEventHandler;
                        CenterlineViewingViewModel.AddImageSet(d.ImageSetId);
                    }
                });
        }

        #region Event Handlers

        /// <summary>
        /// Unsubscribes itself after the first call, so only the viewport created by the matching
        /// AddImageSet gets its controls collapsed.
        /// </summary>
        private void CenterlineViewingViewModelOnViewportAddedEventHandler(ViewportViewModel viewport)
        {
            if (viewport != null)
            {
                viewport.ViewportControlsVisibility = Visibility.Collapsed;
            }

            if (CenterlineViewingViewModel != null)
            {
                CenterlineViewingViewModel.ViewportAdded -= CenterlineViewingViewModelOnViewportAddedEventHandler;
            }
        }
        #endregion

        public VentricleAnalysisDefineEdit CenterlineViewportDefineEdit
        {
            get
            {
                return this.m_CenterlineViewportDefineEdit;
            }

            set
            {
                this.m_CenterlineViewportDefineEdit = value;
                this.RaisePropertyChanged("CenterlineViewportDefineEdit");
            }
        }

        public ViewingViewModel CenterlineViewingViewModel
        {
            get
            {
                return this.m_CenterlineViewingViewModel;
            }
            set
            {
                this.m_CenterlineViewingViewModel = value;
                RaisePropertyChanged("CenterlineViewingViewModel");
            }
        }

        /// <summary>
        /// This method handles the redrawing of drawing elements
        /// </summary>
        public void RefreshDefineEdit()
        {
            // The define-edit is held locally, because the property is about to be set to null.
            var tempCenterlineViewportDefineEdit = this.m_CenterlineViewportDefineEdit;
            CenterlineViewportDefineEdit = null;
            // Dispatcher.CurrentDispatcher belongs to the calling thread, so the restore is queued
            // on that thread at Render priority. Bindings see a change to null and then back to
            // the same object, which makes them redraw the drawing elements.
            System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Render, (System.Action)(() =>
            {
                CenterlineViewportDefineEdit = tempCenterlineViewportDefineEdit;
            }));
        }

        public abstract void CenterlineViewportDefineEditOnViewportAttached(object sender, ViewportAttachedEventArgs viewportAttachedEventArgs);

        /// <summary>
        /// Clear all PropertyChanged events (+=)
        /// </summary>
        public override void ClearAllEventHandlers()
        {
            base.ClearAllEventHandlers();
            // Also clears the handlers of the owned viewing view model, and not only the handlers
            // of this instance.
            CenterlineViewingViewModel.ClearAllEventHandlers();
        }

        public ViewportViewModel CenterlineViewport
        {
            get
            {
                // Returns the first viewport, or null while the list is missing or still empty
                // before an image set has been added.
                return this.CenterlineViewingViewModel.Viewports != null && this.CenterlineViewingViewModel.Viewports.Count > 0 ? this.CenterlineViewingViewModel.Viewports[0] : null;
            }
        }

        public IXvaSession XvaSession
        {
            get; protected set;
        }
    }
}
