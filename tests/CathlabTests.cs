/*
 * Tests CathlabViewModel, which takes the heart rate from the session's frontal image set and then
 * follows analysis results and edits. It writes the rate into AdministrativeData, clamps edited
 * values and mirrors the accepted calibrations. Sessions are linked to image sets through the
 * singleton ImageSetManager. Each test registers a new Guid there, so tests don't collide.
 */
using System;
using System.Collections.Generic;
using Xunit;
using ZalnoVex.AnalysisApplication.Common;
using ZalnoVex.AnalysisApplication.XRayImageSet;
using ZalnoVex.AnalysisModules.Common;
using ZalnoVex.Lva.Integration;
using ZalnoVex.Xva.Data;

namespace ZalnoVex.Xva.UI.Tests
{
    public class CathlabTests
    {
        /// <summary>
        /// The image set is registered with the global manager and its id stored on the frontal
        /// data, which is how the view model finds the patient heart rate.
        /// </summary>
        private static LvaSession NewSession(double imageHeartRate)
        {
            var session = new LvaSession("Exam", "LVA", new CalStateInfo(), new CalStateInfo());
            var image = new XRayImageSet(Guid.NewGuid(), 10);
            image.PatientData.HeartRate = imageHeartRate;
            AnalysisApplication.ImageSet.ImageSetManager.Instance.AddImageSet(image);
            session.FrontalEdData.ImageSetId = image.ImageSetID;
            return session;
        }

        [Fact]
        public void CathlabShowsImageHeartRateThenFollowsResultEditAndCalibration()
        {
            var session = NewSession(72.9);
            var admin = new AdministrativeData();
            var cathlab = new CathlabViewModel(session, admin);
            // 72.9 shows as 72, so the rate is truncated, not rounded. It is also copied into the
            // administrative data at construction.
            Assert.Equal(72, cathlab.HeartRate);
            Assert.Equal(72, admin.HeartRate);

            // Once a new result is assigned, the heart rate from the analysis info (64) replaces
            // the image rate in both places. The formula, its warning and the regression method
            // name come from the result.
            session.UpdateAnalysisInfo(new VentricleAnalysisInfo { PatientHeartRate = 64 }, false);
            session.VentricleAnalysisResult = new VentricleAnalysisResult
            {
                HasContours = true,
                Formula = "Area-Length",
                FormulaWarning = true,
                RegressionMethodName = "DuBois1919"
            };
            Assert.Equal(64, cathlab.HeartRate);
            Assert.Equal(64, admin.HeartRate);
            Assert.Equal("Area-Length", cathlab.Formula);
            Assert.True(cathlab.FormulaWarning);
            Assert.Equal("DuBois1919", cathlab.AppliedRegressionMethod);

            // Edits arrive as text through the command, and the parsed value updates both the
            // administrative data and the display.
            cathlab.UpdateHeartRateCommand.Execute("120");
            Assert.Equal(120, admin.HeartRate);
            Assert.Equal(120, cathlab.HeartRate);

            var calibration = new Calibration { HorizontalCF = 0.2, VerticalCF = 0.2 };
            // Accepting a calibration on the session changes the view model's calibration result
            // straight away, with the same instance.
            session.FrontalCalStateInfo.AcceptedCalibration = calibration;
            Assert.Same(calibration, cathlab.CalibrationResult.FrontalCalibration);
        }

        [Fact]
        public void HeartRateIsUnknownWithoutImageOrAtPointOneAndLeavesAdministrativeDataAlone()
        {
            // A rate of 0.1 from the image, and an image id not registered with the manager, both
            // leave the heart rate null. The stored 65 is not overwritten with null.
            var admin = new AdministrativeData { HeartRate = 65 };
            Assert.Null(new CathlabViewModel(NewSession(0.1), admin).HeartRate);

            var unregistered = new LvaSession("Exam", "LVA", new CalStateInfo(), new CalStateInfo());
            unregistered.FrontalEdData.ImageSetId = Guid.NewGuid();
            Assert.Null(new CathlabViewModel(unregistered, admin).HeartRate);
            Assert.Equal(65, admin.HeartRate);
        }

