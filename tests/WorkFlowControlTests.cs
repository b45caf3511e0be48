/*
 * Exercises WorkFlowControlBaseViewModel, the analysis workflow panel. The tests cover how
 * per-projection contour flags lock the detection type choice for the selected plane, which
 * detection and correction types are offered, how the detection type flows into XvaStateInfo, how
 * commands raise their events, how calibration view models follow orientation and the selected
 * plane, and how export buttons follow the global save format and privacy settings. Workflows are
 * built from fresh settings with rotation ranges of -90 to 90.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using ZalnoVex.AnalysisApplication.Common;
using ZalnoVex.AnalysisApplication.Settings;
using ZalnoVex.Xva.Data;

// Several tests change the application's static settings and message sink, so the classes run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZalnoVex.Xva.UI.Tests
{
    public class WorkFlowControlTests
    {
        /// <summary>
        /// The out parameters return the exact CalStateInfo objects passed to the view model, so
        /// tests can check them by reference.
        /// </summary>
        private static WorkFlowControlBaseViewModel CreateWorkFlow(bool isLva, out CalStateInfo frontal, out CalStateInfo lateral)
        {
            var settings = new VentricleSettings(new RotationRange(-90, 90), new RotationRange(-90, 90));
            frontal = new CalStateInfo();
            lateral = new CalStateInfo();
            return new WorkFlowControlBaseViewModel(settings, new ServiceSettings(), isLva, frontal, lateral);
        }

        private static WorkFlowControlBaseViewModel CreateWorkFlow(bool isLva = true)
        {
            CalStateInfo frontal, lateral;
            return CreateWorkFlow(isLva, out frontal, out lateral);
        }

        [Fact]
        public void ContourOfSelectedPlaneLocksDetectionTypesAndSwitchingPlaneUnlocksThem()
        {
            var workFlow = CreateWorkFlow();
            // With no contour present, the detection types start out enabled. The frontal plane is
            // selected by default.
            Assert.True(workFlow.AreVentricleDetectionTypesEnabled);

            // A contour on a projection of the selected frontal plane locks the detection types.
            workFlow.SetContourAvailability(ProjectionType.FrontalEd, true);
            Assert.False(workFlow.AreVentricleDetectionTypesEnabled);
            Assert.True(workFlow.IsContourAvailable);

            // Switching to the lateral plane unlocks them, because that plane has no contour yet.
            workFlow.IsFrontalSelected = false;
            Assert.True(workFlow.AreVentricleDetectionTypesEnabled);

            workFlow.SetContourAvailability(ProjectionType.LateralEs, true);
            Assert.False(workFlow.AreVentricleDetectionTypesEnabled);

            // ClearContourAvailable resets every projection flag, which unlocks the types and
            // clears IsContourAvailable.
            workFlow.ClearContourAvailable();
            Assert.True(workFlow.AreVentricleDetectionTypesEnabled);
            Assert.False(workFlow.IsContourAvailable);
        }

        [Fact]
        public void EachProjectionSetsOnlyItsOwnContourFlagAndOtherProjectionsAreIgnored()
        {
            var projections = new[] { ProjectionType.FrontalEd, ProjectionType.FrontalEs, ProjectionType.LateralEd, ProjectionType.LateralEs };
            foreach (var projection in projections)
            {
                var workFlow = CreateWorkFlow();
                workFlow.SetContourAvailability(projection, true);
                foreach (var other in projections)
                {
                    Assert.Equal(other == projection, workFlow.GetContourAvailability(other));
                }
                // Only the frontal projections lock the types here, because the frontal plane is
                // the one selected by default.
                Assert.Equal(projection == ProjectionType.FrontalEd || projection == ProjectionType.FrontalEs,
                             !workFlow.AreVentricleDetectionTypesEnabled);
            }

            var all = CreateWorkFlow();
            // Unknown is not one of the four projection flags, so setting it changes nothing and
            // it never reads back as true.
            all.SetContourAvailability(ProjectionType.Unknown, true);
            Assert.False(all.IsContourAvailable);
            Assert.False(all.GetContourAvailability(ProjectionType.Unknown));

            // This overload sets all four projection flags at once, and false clears them all
            // again.
            all.SetContourAvailability(true);
            Assert.All(projections, p => Assert.True(all.GetContourAvailability(p)));
            all.SetContourAvailability(false);
            Assert.False(all.IsContourAvailable);
        }

        [Fact]
        public void OfferedTypesLeaveOutCviAlwaysLvaOutsideLvaAndCircleTwo()
        {
            var lva = CreateWorkFlow(true);
            var rva = CreateWorkFlow(false);

            // LVA is offered only for a left-ventricle workflow, CVI is never offered, and Auto is
            // offered for the right ventricle. CircleTwo is left out of the LVA correction types.
            Assert.Contains(VentricleDetectionType.LVA, lva.VentricleDetectionTypes);
            Assert.DoesNotContain(VentricleDetectionType.CVI, lva.VentricleDetectionTypes);
            Assert.DoesNotContain(VentricleDetectionType.LVA, rva.VentricleDetectionTypes);
            Assert.DoesNotContain(VentricleDetectionType.CVI, rva.VentricleDetectionTypes);
            Assert.Contains(VentricleDetectionType.Auto, rva.VentricleDetectionTypes);

            Assert.DoesNotContain(AnalysisCorrectionType.CircleTwo, lva.AnalysisCorrectionTypes);
            Assert.Contains(AnalysisCorrectionType.None, lva.AnalysisCorrectionTypes);
        }

        [Fact]
        public void DetectionTypeReachesStateInfoAndCorrectionTypesNeedContourAndNonAreaDetection()
        {
            var workFlow = CreateWorkFlow();
            workFlow.SelectedVentricleDetectionType = VentricleDetectionType.Spline;
            // The setter writes the chosen type straight into the current state object.
            Assert.Equal(VentricleDetectionType.Spline, workFlow.XvaStateInfo.SelectedVentricleDetectionType);

            // Replacing the state object carries the previously selected detection type over to
            // the new one.
            workFlow.XvaStateInfo = new XvaStateInfo(AnalysisCorrectionType.None);
            Assert.Equal(VentricleDetectionType.Spline, workFlow.XvaStateInfo.SelectedVentricleDetectionType);

            workFlow.SetVentricleDetectionTypeCommand.Execute(VentricleDetectionType.Manual);
            Assert.Equal(VentricleDetectionType.Manual, workFlow.XvaStateInfo.SelectedVentricleDetectionType);

            // Correction types stay disabled until GetContourAvailable reports a contour. The
            // delegate is read on each property get, so flipping the captured variable changes the
            // result without reassigning the delegate. Choosing Area detection disables them again
            // even with a contour present.
            Assert.False(workFlow.AreAnalysisCorrectionTypesEnabled);
            var contour = false;
            workFlow.GetContourAvailable = () => contour;
            Assert.False(workFlow.AreAnalysisCorrectionTypesEnabled);
            contour = true;
            Assert.True(workFlow.AreAnalysisCorrectionTypesEnabled);
            workFlow.SetVentricleDetectionTypeCommand.Execute(VentricleDetectionType.Area);
            Assert.False(workFlow.AreAnalysisCorrectionTypesEnabled);
        }

        [Fact]
        public void EachCommandRaisesOnlyItsOwnEvent()
        {
            var workFlow = CreateWorkFlow();
            var raised = new List<string>();
            // The value -1 can never be a loading count, so the later assertion fails if the clone
            // handler never ran.
            var loadingDuringClone = -1;
            workFlow.ExportResults += (s, e) => raised.Add("export");
            workFlow.ExportResultsAs += (s, e) => raised.Add("exportAs");
            workFlow.DeleteLast += (s, e) => raised.Add("deleteLast");
            workFlow.CloseAnalysis += (s, e) => raised.Add("close");
            workFlow.CloneAnalysis += (s, e) =>
            {
                raised.Add("clone");
                // The count is read inside the handler. A positive value shows the clone command
                // has raised the loading state before it raises the event.
                loadingDuringClone = CursorsManager.GetLoadingCount();
            };

            workFlow.ExportResultsCommand.Execute(null);
            workFlow.ExportResultsAsCommand.Execute(null);
            workFlow.DeleteLastCommand.Execute(null);
            workFlow.CloseAnalysisCommand.Execute(null);
            workFlow.CloneAnalysisCommand.Execute(null);

            Assert.Equal(new[] { "export", "exportAs", "deleteLast", "close", "clone" }, raised);
            Assert.True(loadingDuringClone > 0);

            // After the handlers are cleared, the commands raise nothing, so the list keeps its
            // five entries.
            workFlow.ClearAllEventHandlers();
            workFlow.ExportResultsCommand.Execute(null);
            workFlow.CloneAnalysisCommand.Execute(null);
            Assert.Equal(5, raised.Count);
        }

        [Fact]
        public void CalibrationViewModelFollowsOrientationAndSelectedPlane()
        {
            CalStateInfo frontal, lateral;
            var workFlow = CreateWorkFlow(true, out frontal, out lateral);

            // Each orientation gets a view model bound to its own CalStateInfo, and both share one
            // CalibrationSettings instance. Unknown and Both get null.
            var frontalCalibration = workFlow.GetCalibrationControlViewModel(ImageSetOrientation.Frontal);
            var lateralCalibration = workFlow.GetCalibrationControlViewModel(ImageSetOrientation.Lateral);
            Assert.Same(frontal, frontalCalibration.CalStateInfo);
            Assert.Same(lateral, lateralCalibration.CalStateInfo);
            Assert.Same(frontalCalibration.CalibrationSettings, lateralCalibration.CalibrationSettings);
            Assert.Null(workFlow.GetCalibrationControlViewModel(ImageSetOrientation.Unknown));
            Assert.Null(workFlow.GetCalibrationControlViewModel(ImageSetOrientation.Both));

            // The workflow's calibration properties read from the selected plane's view model:
            // auto for frontal, then manual with object size 7 once lateral is selected.
            lateralCalibration.IsManualCalibration = true;
            lateralCalibration.SelectedObjectSize = 7;
            frontalCalibration.IsAutoCalibration = true;
            Assert.False(workFlow.IsManualCalibration);
            Assert.True(workFlow.IsAutoCalibration);
            workFlow.IsFrontalSelected = false;
            Assert.True(workFlow.IsManualCalibration);
            Assert.False(workFlow.IsAutoCalibration);
            Assert.Equal(7, workFlow.SelectedObjectSize);
        }

        [Fact]
        public void ExportButtonsFollowSaveFormatAndExtendedPrivacyHidesExportAs()
        {
            // These settings are static and shared, so their old values are saved here and
            // restored in the finally block.
            var appSettings = SettingsUtils.Settings;
            var privacy = PrivacySettingsUtil.GetPrivacySettings();
            var oldFormat = appSettings.SaveFormat;
            var oldPrivacy = privacy.EnforceExtendedPrivacy;
            try
            {
                // These values are set before the view model is built, so it starts in XML mode
                // with export-as visible.
                privacy.EnforceExtendedPrivacy = false;
                appSettings.SaveFormat = SaveFormat.XML;
                var settings = new VentricleSettings(new RotationRange(-90, 90), new RotationRange(-90, 90));
                var workFlow = new WorkFlowControlBaseViewModel(settings, new ServiceSettings(), true, new CalStateInfo(), new CalStateInfo());
                var notified = new List<string>();
                workFlow.PropertyChanged += (s, e) => notified.Add(e.PropertyName);

                // Changing SaveFormat after construction notifies all four export properties.
                // Distinct is used because a property may be raised more than once.
                appSettings.SaveFormat = SaveFormat.CSV;
                Assert.True(workFlow.IsCsvExport && workFlow.IsExportCsvAsVisible);
                Assert.False(workFlow.IsXmlExport || workFlow.IsExportXmlAsVisible);
                var exportProperties = new[] { "IsCsvExport", "IsXmlExport", "IsExportCsvAsVisible", "IsExportXmlAsVisible" };
                Assert.Equal(exportProperties.OrderBy(p => p), notified.Distinct().OrderBy(p => p));

                appSettings.SaveFormat = SaveFormat.XML;
                Assert.True(workFlow.IsXmlExport && workFlow.IsExportXmlAsVisible);
                Assert.False(workFlow.IsCsvExport || workFlow.IsExportCsvAsVisible);

                // Changing the privacy flag takes effect only once a settings update is signalled.
                // That update then raises each export property exactly once and hides both
                // export-as buttons, while IsXmlExport stays true.
                privacy.EnforceExtendedPrivacy = true;
                notified.Clear();
                settings.OnSettingsUpdated(settings);
                Assert.Equal(exportProperties.OrderBy(p => p), notified.OrderBy(p => p));
                Assert.True(workFlow.IsXmlExport);
                Assert.False(workFlow.IsExportXmlAsVisible || workFlow.IsExportCsvAsVisible);
            }
            finally
            {
                appSettings.SaveFormat = oldFormat;
                privacy.EnforceExtendedPrivacy = oldPrivacy;
            }
        }
    }
}
