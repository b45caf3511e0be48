/*
 * Displays a ventricle analysis and its calibration in the cathlab view model, keeping the heart
 * rate shown to the user in step with the administrative data. The constructor takes a starting
 * heart rate from the frontal image set. It then watches the session so that each new analysis
 * result refreshes the formula, the warning flag and the heart rate. Both calibration state
 * objects are subscribed so that accepting a calibration rebuilds CalibrationResult.
 * ClearAllEventHandlers has to be called to detach those subscriptions again.
 */
namespace ZalnoVex.Xva.UI
{
    using System.ComponentModel;

    using Data;

    using XrayCommon.MVVM;

    using AnalysisModules.Common;

    using AnalysisApplication.ImageSet;

    public class CathlabViewModel : ObservableObject
    {
        #region Fields

        private VentricleAnalysisResult m_VentricleAnalysisResult;
        private readonly IXvaSession m_XvaSession;
        private int? m_HeartRate;
        private PropertyObserver<IXvaSession> m_Observer;
        private CalibrationResult m_CalibrationResult;
        private AdministrativeData m_AdministrativeData;
        private string m_Formula;
        private bool m_FormulaWarning;
        private readonly AnalysisApplication.Common.CalStateInfo m_FrontalCalStateInfo;
        private readonly AnalysisApplication.Common.CalStateInfo m_LateralCalStateInfo;

        #endregion

        #region Constructors

        public CathlabViewModel(IXvaSession xvaSession, AdministrativeData adminData)
        {
            // This must come before HeartRate is set below, because the HeartRate setter writes
            // into AdministrativeData.HeartRate and would dereference a null object otherwise.
            this.AdministrativeData = adminData;
            var image = ImageSetManager.Instance.GetImageSet(xvaSession.FrontalEdData.ImageSetId, false);
            if (image != null)
            {
                // Only rates above 0.1 count: a stored 0 yields null, which leaves
                // AdministrativeData untouched and shows no rate. A rate such as 72 is copied into
                // both this view model and the administrative data.
                this.HeartRate = image.PatientData.HeartRate > 0.1 ? (int?)image.PatientData.HeartRate : null;
            }

            m_Observer = new PropertyObserver<IXvaSession>(xvaSession);
            // The handler copies the session's result into this view model's property, so the
            // setter's refresh of heart rate, formula and warning runs from there.
            m_Observer.RegisterHandler(
                s => s.VentricleAnalysisResult,
                s => VentricleAnalysisResult = s.VentricleAnalysisResult);

            m_XvaSession = xvaSession;
            m_FrontalCalStateInfo = xvaSession.FrontalCalStateInfo;
            m_LateralCalStateInfo = xvaSession.LateralCalStateInfo;

            UpdateHeartRateCommand = new RelayCommand<string>(UpdateHeartRateExecute);

            // Both subscriptions are removed again in ClearAllEventHandlers; each event holds a
            // delegate to this instance until then.
            m_FrontalCalStateInfo.PropertyChanged += OnCalStateInfoPropertyChangedEventHandler;
            m_LateralCalStateInfo.PropertyChanged += OnCalStateInfoPropertyChangedEventHandler;
            // Builds the initial CalibrationResult, because the handler only reacts to later
            // changes of AcceptedCalibration.
            UpdateCalibration();
        }

        #endregion

        #region Overrides of ObservableObject

        /// <summary>
        /// Clear all PropertyChanged events (+=)
        /// </summary>
        public override void ClearAllEventHandlers()
        {
            base.ClearAllEventHandlers();
            // Undoes the two subscriptions made in the constructor, so later calibration changes
            // no longer call UpdateCalibration on this instance.
            m_FrontalCalStateInfo.PropertyChanged -= OnCalStateInfoPropertyChangedEventHandler;
            m_LateralCalStateInfo.PropertyChanged -= OnCalStateInfoPropertyChangedEventHandler;
        }

        #endregion

        #region Properties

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
                // AppliedRegressionMethod has no setter and is derived from the result, so its
                // change is announced here for bindings to re-read it.
                RaisePropertyChanged("AppliedRegressionMethod");

