/*
 * Serves as a result overlay that stores the most recent ventricle analysis result handed to it
 * and announces the change so a viewport overlay can bind to it.
 */
namespace ZalnoVex.Xva.UI
{
    using AnalysisApplication.XRayViewing;
    using Data;
    using XrayCommon.MVVM;

    public class CathlabViewportOverlayViewModel : ObservableObject, IResultOverlay
    {
        #region Fields

        private VentricleAnalysisResult m_VentricleAnalysisResult;

        #endregion

        #region Implementation of IResultOverlay

        public void UpdateResult(object result)
        {
            // Null and objects of any other type are ignored, so the previously stored result
            // stays in place.
            var ventricleAnalysisResult = result as VentricleAnalysisResult;
            if (ventricleAnalysisResult != null)
            {
                this.VentricleAnalysisResult = ventricleAnalysisResult;
            }
        }

        public VentricleAnalysisResult VentricleAnalysisResult
        {
            get
            {
                return m_VentricleAnalysisResult;
            }
            set
            {
                m_VentricleAnalysisResult = value;
                RaisePropertyChanged("VentricleAnalysisResult");
            }
        }

        #endregion
    }
}
