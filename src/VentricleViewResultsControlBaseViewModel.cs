using ZalnoVex.AnalysisApplication.XRayViewing;
using ZalnoVex.AnalysisApplication.XRayViewing.ResultsOverlay;
using ZalnoVex.AnalysisModules.Common;
using ZalnoVex.Xva.Data;
using ZalnoVex.XrayCommon.MVVM;

namespace ZalnoVex.Xva.UI
{
    /// <summary>
    /// Results panel next to the ventricle images. It shows either the analysis results or the
    /// cath-lab summary; its utility button switches between the two.
    /// </summary>
    public class VentricleViewResultsControlBaseViewModel : ObservableObject
    {
        #region Fields

        private bool m_IsVisible;
        private bool m_IsCathlabVisible;

        #endregion

        #region Constructor

        public VentricleViewResultsControlBaseViewModel(IXvaSession xvaSession, AdministrativeData adminData)
        {
            XvaSession = xvaSession;
            CathlabViewModel = new CathlabViewModel(xvaSession, adminData);
            IsVisible = true;

            // The button stands for the normal layout, the only one in which the panel is shown;
            // each execution of its command toggles the cath-lab view.
            UtilityButtonViewModel = new UtilityButtonViewModel(FullscreenState.Normal)
            {
                Command = new RelayCommand(ToggleCathlabExecute),
                IsChecked = false
            };
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Shows the cath-lab summary (true) or the analysis results (false), and keeps the utility
        /// button's checked state in step.
        /// </summary>
        public void SetCathlabVisibility(bool visible)
        {
            m_IsCathlabVisible = visible;
            UtilityButtonViewModel.IsChecked = visible;
            RaisePropertyChanged("IsCathlabVisible");
        }

        #endregion

        #region Public Properties

        public IXvaSession XvaSession { get; private set; }

        public CathlabViewModel CathlabViewModel { get; private set; }

        public UtilityButtonViewModel UtilityButtonViewModel { get; private set; }

        public bool IsCathlabVisible
        {
            get { return m_IsCathlabVisible; }
        }

        /// <summary>
        /// False while a viewport of the shown plane is maximized or in full screen.
        /// </summary>
        public bool IsVisible
        {
            get { return m_IsVisible; }
            set
            {
                m_IsVisible = value;
                RaisePropertyChanged("IsVisible");
            }
        }

        #endregion

        #region Private Methods

        private void ToggleCathlabExecute()
        {
            SetCathlabVisibility(!m_IsCathlabVisible);
        }

        #endregion
    }
}
