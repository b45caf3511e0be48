/*
 * Tests the shared settings view model by driving its OK, Default and switch commands and checking
 * what reaches VentricleSettings and which update callbacks fire. A private subclass implements
 * the analysis-tab hooks, counts loads from defaults and exposes the protected label and parse
 * helpers. Label text is compared against the same resource strings, with the culture pinned to
 * en-US where text is compared. MessageManager.Messages and WindowManager.OpenPopups are static
 * and shared by every test, so the warning test counts relative to a baseline rather than from
 * zero.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Resources;
using Xunit;
using ZalnoVex.AnalysisApplication.Common;
using ZalnoVex.AnalysisApplication.Messaging;
using ZalnoVex.Xva.Data;

namespace ZalnoVex.Xva.UI.Tests
{
    public class AnalysisSettingsTests
    {
        /// <summary>
        /// The subclass supplies the analysis-tab hooks. The base class calls
        /// GetValuesForAnalysisTab to fill that tab and SetValuesFromAnalysisTab on OK, so the
        /// tests can observe which tab a command touched.
        /// </summary>
        private sealed class ModuleSettingsViewModel : AnalysisSettingsBaseViewModel
        {
            public ModuleSettingsViewModel(VentricleSettings settings) : base(settings)
            {
            }

            public int AnalysisTabDefaultLoads { get; private set; }

            /// <summary>
            /// Only calls with useDefaults set are counted. The assertion right after construction
            /// expects zero, which shows the constructor loads from settings and not from defaults.
            /// </summary>
            protected override void GetValuesForAnalysisTab(VentricleSettings settingsInstance, bool useDefaults)
            {
                if (useDefaults)
                {
                    AnalysisTabDefaultLoads++;
                }
                // Auto is this subclass's default detection type. The Default test expects the
                // Auto label after resetting tab 0.
                SelectedVentricleDetectionType = GetVentricleDetectionTypeAsTranslatedString(
                    useDefaults ? VentricleDetectionType.Auto : settingsInstance.VentricleDetectionType);
            }

            protected override void SetValuesFromAnalysisTab(VentricleSettings settingsInstance)
            {
                // Writing back parses the translated label, so an OK only stores the right type if
                // Parse round-trips Label for that type.
                settingsInstance.VentricleDetectionType = GetVentricleDetectionTypeFromTranslatedString(SelectedVentricleDetectionType);
            }

            /// <summary>
            /// Label and Parse are public wrappers so the tests can reach the protected conversion
            /// helpers directly.
            /// </summary>
            public string Label(VentricleDetectionType type)
            {
                return GetVentricleDetectionTypeAsTranslatedString(type);
            }

            public VentricleDetectionType Parse(string label)
            {
                return GetVentricleDetectionTypeFromTranslatedString(label);
            }
        }

        /// <summary>
        /// Expected label text is read from this resource set in the view model's assembly, so the
        /// assertions follow the resources rather than literal strings.
        /// </summary>
        private static readonly ResourceManager Strings =
            new ResourceManager("ZalnoVex.Language.Properties.Resources", typeof(AnalysisSettingsBaseViewModel).Assembly);

        private static VentricleSettings CreateSettings()
        {
            // Each test builds its own settings object, so callbacks and values set in one test
            // can't leak into another through this instance.
            return new VentricleSettings(new RotationRange(-90, 90), new RotationRange(-90, 90));
        }

        /// <summary>
        /// Sets both the formatting culture and the UI culture, runs the action and restores both
        /// in finally, so a failed assertion still leaves the thread's cultures as they were. It
        /// returns T so callers pass a lambda that yields a value (the tests return 0).
        /// </summary>
        private static T WithEnglish<T>(Func<T> action)
        {
            var culture = CultureInfo.CurrentCulture;
            var uiCulture = CultureInfo.CurrentUICulture;
            CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo("en-US");
            try
            {
                return action();
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
                CultureInfo.CurrentUICulture = uiCulture;
            }
        }

        /// <summary>
        /// Across three OKs, each callback fires only when its part of the settings changed.
        /// Calibration values alone fire the calibration callback, a detection-type change alone
        /// fires the analysis callback, and an unchanged OK fires neither.
        /// </summary>
        [Fact]
        public void OkWritesCalibrationTabAndCallsOnlyTheCallbackOfWhatChanged()
        {
            var settings = CreateSettings();
            var viewModel = new ModuleSettingsViewModel(settings);
            int analysisUpdates = 0, calibrationUpdates = 0;
            settings.OnSettingsUpdated = s => analysisUpdates++;
            settings.CalibrationSettings.OnSettingsUpdated = s => calibrationUpdates++;

            viewModel.MinimumCatheter = 5;
            viewModel.MaximumCatheter = 11;
            viewModel.MinimumDistance = 6;
            viewModel.MaximumDistance = 150;
            viewModel.MinimumSphere = 25;
            viewModel.MaximumSphere = 90;
            viewModel.MinimumManualPixelSize = 0.02;
            viewModel.MaximumManualPixelSize = 2;
            viewModel.CalibrationObjectType = (CalibrationObjectType)1;
            viewModel.OkCommand.Execute(null);

            var calibration = settings.CalibrationSettings;
            // The array literals infer double, so the ints widen, for example 5 becomes 5.0. This
            // lets integer and fractional limits be compared in one assertion.
            Assert.Equal(new[] { 5, 11, 6, 150, 25, 90, 0.02, 2 },
                         new[] { calibration.CalCatheterSizeMin, calibration.CalCatheterSizeMax, calibration.CalDistanceSizeMin,
                                 calibration.CalDistanceSizeMax, calibration.CalSphereSizeMin, calibration.CalSphereSizeMax,
                                 calibration.CalManualPixelSizeMin, calibration.CalManualPixelSizeMax });
            Assert.Equal((CalibrationObjectType)1, calibration.CalibrationObjectType);
            Assert.Equal(1, calibrationUpdates);
            // The detection type still equals what the constructor loaded, so the analysis
            // callback must stay silent.
            Assert.Equal(0, analysisUpdates);

            viewModel.SelectedVentricleDetectionType = viewModel.Label(VentricleDetectionType.Manual);
            viewModel.OkCommand.Execute(null);
            Assert.Equal(VentricleDetectionType.Manual, settings.VentricleDetectionType);
            Assert.Equal(1, analysisUpdates);
            Assert.Equal(1, calibrationUpdates);

            // This third OK changes nothing, and both counts stay at 1. That shows the callbacks
            // fire only on a change, not on every OK.
            viewModel.OkCommand.Execute(null);
            Assert.Equal(1, analysisUpdates);
            Assert.Equal(1, calibrationUpdates);
        }

        [Fact]
        public void OkClosesThePopupAndWarnsOnlyWhenSeveralAnalysesAreOpen()
        {
            var viewModel = new ModuleSettingsViewModel(CreateSettings());
            // The warning is matched by both its type and its exact resource text, so unrelated
            // warnings in the shared message list are not counted.
            var warningText = Strings.GetString("WARNING_SETTINGS_ONLY_APPLIED_TO_CURRENT");
            Func<int> warnings = () => MessageManager.Messages.Count(m => m.Type == MessageType.Warn && m.MessageText == warningText);
            // The popup is registered first, so the assertion below can prove that OK removes it
            // from the shared popup list.
            WindowManager.OpenPopups.Add(viewModel);
            viewModel.IsOpen = true;

            // The baseline is taken because MessageManager.Messages is static and may already hold
            // warnings from other tests.
            var before = warnings();
            // With a single open analysis, OK closes the popup without adding the warning.
            viewModel.NumberOfXvaAnalyses = 1;
            viewModel.OkCommand.Execute(null);
            Assert.False(viewModel.IsOpen);
            Assert.DoesNotContain(viewModel, WindowManager.OpenPopups);
            Assert.Equal(before, warnings());

            // With two analyses, one more OK adds exactly one warning.
            viewModel.NumberOfXvaAnalyses = 2;
            viewModel.OkCommand.Execute(null);
            Assert.Equal(before + 1, warnings());
        }

        /// <summary>
        /// Tab 0 is the analysis tab and tab 1 the calibration tab. Default reloads only the
        /// selected tab into the view model, and settings change only on OK, which this test never
        /// executes.
        /// </summary>
        [Fact]
        public void DefaultReloadsOnlyTheSelectedTabFromTheDefaultsAndLeavesSettingsAlone()
        {
            var settings = CreateSettings();
            settings.VentricleDetectionType = VentricleDetectionType.Manual;
            settings.CalibrationSettings.CalCatheterSizeMin = 6;
            // The stored value is 6 and the default is 5, so the assertions can tell which source
            // a field came from.
            settings.CalibrationSettings.DefaultCalCatheterSizeMin = 5;
            var viewModel = new ModuleSettingsViewModel(settings);
            Assert.Equal(0, viewModel.AnalysisTabDefaultLoads);
            Assert.Equal(viewModel.Label(VentricleDetectionType.Manual), viewModel.SelectedVentricleDetectionType);
            Assert.Equal(6, viewModel.MinimumCatheter);

            viewModel.SelectedTabIndex = 0;
            // Resetting tab 0 calls the analysis hook with defaults (count 1 and the Auto label)
            // but leaves the calibration field at the stored 6.
            viewModel.DefaultCommand.Execute(null);
            Assert.Equal(1, viewModel.AnalysisTabDefaultLoads);
            Assert.Equal(viewModel.Label(VentricleDetectionType.Auto), viewModel.SelectedVentricleDetectionType);
            Assert.Equal(6, viewModel.MinimumCatheter);

            viewModel.SelectedTabIndex = 1;
            // Resetting tab 1 doesn't call the analysis hook, which stays at 1, and it loads the
            // calibration default 5.
            viewModel.DefaultCommand.Execute(null);
            Assert.Equal(1, viewModel.AnalysisTabDefaultLoads);
            Assert.Equal(5, viewModel.MinimumCatheter);
            // The settings object still holds 6 and Manual, so Default only changes view-model
            // fields.
            Assert.Equal(6, settings.CalibrationSettings.CalCatheterSizeMin);
            Assert.Equal(VentricleDetectionType.Manual, settings.VentricleDetectionType);
        }

        [Fact]
        public void DetectionTypeLabelsMapBothWaysAndOtherValuesThrow()
        {
            var viewModel = new ModuleSettingsViewModel(CreateSettings());
            // The label comparisons run under en-US so the resource lookups on both sides resolve
            // to the same culture.
            WithEnglish(() =>
            {
                Assert.Equal(Strings.GetString("LBL_AUTO"), viewModel.Label(VentricleDetectionType.Auto));
                Assert.Equal(Strings.GetString("LBL_SPLINE"), viewModel.Label(VentricleDetectionType.Spline));
                Assert.Equal(Strings.GetString("LBL_MANUAL"), viewModel.Label(VentricleDetectionType.Manual));
                foreach (var type in new[] { VentricleDetectionType.Auto, VentricleDetectionType.Spline, VentricleDetectionType.Manual })
                {
                    Assert.Equal(type, viewModel.Parse(viewModel.Label(type)));
                }
                return 0;
            });
            // A type outside Auto, Spline and Manual, such as LVA, has no label and throws
            // ArgumentException. Text that matches no label throws the same way.
            Assert.Throws<ArgumentException>(() => viewModel.Label(VentricleDetectionType.LVA));
            Assert.Throws<ArgumentException>(() => viewModel.Parse("not a detection type"));
        }

        /// <summary>
        /// The formula view model starts in predefined mode. Switching to user mode creates a user
        /// formula, and switching back keeps the current predefined value if it is offered or falls
        /// back to the first offered one. The user formula instance is reused on later switches.
        /// </summary>
        [Fact]
        public void PredefinedModeFallsBackToFirstOfferedFormulaAndUserModeGetsAFormula()
        {
            var formula = new ModuleSettingsViewModel(CreateSettings()).MonoplaneRegressionFormulaBaseViewModel;
            Assert.True(formula.IsPredefinedMethodSelector);
            formula.PredefinedRegressionFormulas = new ObservableCollection<GenericComboBoxItemViewModel>
            {
                new GenericComboBoxItemViewModel("first", "First"),
                new GenericComboBoxItemViewModel("second", "Second")
            };

            formula.SwitchCommand.Execute(true);
            Assert.True(formula.IsUserDefinedMethodSelector);
            Assert.False(formula.IsPredefinedMethodSelector);
            var userFormula = formula.UserRegressionFormula;
            Assert.NotNull(userFormula);

            // "retired" is not in the offered list, so switching back replaces it with the first
            // entry, "first".
            formula.PredefinedRegressionFormula = "retired";
            formula.SwitchCommand.Execute(false);
            Assert.True(formula.IsPredefinedMethodSelector);
            Assert.Equal("first", formula.PredefinedRegressionFormula);

            formula.PredefinedRegressionFormula = "second";
            // A round trip keeps "second" because it is offered, and the user formula stays the
            // same object instead of being rebuilt.
            formula.SwitchCommand.Execute(true);
            formula.SwitchCommand.Execute(false);
            Assert.Equal("second", formula.PredefinedRegressionFormula);
            Assert.Same(userFormula, formula.UserRegressionFormula);

            // With an empty list there is no first entry to fall back on, so the value "kept"
            // stays as set.
            formula.PredefinedRegressionFormulas.Clear();
            formula.PredefinedRegressionFormula = "kept";
            formula.SwitchCommand.Execute(false);
            Assert.Equal("kept", formula.PredefinedRegressionFormula);
        }

        [Fact]
        public void IndexMethodAndComboLabelsComeFromTheStrings()
        {
            WithEnglish(() =>
            {
                // IndexMethods lists LAX, FS and HYBRID in that order. Each display text is the
                // resource string named "LBL_" plus the enum name, for example "LBL_HYBRID".
                var methods = IndexMethodViewModel.IndexMethods;
                Assert.Equal(new[] { IndexMethod.LAX, IndexMethod.FS, IndexMethod.HYBRID }, methods.Select(m => m.Type).ToArray());
                foreach (var method in methods)
                {
                    Assert.NotNull(method.DisplayText);
                    Assert.Equal(Strings.GetString("LBL_" + method.Type), method.DisplayText);
                }

                // A combo item built from a value alone keeps that value as given but looks up its
                // display text in upper case, so "lbl_hybrid" shows the "LBL_HYBRID" string.
                var combo = new GenericComboBoxItemViewModel("lbl_hybrid");
                Assert.Equal("lbl_hybrid", combo.Value);
                Assert.Equal(Strings.GetString("LBL_HYBRID"), combo.DisplayText);
                return 0;
            });
        }
    }
}
