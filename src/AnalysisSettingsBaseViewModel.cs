/*
 * Backs a settings dialog with an analysis tab (index 0) and a calibration tab (index 1), both
 * editing one shared VentricleSettings object. The constructor builds three regression formula
 * view models, the rotation ranges and the commands, then loads both tabs from the current
 * settings. Subclasses supply the analysis tab through GetValuesForAnalysisTab and
 * SetValuesFromAnalysisTab. OK clears the changed flags, writes both tabs back, and calls each
 * OnSettingsUpdated callback only if its SettingsChanged is set afterwards. It then calls
 * SaveSettingsToDisk, may post a warning and closes. Default reloads defaults for the selected tab
 * only.
 */
using System;
using System.Collections.Generic;
using ZalnoVex.AnalysisApplication.Common;
using ZalnoVex.AnalysisApplication.Messaging;
using ZalnoVex.AnalysisApplication.Settings;
using ZalnoVex.Language.Properties;
using ZalnoVex.XrayCommon.MVVM;
using ZalnoVex.Xva.Data;

namespace ZalnoVex.Xva.UI
{
    /// <summary>
    /// Base view model for both SettingsView and SettingsPopup
    /// </summary>
    public abstract class AnalysisSettingsBaseViewModel : ObservableObject
    {
        /// <summary>
        /// Every OK writes the tab values into this object and reads its two changed flags.
        /// Subclasses read and write it through the analysis-tab hooks.
        /// </summary>
        protected VentricleSettings m_Settings;
        /// <summary>
        /// Backs the Rao and Lao properties, which pass false for Rao and true for Lao to its
        /// CanSet/Set methods. This class builds it once and never copies it back into m_Settings
        /// itself.
        /// </summary>
        private RotationRanges m_RotationRanges;

        private bool m_AllowCenterlineWallMotionAnalysis;
        private bool m_AllowRegionalWallMotionAnalysis;
        private bool m_AllowRadialWallMotionAnalysis;
        private bool m_AllowSlagerWallMotionAnalysis;

        /// <summary>
        /// This class only stores these visibility flags and raises notifications for them. It
        /// never assigns them itself, so a subclass or another caller decides their values.
        /// </summary>
        private bool m_IsCenterlineCheckVisible;
        private bool m_IsRegionalCheckVisible;
        private bool m_IsRadialCheckVisible;
        private bool m_IsSlagerCheckVisible;
        private bool m_IsAgeThresholdVisible;
        private bool m_IsCircumferentialThresholdVisible;

        private IndexMethod m_IndexMethod;
        private bool m_AutoDetectEdEsFrames;

        /// <summary>
        /// Stored as short, while the matching *ThresholdAllowed bounds are doubles with protected
        /// setters, so only this class or a subclass can set those bounds.
        /// </summary>
        private short m_AgeThreshold;
        private short m_CircumferentialThreshold;

        private bool m_IsMassRegressionFormulaBaseViewModelVisible;
        private bool m_IsAutoDetectFramesOptionVisible;

        private RegressionFormulaBaseViewModel m_MonoplaneRegressionFormulaBaseViewModel;
        private RegressionFormulaBaseViewModel m_BiplaneRegressionFormulaBaseViewModel;
        private RegressionFormulaBaseViewModel m_MassRegressionFormulaBaseViewModel;

        /// <summary>
        /// Holds the localized display text, not the enum value. Use
        /// GetVentricleDetectionTypeFromTranslatedString to get the VentricleDetectionType back.
        /// </summary>
        private string m_SelectedVentricleDetectionType;

        /// <summary>
        /// Working copies for the calibration tab. They are loaded by GetValuesForCalibrationTab
        /// and reach CalibrationSettings only in OkExecute, so Close writes none of them back.
        /// </summary>
        private CalibrationObjectType m_CalibrationObjectType;
        private double m_MinimumCatheter;
        private double m_MaximumCatheter;
        private double m_MinimumDistance;
        private double m_MaximumDistance;
        private double m_MinimumSphere;
        private double m_MaximumSphere;
        private double m_MinimumManualPixelSize;
        private double m_MaximumManualPixelSize;
        private string m_SelectedDefaultCalibration;

