// Stand-in for the maker's ZalnoVex.AnalysisApplication.CalibrationControl namespace (calibration panel of one plane): only the members this library calls.
using ZalnoVex.AnalysisApplication.Common;
using ZalnoVex.Xva.Data;
using ZalnoVex.XrayCommon.MVVM;

namespace ZalnoVex.AnalysisApplication.CalibrationControl
{
    /// <summary>
    /// Calibration panel of one plane: works on that plane's calibration state with the shared
    /// calibration settings. The view sets the chosen method and object size.
    /// </summary>
    public class CalibrationControlViewModel : ObservableObject
    {
        private bool m_IsManualCalibration;
        private bool m_IsAutoCalibration;
        private double m_SelectedObjectSize;

        public CalibrationControlViewModel(CalibrationSettings calibrationSettings, CalStateInfo calStateInfo)
        {
            CalibrationSettings = calibrationSettings;
            CalStateInfo = calStateInfo;
        }

        public CalibrationSettings CalibrationSettings { get; private set; }

        public CalStateInfo CalStateInfo { get; private set; }

        /// <summary>
        /// The pixel size is typed in by the user.
        /// </summary>
        public bool IsManualCalibration
        {
            get { return m_IsManualCalibration; }
            set
            {
                m_IsManualCalibration = value;
                RaisePropertyChanged("IsManualCalibration");
            }
        }

        /// <summary>
        /// The calibration object is detected automatically.
        /// </summary>
        public bool IsAutoCalibration
        {
            get { return m_IsAutoCalibration; }
            set
            {
                m_IsAutoCalibration = value;
                RaisePropertyChanged("IsAutoCalibration");
            }
        }

        /// <summary>
        /// Size of the chosen calibration object, in the unit of its settings range.
        /// </summary>
        public double SelectedObjectSize
        {
            get { return m_SelectedObjectSize; }
            set
            {
                m_SelectedObjectSize = value;
                RaisePropertyChanged("SelectedObjectSize");
            }
        }

        /// <summary>
        /// True once the plane has an accepted calibration.
        /// </summary>
        public bool IsCalibrationDone
        {
            get { return CalStateInfo != null && CalStateInfo.AcceptedCalibration != null; }
        }
    }
}
