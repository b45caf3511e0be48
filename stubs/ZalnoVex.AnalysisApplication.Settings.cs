// Stand-in for the maker's ZalnoVex.AnalysisApplication.Settings namespace (application, service and privacy settings, rotation ranges): only the members this library calls.
using System;
using ZalnoVex.AnalysisApplication.Common;
using ZalnoVex.XrayCommon.MVVM;

namespace ZalnoVex.AnalysisApplication.Settings
{
    /// <summary>
    /// An angle range (degrees) with its begin and end, bounded by a fixed minimum and maximum.
    /// </summary>
    public class Range
    {
        public Range(double minimum, double maximum, double begin, double end)
        {
            Minimum = minimum;
            Maximum = maximum;
            Begin = begin;
            End = end;
        }

        public double Minimum { get; private set; }

        public double Maximum { get; private set; }

        public double Begin { get; internal set; }

        public double End { get; internal set; }
    }

    /// <summary>
    /// The LAO and RAO rotation ranges. A begin must stay within the minimum and the range's end,
    /// an end within the range's begin and the maximum.
    /// </summary>
    public class RotationRanges
    {
        public RotationRanges(Range lao, Range rao)
        {
            Lao = lao;
            Rao = rao;
        }

        public Range Lao { get; private set; }

        public Range Rao { get; private set; }

        public bool CanSetBegin(bool isLao, double value)
        {
            Range range = isLao ? Lao : Rao;
            return value >= range.Minimum && value <= range.End;
        }

        public bool CanSetEnd(bool isLao, double value)
        {
            Range range = isLao ? Lao : Rao;
            return value >= range.Begin && value <= range.Maximum;
        }

        public void SetBegin(bool isLao, double value)
        {
            if (!CanSetBegin(isLao, value))
            {
                throw new ArgumentOutOfRangeException("value");
            }

            (isLao ? Lao : Rao).Begin = value;
        }

        public void SetEnd(bool isLao, double value)
        {
            if (!CanSetEnd(isLao, value))
            {
                throw new ArgumentOutOfRangeException("value");
            }

            (isLao ? Lao : Rao).End = value;
        }
    }

    /// <summary>
    /// Service settings: which file menu functions the installation enables.
    /// </summary>
    public class ServiceSettings
    {
        public bool FileMenuNewExaminationEnabled { get; set; }

        public bool FileMenuSaveAsEnabled { get; set; }
    }

    public enum SaveFormat
    {
        XML,
        CSV
    }

    /// <summary>
    /// Settings of the application; each change is raised through PropertyChanged.
    /// </summary>
    public class ApplicationSettings : ObservableObject
    {
        private bool m_IsExportXmlButtonVisible;
        private SaveFormat m_SaveFormat;
        private string m_NumericalResultsCustomExportPath;
        private ServiceSettings m_ApplicationServiceSettings = new ServiceSettings();

        public bool IsExportXmlButtonVisible
        {
            get { return m_IsExportXmlButtonVisible; }
            set
            {
                m_IsExportXmlButtonVisible = value;
                RaisePropertyChanged("IsExportXmlButtonVisible");
            }
        }

        public SaveFormat SaveFormat
        {
            get { return m_SaveFormat; }
            set
            {
                m_SaveFormat = value;
                RaisePropertyChanged("SaveFormat");
            }
        }

        /// <summary>
        /// Program started with each saved numerical result; empty when none is set.
        /// </summary>
        public string NumericalResultsCustomExportPath
        {
            get { return m_NumericalResultsCustomExportPath; }
            set
            {
                m_NumericalResultsCustomExportPath = value;
                RaisePropertyChanged("NumericalResultsCustomExportPath");
            }
        }

        public ServiceSettings ApplicationServiceSettings
        {
            get { return m_ApplicationServiceSettings; }
            set
            {
                m_ApplicationServiceSettings = value;
                RaisePropertyChanged("ApplicationServiceSettings");
            }
        }
    }

    /// <summary>
    /// Holds the application settings and tells of language changes.
    /// </summary>
    public static class SettingsUtils
    {
        public static ApplicationSettings Settings { get; } = new ApplicationSettings();

        /// <summary>
        /// Raised when the host changes the user interface language.
        /// </summary>
        public static event EventHandler LanguageChanged;

        /// <summary>
        /// True when the user may write the machine-wide settings (the common application data
        /// folder is writable).
        /// </summary>
        public static bool CanWriteMachineSettings
        {
            get { return Utils.HasWriteAccessToFolder(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)); }
        }
    }

    public class PrivacySettings
    {
        /// <summary>
        /// Extended privacy hides export paths and logs every export.
        /// </summary>
        public bool EnforceExtendedPrivacy { get; set; }

        public string LastUsedUsername { get; set; }
    }

    public static class PrivacySettingsUtil
    {
        private static readonly PrivacySettings s_PrivacySettings = new PrivacySettings();

        public static PrivacySettings GetPrivacySettings()
        {
            return s_PrivacySettings;
        }
    }
}
