/*
 * Builds the information page of a ventricle analysis report. It holds two partial image view
 * models, one for the RAO result and one for the LAO result. It fills them from the session's
 * VentricleAnalysisResult when constructed and again whenever that session property changes.
 * UpdateData lets callers replace either side's result directly. StoreImage exports the
 * end-diastolic and end-systolic image of both sides as PNG files.
 */
using System.Collections.Generic;
using System.Windows;
using ZalnoVex.AnalysisApplication.Common;
using ZalnoVex.AnalysisApplication.ImageSet;
using ZalnoVex.AnalysisApplication.Viewing;
using ZalnoVex.AnalysisModules.Common;
using ZalnoVex.Language.Properties;
using ZalnoVex.Xva.Data;
using ZalnoVex.Xva.UI.Source.Report;
using ZalnoVex.XrayCommon.MVVM;

namespace ZalnoVex.Xva.UI
{
    public class ImageInfoReportViewModel : XvaReportPageBaseViewModel
    {
        #region Fields
        private const int PAGE_ORDER = 1;
        /// <summary>
        /// Kept in a field so the handler registered in the constructor stays reachable for as long
        /// as this view model lives.
        /// </summary>
        private PropertyObserver<IXvaSession> m_PropertyObserver;
        private readonly CalStateInfo m_FrontalCalStateInfo;
        private readonly CalStateInfo m_LateralCalStateInfo;

        private readonly VentricleImagePartialReportViewModel m_RaoPartialResult;
        private readonly VentricleImagePartialReportViewModel m_LaoPartialResult;
        #endregion

        public ImageInfoReportViewModel(IXvaSession session, Dictionary<ProjectionType, ContrastBrightnessEffect> contrastBrightnessPerProjection, IMeasData measData)
            : base(session, contrastBrightnessPerProjection, measData)
        {
            PageOrder = PAGE_ORDER;
            m_FrontalCalStateInfo = session.FrontalCalStateInfo;
            m_LateralCalStateInfo = session.LateralCalStateInfo;

            // Both partial view models share the session, contrast settings and measurement data.
            // They differ only in the boolean argument: false for the RAO side, true for the LAO
            // side.
            m_RaoPartialResult = new VentricleImagePartialReportViewModel(session, contrastBrightnessPerProjection, false, measData);
            m_LaoPartialResult = new VentricleImagePartialReportViewModel(session, contrastBrightnessPerProjection, true, measData);

            // Applies any result already in the session before the observer is registered, so the
            // page is filled at construction and not only on the first later change.
            ResultChanged(session.VentricleAnalysisResult);
            m_PropertyObserver = new PropertyObserver<IXvaSession>(session);
            m_PropertyObserver.RegisterHandler(s => s.VentricleAnalysisResult, s => ResultChanged(s.VentricleAnalysisResult));
        }

        #region Public method
        public override void StoreImage(string path)
        {
            // The export folder is path/Tag/Title, so Tag must hold a string or the cast throws.
            // EmptyDirectory runs before any image is written, so files from an earlier export of
            // this page are cleared first.
            var imagePath = System.IO.Path.Combine(path, (string)Tag, Title);
            ImageExportHelper.EmptyDirectory(imagePath);

            // The RAO images are saved under the frontal projections (FrontalEd, FrontalEs) and
            // the LAO images under the lateral ones. Each image uses the width and height reported
            // by its own partial view model.
            ImageExportHelper.StoreImage(
                System.IO.Path.Combine(imagePath, "rao_frontal_ed.png"),
                m_Session, this.m_RaoPartialResult.EdImage, new Size(this.m_RaoPartialResult.EdImageWidth, this.m_RaoPartialResult.EdImageHeight),
                ProjectionType.FrontalEd, VentricleResultPage.ImageInfo, this.MeasData);

            ImageExportHelper.StoreImage(
               System.IO.Path.Combine(imagePath, "rao_frontal_es.png"),
               m_Session, this.m_RaoPartialResult.EsImage, new Size(this.m_RaoPartialResult.EsImageWidth, this.m_RaoPartialResult.EsImageHeight),
               ProjectionType.FrontalEs, VentricleResultPage.ImageInfo, this.MeasData);

            ImageExportHelper.StoreImage(
                System.IO.Path.Combine(imagePath, "lao_lateral_ed.png"),
                m_Session, this.m_LaoPartialResult.EdImage, new Size(this.m_LaoPartialResult.EdImageWidth, this.m_LaoPartialResult.EdImageHeight),
                ProjectionType.LateralEd, VentricleResultPage.ImageInfo, this.MeasData);

            ImageExportHelper.StoreImage(
                System.IO.Path.Combine(imagePath, "lao_lateral_es.png"),
                m_Session, this.m_LaoPartialResult.EsImage, new Size(this.m_LaoPartialResult.EsImageWidth, this.m_LaoPartialResult.EsImageHeight),
                ProjectionType.LateralEs, VentricleResultPage.ImageInfo, this.MeasData);
        }

