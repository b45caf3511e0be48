/*
 * Backs the centerline page of an analysis report: it fixes the page's place among report pages,
 * exports the FrontalEd image to a folder for this page, and holds the graph and results view
 * models that the page shows. Callers pass in current view models through UpdateGraphs and
 * UpdateResults. StoreImage then writes the image, using the session, image and size, and
 * measurement data that the base class supplies.
 */
using ZalnoVex.AnalysisApplication.ReportBuilder;
using ZalnoVex.AnalysisApplication.Viewing;
using ZalnoVex.AnalysisModules.Common;
using ZalnoVex.Language.Properties;
using ZalnoVex.Xva.Data;
using System.Collections.Generic;
using System.IO;
using System.Windows;

namespace ZalnoVex.Xva.UI
{
    public class CenterlineAnalysisReportViewModel : XvaReportPageBaseViewModel
    {
        private const int PAGE_ORDER = 3;

        private bool m_IsLva;

        #region Constructor

        public CenterlineAnalysisReportViewModel(IXvaSession session, Dictionary<ProjectionType, ContrastBrightnessEffect> contrastBrightnessPerProjection, IMeasData measData)
            : base(session, contrastBrightnessPerProjection, measData)
        {
            // Set to 3 through PAGE_ORDER for every instance, and nothing in this class changes it
            // afterwards.
            PageOrder = PAGE_ORDER;
        }

        #endregion //Constructor

        #region Public Methods

        public override void StoreImage(string path)
        {
            // The target folder is path, then Tag, then the localized Title. Tag must hold a
            // string: any other type throws InvalidCastException, and a null segment makes
            // Path.Combine throw ArgumentNullException.
            var reportpath = Path.Combine(path, (string)Tag, Title);
            // Runs before the write, so the folder is prepared before the single PNG is stored in
            // it.
            ZalnoVex.Xva.UI.Source.Report.ImageExportHelper.EmptyDirectory(reportpath);

            ZalnoVex.Xva.UI.Source.Report.ImageExportHelper.StoreImage(Path.Combine(reportpath, "centerline_wall_motion.png"),
                m_Session, FrontalEdImage, new Size(FrontalEdImageWidth, FrontalEdImageHeight),
                ProjectionType.FrontalEd, VentricleResultPage.Centerline, MeasData);
        }

        public void UpdateGraphs(CenterlineBaseGraphAreaBaseControlViewModel graphControlViewModel)
        {
            if (graphControlViewModel != null)
            {
                // A null argument keeps the previous graph model. Otherwise the page keeps what
                // Clone returns, not the caller's instance.
                CenterlineBaseGraphAreaBaseControl = graphControlViewModel.Clone();
            }
        }

        public void UpdateResults(CenterlineViewResultsBaseControlViewModel centerlineViewModel)
        {
            if (centerlineViewModel != null)
            {
                // Follows the same rule as UpdateGraphs: null is ignored, and any other value is
                // replaced by its Clone result.
                CenterlineViewResultsBaseControl = centerlineViewModel.Clone();
            }
        }

        #endregion // Public Methods

        #region Public Properties

        public override string Title
        {
            get { return Resources.LBL_CENTERLINE; }
        }

        public override VentricleResultPage ResultPage
        {
            get { return VentricleResultPage.Centerline; }
        }

        public bool IsLva
        {
            get
            {
                return m_IsLva;
            }
            set
            {
                m_IsLva = value;
                // Raised on every assignment, even when the value does not change.
                RaisePropertyChanged(nameof(IsLva));
            }
        }

        /// <summary>
        /// A plain auto-property, so setting it raises no change notification, unlike IsLva.
        /// </summary>
        public bool IsSentToReport { get; set; }

        public CenterlineViewResultsBaseControlViewModel CenterlineViewResultsBaseControl { get; protected set; }

        public CenterlineBaseGraphAreaBaseControlViewModel CenterlineBaseGraphAreaBaseControl { get; protected set; }

        #endregion // Public Properties
    }
}
