/*
 * Checks that when an image set is added to the first viewport, the viewport takes its calibration
 * menu state and calibration frame from the frontal state's accepted calibration.
 */
using System;
using Xunit;
using ZalnoVex.AnalysisApplication.Common;
using ZalnoVex.Xva.Data;

namespace ZalnoVex.Xva.UI.Tests
{
    public class XvaViewingTests
    {
        [Fact]
        public void ViewportShowingAnImageSetTakesItsCalibrationMenuAndFrameFromTheCurrentState()
        {
            var frontal = new CalStateInfo();
            var viewing = new XvaViewingViewModel(Guid.Empty, string.Empty, string.Empty, frontal, new CalStateInfo(), ProjectionType.FrontalEd);
            var viewport = viewing.Viewports[0];
            // The accepted calibration names this viewport's instance id and frame 5, and it is
            // set before the image set is added.
            frontal.AcceptedCalibration = new Calibration { ViewportInstanceId = viewport.InstanceId, FrameNumber = 5 };

            viewing.AddImageSet(Guid.NewGuid());

            // Expects the third child of the first attached menu item, the calibration entry, to
            // be enabled.
            var calibrationItems = ((XvaMenuItemsControlViewModel)viewport.AttachedMenuItemsInsertTwo).MenuItems[0].Children;
            Assert.True(calibrationItems[2].IsEnabled);
            Assert.Equal(5, viewport.CalibrationFrame);
        }
    }
}
