using ZalnoVex.AnalysisApplication.Viewing;
using ZalnoVex.VentricleAnalysis.DefineEdit;
using ZalnoVex.XrayCommon.MVVM;
using ZalnoVex.Xva.Data;

namespace ZalnoVex.Xva.UI
{
    /// <summary>
    /// Base for the regional image area: shows the frontal end-diastolic image set in one result
    /// viewport and redraws the regional wall motion when the session result changes.
    /// </summary>
    public abstract class RegionalImageAreaControlBaseViewModel : RestultImageAreaControlBaseViewModel
    {
        #region Fields

        private VentricleAnalysisDefineEdit m_RegionalViewportDefineEdit;
        private readonly PropertyObserver<IXvaSession> m_ResultObserver;
        private readonly PropertyObserver<ImageSetData> m_ImageSetObserver;

        #endregion

        #region Constructor

        protected RegionalImageAreaControlBaseViewModel(IXvaSession xvaSession)
        {
            RegionalViewingViewModel = CreateResultViewingViewModel();
            m_ResultObserver = ObserveResult(xvaSession, () => m_RegionalViewportDefineEdit, DrawCountour);
            m_ImageSetObserver = ObserveFrontalEdImageSet(xvaSession, RegionalViewingViewModel);
        }

        #endregion

        #region Abstract Methods

        /// <summary>
        /// Draws the regional wall motion of the session result on the result viewport.
        /// </summary>
        protected abstract void DrawCountour(IXvaSession xvaSession);

        public abstract void RegionalViewportDefineEditOnViewportAttached(object sender, ViewportAttachedEventArgs viewportAttachedEventArgs);

        #endregion

        #region Public Methods

        /// <summary>
        /// This method handles the redrawing of drawing elements
        /// </summary>
        public void RefreshDefineEdit()
        {
            ReattachDefineEdit(m_RegionalViewportDefineEdit, defineEdit => RegionalViewportDefineEdit = defineEdit);
        }

        /// <summary>
        /// Clear all PropertyChanged events (+=)
        /// </summary>
        public override void ClearAllEventHandlers()
        {
            base.ClearAllEventHandlers();
            RegionalViewingViewModel.ClearAllEventHandlers();
        }

        #endregion

        #region Public Properties

        public ViewingViewModel RegionalViewingViewModel { get; private set; }

        /// <summary>
        /// Null while the viewing model has no viewport.
        /// </summary>
        public ViewportViewModel RegionalViewport
        {
            get
            {
                return GetResultViewport(RegionalViewingViewModel);
            }
        }

        public VentricleAnalysisDefineEdit RegionalViewportDefineEdit
        {
            get
            {
                return m_RegionalViewportDefineEdit;
            }

            set
            {
                m_RegionalViewportDefineEdit = value;
                RaisePropertyChanged("RegionalViewportDefineEdit");
            }
        }

        #endregion
    }
}
