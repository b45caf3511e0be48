// Stand-in for the maker's ZalnoVex.Xva.Data namespace (data, settings and session layer of the ventricle analysis): only the members this library calls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using ZalnoVex.AnalysisApplication.Common;
using ZalnoVex.AnalysisApplication.ImageSet;
using ZalnoVex.CAASNET;
using ZalnoVex.Graph.Data;
using ZalnoVex.XrayCommon.MVVM;

namespace ZalnoVex.Xva.Data
{
    #region Enums

    /// <summary>The correction methods of the analysis; CircleTwo is never offered to the user.</summary>
    public enum AnalysisCorrectionType
    {
        None,
        CircleTwo
    }

    /// <summary>The index methods offered by the settings dialog.</summary>
    public enum IndexMethod
    {
        LAX,
        FS,
        HYBRID
    }

    /// <summary>Classification of the motion of a wall segment.</summary>
    public enum VentricleArterialStatType
    {
        NONE,
        HYPERKINETIC,
        HYPOKINETIC
    }

    #endregion

    #region Session

    /// <summary>
    /// The data of one ventricle analysis: the image set data of the four projections, the
    /// calibration states of both planes, the analysis info and the results.
    /// </summary>
    public interface IXvaSession : INotifyPropertyChanged
    {
        /// <summary>Raised when the session asks the UI to show another view.</summary>
        event EventHandler<RequestViewChangeEventArgs> RequestViewChange;

        /// <summary>Raised when the analyses of the session were updated.</summary>
        event EventHandler AnalysesUpdated;

        ImageSetData FrontalEdData { get; }

        ImageSetData FrontalEsData { get; }

        ImageSetData LateralEdData { get; }

        ImageSetData LateralEsData { get; }

        CalStateInfo FrontalCalStateInfo { get; }

        CalStateInfo LateralCalStateInfo { get; }

        VentricleAnalysisResult VentricleAnalysisResult { get; }

        /// <summary>Result pages whose results could not be computed (true: page has errors).</summary>
        IDictionary<VentricleResultPage, bool> ResultPageErrors { get; }

        bool IsResultsAvailable { get; }

        VentricleGraphData GraphData { get; }

        LogHelper LogHelper { get; }

        /// <summary>Short name of the analysis, e.g. "LVA".</summary>
        string AnalysisType { get; }

        AnalysisInfo AnalysisInfo { get; }

        ImageSetData GetImageSetData(ProjectionType type);

        void SetProjectionData(ProjectionType type, ImageSetData data);

        /// <summary>Marks the frame analysed in the projection; null unmarks it.</summary>
        void MarkFrame(ProjectionType type, IImageFrame frame);

        /// <summary>The frame marked for the projection, or null.</summary>
        IImageFrame GetFrame(ProjectionType type);

        void RemoveAlreadyMarkedFrame(ProjectionType type);

        bool SaveXml(string fileName);

        bool SaveCsv(string fileName);

        void InitializeAnalysisInfo(IImageSet imageSet);

        void UpdateAnalysisInfo(VentricleAnalysisInfo info, bool raiseAnalysesUpdated);

        string GetRegresionMethodName();

        void SwapPlanes();

        void SetResults(bool calculate, bool raiseAnalysesUpdated);

        bool AreFramesMarkable(Dictionary<ProjectionType, IImageFrame> frames, Calibration calibration);

        bool IsFrameMarkable(IImageFrame frame, ProjectionType type, Calibration calibration);

        void Close();
    }

