using ZalnoVex.Xva.Data;
using ZalnoVex.XrayCommon.MVVM;

namespace ZalnoVex.Xva.UI
{
    /// <summary>
    /// Results panel of the centerline view: follows the session's analysis result. A clone keeps
    /// the result it was made with, for the report.
    /// </summary>
    public class CenterlineViewResultsBaseControlViewModel : ObservableObject
    {
        #region Fields

        private VentricleAnalysisResult m_VentricleAnalysisResult;
        private readonly PropertyObserver<IXvaSession> m_Observer;

        #endregion

        #region Constructors

        public CenterlineViewResultsBaseControlViewModel(IXvaSession xvaSession)
        {
            m_VentricleAnalysisResult = xvaSession.VentricleAnalysisResult;
            m_Observer = new PropertyObserver<IXvaSession>(xvaSession);
            m_Observer.RegisterHandler(s => s.VentricleAnalysisResult, s => VentricleAnalysisResult = s.VentricleAnalysisResult);
        }

        /// <summary>
        /// The copy has no session, so it never refreshes; the result object is shared with the
        /// source.
        /// </summary>
        protected CenterlineViewResultsBaseControlViewModel(CenterlineViewResultsBaseControlViewModel source)
        {
            m_VentricleAnalysisResult = source.m_VentricleAnalysisResult;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Derived panels return a copy of their own type.
        /// </summary>
        public virtual CenterlineViewResultsBaseControlViewModel Clone()
        {
            return new CenterlineViewResultsBaseControlViewModel(this);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Null until the session has a result.
        /// </summary>
        public VentricleAnalysisResult VentricleAnalysisResult
        {
            get { return m_VentricleAnalysisResult; }
            private set
            {
                m_VentricleAnalysisResult = value;
                RaisePropertyChanged("VentricleAnalysisResult");
            }
        }

        #endregion
    }
}
