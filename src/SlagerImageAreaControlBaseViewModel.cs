using ZalnoVex.AnalysisApplication.Viewing;
using ZalnoVex.VentricleAnalysis.DefineEdit;
using ZalnoVex.XrayCommon.MVVM;
using ZalnoVex.Xva.Data;

namespace ZalnoVex.Xva.UI
{
    /// <summary>
    /// Base for the Slager image area: shows the frontal end-diastolic image set in one result
    /// viewport and redraws the Slager wall motion when the session result changes.
    /// </summary>
    public abstract class SlagerImageAreaControlBaseViewModel : RestultImageAreaControlBaseViewModel
    {
        #region Fields

        private VentricleAnalysisDefineEdit m_SlagerViewportDefineEdit;
        private readonly PropertyObserver<IXvaSession> m_ResultObserver;
        private readonly PropertyObserver<ImageSetData> m_ImageSetObserver;

        #endregion

        #region Constructor

        protected SlagerImageAreaControlBaseViewModel(IXvaSession xvaSession)
        {
            SlagerViewingViewModel = CreateResultViewingViewModel();
            m_ResultObserver = ObserveResult(xvaSession, () => m_SlagerViewportDefineEdit, DrawCountour);
            m_ImageSetObserver = ObserveFrontalEdImageSet(xvaSession, SlagerViewingViewModel);
        }

        #endregion

        #region Abstract Methods

        /// <summary>
        /// Draws the Slager wall motion of the session result on the result viewport.
        /// </summary>
        protected abstract void DrawCountour(IXvaSession xvaSession);

        public abstract void SlagerViewportDefineEditOnViewportAttached(object sender, ViewportAttachedEventArgs viewportAttachedEventArgs);

        #endregion

        #region Public Methods

        /// <summary>
        /// This method handles the redrawing of drawing elements
        /// </summary>
        public void RefreshDefineEdit()
        {
            ReattachDefineEdit(m_SlagerViewportDefineEdit, defineEdit => SlagerViewportDefineEdit = defineEdit);
        }

        /// <summary>
        /// Clear all PropertyChanged events (+=)
        /// </summary>
        public override void ClearAllEventHandlers()
        {
            base.ClearAllEventHandlers();
            SlagerViewingViewModel.ClearAllEventHandlers();
        }

        #endregion

        #region Public Properties

        public ViewingViewModel SlagerViewingViewModel { get; private set; }

        /// <summary>
        /// Null while the viewing model has no viewport.
        /// </summary>
        public ViewportViewModel SlagerViewport
        {
            get
            {
                return GetResultViewport(SlagerViewingViewModel);
            }
        }

        public VentricleAnalysisDefineEdit SlagerViewportDefineEdit
        {
            get
            {
                return m_SlagerViewportDefineEdit;
            }

            set
            {
                m_SlagerViewportDefineEdit = value;
                RaisePropertyChanged("SlagerViewportDefineEdit");
            }
        }

        #endregion
    }
}