        /// <summary>
        /// Fills the analysis tab controls from settingsInstance, using its defaults when
        /// useDefaults is true. It is first called from this base constructor, before any subclass
        /// constructor body has run, so an override can only rely on subclass field initializers,
        /// not on assignments made in that body.
        /// </summary>
        protected abstract void GetValuesForAnalysisTab(VentricleSettings settingsInstance, bool useDefaults);

        /// <summary>
        /// Order matters here. The formula view models, m_Settings and m_RotationRanges are
        /// assigned before SetControlsValues, so the abstract loader can use them. Loading with
        /// useDefaults false is also what fills the calibration *Allowed bounds.
        /// </summary>
        protected AnalysisSettingsBaseViewModel(VentricleSettings settings)
        {
            MonoplaneRegressionFormulaBaseViewModel = new RegressionFormulaBaseViewModel("monoPlane")
            {
                RegressionFormulaBaseViewModelTitle = Resources.LBL_REGRESSION_FORMULA_MONOPLANE
            };
            BiplaneRegressionFormulaBaseViewModel = new RegressionFormulaBaseViewModel("biPlane")
            {
                RegressionFormulaBaseViewModelTitle = Resources.LBL_REGRESSION_FORMULA_BIPLANE
            };
            MassRegressionFormulaBaseViewModel = new RegressionFormulaBaseViewModel("mass")
            {
                RegressionFormulaBaseViewModelTitle = Resources.LBL_MASS_REGRESSION_FORMULA
            };

            m_Settings = settings;
            // Each Range gets the fixed values -180 and 180 first and the stored minimum and
            // maximum after them. The lateral range is passed first and the frontal range second.
            m_RotationRanges = new RotationRanges(new Range(-180, 180, m_Settings.LateralRotationRange.Minimum, m_Settings.LateralRotationRange.Maximum), new Range(-180, 180, m_Settings.FrontalRotationRange.Minimum, m_Settings.FrontalRotationRange.Maximum));

            InitializeCommands();
            SetControlsValues(settings, false);
            SelectCalibrationObjectTypeCommand = new RelayCommand<CalibrationObjectType>(cot => CalibrationObjectType = cot);
        }

        /// <summary>
        /// OK button is pressed
        /// </summary>
        private void OkExecute()
        {
            //Don't raise OnSettingsUpdated unless something on the analysis settings window has changed
            m_Settings.ResetSettingsChangedFlag();
            // The analysis and calibration parts keep separate flags and callbacks. Both flags are
            // cleared before the writes, so SettingsChanged afterwards reflects only what this OK
            // wrote.
            m_Settings.CalibrationSettings.ResetSettingsChangedFlag();

            // The analysis write goes through the virtual SetValuesFromAnalysisTab, which is empty
            // here. Without an override, only calibration values reach m_Settings.
            SetValuesFromAnalysisTab(m_Settings);
            SetValuesFromCalibrationTab(m_Settings);

            // Each callback is checked for null and receives the settings object it belongs to.
            if (m_Settings.SettingsChanged && m_Settings.OnSettingsUpdated != null)
                m_Settings.OnSettingsUpdated(m_Settings);

            if (m_Settings.CalibrationSettings.SettingsChanged &&
                m_Settings.CalibrationSettings.OnSettingsUpdated != null)
                m_Settings.CalibrationSettings.OnSettingsUpdated(m_Settings.CalibrationSettings);

            // Runs whether or not either flag is set. The base implementation does nothing.
            SaveSettingsToDisk();

            // The warning appears only for counts above one: with 2 open analyses it is posted,
            // with 0 or 1 it is not. NumberOfXvaAnalyses is set from outside through its public
            // setter.
            if (NumberOfXvaAnalyses > 1)
            {
                MessageManager.AddMessage(new UserMessage(Resources.WARNING_SETTINGS_ONLY_APPLIED_TO_CURRENT, MessageType.Warn));
            }

            ClosePopup();
        }