    /// <summary>
    /// The working part of the left and right ventricle sessions. It keeps what it is given; the
    /// contour detection and the volume and wall-motion computations belong to the analysis
    /// engine, which is not part of this stand-in: results are only those handed to the session.
    /// </summary>
    public abstract class VentricleSessionBase<TContourData> : ObservableObject, IXvaSession
        where TContourData : VentricleContourData, new()
    {
        #region Fields

        private static readonly ProjectionType[] s_Projections =
        {
            ProjectionType.FrontalEd, ProjectionType.FrontalEs, ProjectionType.LateralEd, ProjectionType.LateralEs
        };

        private readonly Dictionary<ProjectionType, ImageSetData> m_ProjectionData = new Dictionary<ProjectionType, ImageSetData>();
        private readonly Dictionary<ProjectionType, IImageFrame> m_MarkedFrames = new Dictionary<ProjectionType, IImageFrame>();
        private readonly Dictionary<VentricleResultPage, bool> m_ResultPageErrors = new Dictionary<VentricleResultPage, bool>();
        private readonly string m_AnalysisType;
        private readonly LogHelper m_LogHelper;
        private readonly CalStateInfo m_FrontalCalStateInfo;
        private readonly CalStateInfo m_LateralCalStateInfo;
        private VentricleAnalysisResult m_VentricleAnalysisResult;
        private VentricleGraphData m_GraphData = new VentricleGraphData();
        private TContourData m_ContourData = new TContourData();
        private VentricleAnalysisInfo m_AnalysisInfo = new VentricleAnalysisInfo();

        #endregion

        protected VentricleSessionBase(string analysisType, string examinationName, string moduleName,
            CalStateInfo frontalCalStateInfo, CalStateInfo lateralCalStateInfo)
        {
            m_AnalysisType = analysisType;
            m_LogHelper = new LogHelper(examinationName, moduleName);
            m_FrontalCalStateInfo = frontalCalStateInfo;
            m_LateralCalStateInfo = lateralCalStateInfo;
            foreach (var projection in s_Projections)
            {
                m_ProjectionData[projection] = new ImageSetData();
            }
        }

        #region Events

        public event EventHandler<RequestViewChangeEventArgs> RequestViewChange;

        public event EventHandler AnalysesUpdated;

        #endregion

        #region Properties

        public ImageSetData FrontalEdData
        {
            get { return m_ProjectionData[ProjectionType.FrontalEd]; }
        }

        public ImageSetData FrontalEsData
        {
            get { return m_ProjectionData[ProjectionType.FrontalEs]; }
        }

        public ImageSetData LateralEdData
        {
            get { return m_ProjectionData[ProjectionType.LateralEd]; }
        }

        public ImageSetData LateralEsData
        {
            get { return m_ProjectionData[ProjectionType.LateralEs]; }
        }

        public CalStateInfo FrontalCalStateInfo
        {
            get { return m_FrontalCalStateInfo; }
        }

        public CalStateInfo LateralCalStateInfo
        {
            get { return m_LateralCalStateInfo; }
        }

        /// <summary>
        /// The result handed over by the engine. Results count as available while the result was
        /// computed from contours.
        /// </summary>
        public VentricleAnalysisResult VentricleAnalysisResult
        {
            get { return m_VentricleAnalysisResult; }
            set
            {
                bool wasAvailable = IsResultsAvailable;
                m_VentricleAnalysisResult = value;
                RaisePropertyChanged("VentricleAnalysisResult");
                if (wasAvailable != IsResultsAvailable)
                {
                    RaisePropertyChanged("IsResultsAvailable");
                }
            }
        }

        public IDictionary<VentricleResultPage, bool> ResultPageErrors
        {
            get { return m_ResultPageErrors; }
        }

        public bool IsResultsAvailable
        {
            get { return m_VentricleAnalysisResult != null && m_VentricleAnalysisResult.HasContours; }
        }

        /// <summary>The wall-motion graphs of the current results.</summary>
        public VentricleGraphData GraphData
        {
            get { return m_GraphData; }
            set
            {
                m_GraphData = value;
                RaisePropertyChanged("GraphData");
            }
        }

        /// <summary>The contours of the current results.</summary>
        public TContourData ContourData
        {
            get { return m_ContourData; }
            set
            {
                m_ContourData = value;
                RaisePropertyChanged("ContourData");
            }
        }

        public LogHelper LogHelper
        {
            get { return m_LogHelper; }
        }

        public string AnalysisType
        {
            get { return m_AnalysisType; }
        }

        public AnalysisInfo AnalysisInfo
        {
            get { return m_AnalysisInfo; }
        }

        #endregion

        #region Projection data

        /// <summary>Null for a projection other than the four viewports.</summary>
        public ImageSetData GetImageSetData(ProjectionType type)
        {
            ImageSetData data;
            return m_ProjectionData.TryGetValue(type, out data) ? data : null;
        }

        /// <summary>Replaces the data of one projection and raises the change of its property.</summary>
        public void SetProjectionData(ProjectionType type, ImageSetData data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            if (!m_ProjectionData.ContainsKey(type))
            {
                throw new ArgumentOutOfRangeException("type");
            }
            m_ProjectionData[type] = data;
            RaisePropertyChanged(GetDataPropertyName(type));
        }

        /// <summary>Marks the frame that was analysed in the projection.</summary>
        public void MarkFrame(ProjectionType type, IImageFrame frame)
        {
            if (frame == null)
            {
                RemoveAlreadyMarkedFrame(type);
                return;
            }
            m_MarkedFrames[type] = frame;
        }

        public IImageFrame GetFrame(ProjectionType type)
        {
            IImageFrame frame;
            return m_MarkedFrames.TryGetValue(type, out frame) ? frame : null;
        }

        public void RemoveAlreadyMarkedFrame(ProjectionType type)
        {
            m_MarkedFrames.Remove(type);
        }

        /// <summary>
        /// Exchanges the frames marked in the frontal and the lateral plane; the image set data is
        /// exchanged by the caller. Results computed for the old planes no longer hold and are
        /// dropped, their contours with them.
        /// </summary>
        public void SwapPlanes()
        {
            SwapMarkedFrames(ProjectionType.FrontalEd, ProjectionType.LateralEd);
            SwapMarkedFrames(ProjectionType.FrontalEs, ProjectionType.LateralEs);
            SetResults(false, false);
        }

        /// <summary>
        /// Frame checks belong to the detection engine; the stand-in accepts any frame it is given
        /// with a calibration.
        /// </summary>
        public bool AreFramesMarkable(Dictionary<ProjectionType, IImageFrame> frames, Calibration calibration)
        {
            return frames != null && frames.Count > 0 && frames.All(f => IsFrameMarkable(f.Value, f.Key, calibration));
        }

        public bool IsFrameMarkable(IImageFrame frame, ProjectionType type, Calibration calibration)
        {
            return frame != null && calibration != null && m_ProjectionData.ContainsKey(type);
        }

        #endregion

        #region Analysis info and results

        /// <summary>
        /// Takes the patient and study of the image set into a new analysis info; the report texts
        /// the user entered (trial name, free text) stay.
        /// </summary>
        public void InitializeAnalysisInfo(IImageSet imageSet)
        {
            var info = new VentricleAnalysisInfo
            {
                TrialName = m_AnalysisInfo.TrialName,
                FreeText = m_AnalysisInfo.FreeText
            };
            if (imageSet != null)
            {
                info.StudyUid = imageSet.StudyInstanceUid;
                info.AccessionNumber = imageSet.AccessionNumber;
                if (imageSet.PatientData != null)
                {
                    info.PatientId = imageSet.PatientData.PatientId;
                    info.PatientHeartRate = imageSet.PatientData.HeartRate;
                }
            }
            m_AnalysisInfo = info;
            RaisePropertyChanged("AnalysisInfo");
        }

        /// <summary>Takes the edited analysis info over.</summary>
        public void UpdateAnalysisInfo(VentricleAnalysisInfo info, bool raiseAnalysesUpdated)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            m_AnalysisInfo = info;
            RaisePropertyChanged("AnalysisInfo");
            if (raiseAnalysesUpdated)
            {
                OnAnalysesUpdated();
            }
        }

