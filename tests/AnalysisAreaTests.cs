/*
 * Tests how analysis tabs and areas work together. Areas added to an AnalysisControlBaseViewModel
 * contribute their views' tabs. Selecting a tab marks only its area selected and passes the tab's
 * parameter to that view's UpdateState. Change notifications are raised only on real changes.
 * IsVisible combines IsActive, the contour flags of both frontal phases and the session's error
 * entry for the area's result page, and keeps tracking projection data that the session replaces.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Xunit;
using ZalnoVex.AnalysisApplication.Common;
using ZalnoVex.Lva.Integration;
using ZalnoVex.Xva.Data;

namespace ZalnoVex.Xva.UI.Tests
{
    public class AnalysisAreaTests
    {
        /// <summary>
        /// The first test expects CenterlineViewResultsBaseControl to be set as soon as the
        /// constructor returns, so the overridden InitViewModels must already have run by then.
        /// </summary>
        private sealed class CenterlineModuleView : CenterlineAnalysisAreaControlBaseViewModel
        {
            public CenterlineModuleView(IXvaSession session)
                : base(session, new VentricleSettings(new RotationRange(-60, 0), new RotationRange(0, 90)), true)
            {
            }

            protected override void InitViewModels(IXvaSession xvaSession, VentricleSettings ventricleSettings)
            {
                CenterlineViewResultsBaseControl = new CenterlineViewResultsBaseControlViewModel(xvaSession);
            }
        }

        /// <summary>
        /// Records every UpdateState argument in order, so tests can check which tab parameters
        /// reached the view and how often.
        /// </summary>
        private sealed class RegionalModuleView : RegionalAnalysisAreaControlBaseViewModel
        {
            public readonly List<object> States = new List<object>();

            public RegionalModuleView(IXvaSession session)
                : base(session, null)
            {
            }

            protected override void InitViewModels(IXvaSession xvaSession, VentricleSettings ventricleSettings)
            {
            }

            public override void UpdateState(object parameter)
            {
                States.Add(parameter);
            }
        }

        /// <summary>
        /// Each test builds its own session, so contour flags and page errors set in one test
        /// cannot affect another.
        /// </summary>
        private static LvaSession NewSession()
        {
            return new LvaSession("Exam", "LVA", new CalStateInfo(), new CalStateInfo());
        }

        /// <summary>
        /// Only events raised after this call are captured, and in the order they occur. Callers
        /// therefore subscribe before the actions they count.
        /// </summary>
        private static List<string> Raised(INotifyPropertyChanged source)
        {
            var names = new List<string>();
            source.PropertyChanged += (sender, e) => names.Add(e.PropertyName);
            return names;
        }

        [Fact]
        public void SelectingTabSelectsOnlyItsAreaAndHandsItsParameterToTheView()
        {
            var session = NewSession();
            var centerlineView = new CenterlineModuleView(session);
            var regionalView = new RegionalModuleView(session);
            var centerline = new AnalysisAreaBaseViewModel(session) { SelectedAnalysisView = centerlineView, VentricleResultPage = VentricleResultPage.Centerline };
            var regional = new AnalysisAreaBaseViewModel(session) { SelectedAnalysisView = regionalView, VentricleResultPage = VentricleResultPage.RegionalView };
            var centerlineTab = new VentricleTabViewModel("Centerline", centerline, null);
            var edTab = new VentricleTabViewModel("ED", regional, "ED");
            var esTab = new VentricleTabViewModel("ES", regional, "ES");
            centerlineView.TabControls.Add(centerlineTab);
            regionalView.TabControls.Add(edTab);
            regionalView.TabControls.Add(esTab);
            // The control is built after the tabs were added to the views. Tab order follows the
            // order the areas were added: regional's ED and ES first, then centerline's tab.
            var control = new AnalysisControlBaseViewModel();
            control.AnalysisAreas.Add(regional);
            control.AnalysisAreas.Add(centerline);

            Assert.Equal(new[] { edTab, esTab, centerlineTab }, control.TabControls);
            Assert.NotNull(centerlineView.CenterlineViewResultsBaseControl);
            Assert.Null(centerlineView.Viewport);

            // ES belongs to the regional area, so only that area becomes selected and its view
            // receives exactly one call, with "ES".
            control.SelectedTab = esTab;
            Assert.True(regional.IsSelected);
            Assert.False(centerline.IsSelected);
            Assert.Equal(new object[] { "ES" }, regionalView.States);

            control.SelectedTab = centerlineTab;
            Assert.False(regional.IsSelected);
            Assert.True(centerline.IsSelected);

            // Visibility needs the area active and contours present in both the ED and ES phases.
            // No page error is set, so the area shows.
            centerline.IsActive = true;
            session.FrontalEdData.CountourAvailable = true;
            session.FrontalEsData.CountourAvailable = true;
            Assert.True(centerline.IsVisible);
        }

        [Fact]
        public void TabListAndSelectionAreAnnouncedOnlyOnRealChangesWithTheViewAlreadyUpdated()
        {
            var session = NewSession();
            var view = new RegionalModuleView(session);
            var area = new AnalysisAreaBaseViewModel(session) { SelectedAnalysisView = view };
            var other = new AnalysisAreaBaseViewModel(session) { SelectedAnalysisView = new RegionalModuleView(session) };
            var edTab = new VentricleTabViewModel("ED", area, "ED");
            var esTab = new VentricleTabViewModel("ES", area, "ES");
            view.TabControls.Add(edTab);
            view.TabControls.Add(esTab);
            var control = new AnalysisControlBaseViewModel();
            // Subscribed before any area is added, so every TabControls notice is counted.
            var raised = Raised(control);
            var statesWhenAnnounced = new List<int>();
            control.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "SelectedTab")
                {
                    statesWhenAnnounced.Add(view.States.Count);
                }
            };

            control.AnalysisAreas.Add(area);
            // The second area's view has no tabs. Adding it and then removing it still raises
            // TabControls once each, giving 3 with the first add.
            control.AnalysisAreas.Add(other);
            control.AnalysisAreas.Remove(other);
            Assert.Equal(3, raised.Count(n => n == "TabControls"));
            Assert.Equal(new[] { edTab, esTab }, control.TabControls);

            control.SelectedTab = edTab;
            // Repeating the same tab is not a change: it raises nothing and leaves States at one
            // entry.
            control.SelectedTab = edTab;
            control.SelectedTab = esTab;
            Assert.Equal(new object[] { "ED", "ES" }, view.States);
            // When SelectedTab was raised, States already held 1 and then 2 entries. This shows
            // the view is updated before listeners hear of the new selection.
            Assert.Equal(new[] { 1, 2 }, statesWhenAnnounced);
            Assert.True(area.IsSelected);
        }

        [Fact]
        public void ResultAreaIsVisibleOnlyWhenActiveWithContoursInBothPhasesAndNoErrorOnItsPage()
        {
            var session = NewSession();
            var plain = new AnalysisAreaBaseViewModel(session);
            var result = new AnalysisAreaBaseViewModel(session) { VentricleResultPage = VentricleResultPage.RadialView };
            session.FrontalEdData.CountourAvailable = true;
            session.FrontalEsData.CountourAvailable = true;
            // An area with no result page set is visible even though it is not active.
            Assert.True(plain.IsVisible);
            Assert.False(result.IsVisible);

            result.IsActive = true;
            Assert.True(result.IsVisible);

            // An error flagged on another page has no effect, and a false entry on the area's own
            // page does not hide it. Only a true entry on RadialView does.
            session.ResultPageErrors[VentricleResultPage.RegionalView] = true;
            Assert.True(result.IsVisible);
            session.ResultPageErrors[VentricleResultPage.RadialView] = false;
            Assert.True(result.IsVisible);
            session.ResultPageErrors[VentricleResultPage.RadialView] = true;
            Assert.False(result.IsVisible);

            session.ResultPageErrors.Clear();
            // With errors cleared, a single missing ES contour is enough to hide the area again.
            session.FrontalEsData.CountourAvailable = false;
            Assert.False(result.IsVisible);

            // Without a session the area is never visible, and changing IsActive raises no notice
            // at all.
            var detached = new AnalysisAreaBaseViewModel(null) { VentricleResultPage = VentricleResultPage.RadialView };
            var detachedRaised = Raised(detached);
            detached.IsActive = true;
            Assert.False(detached.IsVisible);
            Assert.Empty(detachedRaised);
        }

        [Fact]
        public void ResultAreaFollowsReplacedSessionDataAndItsContours()
        {
            var session = NewSession();
            var area = new AnalysisAreaBaseViewModel(session) { VentricleResultPage = VentricleResultPage.Centerline, IsActive = true };
            // Subscribed after IsActive was set in the initializer, so only the changes below are
            // counted.
            var raised = Raised(area);

            session.FrontalEdData.CountourAvailable = true;
            session.FrontalEsData.CountourAvailable = true;
            Assert.Equal(2, raised.Count);
            Assert.True(area.IsVisible);

            var newEd = new ImageSetData();
            // The replacement data has no contour yet, so visibility drops and a third notice is
            // raised.
            session.SetProjectionData(ProjectionType.FrontalEd, newEd);
            Assert.Equal(3, raised.Count);
            Assert.False(area.IsVisible);
            newEd.CountourAvailable = true;
            // The new object's flag raises a notice, so the area is now listening to the
            // replacement rather than the old data.
            Assert.Equal(4, raised.Count);

            var newEs = new ImageSetData();
            session.SetProjectionData(ProjectionType.FrontalEs, newEs);
            newEs.CountourAvailable = true;
            // Replacing ES hides the area (5), and its contour shows it again (6).
            Assert.Equal(6, raised.Count);
            Assert.True(area.IsVisible);

            area.IsActive = false;
            Assert.Equal(7, raised.Count);
            // Every captured notice, seven in all, names IsVisible.
            Assert.All(raised, n => Assert.Equal("IsVisible", n));
        }
    }
}