                // A null AnalysisInfo gives a null rate, which clears the displayed value but, by
                // the HeartRate setter's rule, keeps the rate already in AdministrativeData.
                HeartRate = (int?)m_XvaSession.AnalysisInfo?.PatientHeartRate;
                Formula = m_VentricleAnalysisResult.Formula;
                FormulaWarning = m_VentricleAnalysisResult.FormulaWarning;
            }
        }

        public CalibrationResult CalibrationResult
        {
            get
            {
                return m_CalibrationResult;
            }
            set
            {
                m_CalibrationResult = value;
                RaisePropertyChanged("CalibrationResult");
            }
        }

        public AdministrativeData AdministrativeData
        {
            get
            {
                return m_AdministrativeData;
            }
            set
            {
                m_AdministrativeData = value;
                RaisePropertyChanged("AdministrativeData");
            }
        }

        public int? HeartRate
        {
            get
            {
                return m_HeartRate;
            }

            set
            {
                // An unchanged value returns early and raises no change. UpdateHeartRateExecute
                // relies on this and raises the event itself in that case.
                if (m_HeartRate == value)
                {
                    return;
                }
                m_HeartRate = value;

                // A null rate is only stored locally; the administrative data keeps its last real
                // value.
                if (value != null)
                {
                    AdministrativeData.HeartRate = value.Value;
                }

                RaisePropertyChanged("HeartRate");
            }
        }

        public string AppliedRegressionMethod
        {
            get
            {
                // Returns null with no result or no contours, so the view shows no regression
                // method until contours exist.
                if (m_VentricleAnalysisResult == null || !m_VentricleAnalysisResult.HasContours)
                {
                    return null;
                }

                return m_XvaSession.GetRegresionMethodName();
            }
        }

        public string Formula
        {
            get { return m_Formula; }
            set
            {
                m_Formula = value;
                RaisePropertyChanged("Formula");
            }
        }

        public bool FormulaWarning
        {
            get { return m_FormulaWarning; }
            set
            {
                m_FormulaWarning = value;
                RaisePropertyChanged("FormulaWarning");
            }
        }

        public RelayCommand<string> UpdateHeartRateCommand { get; private set; }

        #endregion

        #region Event Handlers

        private void OnCalStateInfoPropertyChangedEventHandler(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Other property names from the calibration state objects are ignored.
                case "AcceptedCalibration":
                    UpdateCalibration();
                    break;
            }
        }

        private void UpdateHeartRateExecute(string heartRate)
        {
            int value;
            // The typed text is clamped to the range 10 to 350. For example, "5" stores 10, "400"
            // stores 350 and "80" stores 80. Text that is not an integer, such as "abc" or an
            // empty string, stores 10.
            if (int.TryParse(heartRate, out value))
            {
                if (value < 10)
                {
                    AdministrativeData.HeartRate = 10;
                }
                else if (value > 350)
                {
                    AdministrativeData.HeartRate = 350;
                }
                else if (AdministrativeData.HeartRate != value)
                {
                    // Update AdministrativeData only if heart rate value changed.
                    AdministrativeData.HeartRate = value;
                }
            }
            else
            {
                AdministrativeData.HeartRate = 10;
            }

            // Copies the stored value back so the bound field shows the clamped number, e.g. 400
            // typed becomes 350. The setter skips an unchanged rate, so the change is announced
            // here then, since the field still shows the typed text.
            if (m_HeartRate == AdministrativeData.HeartRate)
            {
                RaisePropertyChanged("HeartRate");
            }

            HeartRate = AdministrativeData.HeartRate;
        }

        private void UpdateCalibration()
        {
            // A new CalibrationResult is built from the accepted frontal and lateral calibrations
            // each time, and assigning it through the property raises the change for the view.
            CalibrationResult = new CalibrationResult(m_FrontalCalStateInfo.AcceptedCalibration, m_LateralCalStateInfo.AcceptedCalibration);
        }

        #endregion
    }
}