        [Fact]
        public void HeartRateEditIsClampedToTenThroughThreeHundredFiftyAndNullKeepsTheStoredRate()
        {
            var admin = new AdministrativeData();
            var cathlab = new CathlabViewModel(NewSession(0), admin);
            var raised = new List<string>();
            cathlab.PropertyChanged += (sender, e) => raised.Add(e.PropertyName);

            // Edited values are clamped: "5" becomes 10 and "400" becomes 350. The unparseable
            // "fast" also ends at 10, the lower bound.
            cathlab.UpdateHeartRateCommand.Execute("5");
            Assert.Equal(10, admin.HeartRate);
            cathlab.UpdateHeartRateCommand.Execute("400");
            Assert.Equal(350, admin.HeartRate);
            Assert.Equal(350, cathlab.HeartRate);
            cathlab.UpdateHeartRateCommand.Execute("fast");
            Assert.Equal(10, admin.HeartRate);
            // Three edits raised three notifications in total, one for each edit.
            Assert.Equal(3, raised.Count);

            // Assigning the value it already holds raises nothing. Assigning null clears the
            // display but keeps 10 in the administrative data.
            cathlab.HeartRate = 10;
            Assert.Equal(3, raised.Count);
            cathlab.HeartRate = null;
            Assert.Null(cathlab.HeartRate);
            Assert.Equal(10, admin.HeartRate);
        }

        [Fact]
        public void RegressionMethodIsShownOnlyForResultsWithContoursAndReannouncedWithEachResult()
        {
            var session = NewSession(70);
            var cathlab = new CathlabViewModel(session, new AdministrativeData());
            var raised = new List<string>();
            cathlab.PropertyChanged += (sender, e) => raised.Add(e.PropertyName);
            Assert.Null(cathlab.AppliedRegressionMethod);

            // A result without contours shows no regression method even when it carries a name.
            // The property is still announced, so bindings refresh and read null.
            session.VentricleAnalysisResult = new VentricleAnalysisResult { HasContours = false, RegressionMethodName = "Sianos" };

            Assert.Null(cathlab.AppliedRegressionMethod);
            Assert.Contains("AppliedRegressionMethod", raised);
        }

        [Fact]
        public void CalibrationResultFollowsOnlyAcceptedCalibrationUntilHandlersAreCleared()
        {
            var session = NewSession(70);
            var frontal = new Calibration();
            session.FrontalCalStateInfo.AcceptedCalibration = frontal;
            var cathlab = new CathlabViewModel(session, new AdministrativeData());
            Assert.Same(frontal, cathlab.CalibrationResult.FrontalCalibration);
            Assert.Null(cathlab.CalibrationResult.LateralCalibration);

            var lateral = new Calibration();
            session.LateralCalStateInfo.AcceptedCalibration = lateral;
            // The result object is captured after the lateral calibration was accepted. A later
            // preliminary calibration must not replace it.
            var current = cathlab.CalibrationResult;
            Assert.Same(lateral, current.LateralCalibration);
            Assert.Same(frontal, current.FrontalCalibration);

            session.LateralCalStateInfo.PreliminaryCalibration = new Calibration();
            Assert.Same(current, cathlab.CalibrationResult);

            // Once handlers are cleared, newly accepted calibrations no longer reach the view
            // model, and it keeps the captured result.
            cathlab.ClearAllEventHandlers();
            session.FrontalCalStateInfo.AcceptedCalibration = new Calibration();
            session.LateralCalStateInfo.AcceptedCalibration = new Calibration();
            Assert.Same(current, cathlab.CalibrationResult);
        }

        [Fact]
        public void OverlayKeepsLastVentricleResultAndIgnoresOtherResults()
        {
            var overlay = new CathlabViewportOverlayViewModel();
            var result = new VentricleAnalysisResult();

            // The overlay keeps only VentricleAnalysisResult values. A string and null are
            // ignored, so the first result survives.
            overlay.UpdateResult(result);
            overlay.UpdateResult("not a ventricle result");
            overlay.UpdateResult(null);

            Assert.Same(result, overlay.VentricleAnalysisResult);
        }
    }
}
