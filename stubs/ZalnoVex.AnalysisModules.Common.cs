// Stand-in for the maker's ZalnoVex.AnalysisModules.Common namespace: only the members this library calls.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ZalnoVex.AnalysisApplication.Common;
using ZalnoVex.CAASNET.Meas;
using ZalnoVex.XrayCommon.MVVM;

namespace ZalnoVex.AnalysisModules.Common
{
    /// <summary>
    /// Administrative data of an analysis: trial name, free text and heart rate. Each setter
    /// raises PropertyChanged with the property name when the value changes.
    /// </summary>
    public class AdministrativeData : ObservableObject
    {
        private string m_TrialName;
        private string m_FreeText;
        private int m_HeartRate;

        public string TrialName
        {
            get { return m_TrialName; }
            set
            {
                if (m_TrialName != value)
                {
                    m_TrialName = value;
                    RaisePropertyChanged(nameof(TrialName));
                }
            }
        }

        public string FreeText
        {
            get { return m_FreeText; }
            set
            {
                if (m_FreeText != value)
                {
                    m_FreeText = value;
                    RaisePropertyChanged(nameof(FreeText));
                }
            }
        }

        /// <summary>
        /// Heart rate in beats per minute.
        /// </summary>
        public int HeartRate
        {
            get { return m_HeartRate; }
            set
            {
                if (m_HeartRate != value)
                {
                    m_HeartRate = value;
                    RaisePropertyChanged(nameof(HeartRate));
                }
            }
        }
    }

    /// <summary>
    /// The accepted calibrations of the frontal and the lateral plane (null where none).
    /// </summary>
    public class CalibrationResult
    {
        public CalibrationResult(Calibration frontalCalibration, Calibration lateralCalibration)
        {
            FrontalCalibration = frontalCalibration;
            LateralCalibration = lateralCalibration;
        }

        public Calibration FrontalCalibration { get; private set; }

        public Calibration LateralCalibration { get; private set; }
    }

    /// <summary>
    /// Exception of an analysis module. It carries message keys (resource names such as
    /// "WarningContourLost" or "ErrorRotationMismatch"); a key starting with "Error" is an error,
    /// any other key a warning.
    /// </summary>
    public class AnalysisModuleException : Exception
    {
        public AnalysisModuleException(string messageKey)
            : base(messageKey)
        {
            Messages = new List<string> { messageKey };
        }

        /// <summary>
        /// The message keys; callers may replace or add keys before the exception is reported.
        /// </summary>
        public List<string> Messages { get; private set; }

        public bool ContainsErrors
        {
            get { return Messages.Any(m => m != null && m.StartsWith("Error", StringComparison.OrdinalIgnoreCase)); }
        }
    }

    /// <summary>
    /// Reports an analysis module exception of the source type T: each of its message keys is
    /// handed to the message sink.
    /// </summary>
    public static class AnalysisModuleExceptionHandler<T>
    {
        public static void HandleException(AnalysisModuleException exception, string location, MessageUtils messageSink, string examination, string moduleName)
        {
            foreach (var messageKey in exception.Messages.ToList())
            {
                messageSink.ShowMessage(new ModuleMessage(messageKey, location, examination, moduleName));
            }
        }
    }

    /// <summary>
    /// One message handed to the message sink.
    /// </summary>
    public class ModuleMessage : EventArgs
    {
        public ModuleMessage(string messageKey, string location, string examination, string moduleName)
        {
            MessageKey = messageKey;
            Location = location;
            Examination = examination;
            ModuleName = moduleName;
        }

        public string MessageKey { get; private set; }
        public string Location { get; private set; }
        public string Examination { get; private set; }
        public string ModuleName { get; private set; }
    }

    /// <summary>
    /// A yes/no question handed to the message sink; whoever answers sets Answer.
    /// </summary>
    public class ModuleQuestion : ModuleMessage
    {
        public ModuleQuestion(string messageKey, string location, string examination, string moduleName)
            : base(messageKey, location, examination, moduleName)
        {
        }

        public bool Answer { get; set; }
    }

    /// <summary>
    /// The message sink of the analysis modules: keeps every message it is handed, in order.
    /// Questions go to QuestionAsked, whose handler answers.
    /// </summary>
    public class MessageUtils
    {
        private static readonly MessageUtils s_Instance = new MessageUtils();
        private readonly List<ModuleMessage> m_Messages = new List<ModuleMessage>();

        public static MessageUtils Instance
        {
            get { return s_Instance; }
        }

        public event EventHandler<ModuleQuestion> QuestionAsked;

        public IList<ModuleMessage> Messages
        {
            get { return m_Messages.AsReadOnly(); }
        }

        public void ShowMessage(ModuleMessage message)
        {
            m_Messages.Add(message);
        }

        /// <summary>
        /// Asks a yes/no question (message key as for ShowMessage); false when nobody answers.
        /// </summary>
        public bool AskQuestion(string messageKey, string location, string examination, string moduleName)
        {
            var question = new ModuleQuestion(messageKey, location, examination, moduleName);
            QuestionAsked?.Invoke(this, question);
            return question.Answer;
        }
    }

    /// <summary>
    /// Unit of a volume result.
    /// </summary>
    public enum AnalysisResultUnit
    {
        None,
        ML_M2,
        ML_KG
    }

    /// <summary>
    /// Which analysis objects of a define-edit an operation concerns.
    /// </summary>
    public enum AnalysisMode
    {
        All,
        VentricleContour
    }

    /// <summary>
    /// Measurement method of a measurement contour; only an area is a closed outline.
    /// </summary>
    public enum MeasurementMethod
    {
        Distance,
        Area
    }

    /// <summary>
    /// The contours of one measurement and the method that made them.
    /// </summary>
    public class MeasContourData
    {
        public List<MeasContour> Contours { get; set; }

        public MeasurementMethod MeasurementMethod { get; set; }
    }

    /// <summary>
    /// The measurements made on the frames of an image set.
    /// </summary>
    public interface IMeasData
    {
        /// <summary>
        /// The measurements of the frame with the given id.
        /// </summary>
        List<MeasContourData> GetMeasContourData(Guid frameId);

        /// <summary>
        /// The annotation texts of one measurement of the frame, each at its position.
        /// </summary>
        List<KeyValuePair<PointF, string>> GetLabels(Guid frameId, MeasContourData measurement);
    }
}
