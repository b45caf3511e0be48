/*
 * Backs a workflow control panel for a ventricle analysis: it holds frontal and lateral
 * calibration view models, four contour-availability flags and the detection and correction
 * choices, and turns button commands into events that an owner handles (export, export as, delete
 * last, close, clone). The contour flags, IsFrontalSelected and SelectedVentricleDetectionType
 * feed derived enablement values, so their setters recompute or re-announce those values on each
 * change. Export visibility is read live from the shared SettingsUtils.Settings and privacy
 * settings, and is re-announced when the save format or the ventricle settings change.
 * ClearAllEventHandlers undoes the subscriptions made in the full constructor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using ZalnoVex.AnalysisApplication.CalibrationControl;
using ZalnoVex.AnalysisApplication.Common;
using ZalnoVex.AnalysisApplication.Settings;
using ZalnoVex.AnalysisModules.Common;
using ZalnoVex.Language.Properties;
using ZalnoVex.VentricleAnalysis.DefineEdit;
using ZalnoVex.XrayCommon.MVVM;
using ZalnoVex.Xva.Data;

namespace ZalnoVex.Xva.UI
{

    public class WorkFlowControlBaseViewModel : ObservableObject
    {
        /// <summary>
        /// The parameterless constructor leaves the calibration view models, XvaStateInfo, the
        /// settings and every command null, so properties that delegate to them throw when read.
        /// </summary>
        public WorkFlowControlBaseViewModel()
        {
        }

        /// <summary>
        /// IsLva is set first because VentricleDetectionTypes filters on it; both calibration view
        /// models share ventricleSettings.CalibrationSettings but each gets its own CalStateInfo.
        /// </summary>
        public WorkFlowControlBaseViewModel(VentricleSettings ventricleSettings, ServiceSettings serviceSettings, bool isLva, CalStateInfo frontalCalStateInfo,
                                            CalStateInfo lateralCalStateInfo)
        {
            IsLva = isLva;
            FrontalCalibrationViewModel = new CalibrationControlViewModel(ventricleSettings.CalibrationSettings, frontalCalStateInfo);
            LateralCalibrationViewModel = new CalibrationControlViewModel(ventricleSettings.CalibrationSettings, lateralCalStateInfo);

            m_VentricleSettings = ventricleSettings;

            // Assigning through the property copies the current detection type, still its default
            // here, into the new state info; the correction type starts from the last-used method
            // in settings.
            XvaStateInfo = new XvaStateInfo(ventricleSettings.LastUsedCorrectionMethod);

            // The command parameter from the binding reaches SetVentricleDetectionTypeExecute as a
            // VentricleDetectionType.
            SetVentricleDetectionTypeCommand = new RelayCommand<VentricleDetectionType>(SetVentricleDetectionTypeExecute);

            // These commands only raise the matching events; the actual delete, export, close and
            // clone work is done by whoever subscribes.
            DeleteLastCommand = new RelayCommand(DeleteLastExecute);
            ExportResultsCommand = new RelayCommand(ExportResultsExecute);
            ExportResultsAsCommand = new RelayCommand(ExportResultsAsExecute);
            CloseAnalysisCommand = new RelayCommand(CloseCommandExecute);
            CloneAnalysisCommand = new RelayCommand(CloneCommandExecute);

            // Copied once; later changes to the setting are not reflected unless this property is
            // set again.
            IsExportXmlButtonVisible = SettingsUtils.Settings.IsExportXmlButtonVisible;

            // Subscribing to settings events ties this instance to the shared settings objects.
            // ClearAllEventHandlers clears m_VentricleSettings handlers and detaches the
            // SettingsUtils.Settings.PropertyChanged handler.
            m_VentricleSettings.OnSettingsUpdated += OnSettingsUpdated;

            // The chained assignment runs each setter, so each one recomputes
            // AreVentricleDetectionTypesEnabled and raises its notifications; IsFrontalSelected is
            // still false at this point.
            IsLateralEDContourAvailable = IsLateralESContourAvailable = IsFrontalESContourAvailable = IsFrontalEDContourAvailable = false;
            // Selecting the frontal projection reruns the enablement update; with no contours
            // available it leaves detection types enabled.
            IsFrontalSelected = true;
            // Analysis controls start enabled; nothing else in this class disables them.
            AreAnalysisControlsEnabled = true;
            SettingsUtils.Settings.PropertyChanged += SettingsSaveFormatPropertyChangedEventHandler;
        }

        /// <summary>
        /// Unmatched projection types are ignored; the setters do not compare old and new values,
        /// so setting an unchanged value still raises every notification and reruns the enablement
        /// update.
        /// </summary>
        public void SetContourAvailability(ProjectionType type, bool value)
        {
            switch (type)
            {
                case ProjectionType.FrontalEd:
                    IsFrontalEDContourAvailable = value;
                    break;

                case ProjectionType.FrontalEs:
                    IsFrontalESContourAvailable = value;
                    break;

                case ProjectionType.LateralEd:
                    IsLateralEDContourAvailable = value;
                    break;

                case ProjectionType.LateralEs:
                    IsLateralESContourAvailable = value;
                    break;
            }
        }

        /// <summary>
        /// Reads the flag for one projection, mirroring SetContourAvailability(type, value).
        /// </summary>
        public bool GetContourAvailability(ProjectionType type)
        {
            switch (type)
            {
                case ProjectionType.FrontalEd:
                    return IsFrontalEDContourAvailable;

                case ProjectionType.FrontalEs:
                    return IsFrontalESContourAvailable;

                case ProjectionType.LateralEd:
                    return IsLateralEDContourAvailable;

                case ProjectionType.LateralEs:
                    return IsLateralESContourAvailable;
            }

            // Reached only for projection types outside the four cases.
            return false;
        }

        /// <summary>
        /// Each assignment triggers its own enablement update and notification round, so this
        /// produces four rounds rather than one.
        /// </summary>
        public void SetContourAvailability(bool value)
        {
            IsFrontalEDContourAvailable = value;
            IsFrontalESContourAvailable = value;
            IsLateralEDContourAvailable = value;
            IsLateralESContourAvailable = value;
        }

        #region Events

        public event EventHandler ExportResults;

        public event EventHandler ExportResultsAs;

        public event EventHandler DeleteLast;
        public event EventHandler CloseAnalysis;
        public event EventHandler CloneAnalysis;
        public event EventHandler SettingsWindowShown;

        /// <summary>
        /// GetInvocationList returns a snapshot array, so unsubscribing inside each loop does not
        /// disturb the iteration.
        /// </summary>
        public override void ClearAllEventHandlers()
        {
            base.ClearAllEventHandlers();
            if(ExportResults != null)
            {
                foreach(var handler in ExportResults.GetInvocationList())
                {
                    ExportResults -= (EventHandler)handler;
                }
            }
            if(ExportResultsAs != null)
            {
                foreach(var handler in ExportResultsAs.GetInvocationList())
                {
                    ExportResultsAs -= (EventHandler)handler;
                }
            }
            if(DeleteLast != null)
            {
                foreach(var handler in DeleteLast.GetInvocationList())
                {
                    DeleteLast -= (EventHandler)handler;
                }
            }
            if(CloseAnalysis != null)
            {
                foreach(var handler in CloseAnalysis.GetInvocationList())
                {
                    CloseAnalysis -= (EventHandler)handler;
                }
            }
            if(CloneAnalysis != null)
            {
                foreach(var handler in CloneAnalysis.GetInvocationList())
                {
                    CloneAnalysis -= (EventHandler)handler;
                }
            }
            if(SettingsWindowShown != null)
            {
                foreach(var handler in SettingsWindowShown.GetInvocationList())
                {
                    SettingsWindowShown -= (EventHandler)handler;
                }
            }
            // Handlers on the child objects are cleared as well: the state info and, below, both
            // calibration view models.
            if(XvaStateInfo != null)
            {
                XvaStateInfo.ClearAllEventHandlers();
            }
            if(m_VentricleSettings != null)
            {
                m_VentricleSettings.ClearAllEventHandlers();
            }
            SettingsUtils.Settings.PropertyChanged -= SettingsSaveFormatPropertyChangedEventHandler;
            // The calibration view models are null when the parameterless constructor was used,
            // hence the null checks.
            if(FrontalCalibrationViewModel != null)
            {
                FrontalCalibrationViewModel.ClearAllEventHandlers();
            }
            if(LateralCalibrationViewModel != null)
            {
                LateralCalibrationViewModel.ClearAllEventHandlers();
            }
        }

        /// <summary>
        /// Protected so derived view models can raise it; with no subscribers nothing is called.
        /// </summary>
        protected void RaiseSettingsWindowShown()
        {
            if (SettingsWindowShown != null)
            {
                SettingsWindowShown(this, EventArgs.Empty);
            }
        }

        #endregion //Events

        #region methods

        /// <summary>
        /// Same effect as SetContourAvailability(false), differing only in the order in which the
        /// flags are set.
        /// </summary>
        public void ClearContourAvailable()
        {
            IsFrontalEDContourAvailable = false;
            IsLateralEDContourAvailable = false;
            IsFrontalESContourAvailable = false;
            IsLateralESContourAvailable = false;
        }

        #endregion //methods

        #region Properties

        public CalibrationControlViewModel FrontalCalibrationViewModel
        {
            get { return m_FrontalCalibrationViewModel; }
            private set
            {
                m_FrontalCalibrationViewModel = value;
                RaisePropertyChanged("FrontalCalibrationViewModel");
            }
        }

        public CalibrationControlViewModel LateralCalibrationViewModel
        {
            get { return m_LateralCalibrationViewModel; }
            private set
            {
                m_LateralCalibrationViewModel = value;
                RaisePropertyChanged("LateralCalibrationViewModel");
            }
        }

        /// <summary>
        /// This and the other calibration getters delegate to the view model of the selected
        /// projection, and throw if the parameterless constructor left it null.
        /// </summary>
        public bool IsManualCalibration
        {
            get
            {
                if (IsFrontalSelected)
                {
                    return FrontalCalibrationViewModel.IsManualCalibration;
                }
                return LateralCalibrationViewModel.IsManualCalibration;
            }
        }

        public bool IsAutoCalibration
        {
            get
            {
                if (IsFrontalSelected)
                {
                    return FrontalCalibrationViewModel.IsAutoCalibration;
                }
                return LateralCalibrationViewModel.IsAutoCalibration;
            }
        }

        /// <summary>
        /// These delegated values change meaning when IsFrontalSelected flips, yet the
        /// IsFrontalSelected setter raises no notification for them.
        /// </summary>
        public double SelectedObjectSize
        {
            get
            {
                if (IsFrontalSelected)
                {
                    return FrontalCalibrationViewModel.SelectedObjectSize;
                }
                return LateralCalibrationViewModel.SelectedObjectSize;
            }
        }

        public bool IsManualCalibrationMethod
        {
            get { return m_IsManualCalibrationMethod; }
            set
            {
                m_IsManualCalibrationMethod = value;
                RaisePropertyChanged("IsManualCalibrationMethod");
            }
        }

        public double ManualCalibrationFactor
        {
            get { return m_ManualCalibrationFactor; }
            set
            {
                m_ManualCalibrationFactor = value;
                RaisePropertyChanged("ManualCalibrationFactor");
            }
        }

        public string AverageButtonText
        {
            get { return m_AverageButtonText; }
            set
            {
                m_AverageButtonText = value;
                RaisePropertyChanged("AverageButtonText");
            }
        }

        public bool AcceptButtonEnabled
        {
            get { return m_AcceptButtonEnabled; }
            set
            {
                m_AcceptButtonEnabled = value;
                RaisePropertyChanged("AcceptButtonEnabled");
            }
        }

        public bool ApplyButtonEnabled
        {
            get { return m_ApplyButtonEnabled; }
            set
            {
                m_ApplyButtonEnabled = value;
                RaisePropertyChanged("ApplyButtonEnabled");
            }
        }

        #region Commands and Related

        public RelayCommand ShowAnalysisSettingsCommand { get; set; }

        public RelayCommand ExportResultsCommand { get; set; }

        public RelayCommand DeleteLastCommand { get; set; }

        public RelayCommand ExportResultsAsCommand { get; set; }

        public RelayCommand<VentricleDetectionType> SetVentricleDetectionTypeCommand { get; private set; }

        public RelayCommand CloneAnalysisCommand { get; set; }

        public RelayCommand CloseAnalysisCommand { get; set; }

        #endregion //Commands and Related

        public AnalysisCorrectionType CorrectionType { get; private set; }

        public AnalysisSettingsBaseViewModel AnalysisSettings
        {
            get { return m_AnalysisSettings; }
            set
            {
                m_AnalysisSettings = value;
                RaisePropertyChanged("AnalysisSettings");
            }
        }

        public XvaStateInfo XvaStateInfo
        {
            get { return m_XvaStateInfo; }
            set
            {
                m_XvaStateInfo = value;
                // The setter dereferences the new value, so assigning null throws; it also pushes
                // the current detection type into the new state info so the two stay in step.
                m_XvaStateInfo.SelectedVentricleDetectionType = SelectedVentricleDetectionType;
                RaisePropertyChanged("XvaStateInfo");
            }
        }

        public VentricleDetectionType SelectedVentricleDetectionType
        {
            get { return m_SelectedVentricleDetectionType; }
            set
            {
                // XvaStateInfo is null after the parameterless constructor, hence the check.
                m_SelectedVentricleDetectionType = value;
                if (XvaStateInfo != null)
                {
                    XvaStateInfo.SelectedVentricleDetectionType = value;
                }
                RaisePropertyChanged("SelectedVentricleDetectionType");
                // AreAnalysisCorrectionTypesEnabled depends on this value, so its change is
                // announced too.
                RaisePropertyChanged("AreAnalysisCorrectionTypesEnabled");
            }
        }

        public IEnumerable<VentricleDetectionType> VentricleDetectionTypes
        {
            get
            {
                // A new list is built on each read; CVI is always excluded, and LVA is kept only
                // when IsLva is true.
                var detectionTypes = Enum.GetValues(typeof(VentricleDetectionType)).Cast<VentricleDetectionType>().ToList();

                detectionTypes.Remove(VentricleDetectionType.CVI);
                if (!IsLva)
                {
                    detectionTypes.Remove(VentricleDetectionType.LVA);
                }

                return detectionTypes;
            }
        }

        public IEnumerable<AnalysisCorrectionType> AnalysisCorrectionTypes
        {
            get
            {
                var ventricleCorrectionTypes = Enum.GetValues(typeof(AnalysisCorrectionType)).Cast<AnalysisCorrectionType>().ToList();

                // CircleTwo is never offered; every other enum member is.
                ventricleCorrectionTypes.Remove(AnalysisCorrectionType.CircleTwo);
                
                return ventricleCorrectionTypes;
            }
        }

        public AnalysisCorrectionType SelectedCorrectionType
        {
            // No backing field: the value lives in XvaStateInfo, so reading or writing before it
            // is assigned throws.
            get { return XvaStateInfo.CorrectionType; }
            set
            {
                XvaStateInfo.CorrectionType = value;
                RaisePropertyChanged("SelectedCorrectionType"); 
            }
        }

        public bool IsFrontalSelected
        {
            get { return m_IsFrontalSelected; }
            set
            {
                m_IsFrontalSelected = value;
                RaisePropertyChanged("IsFrontalSelected");
                // Which projection is selected decides whether detection types stay editable, so
                // enablement is recomputed after the change.
                UpdateAreVentricleDetectionTypesEnabledProperty();
            }
        }

        public bool IsFrontalEDContourAvailable
        {
            get { return m_IsFrontalEDContourAvailable; }
            private set
            {
                m_IsFrontalEDContourAvailable = value;
                // Recomputed before the notifications so bound views see a current
                // AreVentricleDetectionTypesEnabled; IsContourAvailable and
                // AreAnalysisCorrectionTypesEnabled have no backing field and must be announced
                // explicitly, as in all four contour setters.
                UpdateAreVentricleDetectionTypesEnabledProperty();
                RaisePropertyChanged("IsFrontalEDContourAvailable");
                RaisePropertyChanged("IsContourAvailable");
                RaisePropertyChanged("AreAnalysisCorrectionTypesEnabled");
            }
        }

        public bool IsFrontalESContourAvailable
        {
            get { return m_IsFrontalESContourAvailable; }
            private set
            {
                m_IsFrontalESContourAvailable = value;
                UpdateAreVentricleDetectionTypesEnabledProperty();
                RaisePropertyChanged("IsFrontalESContourAvailable");
                RaisePropertyChanged("IsContourAvailable");
                RaisePropertyChanged("AreAnalysisCorrectionTypesEnabled");
            }
        }

        public bool IsLateralEDContourAvailable
        {
            get { return m_IsLateralEDContourAvailable; }
            private set
            {
                m_IsLateralEDContourAvailable = value;
                UpdateAreVentricleDetectionTypesEnabledProperty();
                RaisePropertyChanged("IsLateralEDContourAvailable");
                RaisePropertyChanged("IsContourAvailable");
                RaisePropertyChanged("AreAnalysisCorrectionTypesEnabled");
            }
        }

        public bool IsLateralESContourAvailable
        {
            get { return m_IsLateralESContourAvailable; }
            private set
            {
                m_IsLateralESContourAvailable = value;
                UpdateAreVentricleDetectionTypesEnabledProperty();
                RaisePropertyChanged("IsLateralESContourAvailable");
                RaisePropertyChanged("IsContourAvailable");
                RaisePropertyChanged("AreAnalysisCorrectionTypesEnabled");
            }
        }

        public bool IsContourAvailable
        {
            get
            {
                // True when any of the four projections has a contour, e.g. only lateral ES
                // available gives true.
                return (IsFrontalEDContourAvailable || IsFrontalESContourAvailable || IsLateralEDContourAvailable || IsLateralESContourAvailable);
            }
        }

        private bool IsCalibrationDone
        {
            get
            {
                // Routes by the selected projection like the other calibration getters.
                if (IsFrontalSelected)
                {
                    return FrontalCalibrationViewModel.IsCalibrationDone;
                }
                return LateralCalibrationViewModel.IsCalibrationDone;
            }
        }

        public bool AreVentricleDetectionTypesEnabled
        {
            get { return m_AreVentricleDetectionTypesEnabled; }
            set
            {
                // Within this class it is written only by
                // UpdateAreVentricleDetectionTypesEnabledProperty; the public setter lets others
                // override it until the next recompute.
                m_AreVentricleDetectionTypesEnabled = value;
                RaisePropertyChanged("AreVentricleDetectionTypesEnabled");
            }
        }

        public bool AreAnalysisCorrectionTypesEnabled
        {
            get
            {
                // Uses the GetContourAvailable delegate rather than the four flags: false when no
                // delegate is set, and false whenever Area detection is selected, e.g. a delegate
                // returning true with Area selected still gives false.
                return GetContourAvailable != null && GetContourAvailable() && (SelectedVentricleDetectionType != VentricleDetectionType.Area);
            }
        }

        public bool IsLva
        {
            get { return m_IsLva; }
            set
            {
                // Changing IsLva does not re-announce VentricleDetectionTypes, so a bound list
                // keeps its old contents until it is read again.
                m_IsLva = value;
                RaisePropertyChanged("IsLva");
            }
        }

        /// <summary>
        /// Determines if clone (new session) is enabled. This option means the clone button will
        /// be greyed out or not. Greyed out means it can't be selected.
        /// </summary>
        public bool CloneEnabled
        {
            get { return m_CloneEnabled; }
            set
            {
                m_CloneEnabled = value;
                RaisePropertyChanged("CloneEnabled");
            }
        }

        /// <summary>
        /// Determines if clone (new session) is allowed. This is in the settings file. 
        /// 
        /// NOTE!!!! :
        /// Clone means new session button. So the words are mixed here.
        /// You can use the CloneEnabled to grey out or not the clone button (new session).
        /// </summary>
        public bool IsCloneAllowed
        {
            get
            {
                // Read live from the application service settings; this class raises no change
                // notification for it.
                return SettingsUtils.Settings.ApplicationServiceSettings.FileMenuNewExaminationEnabled;
            }
        }

        public bool IsExportXmlButtonVisible
        {
            get { return m_IsExportButtonVisible; }
            set
            {
                m_IsExportButtonVisible = value;
                RaisePropertyChanged("IsExportXmlButtonVisible");
            }
        } 

        /// <summary>
        /// Plain auto-property, so changes raise no notification.
        /// </summary>
        public int NumberOfAnalyses { get; set; }

        public bool AreAnalysisControlsEnabled
        {
            get { return m_AreAnalysisControlsEnabled; }
            set
            {
                m_AreAnalysisControlsEnabled = value;
                RaisePropertyChanged("AreAnalysisControlsEnabled");
            }
        }

        /// <summary>
        /// Supplied by the owner; AreAnalysisCorrectionTypesEnabled is re-announced only when a
        /// contour flag or the detection type changes, not when the delegate's own sources change.
        /// </summary>
        public Func<bool> GetContourAvailable { get; set; }

        #endregion

        #region RaiseEvents

        private void RaiseExportResults()
        {
            if (ExportResults != null)
            {
                // The sender is this view model, and handlers run synchronously.
                ExportResults(this, new EventArgs());
            }
        }

        private void RaiseExportResultsAs()
        {
            if (ExportResultsAs != null)
            {
                ExportResultsAs(this, new EventArgs());
            }
        }

        private void RaiseDeleteLast()
        {
            if (DeleteLast != null)
            {
                DeleteLast(this, new EventArgs());
            }
        }

        #endregion

        /// <summary>
        /// Disables detection types only when the selected projection has an ED or ES contour; e.g.
        /// frontal ES available with lateral selected and no lateral contours passes both checks,
        /// so types stay enabled.
        /// </summary>
        public void UpdateAreVentricleDetectionTypesEnabledProperty()
        {
            if (IsFrontalEDContourAvailable || IsFrontalESContourAvailable)
            {
                if (IsFrontalSelected)
                {
                    AreVentricleDetectionTypesEnabled = false;
                    return;
                }
            }

            // Reached when frontal has no contour or lateral is selected; this check mirrors the
            // frontal one.
            if (IsLateralEDContourAvailable || IsLateralESContourAvailable)
            {
                if (!IsFrontalSelected)
                {
                    AreVentricleDetectionTypesEnabled = false;
                    return;
                }
            }

            // E.g. frontal ED available with frontal selected returns false at the first check,
            // while nothing available at all ends here with true.
            AreVentricleDetectionTypesEnabled = true;
        }

        #region ICommand Actions

        /// <summary>
        /// Goes through SelectedVentricleDetectionType, so the backing field, XvaStateInfo and the
        /// change notifications stay in step.
        /// </summary>
        private void SetVentricleDetectionTypeExecute(VentricleDetectionType detectionType)
        {
            SelectedVentricleDetectionType = detectionType;
        }

        private void DeleteLastExecute()
        {
            RaiseDeleteLast();
        }

        private void ExportResultsExecute()
        {
            RaiseExportResults();
        }

        private void ExportResultsAsExecute()
        {
            RaiseExportResultsAs();
        }

        private void CloneCommandExecute()
        {
            // The loading cursor spans the synchronous run of every clone handler and is stopped
            // once they return.
            CursorsManager.StartLoading(true);

            if (CloneAnalysis != null)
            {
                CloneAnalysis(this, EventArgs.Empty);
            }
            CursorsManager.StopLoading(false);
        }

        private void CloseCommandExecute()
        {
            // Without subscribers the close command does nothing.
            if (CloseAnalysis != null)
            {
                CloseAnalysis(this, EventArgs.Empty);
            }
        }

        #endregion //ICommand Actions

        #region private/protected methods

        /// <summary>
        /// Returns the backing fields directly, raising no notifications; any orientation other
        /// than frontal or lateral gets null.
        /// </summary>
        public CalibrationControlViewModel GetCalibrationControlViewModel(ImageSetOrientation orientation)
        {
            switch (orientation)
            {
                case ImageSetOrientation.Frontal:
                    return m_FrontalCalibrationViewModel;

                case ImageSetOrientation.Lateral:
                    return m_LateralCalibrationViewModel;

                default:
                    return null;

            }
        }

        

        private void SettingsSaveFormatPropertyChangedEventHandler(object sender, PropertyChangedEventArgs e)
        {
            // The four export properties read SaveFormat live and have no backing fields, so a
            // format change has to be announced by name here.
            if (e.PropertyName == "SaveFormat")
            {
                RaisePropertyChanged("IsCsvExport");
                RaisePropertyChanged("IsXmlExport");
                RaisePropertyChanged("IsExportCsvAsVisible");
                RaisePropertyChanged("IsExportXmlAsVisible");
            }
        }

        public bool IsExportXmlAsVisible
        {
            get
            {
                // Enforced extended privacy hides the export-as option whatever the save format;
                // privacy settings are fetched on each read.
                var settings = PrivacySettingsUtil.GetPrivacySettings();
                if (settings.EnforceExtendedPrivacy)
                {
                    return false;
                }

                // Without enforced privacy, visibility follows the save format, so at most one of
                // the XML and CSV export-as options shows.
                return SettingsUtils.Settings.SaveFormat == SaveFormat.XML;
            }
        }

        /// <summary>
        /// Same rule as IsExportXmlAsVisible, for the CSV format.
        /// </summary>
        public bool IsExportCsvAsVisible
        {
            get
            {
                var settings = PrivacySettingsUtil.GetPrivacySettings();
                if (settings.EnforceExtendedPrivacy)
                {
                    return false;
                }

                return SettingsUtils.Settings.SaveFormat == SaveFormat.CSV;
            }
        }

        public bool IsCsvExport
        {
            // Unlike the export-as properties, this ignores privacy settings and reflects only the
            // save format.
            get { return SettingsUtils.Settings.SaveFormat == SaveFormat.CSV; }
        }

        public bool IsXmlExport
        {
            get { return SettingsUtils.Settings.SaveFormat == SaveFormat.XML; }
        }

        /// <summary>
        /// The settings argument is not used; any update re-announces the four export properties,
        /// as a save-format change does.
        /// </summary>
        private void OnSettingsUpdated(VentricleSettings ventricleSettings)
        {
            RaisePropertyChanged("IsXmlExport");
            RaisePropertyChanged("IsExportXmlAsVisible");
            RaisePropertyChanged("IsCsvExport");
            RaisePropertyChanged("IsExportCsvAsVisible");
        }
        #endregion

        #region Member Fields

        private bool m_IsManualCalibrationMethod;
        private double m_ManualCalibrationFactor;
        private string m_AverageButtonText;
        private bool m_AcceptButtonEnabled;
        /// <summary>
        /// Protected so derived view models can read the settings passed to the constructor.
        /// </summary>
        protected VentricleSettings m_VentricleSettings;
        private AnalysisSettingsBaseViewModel m_AnalysisSettings;
        private XvaStateInfo m_XvaStateInfo;
        private bool m_IsFrontalEDContourAvailable;
        private bool m_IsFrontalESContourAvailable;
        private bool m_IsLateralEDContourAvailable;
        private bool m_IsLateralESContourAvailable;
        private VentricleDetectionType m_SelectedVentricleDetectionType;
        private bool m_IsLva;
        private bool m_IsFrontalSelected;
        private bool m_ApplyButtonEnabled;
        private bool m_AreVentricleDetectionTypesEnabled;
        private bool m_AreAnalysisControlsEnabled;
        private CalibrationControlViewModel m_FrontalCalibrationViewModel;
        private CalibrationControlViewModel m_LateralCalibrationViewModel;
        private bool m_CloneEnabled;
        private bool m_IsExportButtonVisible;
        public bool m_IsEnabledExportResultsCommand;
        public bool m_IsEnabledExportResultsAsCommand;

        #endregion //Member Fields

    }

}