        /// <summary>The regression method applied to the current result; null without one.</summary>
        public string GetRegresionMethodName()
        {
            return m_VentricleAnalysisResult != null ? m_VentricleAnalysisResult.RegressionMethodName : null;
        }

        /// <summary>
        /// With calculate the results are published again (the computation itself is the engine's,
        /// so the held result is re-announced). Without it the results are dropped: an empty result
        /// replaces them, contours, graphs and page errors are cleared, and the UI is asked to go
        /// back to the image information when results were shown.
        /// </summary>
        public void SetResults(bool calculate, bool raiseAnalysesUpdated)
        {
            if (calculate)
            {
                if (m_VentricleAnalysisResult != null)
                {
                    VentricleAnalysisResult = m_VentricleAnalysisResult;
                }
            }
            else
            {
                bool wasAvailable = IsResultsAvailable;
                m_ResultPageErrors.Clear();
                ContourData = new TContourData();
                GraphData = new VentricleGraphData();
                VentricleAnalysisResult = new VentricleAnalysisResult();
                if (wasAvailable && RequestViewChange != null)
                {
                    RequestViewChange(this, new RequestViewChangeEventArgs(VentricleResultPage.ImageInfo));
                }
            }

            if (raiseAnalysesUpdated)
            {
                OnAnalysesUpdated();
            }
        }