        /// <summary>
        /// The frontal flag picks both the calibration and the target. When true, the result gets
        /// the frontal AcceptedCalibration and goes to the RAO side. When false, it gets the
        /// lateral calibration and goes to the LAO side. This sets AnalysisResult directly, unlike
        /// ResultChanged, which goes through the partial's UpdateData.
        /// </summary>
        public void UpdateData(bool frontal, IImageSet edImageSet, IImageSet esImageSet, ImageSetData edImageSetData, ImageSetData esImageSetData)
        {
            var xvaResult = new VentricleOrientationResult(
                edImageSet,
                esImageSet,
                edImageSetData,
                esImageSetData,
                frontal ? m_FrontalCalStateInfo.AcceptedCalibration : m_LateralCalStateInfo.AcceptedCalibration);

            if (frontal)
            {
                if (RAOPartialResult != null)
                {
                    RAOPartialResult.AnalysisResult = xvaResult;
                }
            }
            else
            {
                if (LAOPartialResult != null)
                {
                    LAOPartialResult.AnalysisResult = xvaResult;
                }
            }
        }
        #endregion

        #region Public properties
        public override string Title
        {
            get { return Resources.LBL_INFORMATION; }
        }

        public VentricleImagePartialReportViewModel RAOPartialResult
        {
            get { return m_RaoPartialResult; }
        }

        public VentricleImagePartialReportViewModel LAOPartialResult
        {
            get { return m_LaoPartialResult; }
        }

        /// <summary>
        /// Becomes true only once the RAO partial view model holds a non-null AnalysisResult.
        /// </summary>
        public bool AreRaoResultsAvailable
        {
            get { return m_RaoPartialResult.AnalysisResult != null; }
        }

        public bool AreLaoResultsAvailable
        {
            get { return m_LaoPartialResult.AnalysisResult != null; }
        }

        public bool IsSentToReport { get; set; }

        public string TrialName { get; set; }

        public string FreeText { get; set; }
        #endregion

        #region Private methods

        /// <summary>
        /// A null result is ignored, so the previously shown data stays in place. Otherwise the LAO
        /// side is updated before the RAO side. A null result on either side leaves that side
        /// unchanged.
        /// </summary>
        private void ResultChanged(VentricleAnalysisResult analysisResult)
        {
            if (analysisResult == null)
            {
                return;
            }
            UpdateLaoResult(analysisResult.LaoResult);
            UpdateRaoResult(analysisResult.RaoResult);
        }

        private void UpdateRaoResult(VentricleOrientationResult result)
        {
            if (result != null)
            {
                RAOPartialResult.UpdateData(result);
            }
        }

        private void UpdateLaoResult(VentricleOrientationResult result)
        {
            if (result != null)
            {
                LAOPartialResult.UpdateData(result);
            }
        }
        #endregion
    }
}