        protected virtual void SaveSettingsToDisk()
        { }

        protected virtual void SetValuesFromAnalysisTab(VentricleSettings settingsInstance)
        { }

        /// <summary>
        /// Copies every calibration field unconditionally, even unchanged ones. The selected
        /// display name is turned back into a CalibrationMethods value by the same converter class
        /// that builds CalibrationMethodsNames.
        /// </summary>
        private void SetValuesFromCalibrationTab(VentricleSettings settingsInstance)
        {
            settingsInstance.CalibrationSettings.DefaultCalibrationMethod =
                CalibrationMethodConverters.ConvertStringToCalibrationMethods(SelectedDefaultCalibration);
            settingsInstance.CalibrationSettings.CalibrationObjectType = CalibrationObjectType;
            settingsInstance.CalibrationSettings.CalCatheterSizeMin = MinimumCatheter;
            settingsInstance.CalibrationSettings.CalCatheterSizeMax = MaximumCatheter;
            settingsInstance.CalibrationSettings.CalDistanceSizeMin = MinimumDistance;
            settingsInstance.CalibrationSettings.CalDistanceSizeMax = MaximumDistance;
            settingsInstance.CalibrationSettings.CalManualPixelSizeMin = MinimumManualPixelSize;
            settingsInstance.CalibrationSettings.CalManualPixelSizeMax = MaximumManualPixelSize;
            settingsInstance.CalibrationSettings.CalSphereSizeMin = MinimumSphere;
            settingsInstance.CalibrationSettings.CalSphereSizeMax = MaximumSphere;
        }

        /// <summary>
        /// Close button is pressed
        /// </summary>
        private void CloseExecute()
        {
            ClosePopup();
        }

        /// <summary>
        /// IsOpen is a plain auto-property, so clearing it raises no change notification before
        /// WindowManager closes the popup.
        /// </summary>
        private void ClosePopup()
        {
            IsOpen = false;
            WindowManager.ClosePopup(this);
        }

        /// <summary>
        /// Default button is pressed
        /// </summary>
        private void DefaultExecute()
        {
            // Any index other than 0 or 1 does nothing. Default only refreshes the controls.
            // Calibration defaults reach m_Settings only when OK is pressed afterwards.
            switch (SelectedTabIndex)
            {
                case 0:
                    GetValuesForAnalysisTab(m_Settings, true);
                    break;
                case 1:
                    GetValuesForCalibrationTab(m_Settings, true);
                    break;
            }
        }

        /// <summary>
        /// Called once, from the constructor, with useDefaults false.
        /// </summary>
        private void SetControlsValues(VentricleSettings settings, bool useDefaults)
        {
            GetValuesForAnalysisTab(settings, useDefaults);
            GetValuesForCalibrationTab(settings, useDefaults);
        }