        #endregion

        #region Export

        /// <summary>Writes the analysis to an XML file; false when there are no results.</summary>
        public bool SaveXml(string fileName)
        {
            if (!IsResultsAvailable)
            {
                return false;
            }

            var settings = new XmlWriterSettings { Indent = true };
            using (var writer = XmlWriter.Create(fileName, settings))
            {
                writer.WriteStartDocument();
                writer.WriteStartElement("VentricleAnalysis");
                writer.WriteAttributeString("Type", m_AnalysisType ?? string.Empty);
                writer.WriteStartElement("AnalysisInfo");
                foreach (var field in GetInfoFields())
                {
                    writer.WriteElementString(field.Key, field.Value);
                }
                writer.WriteEndElement();
                foreach (var projection in s_Projections)
                {
                    writer.WriteStartElement("Projection");
                    writer.WriteAttributeString("Type", projection.ToString());
                    foreach (var field in GetProjectionFields(projection))
                    {
                        writer.WriteElementString(field.Key, field.Value);
                    }
                    writer.WriteEndElement();
                }
                writer.WriteStartElement("Result");
                foreach (var field in GetResultFields())
                {
                    writer.WriteElementString(field.Key, field.Value);
                }
                foreach (var error in m_ResultPageErrors)
                {
                    writer.WriteStartElement("ResultPageError");
                    writer.WriteAttributeString("Page", error.Key.ToString());
                    writer.WriteString(ToText(error.Value));
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndDocument();
            }
            return true;
        }

        /// <summary>
        /// Appends one line with the analysis to a CSV file, writing the header first into a new or
        /// empty file. False, with nothing written, when the file holds another header.
        /// </summary>
        public bool SaveCsv(string fileName)
        {
            var fields = GetInfoFields()
                .Concat(s_Projections.SelectMany(p => GetProjectionFields(p).Select(f => new KeyValuePair<string, string>(p + f.Key, f.Value))))
                .Concat(GetResultFields())
                .ToList();
            fields.Insert(0, new KeyValuePair<string, string>("AnalysisType", m_AnalysisType));
            string header = string.Join(";", fields.Select(f => f.Key));
            string line = string.Join(";", fields.Select(f => ToCsvValue(f.Value)));

            bool hasContent = File.Exists(fileName) && new FileInfo(fileName).Length > 0;
            if (hasContent)
            {
                string existingHeader = File.ReadLines(fileName).FirstOrDefault();
                if (existingHeader != header)
                {
                    return false;
                }
                File.AppendAllText(fileName, line + Environment.NewLine, Encoding.UTF8);
            }
            else
            {
                File.WriteAllText(fileName, header + Environment.NewLine + line + Environment.NewLine, Encoding.UTF8);
            }
            return true;
        }

        #endregion

        /// <summary>Ends the session: its subscribers and marked frames are dropped.</summary>
        public void Close()
        {
            m_MarkedFrames.Clear();
            RequestViewChange = null;
            AnalysesUpdated = null;
        }

        public override void ClearAllEventHandlers()
        {
            base.ClearAllEventHandlers();
            RequestViewChange = null;
            AnalysesUpdated = null;
        }

        #region Private methods

        private void OnAnalysesUpdated()
        {
            if (AnalysesUpdated != null)
            {
                AnalysesUpdated(this, EventArgs.Empty);
            }
        }

        private void SwapMarkedFrames(ProjectionType first, ProjectionType second)
        {
            var firstFrame = GetFrame(first);
            var secondFrame = GetFrame(second);
            MarkFrame(first, secondFrame);
            MarkFrame(second, firstFrame);
        }

        private static string GetDataPropertyName(ProjectionType type)
        {
            return type + "Data";
        }

        private IEnumerable<KeyValuePair<string, string>> GetInfoFields()
        {
            var info = m_AnalysisInfo;
            yield return Field("StudyUid", info.StudyUid);
            yield return Field("AccessionNumber", info.AccessionNumber);
            yield return Field("PatientId", info.PatientId);
            yield return Field("PatientHeartRate", ToText(info.PatientHeartRate));
            yield return Field("TrialName", info.TrialName);
            yield return Field("FreeText", info.FreeText);
        }

        private IEnumerable<KeyValuePair<string, string>> GetProjectionFields(ProjectionType projection)
        {
            var data = m_ProjectionData[projection];
            var calStateInfo = (projection == ProjectionType.FrontalEd || projection == ProjectionType.FrontalEs)
                ? m_FrontalCalStateInfo
                : m_LateralCalStateInfo;
            var calibration = calStateInfo != null ? calStateInfo.AcceptedCalibration : null;
            yield return Field("ImageSetId", data.ImageSetId.ToString());
            yield return Field("ContourAvailable", ToText(data.CountourAvailable));
            yield return Field("ContourFrameNumber", ToText(data.ContourFrameNumber));
            yield return Field("FrameCount", ToText(data.FrameCount));
            yield return Field("HorizontalCF", calibration != null ? ToText(calibration.HorizontalCF) : string.Empty);
            yield return Field("VerticalCF", calibration != null ? ToText(calibration.VerticalCF) : string.Empty);
        }

        private IEnumerable<KeyValuePair<string, string>> GetResultFields()
        {
            var result = m_VentricleAnalysisResult ?? new VentricleAnalysisResult();
            yield return Field("RegressionMethod", result.RegressionMethodName);
            yield return Field("Formula", result.Formula);
            yield return Field("FormulaWarning", ToText(result.FormulaWarning));
        }

        private static KeyValuePair<string, string> Field(string name, string value)
        {
            return new KeyValuePair<string, string>(name, value ?? string.Empty);
        }

        private static string ToText(IConvertible value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>Quotes a value holding the separator, a quote or a line break.</summary>
        private static string ToCsvValue(string value)
        {
            if (value.IndexOfAny(new[] { ';', '"', '\r', '\n' }) < 0)
            {
                return value;
            }
            return "\"" + value.Replace("\"", "\"\"") + "\"";
        }

        #endregion
    }

    /// <summary>
    /// The wall-motion graphs of the results; a graph the engine did not hand over is null, the
    /// Slager list is empty.
    /// </summary>
    public class VentricleGraphData
    {
        public WallMotionGraphData CenterlineMotionGraphData { get; set; }

        public WallMotionGraphData CenterlineStandardDeviationGraphData { get; set; }

        public WallMotionGraphData RadialMotionGraphData { get; set; }

        public WallMotionGraphData RadialStandardDeviationGraphData { get; set; }

        public WallMotionGraphData RegionalGraphData { get; set; }

        /// <summary>The Slager graphs: index 0 basal, index 1 frontal.</summary>
        public IList<WallMotionGraphData> SlagerGraphData { get; set; } = new List<WallMotionGraphData>();
    }

    /// <summary>Asks the UI to show a view of the analysis.</summary>
    public class RequestViewChangeEventArgs : EventArgs
    {
        public RequestViewChangeEventArgs(VentricleResultPage resultPage)
        {
            ResultPage = resultPage;
        }

        public VentricleResultPage ResultPage { get; private set; }
    }

    /// <summary>What the session's messages are logged under.</summary>
    public class LogHelper
    {
        public LogHelper(string examination, string moduleName)
        {
            Examination = examination;
            ModuleName = moduleName;
        }

        public string Examination { get; private set; }

        public string ModuleName { get; private set; }
    }

    #endregion

    #region Data

    /// <summary>What the session keeps of the image set shown in one projection.</summary>
    public class ImageSetData : ObservableObject
    {
        private Guid m_ImageSetId;
        private bool m_CountourAvailable;
        private int m_ContourFrameNumber;
        private int m_CurrentFrameNumber;
        private int m_FrameCount;

        /// <summary>Guid.Empty while no image set is placed.</summary>
        public Guid ImageSetId
        {
            get { return m_ImageSetId; }
            set
            {
                if (m_ImageSetId != value)
                {
                    m_ImageSetId = value;
                    RaisePropertyChanged("ImageSetId");
                }
            }
        }

        public bool CountourAvailable
        {
            get { return m_CountourAvailable; }
            set
            {
                if (m_CountourAvailable != value)
                {
                    m_CountourAvailable = value;
                    RaisePropertyChanged("CountourAvailable");
                }
            }
        }

        public int ContourFrameNumber
        {
            get { return m_ContourFrameNumber; }
            set
            {
                if (m_ContourFrameNumber != value)
                {
                    m_ContourFrameNumber = value;
                    RaisePropertyChanged("ContourFrameNumber");
                }
            }
        }

        public int CurrentFrameNumber
        {
            get { return m_CurrentFrameNumber; }
            set
            {
                if (m_CurrentFrameNumber != value)
                {
                    m_CurrentFrameNumber = value;
                    RaisePropertyChanged("CurrentFrameNumber");
                }
            }
        }

        public int FrameCount
        {
            get { return m_FrameCount; }
            set
            {
                if (m_FrameCount != value)
                {
                    m_FrameCount = value;
                    RaisePropertyChanged("FrameCount");
                }
            }
        }
    }

    /// <summary>Study and patient data of an analysis.</summary>
    public class AnalysisInfo : ICloneable
    {
        public string StudyUid { get; set; }

        public string AccessionNumber { get; set; }

        public string PatientId { get; set; }

        /// <summary>Beats per minute; 0 when unknown.</summary>
        public double PatientHeartRate { get; set; }

        /// <summary>A shallow copy.</summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
    }

    /// <summary>Analysis info with the texts the user adds to the ventricle report.</summary>
    public class VentricleAnalysisInfo : AnalysisInfo
    {
        public string TrialName { get; set; }

        public string FreeText { get; set; }
    }

    /// <summary>The result of the analysis as the engine hands it over.</summary>
    public class VentricleAnalysisResult
    {
        /// <summary>True when the result was computed from ED and ES contours.</summary>
        public bool HasContours { get; set; }

        public string RegressionMethodName { get; set; }

        /// <summary>The volume formula applied.</summary>
        public string Formula { get; set; }

        /// <summary>True when the formula is used outside the range it was made for.</summary>
        public bool FormulaWarning { get; set; }

        /// <summary>The frontal (RAO) result; null without one.</summary>
        public VentricleOrientationResult RaoResult { get; set; }

        /// <summary>The lateral (LAO) result; null without one.</summary>
        public VentricleOrientationResult LaoResult { get; set; }
    }

    /// <summary>The ED and ES image sets of one plane, their session data and calibration.</summary>
    public class VentricleOrientationResult
    {
        public VentricleOrientationResult(IImageSet edImageSet, IImageSet esImageSet, ImageSetData edImageSetData,
            ImageSetData esImageSetData, Calibration calibration)
        {
            EdImageSet = edImageSet;
            EsImageSet = esImageSet;
            EdImageSetData = edImageSetData;
            EsImageSetData = esImageSetData;
            Calibration = calibration;
        }

        public IImageSet EdImageSet { get; private set; }

        public IImageSet EsImageSet { get; private set; }

        public ImageSetData EdImageSetData { get; private set; }

        public ImageSetData EsImageSetData { get; private set; }

        public Calibration Calibration { get; private set; }
    }

    /// <summary>Slopes and offsets of a regression formula the user enters.</summary>
    public class UserRegressionFormula : ObservableObject
    {
        private double m_EDSlope;
        private double m_EDOffset;
        private double m_ESSlope;
        private double m_ESOffset;

        public double EDSlope
        {
            get { return m_EDSlope; }
            set
            {
                m_EDSlope = value;
                RaisePropertyChanged("EDSlope");
            }
        }

        public double EDOffset
        {
            get { return m_EDOffset; }
            set
            {
                m_EDOffset = value;
                RaisePropertyChanged("EDOffset");
            }
        }

        public double ESSlope
        {
            get { return m_ESSlope; }
            set
            {
                m_ESSlope = value;
                RaisePropertyChanged("ESSlope");
            }
        }

        public double ESOffset
        {
            get { return m_ESOffset; }
            set
            {
                m_ESOffset = value;
                RaisePropertyChanged("ESOffset");
            }
        }
    }

    /// <summary>The detection and correction state shared by the workflow and the define edits.</summary>
    public class XvaStateInfo : ObservableObject
    {
        private VentricleDetectionType m_SelectedVentricleDetectionType;
        private AnalysisCorrectionType m_CorrectionType;
        private ProjectionType m_ProjectionType;

        public XvaStateInfo(AnalysisCorrectionType correctionType)
        {
            m_CorrectionType = correctionType;
        }

        public VentricleDetectionType SelectedVentricleDetectionType
        {
            get { return m_SelectedVentricleDetectionType; }
            set
            {
                m_SelectedVentricleDetectionType = value;
                RaisePropertyChanged("SelectedVentricleDetectionType");
            }
        }

        public AnalysisCorrectionType CorrectionType
        {
            get { return m_CorrectionType; }
            set
            {
                m_CorrectionType = value;
                RaisePropertyChanged("CorrectionType");
            }
        }

        public ProjectionType ProjectionType
        {
            get { return m_ProjectionType; }
            set
            {
                m_ProjectionType = value;
                RaisePropertyChanged("ProjectionType");
            }
        }
    }

    #endregion

    #region Settings

    /// <summary>
    /// Settings that remember whether one of their values changed since the flag was reset, and
    /// hold the callback run when an edit was applied.
    /// </summary>
    public abstract class XvaSettingsBase<T> : ObservableObject where T : XvaSettingsBase<T>
    {
        /// <summary>True when a value changed since ResetSettingsChangedFlag.</summary>
        public bool SettingsChanged { get; private set; }

        /// <summary>Run by the settings dialog after it changed these settings.</summary>
        public Action<T> OnSettingsUpdated { get; set; }

        public void ResetSettingsChangedFlag()
        {
            SettingsChanged = false;
        }

        public override void ClearAllEventHandlers()
        {
            base.ClearAllEventHandlers();
            OnSettingsUpdated = null;
        }

        /// <summary>Stores a new value, flags the change and raises it.</summary>
        protected void SetValue<TValue>(ref TValue field, TValue value, string propertyName)
        {
            if (EqualityComparer<TValue>.Default.Equals(field, value))
            {
                return;
            }
            field = value;
            SettingsChanged = true;
            RaisePropertyChanged(propertyName);
        }
    }

    /// <summary>A range of rotation angles in degrees.</summary>
    public class RotationRange
    {
        public RotationRange(double minimum, double maximum)
        {
            Minimum = minimum;
            Maximum = maximum;
        }

        public double Minimum { get; private set; }

        public double Maximum { get; private set; }
    }

    /// <summary>Settings of the ventricle analysis.</summary>
    public class VentricleSettings : XvaSettingsBase<VentricleSettings>
    {
        private bool m_UseCathlabView;
        private VentricleDetectionType m_VentricleDetectionType;
        private AnalysisCorrectionType m_LastUsedCorrectionMethod;
        private RotationRange m_FrontalRotationRange;
        private RotationRange m_LateralRotationRange;

        /// <summary>The settings start with the frontal and lateral rotation ranges they are given.</summary>
        public VentricleSettings(RotationRange frontalRotationRange, RotationRange lateralRotationRange)
        {
            m_FrontalRotationRange = frontalRotationRange;
            m_LateralRotationRange = lateralRotationRange;
            CalibrationSettings = new CalibrationSettings();
        }

        public CalibrationSettings CalibrationSettings { get; private set; }

        public bool UseCathlabView
        {
            get { return m_UseCathlabView; }
            set { SetValue(ref m_UseCathlabView, value, "UseCathlabView"); }
        }

        /// <summary>The detection type a new projection starts with.</summary>
        public VentricleDetectionType VentricleDetectionType
        {
            get { return m_VentricleDetectionType; }
            set { SetValue(ref m_VentricleDetectionType, value, "VentricleDetectionType"); }
        }

        public AnalysisCorrectionType LastUsedCorrectionMethod
        {
            get { return m_LastUsedCorrectionMethod; }
            set { SetValue(ref m_LastUsedCorrectionMethod, value, "LastUsedCorrectionMethod"); }
        }

        /// <summary>Rotations in this range count as frontal.</summary>
        public RotationRange FrontalRotationRange
        {
            get { return m_FrontalRotationRange; }
            set { SetValue(ref m_FrontalRotationRange, value, "FrontalRotationRange"); }
        }

        /// <summary>Rotations in this range count as lateral.</summary>
        public RotationRange LateralRotationRange
        {
            get { return m_LateralRotationRange; }
            set { SetValue(ref m_LateralRotationRange, value, "LateralRotationRange"); }
        }

        public override void ClearAllEventHandlers()
        {
            base.ClearAllEventHandlers();
            CalibrationSettings.ClearAllEventHandlers();
        }
    }

    /// <summary>
    /// Calibration settings: the current limits of the calibration objects and their defaults.
    /// The defaults start at the widest limits the analysis accepts (catheter 4..12, distance
    /// 5..200, sphere 20..100, manual pixel size 0.01..3), the current values at the defaults.
    /// </summary>
    public class CalibrationSettings : XvaSettingsBase<CalibrationSettings>
    {
        private CalibrationMethods m_DefaultCalibrationMethod = CalibrationMethods.LengthIS;
        private CalibrationObjectType m_CalibrationObjectType;
        private double m_CalCatheterSizeMin = 4;
        private double m_CalCatheterSizeMax = 12;
        private double m_CalDistanceSizeMin = 5;
        private double m_CalDistanceSizeMax = 200;
        private double m_CalSphereSizeMin = 20;
        private double m_CalSphereSizeMax = 100;
        private double m_CalManualPixelSizeMin = 0.01;
        private double m_CalManualPixelSizeMax = 3;

        public CalibrationSettings()
        {
            DefaultCalCatheterSizeMin = 4;
            DefaultCalCatheterSizeMax = 12;
            DefaultCalDistanceSizeMin = 5;
            DefaultCalDistanceSizeMax = 200;
            DefaultCalSphereSizeMin = 20;
            DefaultCalSphereSizeMax = 100;
            DefaultCalManualPixelSizeMin = 0.01;
            DefaultCalManualPixelSizeMax = 3;
        }

        public CalibrationMethods DefaultCalibrationMethod
        {
            get { return m_DefaultCalibrationMethod; }
            set { SetValue(ref m_DefaultCalibrationMethod, value, "DefaultCalibrationMethod"); }
        }

        public CalibrationObjectType CalibrationObjectType
        {
            get { return m_CalibrationObjectType; }
            set { SetValue(ref m_CalibrationObjectType, value, "CalibrationObjectType"); }
        }

        public double CalCatheterSizeMin
        {
            get { return m_CalCatheterSizeMin; }
            set { SetValue(ref m_CalCatheterSizeMin, value, "CalCatheterSizeMin"); }
        }

        public double CalCatheterSizeMax
        {
            get { return m_CalCatheterSizeMax; }
            set { SetValue(ref m_CalCatheterSizeMax, value, "CalCatheterSizeMax"); }
        }

        public double CalDistanceSizeMin
        {
            get { return m_CalDistanceSizeMin; }
            set { SetValue(ref m_CalDistanceSizeMin, value, "CalDistanceSizeMin"); }
        }

        public double CalDistanceSizeMax
        {
            get { return m_CalDistanceSizeMax; }
            set { SetValue(ref m_CalDistanceSizeMax, value, "CalDistanceSizeMax"); }
        }

        public double CalSphereSizeMin
        {
            get { return m_CalSphereSizeMin; }
            set { SetValue(ref m_CalSphereSizeMin, value, "CalSphereSizeMin"); }
        }

        public double CalSphereSizeMax
        {
            get { return m_CalSphereSizeMax; }
            set { SetValue(ref m_CalSphereSizeMax, value, "CalSphereSizeMax"); }
        }

        public double CalManualPixelSizeMin
        {
            get { return m_CalManualPixelSizeMin; }
            set { SetValue(ref m_CalManualPixelSizeMin, value, "CalManualPixelSizeMin"); }
        }

        public double CalManualPixelSizeMax
        {
            get { return m_CalManualPixelSizeMax; }
            set { SetValue(ref m_CalManualPixelSizeMax, value, "CalManualPixelSizeMax"); }
        }

        public CalibrationObjectType DefaultCalibrationObjectType { get; set; }

        public double DefaultCalCatheterSizeMin { get; set; }

        public double DefaultCalCatheterSizeMax { get; set; }

        public double DefaultCalDistanceSizeMin { get; set; }

        public double DefaultCalDistanceSizeMax { get; set; }

        public double DefaultCalSphereSizeMin { get; set; }

        public double DefaultCalSphereSizeMax { get; set; }

        public double DefaultCalManualPixelSizeMin { get; set; }

        public double DefaultCalManualPixelSizeMax { get; set; }
    }

    #endregion
}
