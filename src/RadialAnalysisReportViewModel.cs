/*
 * Defines the radial wall motion page of the ventricle report. Its page order is fixed in the
 * constructor. StoreImage exports the base class's frontal end-diastolic image under the
 * RadialMotion page. The radial graph area is kept as a copy supplied through UpdateGraphArea.
 */
using System.Collections.Generic;
using System.Windows;
using ZalnoVex.AnalysisApplication.Viewing;
using ZalnoVex.AnalysisModules.Common;
using ZalnoVex.Language.Properties;
using ZalnoVex.Xva.Data;
using ZalnoVex.Xva.UI.Source.Report;

namespace ZalnoVex.Xva.UI
{
    public class RadialAnalysisReportViewModel : XvaReportPageBaseViewModel
    {
        #region Fields
        private const int PAGE_ORDER = 5;
        #endregion

        public RadialAnalysisReportViewModel(
            IXvaSession session,
            Dictionary<ProjectionType, ContrastBrightnessEffect> contrastBrightnessPerProjection,
            IMeasData measData)
            : base(session, contrastBrightnessPerProjection, measData)
        {
            PageOrder = PAGE_ORDER;
        }

        #region Public methods
        public override void StoreImage(string path)
        {
            // Clears path/Tag/Title before writing, so only the one radial image remains there
            // after export.
            var imagePath = System.IO.Path.Combine(path, (string)Tag, Title);

            ImageExportHelper.EmptyDirectory(imagePath);
            ImageExportHelper.StoreImage(
                System.IO.Path.Combine(imagePath, "radial_wall_motion.png"),
                m_Session, this.FrontalEdImage, new Size(this.FrontalEdImageWidth, this.FrontalEdImageHeight),
                ProjectionType.FrontalEd, VentricleResultPage.RadialMotion, this.MeasData);
        }

        /// <summary>
        /// Stores the result of Clone rather than the passed instance. A null argument leaves the
        /// current graph area untouched.
        /// </summary>
        public void UpdateGraphArea(RadialGraphAreaControlViewModel graphArea)
        {
            if (graphArea != null)
            {
                this.RadialGraphAreaControl = graphArea.Clone();
            }
        }
        #endregion

        #region Public properties
        public override string Title
        {
            get { return Resources.LBL_RADIAL; }
        }

        /// <summary>
        /// The same RadialMotion page value that StoreImage passes when exporting.
        /// </summary>
        public override VentricleResultPage ResultPage
        {
            get { return VentricleResultPage.RadialMotion; }
        }

        public bool IsSentToReport { get; set; }

        public RadialGraphAreaControlViewModel RadialGraphAreaControl { get; protected set; }
        #endregion
    }
}