        /// <summary>
        /// On the defaults path the method shown is always LengthIS, not the stored default, and
        /// the allowed bounds are not loaded. The constructor always takes the current-values path
        /// first, so the bounds are already set by the time Default can run.
        /// </summary>
        private void GetValuesForCalibrationTab(VentricleSettings settingsInstance, bool useDefaults)
        {
            if (useDefaults)
            {
                CalibrationObjectType = settingsInstance.CalibrationSettings.DefaultCalibrationObjectType;
                MinimumCatheter = settingsInstance.CalibrationSettings.DefaultCalCatheterSizeMin;
                MaximumCatheter = settingsInstance.CalibrationSettings.DefaultCalCatheterSizeMax;
                MinimumDistance = settingsInstance.CalibrationSettings.DefaultCalDistanceSizeMin;
                MaximumDistance = settingsInstance.CalibrationSettings.DefaultCalDistanceSizeMax;
                MinimumManualPixelSize = settingsInstance.CalibrationSettings.DefaultCalManualPixelSizeMin;
                MaximumManualPixelSize = settingsInstance.CalibrationSettings.DefaultCalManualPixelSizeMax;
                MinimumSphere = settingsInstance.CalibrationSettings.DefaultCalSphereSizeMin;
                MaximumSphere = settingsInstance.CalibrationSettings.DefaultCalSphereSizeMax;
                SelectedDefaultCalibration =
                    CalibrationMethodConverters.ConvertCalibrationMethodsToString(CalibrationMethods.LengthIS);
            }
            else
            {
                CalibrationObjectType = settingsInstance.CalibrationSettings.CalibrationObjectType;
                MinimumCatheter = settingsInstance.CalibrationSettings.CalCatheterSizeMin;
                MaximumCatheter = settingsInstance.CalibrationSettings.CalCatheterSizeMax;
                MinimumDistance = settingsInstance.CalibrationSettings.CalDistanceSizeMin;
                MaximumDistance = settingsInstance.CalibrationSettings.CalDistanceSizeMax;
                MinimumManualPixelSize = settingsInstance.CalibrationSettings.CalManualPixelSizeMin;
                MaximumManualPixelSize = settingsInstance.CalibrationSettings.CalManualPixelSizeMax;
                MinimumSphere = settingsInstance.CalibrationSettings.CalSphereSizeMin;
                MaximumSphere = settingsInstance.CalibrationSettings.CalSphereSizeMax;
                SelectedDefaultCalibration =
                    CalibrationMethodConverters.ConvertCalibrationMethodsToString(
                        settingsInstance.CalibrationSettings.DefaultCalibrationMethod);

                GetAllowedRangesForCalibrationTab();
            }
        }

        /// <summary>
        /// Fixed bounds for the calibration inputs, for example catheter 4 to 12 and manual pixel
        /// size 0.01 to 3. They do not come from the settings, and their private setters raise no
        /// notifications, so a view bound before this runs will not see them change.
        /// </summary>
        private void GetAllowedRangesForCalibrationTab()
        {
            MinimumCatheterAllowed = 4;
            MaximumCatheterAllowed = 12;
            MinimumDistanceAllowed = 5;
            MaximumDistanceAllowed = 200;
            MinimumSphereAllowed = 20;
            MaximumSphereAllowed = 100;
            MinimumManualPixelSizeAllowed = 0.01;
            MaximumManualPixelSizeAllowed = 3;
        }

        private void InitializeCommands()
        {
            OkCommand = new RelayCommand(OkExecute);
            CloseCommand = new RelayCommand(CloseExecute);
            DefaultCommand = new RelayCommand(DefaultExecute);
        }

        /// <summary>
        /// Returns a new object with the four offset and slope values copied one by one, so the
        /// caller gets a formula separate from the one passed in. A null formula gives a
        /// default-constructed one.
        /// </summary>
        protected UserRegressionFormula CreateUserRegressionFormula(UserRegressionFormula formula)
        {
            if (formula == null)
                return new UserRegressionFormula();

            return new UserRegressionFormula
            {
                EDOffset = formula.EDOffset,
                EDSlope = formula.EDSlope,
                ESOffset = formula.ESOffset,
                ESSlope = formula.ESSlope
            };
        }

        /// <summary>
        /// Maps the three detection types to localized labels. Any other value throws
        /// ArgumentException. GetVentricleDetectionTypeFromTranslatedString below does the reverse.
        /// </summary>
        protected string GetVentricleDetectionTypeAsTranslatedString(VentricleDetectionType type)
        {
            switch (type)
            {
                case VentricleDetectionType.Auto:
                    return Resources.LBL_AUTO;
                case VentricleDetectionType.Spline:
                    return Resources.LBL_SPLINE;
                case VentricleDetectionType.Manual:
                    return Resources.LBL_MANUAL;
                default:
                    throw new ArgumentException("type");
            }
        }

