// Stand-in for the maker's ZalnoVex.AnalysisApplication.XRayViewing namespace (the X-ray viewport of the host): only the members this library calls.
using System.Windows;
using ZalnoVex.AnalysisApplication.Viewing;
using ZalnoVex.AnalysisApplication.XRayViewing.ResultsOverlay;

namespace ZalnoVex.AnalysisApplication.XRayViewing
{
    /// <summary>
    /// How a viewport is shown: in the overview, maximized in the image area (optionally with the
    /// result overlay) or full screen.
    /// </summary>
    public enum FullscreenState
    {
        Normal,
        Maximize,
        MaximizeWithOverlay,
        FullScreen
    }

    /// <summary>
    /// An overlay drawn over a viewport that shows the latest analysis result.
    /// </summary>
    public interface IResultOverlay
    {
        void UpdateResult(object result);
    }

    /// <summary>
    /// The viewport the X-ray viewing makes: adds the full screen state, the utility buttons and
    /// the result overlay to the viewport.
    /// </summary>
    public class XRayViewportViewModel : ViewportViewModel
    {
        private FullscreenState m_FullScreenState;
        private bool m_AttachElement;
        // The number of the System.Windows.Visibility value (0 = Visible), see MenuItem.
        private int m_FullScreenButtonVisibility;

        public XRayViewportViewModel()
        {
            Selectable = true;
            XrayViewportUtilityButtonsPanel = new UtilityButtonsPanelViewModel();
            XrayResultOverlay = new XRayResultOverlayViewModel();
        }

        public FullscreenState FullScreenState
        {
            get { return m_FullScreenState; }
            set
            {
                if (m_FullScreenState != value)
                {
                    m_FullScreenState = value;
                    RaisePropertyChanged("FullScreenState");
                }
            }
        }

        public bool Selectable { get; set; }

        /// <summary>
        /// Free data of the owner of the viewport (the analysis puts its session name here).
        /// </summary>
        public object Tag { get; set; }

        public bool IsLoopUnderContourButtonVisible { get; set; }

        public bool ClearViewportEnabled { get; set; }

        public Visibility FullScreenButtonVisibility
        {
            get { return (Visibility)m_FullScreenButtonVisibility; }
            set { m_FullScreenButtonVisibility = (int)value; RaisePropertyChanged("FullScreenButtonVisibility"); }
        }

        /// <summary>
        /// Set to have the view attach the define-edit's drawing to this viewport.
        /// </summary>
        public bool AttachElement
        {
            get { return m_AttachElement; }
            set { m_AttachElement = value; RaisePropertyChanged("AttachElement"); }
        }

        public UtilityButtonsPanelViewModel XrayViewportUtilityButtonsPanel { get; private set; }

        public XRayResultOverlayViewModel XrayResultOverlay { get; private set; }
    }
}
