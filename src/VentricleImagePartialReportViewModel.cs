using System.Collections.Generic;
using System.Windows.Media;
using ZalnoVex.AnalysisApplication.Viewing;
using ZalnoVex.AnalysisModules.Common;
using ZalnoVex.Xva.Data;
using ZalnoVex.XrayCommon.MVVM;

namespace ZalnoVex.Xva.UI
{
    /// <summary>
    /// One plane of the information report page: the end-diastolic and end-systolic images of the
    /// frontal (RAO) or the lateral (LAO) plane with the analysis result of that plane.
    /// </summary>
    public class VentricleImagePartialReportViewModel : ObservableObject
    {
        #region Fields

        private readonly Dictionary<ProjectionType, ContrastBrightnessEffect> m_ContrastBrightnessPerProjection;
        private readonly bool m_IsLateral;

        private VentricleOrientationResult m_AnalysisResult;
        private ImageBrush m_EdImage;
        private ImageBrush m_EsImage;
        private double m_EdImageWidth;
        private double m_EdImageHeight;
        private double m_EsImageWidth;
        private double m_EsImageHeight;

        #endregion

        #region Constructor

        /// <summary>
        /// isLateral selects the plane: false for the frontal (RAO) and true for the lateral (LAO)
        /// projections.
        /// </summary>
        public VentricleImagePartialReportViewModel(IXvaSession session, Dictionary<ProjectionType, ContrastBrightnessEffect> contrastBrightnessPerProjection, bool isLateral, IMeasData measData)
        {
            Session = session;
            m_ContrastBrightnessPerProjection = contrastBrightnessPerProjection;
            m_IsLateral = isLateral;
            MeasData = measData;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Takes over the plane's part of a new session result.
        /// </summary>
        public void UpdateData(VentricleOrientationResult result)
        {
            AnalysisResult = result;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Null until the plane has image sets or a result.
        /// </summary>
        public VentricleOrientationResult AnalysisResult
        {
            get { return m_AnalysisResult; }
            set
            {
                m_AnalysisResult = value;
                RaisePropertyChanged("AnalysisResult");
            }
        }

        /// <summary>
        /// The session the overlays of both images are taken from.
        /// </summary>
        public IXvaSession Session { get; private set; }

        public IMeasData MeasData { get; private set; }

        public ProjectionType EdProjection
        {
            get { return m_IsLateral ? ProjectionType.LateralEd : ProjectionType.FrontalEd; }
        }

        public ProjectionType EsProjection
        {
            get { return m_IsLateral ? ProjectionType.LateralEs : ProjectionType.FrontalEs; }
        }

        /// <summary>
        /// Contrast and brightness of the end-diastolic viewport; null while the user has not
        /// changed them.
        /// </summary>
        public ContrastBrightnessEffect EdContrastBrightness
        {
            get { return GetContrastBrightness(EdProjection); }
        }

        public ContrastBrightnessEffect EsContrastBrightness
        {
            get { return GetContrastBrightness(EsProjection); }
        }

        public ImageBrush EdImage
        {
            get { return m_EdImage; }
            set
            {
                m_EdImage = value;
                RaisePropertyChanged("EdImage");
            }
        }

        public double EdImageWidth
        {
            get { return m_EdImageWidth; }
            set
            {
                m_EdImageWidth = value;
                RaisePropertyChanged("EdImageWidth");
            }
        }

        public double EdImageHeight
        {
            get { return m_EdImageHeight; }
            set
            {
                m_EdImageHeight = value;
                RaisePropertyChanged("EdImageHeight");
            }
        }

        public ImageBrush EsImage
        {
            get { return m_EsImage; }
            set
            {
                m_EsImage = value;
                RaisePropertyChanged("EsImage");
            }
        }

        public double EsImageWidth
        {
            get { return m_EsImageWidth; }
            set
            {
                m_EsImageWidth = value;
                RaisePropertyChanged("EsImageWidth");
            }
        }

        public double EsImageHeight
        {
            get { return m_EsImageHeight; }
            set
            {
                m_EsImageHeight = value;
                RaisePropertyChanged("EsImageHeight");
            }
        }

        #endregion

        #region Private Methods

        private ContrastBrightnessEffect GetContrastBrightness(ProjectionType projection)
        {
            ContrastBrightnessEffect effect;
            return m_ContrastBrightnessPerProjection != null && m_ContrastBrightnessPerProjection.TryGetValue(projection, out effect) ? effect : null;
        }

        #endregion
    }
}