        /// <summary>
        /// Uses exact string equality against the same Resources labels, so text in another
        /// language or with different casing throws ArgumentException. For example,
        /// Resources.LBL_SPLINE maps back to Spline.
        /// </summary>
        protected VentricleDetectionType GetVentricleDetectionTypeFromTranslatedString(string str)
        {
            if (str == Resources.LBL_AUTO)
                return VentricleDetectionType.Auto;
            if (str == Resources.LBL_SPLINE)
                return VentricleDetectionType.Spline;
            if (str == Resources.LBL_MANUAL)
                return VentricleDetectionType.Manual;
            throw new ArgumentException("str");
        }

        /// <summary>
        /// OK command
        /// </summary>
        public RelayCommand OkCommand { get; private set; }
        /// <summary>
        /// Close command
        /// </summary>
        public RelayCommand CloseCommand { get; private set; }
        /// <summary>
        /// Default command
        /// </summary>
        public RelayCommand DefaultCommand { get; private set; }
        /// <summary>
        /// Is the settings popup currently open
        /// </summary>
        public bool IsOpen { get; set; }

        public IndexMethod IndexMethod
        {
            get { return m_IndexMethod; }
            set
            {
                m_IndexMethod = value;
                RaisePropertyChanged("IndexMethod");
            }
        }

        public bool AutoDetectEdEsFrames
        {
            get { return m_AutoDetectEdEsFrames; }
            set
            {
                m_AutoDetectEdEsFrames = value;
                RaisePropertyChanged("AutoDetectEdEsFrames");
            }
        }

        public bool IsCircumferentialThresholdVisible
        {
            get { return m_IsCircumferentialThresholdVisible; }
            set
            {
                m_IsCircumferentialThresholdVisible = value;
                RaisePropertyChanged("IsCircumferentialThresholdVisible");
            }
        }

        public bool IsAgeThresholdVisible
        {
            get { return m_IsAgeThresholdVisible; }
            set
            {
                m_IsAgeThresholdVisible = value;
                RaisePropertyChanged("IsAgeThresholdVisible");
            }
        }

        public short CircumferentialThreshold
        {
            get { return m_CircumferentialThreshold; }
            set
            {
                m_CircumferentialThreshold = value;
                RaisePropertyChanged("CircumferentialThreshold");
            }
        }

        public short AgeThreshold
        {
            get { return m_AgeThreshold; }
            set
            {
                m_AgeThreshold = value;
                RaisePropertyChanged("AgeThreshold");
            }
        }

        /// <summary>
        /// MaxRao, MinRao, MinLao and MaxLao are read-only views of the outer Maximum and Minimum.
        /// Their notifications are raised by the Begin/End setters below.
        /// </summary>
        public double MaxRao
        {
            get
            {
                return m_RotationRanges.Rao.Maximum;
            }
        }

        public double MinRao
        {
            get
            {
                return m_RotationRanges.Rao.Minimum;
            }
        }

        public double MinLao
        {
            get
            {
                return m_RotationRanges.Lao.Minimum;
            }
        }

        public double MaxLao
        {
            get
            {
                return m_RotationRanges.Lao.Maximum;
            }
        }

        /// <summary>
        /// Values rejected by CanSetBegin are dropped with no notification. On success the setter
        /// also raises MinRao and MaxRao, so bindings read the outer values again after SetBegin.
        /// </summary>
        public double MinimumRao
        {
            get
            {
                return m_RotationRanges.Rao.Begin;
            }
            set
            {
                if (m_RotationRanges.CanSetBegin(false, value))
                {
                    m_RotationRanges.SetBegin(false, value);
                    RaisePropertyChanged("MinimumRao");
                    RaisePropertyChanged("MinRao");
                    RaisePropertyChanged("MaxRao");
                }
            }
        }

