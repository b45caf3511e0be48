using System.Collections.Generic;
using System.Windows.Media;
using ZalnoVex.AnalysisApplication.ApplicationModulesInterface;
using ZalnoVex.AnalysisApplication.Viewing;
using ZalnoVex.AnalysisModules.Common;
using ZalnoVex.Xva.Data;
using ZalnoVex.XrayCommon.MVVM;

namespace ZalnoVex.Xva.UI
{
    /// <summary>
    /// Base of the report pages of a ventricle analysis. A page keeps the session it reports on,
    /// the measurements drawn over its images and the snapshot of the frontal end-diastolic image;
    /// derived pages give the title and write their images to the report folder.
    /// </summary>
    public abstract class XvaReportPageBaseViewModel : ObservableObject, IView
    {
        #region Fields

        protected readonly IXvaSession m_Session;

        /// <summary>
        /// The analysis' own map, so a contrast or brightness change in a viewport reaches the page.
        /// </summary>
        private readonly Dictionary<ProjectionType, ContrastBrightnessEffect> m_ContrastBrightnessPerProjection;

        private ImageBrush m_FrontalEdImage;
        private double m_FrontalEdImageWidth;
        private double m_FrontalEdImageHeight;

        #endregion

        #region Constructor

        protected XvaReportPageBaseViewModel(IXvaSession session, Dictionary<ProjectionType, ContrastBrightnessEffect> contrastBrightnessPerProjection, IMeasData measData)
        {
            m_Session = session;
            m_ContrastBrightnessPerProjection = contrastBrightnessPerProjection;
            MeasData = measData;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Writes the page's images as PNG files below the given report folder.
        /// </summary>
        public abstract void StoreImage(string path);

        #endregion

        #region Public Properties

        public abstract string Title { get; }

        /// <summary>
        /// The result page whose overlays are drawn over the page's images; a page that shows no
        /// wall-motion result draws the image information overlays.
        /// </summary>
        public virtual VentricleResultPage ResultPage
        {
            get { return VentricleResultPage.ImageInfo; }
        }

        /// <summary>
        /// The session the overlays of the page are taken from.
        /// </summary>
        public IXvaSession Session
        {
            get { return m_Session; }
        }

        /// <summary>
        /// Name of the page's sub folder in the report folder; StoreImage needs a string here.
        /// </summary>
        public object Tag { get; set; }

        /// <summary>
        /// Position of the page among the report pages, from 1 upwards.
        /// </summary>
        public int PageOrder { get; protected set; }

        public IMeasData MeasData { get; private set; }

        /// <summary>
        /// Snapshot of the frontal end-diastolic viewport; null until one is taken, and then
        /// StoreImage writes no file for it.
        /// </summary>
        public ImageBrush FrontalEdImage
        {
            get { return m_FrontalEdImage; }
            set
            {
                m_FrontalEdImage = value;
                RaisePropertyChanged("FrontalEdImage");
            }
        }

        public double FrontalEdImageWidth
        {
            get { return m_FrontalEdImageWidth; }
            set
            {
                m_FrontalEdImageWidth = value;
                RaisePropertyChanged("FrontalEdImageWidth");
            }
        }

        public double FrontalEdImageHeight
        {
            get { return m_FrontalEdImageHeight; }
            set
            {
                m_FrontalEdImageHeight = value;
                RaisePropertyChanged("FrontalEdImageHeight");
            }
        }

        /// <summary>
        /// Contrast and brightness the frontal end-diastolic image is shown with; null while the
        /// user has not changed them in that viewport.
        /// </summary>
        public ContrastBrightnessEffect FrontalEdContrastBrightness
        {
            get
            {
                ContrastBrightnessEffect effect;
                return m_ContrastBrightnessPerProjection != null && m_ContrastBrightnessPerProjection.TryGetValue(ProjectionType.FrontalEd, out effect) ? effect : null;
            }
        }

        #endregion
    }
}
