/*
 * Builds a toggle button that switches a viewport between Maximize and MaximizeWithOverlay and
 * manages the overlay container shown in that state. The button's command parameter carries the
 * viewport, a caller callback and the button itself. MaximizeWithResultsExecute reads the checked
 * state, sets the fullscreen state, adds or clears overlays through UpdateCathlabOverlays, and
 * then notifies the caller.
 */
using ZalnoVex.AnalysisApplication.XRayViewing;
using ZalnoVex.AnalysisApplication.XRayViewing.ResultsOverlay;
using ZalnoVex.Language.Properties;
using ZalnoVex.XrayCommon.MVVM;
using System;
using System.Windows;
using System.Windows.Media.Imaging;

namespace ZalnoVex.Xva.UI {
    public static class OverlayHelper {
        #region Private static fields

        static string m_MaximizeViewportWithResults = Resources.LBL_MAXIMIZE_WITH_RESULTS;
        static string m_MinimizeViewportWithResults = Resources.LBL_MINIMIZE_WITH_RESULTS;

        /// <summary>
        /// These are pack URI templates; {0} is filled with the assembly name "XvaUI" when the
        /// bitmaps are created.
        /// </summary>
        const string CATHLAB_OVERLAY_NORMAL_IMAGE_PATH = "pack://application:,,,/{0};component\\Source\\Images\\CathlabOverlayNormal.png";
        const string CATHLAB_OVERLAY_CHECKED_IMAGE_PATH = "pack://application:,,,/{0};component\\Source\\Images\\CathlabOverlayExpanded.png";

        #endregion

        #region Public static methods

        public static UtilityButtonViewModel CreateResultAreaCathlabButton(
            XRayViewportViewModel viewport,
            Action<object> callback) {
            UtilityButtonViewModel retButton = new UtilityButtonViewModel(FullscreenState.MaximizeWithOverlay) {
                NormalImage = new BitmapImage(new Uri(string.Format(CATHLAB_OVERLAY_NORMAL_IMAGE_PATH, "XvaUI"), UriKind.RelativeOrAbsolute)),
                CheckedImage = new BitmapImage(new Uri(string.Format(CATHLAB_OVERLAY_CHECKED_IMAGE_PATH, "XvaUI"), UriKind.RelativeOrAbsolute)),
                Command = new RelayCommand<CathlabButtonCommandParameter>(MaximizeWithResultsExecute),
                IsChecked = false,
                Visibility = Visibility.Visible
            };
            // Assigned after construction because the parameter must reference retButton itself,
            // which its own object initializer cannot do.
            retButton.CommandParameter = new CathlabButtonCommandParameter {
                Callback = callback,
                Sender = retButton,
                ViewportViewModel = viewport
            };

            return retButton;
        }

        static void MaximizeWithResultsExecute(CathlabButtonCommandParameter param) {
            // Checked maps to MaximizeWithOverlay and unchecked maps to Maximize. The same flag
            // then decides whether overlays are added or cleared.
            param.ViewportViewModel.FullScreenState = param.Sender.IsChecked ? FullscreenState.MaximizeWithOverlay : FullscreenState.Maximize;
            UpdateCathlabOverlays(param.ViewportViewModel, param.Sender.IsChecked);
            // The callback runs last, after the state and overlays are updated, and it receives
            // the viewport.
            param.Callback(param.ViewportViewModel);
        }

        public static void UpdateCathlabOverlays(XRayViewportViewModel viewport, bool addOverlays) {
            if (addOverlays) {
                if (viewport.XrayResultOverlay != null) {
                    // Each call with true appends one new container. When XrayResultOverlay is
                    // null, neither branch does anything.
                    viewport.XrayResultOverlay.Overlays.Add(CreateOverlayContainer());
                }
            }
            else {
                if (viewport.XrayResultOverlay != null) {
                    // Clearing removes every overlay in the collection, not only the containers
                    // created here.
                    viewport.XrayResultOverlay.Overlays.Clear();
                }
            }
        }

        static XRayOverlayContainerViewModel CreateOverlayContainer() {
            // The container is placed 20 from the left and bottom edges, holding a fresh overlay
            // view model each time.
            return new XRayOverlayContainerViewModel {
                Content = new CathlabViewportOverlayViewModel(),
                Left = 20,
                Bottom = 20,
                Visibility = Visibility.Visible
            };
        }

        #endregion
    }
}