        /// <summary>
        /// Same pattern for the End of the Rao range, using CanSetEnd and SetEnd.
        /// </summary>
        public double MaximumRao
        {
            get
            {
                return m_RotationRanges.Rao.End;
            }
            set
            {
                if (m_RotationRanges.CanSetEnd(false, value))
                {
                    m_RotationRanges.SetEnd(false, value);
                    RaisePropertyChanged("MaximumRao");
                    RaisePropertyChanged("MinRao");
                    RaisePropertyChanged("MaxRao");
                }
            }
        }

        /// <summary>
        /// Same as MinimumRao, but true selects the Lao range inside RotationRanges.
        /// </summary>
        public double MinimumLao
        {
            get
            {
                return m_RotationRanges.Lao.Begin;
            }
            set
            {
                if (m_RotationRanges.CanSetBegin(true, value))
                {
                    m_RotationRanges.SetBegin(true, value);
                    RaisePropertyChanged("MinimumLao");
                    RaisePropertyChanged("MinLao");
                    RaisePropertyChanged("MaxLao");
                }
            }
        }

        public double MaximumLao
        {
            get
            {
                return m_RotationRanges.Lao.End;
            }
            set
            {
                if (m_RotationRanges.CanSetEnd(true, value))
                {
                    m_RotationRanges.SetEnd(true, value);
                    RaisePropertyChanged("MaximumLao");
                    RaisePropertyChanged("MinLao");
                    RaisePropertyChanged("MaxLao");
                }
            }
        }

        /// <summary>
        /// Like the other visibility flags, this class never sets these. They only store the value
        /// and notify.
        /// </summary>
        public bool IsMassRegressionFormulaBaseViewModelVisible
        {
            get { return m_IsMassRegressionFormulaBaseViewModelVisible; }
            set
            {
                m_IsMassRegressionFormulaBaseViewModelVisible = value;
                RaisePropertyChanged("IsMassRegressionFormulaBaseViewModelVisible");
            }
        }

        public bool IsAutoDetectFramesOptionVisible
        {
            get { return m_IsAutoDetectFramesOptionVisible; }
            set
            {
                m_IsAutoDetectFramesOptionVisible = value;
                RaisePropertyChanged("IsAutoDetectFramesOptionVisible");
            }
        }

        /// <summary>
        /// These formula view models are created in the constructor. Replacing one through its
        /// setter raises the notification, so the bound section picks up the new object.
        /// </summary>
        public RegressionFormulaBaseViewModel MonoplaneRegressionFormulaBaseViewModel
        {
            get { return m_MonoplaneRegressionFormulaBaseViewModel; }
            set
            {
                m_MonoplaneRegressionFormulaBaseViewModel = value;
                RaisePropertyChanged("MonoplaneRegressionFormulaBaseViewModel");
            }
        }

        public RegressionFormulaBaseViewModel BiplaneRegressionFormulaBaseViewModel
        {
            get { return m_BiplaneRegressionFormulaBaseViewModel; }
            set
            {
                m_BiplaneRegressionFormulaBaseViewModel = value;
                RaisePropertyChanged("BiplaneRegressionFormulaBaseViewModel");
            }
        }

        public RegressionFormulaBaseViewModel MassRegressionFormulaBaseViewModel
        {
            get { return m_MassRegressionFormulaBaseViewModel; }
            set
            {
                m_MassRegressionFormulaBaseViewModel = value;
                RaisePropertyChanged("MassRegressionFormulaBaseViewModel");
            }
        }

        public bool AllowCenterlineWallMotionAnalysis
        {
            get { return m_AllowCenterlineWallMotionAnalysis; }
            set
            {
                m_AllowCenterlineWallMotionAnalysis = value;
                RaisePropertyChanged("AllowCenterlineWallMotionAnalysis");
            }
        }

