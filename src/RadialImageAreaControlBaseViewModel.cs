using ZalnoVex.AnalysisApplication.Viewing;
using ZalnoVex.VentricleAnalysis.DefineEdit;
using ZalnoVex.XrayCommon.MVVM;
using ZalnoVex.Xva.Data;

namespace ZalnoVex.Xva.UI
{
    /// <summary>
    /// Base for the radial image area: shows the frontal end-diastolic image set in one result
    /// viewport and redraws the radial wall motion when the session result changes.
    /// </summary>
    public abstract class RadialImageAreaControlBaseViewModel : RestultImageAreaControlBaseViewModel
    {
        #region Fields

        private VentricleAnalysisDefineEdit m_RadialViewportDefineEdit;
        private readonly PropertyObserver<IXvaSession> m_ResultObserver;
        private readonly PropertyObserver<ImageSetData> m_ImageSetObserver;

        #endregion

        #region Constructor

        protected RadialImageAreaControlBaseViewModel(IXvaSession xvaSession)
        {
            RadialViewingViewModel = CreateResultViewingViewModel();
            m_ResultObserver = ObserveResult(xvaSession, () => m_RadialViewportDefineEdit, DrawCountour);
            m_ImageSetObserver = ObserveFrontalEdImageSet(xvaSession, RadialViewingViewModel);
        }

        #endregion

        #region Abstract Methods

        /// <summary>
        /// Draws the radial wall motion of the session result on the result viewport.
        /// </summary>
        protected abstract void DrawCountour(IXvaSession xvaSession);

        public abstract void RadialViewportDefineEditOnViewportAttached(object sender, ViewportAttachedEventArgs viewportAttachedEventArgs);

        #endregion

        #region Public Methods

        /// <summary>
        /// This method handles the redrawing of drawing elements
        /// </summary>
        public void RefreshDefineEdit()
        {
            ReattachDefineEdit(m_RadialViewportDefineEdit, defineEdit => RadialViewportDefineEdit = defineEdit);
        }

        /// <summary>
        /// Clear all PropertyChanged events (+=)
        /// </summary>
        public override void ClearAllEventHandlers()
        {
            base.ClearAllEventHandlers();
            RadialViewingViewModel.ClearAllEventHandlers();
        }

        #endregion

        #region Public Properties

        public ViewingViewModel RadialViewingViewModel { get; private set; }

        /// <summary>
        /// Null while the viewing model has no viewport.
        /// </summary>
        public ViewportViewModel RadialViewport
        {
            get
            {
                return GetResultViewport(RadialViewingViewModel);
            }
        }

        public VentricleAnalysisDefineEdit RadialViewportDefineEdit
        {
            get
            {
                return m_RadialViewportDefineEdit;
            }

            set
            {
                m_RadialViewportDefineEdit = value;
                RaisePropertyChanged("RadialViewportDefineEdit");
            }
        }

        #endregion
    }
}