        public bool AllowRegionalWallMotionAnalysis
        {
            get { return m_AllowRegionalWallMotionAnalysis; }
            set
            {
                m_AllowRegionalWallMotionAnalysis = value;
                RaisePropertyChanged("AllowRegionalWallMotionAnalysis");
            }
        }

        public bool AllowRadialWallMotionAnalysis
        {
            get { return m_AllowRadialWallMotionAnalysis; }
            set
            {
                m_AllowRadialWallMotionAnalysis = value;
                RaisePropertyChanged("AllowRadialWallMotionAnalysis");
            }
        }

        public bool AllowSlagerWallMotionAnalysis
        {
            get { return m_AllowSlagerWallMotionAnalysis; }
            set
            {
                m_AllowSlagerWallMotionAnalysis = value;
                RaisePropertyChanged("AllowSlagerWallMotionAnalysis");
            }
        }

        public bool IsCenterlineCheckVisible
        {
            get { return m_IsCenterlineCheckVisible; }
            set
            {
                m_IsCenterlineCheckVisible = value;
                RaisePropertyChanged("IsCenterlineCheckVisible");
            }
        }

        public bool IsRegionalCheckVisible
        {
            get { return m_IsRegionalCheckVisible; }
            set
            {
                m_IsRegionalCheckVisible = value;
                RaisePropertyChanged("IsRegionalCheckVisible");
            }
        }

        public bool IsRadialCheckVisible
        {
            get { return m_IsRadialCheckVisible; }
            set
            {
                m_IsRadialCheckVisible = value;
                RaisePropertyChanged("IsRadialCheckVisible");
            }
        }

        public bool IsSlagerCheckVisible
        {
            get { return m_IsSlagerCheckVisible; }
            set
            {
                m_IsSlagerCheckVisible = value;
                RaisePropertyChanged("IsSlagerCheckVisible");
            }
        }

        public double MaximumCircumferentialThresholdAllowed { get; protected set; }
        public double MinimumCircumferentialThresholdAllowed { get; protected set; }

        public double MaximumAgeThresholdAllowed { get; protected set; }
        public double MinimumAgeThresholdAllowed { get; protected set; }

        /// <summary>
        /// Returns null in this class. Subclasses override it to supply the choices that
        /// SelectedVentricleDetectionType is picked from.
        /// </summary>
        public virtual List<string> VentricleDetectionTypes
        {
            get { return null; }
        }

        public string SelectedVentricleDetectionType
        {
            get
            {
                return m_SelectedVentricleDetectionType;
            }
            set
            {
                m_SelectedVentricleDetectionType = value;
                RaisePropertyChanged("SelectedVentricleDetectionType");
            }
        }

        /// <summary>
        /// Notifies only on a real change, so running SelectCalibrationObjectTypeCommand with the
        /// current type does nothing.
        /// </summary>
        public CalibrationObjectType CalibrationObjectType
        {
            get { return m_CalibrationObjectType; }
            set
            {
                if (m_CalibrationObjectType != value)
                {
                    m_CalibrationObjectType = value;
                    RaisePropertyChanged("CalibrationObjectType");
                }
            }
        }

        public RelayCommand<CalibrationObjectType> SelectCalibrationObjectTypeCommand { get; private set; }

        /// <summary>
        /// The calibration setters store any value. The *Allowed bounds are only exposed, and
        /// neither they nor the matching Maximum are checked here.
        /// </summary>
        public double MinimumCatheter
        {
            get { return m_MinimumCatheter; }
            set
            {
                m_MinimumCatheter = value;
                RaisePropertyChanged("MinimumCatheter");
            }
        }

        public double MaximumCatheter
        {
            get { return m_MaximumCatheter; }
            set
            {
                m_MaximumCatheter = value;
                RaisePropertyChanged("MaximumCatheter");
            }
        }

        public double MinimumDistance
        {
            get { return m_MinimumDistance; }
            set
            {
                m_MinimumDistance = value;
                RaisePropertyChanged("MinimumDistance");
            }
        }

        public double MaximumDistance
        {
            get { return m_MaximumDistance; }
            set
            {
                m_MaximumDistance = value;
                RaisePropertyChanged("MaximumDistance");
            }
        }

        public double MinimumSphere
        {
            get { return m_MinimumSphere; }
            set
            {
                m_MinimumSphere = value;
                RaisePropertyChanged("MinimumSphere");
            }
        }

        public double MaximumSphere
        {
            get { return m_MaximumSphere; }
            set
            {
                m_MaximumSphere = value;
                RaisePropertyChanged("MaximumSphere");
            }
        }

        public double MinimumManualPixelSize
        {
            get { return m_MinimumManualPixelSize; }
            set
            {
                m_MinimumManualPixelSize = value;
                RaisePropertyChanged("MinimumManualPixelSize");
            }
        }

        public double MaximumManualPixelSize
        {
            get { return m_MaximumManualPixelSize; }
            set
            {
                m_MaximumManualPixelSize = value;
                RaisePropertyChanged("MaximumManualPixelSize");
            }
        }

        /// <summary>
        /// Filled only by GetAllowedRangesForCalibrationTab. Private setters raise no
        /// notifications.
        /// </summary>
        public double MaximumCatheterAllowed { get; private set; }
        public double MinimumCatheterAllowed { get; private set; }
        public double MinimumDistanceAllowed { get; private set; }
        public double MaximumDistanceAllowed { get; private set; }
        public double MinimumSphereAllowed { get; private set; }
        public double MaximumSphereAllowed { get; private set; }
        public double MinimumManualPixelSizeAllowed { get; private set; }
        public double MaximumManualPixelSizeAllowed { get; private set; }

        /// <summary>
        /// Builds a new list on each read, one name per CalibrationMethods value, in the order
        /// Enum.GetValues returns them, which is sorted by underlying value.
        /// </summary>
        public List<string> CalibrationMethodsNames
        {
            get
            {
                List<string> calibrationMethodsNames = new List<string>();
                foreach (CalibrationMethods calibrationMethod in Enum.GetValues(typeof(CalibrationMethods)))
                {
                    calibrationMethodsNames.Add(
                        CalibrationMethodConverters.ConvertCalibrationMethodsToString(calibrationMethod));
                }

                return calibrationMethodsNames;
            }
        }

        /// <summary>
        /// Holds the display name, not the enum value. It is converted back to CalibrationMethods
        /// only in SetValuesFromCalibrationTab.
        /// </summary>
        public string SelectedDefaultCalibration
        {
            get
            {
                return m_SelectedDefaultCalibration;
            }
            set
            {
                m_SelectedDefaultCalibration = value;
                RaisePropertyChanged("SelectedDefaultCalibration");
            }
        }

        public int NumberOfXvaAnalyses { get; set; }

        /// <summary>
        /// Evaluated on every read. It is true only when extended privacy is not enforced and Save
        /// As is enabled in the application settings. No change notification is raised for it.
        /// </summary>
        public bool CustomFilePathsVisible
        {
            get { return !PrivacySettingsUtil.GetPrivacySettings().EnforceExtendedPrivacy && SettingsUtils.Settings.ApplicationServiceSettings.FileMenuSaveAsEnabled; }
        }

        /// <summary>
        /// Reads SettingsUtils.CanWriteMachineSettings on every access, with no notification.
        /// </summary>
        public bool IsAdmin
        {
            get { return SettingsUtils.CanWriteMachineSettings; }
        }

        /// <summary>
        /// A plain auto-property with no notification. DefaultExecute reads it to choose which tab
        /// to reset.
        /// </summary>
        public int SelectedTabIndex { get; set; }
    }
}
