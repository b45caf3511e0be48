/*
 * Tests the graph view models and the static builders that turn wall-motion series into drawable
 * graphs. A private subclass exposes the protected builders and counts refreshes. Refreshes start
 * when a new VentricleAnalysisResult is assigned to the session, and each view model then reads
 * the series from session.GraphData. Settings objects are changed in place by the builders, so
 * tests keep references to unit labels and tick lists and read them after building. The DrawnGraph
 * alias names the drawable graph type.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using Xunit;
using ZalnoVex.AnalysisApplication.Common;
using ZalnoVex.Graph.Data;
using ZalnoVex.Graph.Data.Extensions;
using ZalnoVex.Graph.Settings;
using ZalnoVex.Lva.Integration;
using ZalnoVex.Xva.Data;
using DrawnGraph = ZalnoVex.GraphData;

namespace ZalnoVex.Xva.UI.Tests
{
    public class GraphControlTests
    {
        private sealed class ModuleGraph : BaseGraphControlViewModel
        {
            public ModuleGraph(IXvaSession session) : base(session)
            {
            }

            /// <summary>
            /// SetGraphData is the refresh hook the base class calls, and counting calls lets the
            /// tests tell which session changes trigger a refresh.
            /// </summary>
            public int Refreshes { get; private set; }

            protected override void SetGraphData(IXvaSession session)
            {
                Refreshes++;
            }

            public static DrawnGraph Build(WallMotionGraphData data, GraphControlSettings settings)
            {
                return CreateGraphData(data, settings);
            }

            public static DrawnGraph BuildSlager(bool frontal, WallMotionGraphData data, GraphControlSettings settings, string[] labels)
            {
                return CreateSlagerGraphData(frontal, data, settings, labels);
            }

            public static GraphControlSettings DefaultSettings()
            {
                return GetDefaultWallMotionGraphSettings();
            }
        }

        private static LvaSession NewSession()
        {
            return new LvaSession("exam", "LVA", new CalStateInfo(), new CalStateInfo());
        }

        /// <summary>
        /// Builds a series with unit "mm" and the given model values, which become the Y values of
        /// the first curve.
        /// </summary>
        private static WallMotionGraphData Series(params double[] model)
        {
            return new WallMotionGraphData { Unit = "mm", ModelPoints = model.ToList() };
        }

        /// <summary>
        /// A new result object is assigned each time, and each assignment triggers a refresh even
        /// when the content is the same.
        /// </summary>
        private static void PublishResult(LvaSession session, bool hasContours = true)
        {
            session.VentricleAnalysisResult = new VentricleAnalysisResult { HasContours = hasContours };
        }

        private static IEnumerable<double> FirstCurveYs(DrawnGraph graph)
        {
            return graph.Curves[0].Points.Select(p => p.Y);
        }

        /// <summary>
        /// Same as the culture helper in the settings tests but for an Action. Tick annotations
        /// such as "1.2" and "4.0" depend on the culture's number format.
        /// </summary>
        private static void InEnglish(Action test)
        {
            var culture = CultureInfo.CurrentCulture;
            var uiCulture = CultureInfo.CurrentUICulture;
            CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo("en-US");
            try
            {
                test();
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
                CultureInfo.CurrentUICulture = uiCulture;
            }
        }

        /// <summary>
        /// A published result with contours rebuilds the normalized graph from the radial series:
        /// the model curve "graph", the mean curve "normalized" and one shaded area. The series
        /// unit "%" goes to the Y axis label. No standard deviation series is set, so StdDevData
        /// stays null.
        /// </summary>
        [Fact]
        public void RadialGraphArea_RebuildsShadedMotionGraphWhenSessionResultChanges()
        {
            var session = NewSession();
            var graphs = new RadialGraphAreaControlViewModel(session);
            var raised = new List<string>();
            graphs.PropertyChanged += (s, e) => raised.Add(e.PropertyName);
            var series = Series(1, 2, 3);
            series.Unit = "%";
            series.MeanPoints = new List<double> { 2, 2, 2 };
            series.TopPoints = new List<double> { 3, 3, 3 };
            series.BottomPoints = new List<double> { 1, 1, 1 };
            session.GraphData.RadialMotionGraphData = series;

            PublishResult(session);

            Assert.Contains("NormalizedData", raised);
            var data = graphs.NormalizedData;
            Assert.Equal(new[] { "graph", "normalized" }, data.Curves.Select(c => c.Id));
            Assert.Equal(new double[] { 1, 2, 3 }, FirstCurveYs(data));
            Assert.Single(data.ShadedAreas);
            Assert.Equal("%", graphs.NormalizedSettings.GraphSettings.YAxisProperties.UnitLabel.Text);
            Assert.Null(graphs.StdDevData);
        }

        [Fact]
        public void BaseGraph_RefreshesOnEveryResultChangeButNotOnOtherSessionChanges()
        {
            var session = NewSession();
            var graph = new ModuleGraph(session);

            // Replacing GraphData alone doesn't refresh. Only the two result assignments below do,
            // so the count is 2.
            session.GraphData = new VentricleGraphData();
            Assert.Equal(0, graph.Refreshes);

            PublishResult(session);
            PublishResult(session);
            Assert.Equal(2, graph.Refreshes);
        }

        [Fact]
        public void CreateGraphData_HandlesNullDataNullSettingsMissingModelAndNoneUnit()
        {
            // Null data returns null even with null settings. Data with null settings throws
            // ArgumentNullException.
            Assert.Null(ModuleGraph.Build(null, null));
            Assert.Throws<ArgumentNullException>(() => ModuleGraph.Build(Series(1, 2), null));

            var settings = ModuleGraph.DefaultSettings();
            var unitLabel = settings.GraphSettings.YAxisProperties.UnitLabel;
            var empty = Series();
            empty.TopPoints = new List<double> { 3 };
            empty.BottomPoints = new List<double> { 1 };
            empty.Akinetic = new List<double> { 1, 2, 3 };
            // With no model points, nothing is drawn, even with bounds and akinetic ranges
            // present. The unit label is still set to the series unit.
            var graph = ModuleGraph.Build(empty, settings);
            Assert.Empty(graph.Curves);
            Assert.Empty(graph.ShadedAreas);
            Assert.Equal("mm", unitLabel.Text);

            empty.ModelPoints = null;
            // A unit of "None" clears the label to an empty string, and a null unit sets it to
            // null.
            empty.Unit = "None";
            Assert.Empty(ModuleGraph.Build(empty, settings).Curves);
            Assert.Equal(string.Empty, unitLabel.Text);

            empty.Unit = null;
            ModuleGraph.Build(empty, settings);
            Assert.Null(unitLabel.Text);
        }

        /// <summary>
        /// The mean curve is drawn only with a shaded area of nonzero height. Equal top and bottom
        /// (4 and 4) still give an area but no mean curve. Empty bounds give neither, and an empty
        /// mean list drops the mean curve.
        /// </summary>
        [Fact]
        public void CreateGraphData_DrawsMeanCurveOnlyWithShadedArea()
        {
            var settings = ModuleGraph.DefaultSettings();
            var series = Series(1, 2, 3);
            series.MeanPoints = new List<double> { 5, 6, 7 };
            series.TopPoints = new List<double> { 4, 4, 4 };
            series.BottomPoints = new List<double> { 0, 0, 0 };

            var shaded = ModuleGraph.Build(series, settings);
            Assert.Equal(new[] { "graph", "normalized" }, shaded.Curves.Select(c => c.Id));
            // Mean points are placed at x equal to their index, so 5, 6 and 7 become (0,5), (1,6)
            // and (2,7).
            Assert.Equal(new[] { new Point(0, 5), new Point(1, 6), new Point(2, 7) }, shaded.Curves[1].Points);
            var area = Assert.Single(shaded.ShadedAreas);
            Assert.Equal(new[] { 4.0, 4, 4 }, area.TopPoints.Select(p => p.Y));
            Assert.Equal(new[] { 0.0, 0, 0 }, area.BottomPoints.Select(p => p.Y));
            // Each curve id and area id has an entry in the settings, so the drawing styles can be
            // looked up.
            Assert.All(shaded.Curves, c => Assert.True(settings.GraphSettings.CurvesProperties.ContainsKey(c.Id)));
            Assert.True(settings.GraphSettings.AreasProperties.ContainsKey(area.Id));

            series.BottomPoints = new List<double> { 4, 4, 4 };
            var flat = ModuleGraph.Build(series, settings);
            Assert.Equal(new[] { "graph" }, flat.Curves.Select(c => c.Id));
            Assert.Single(flat.ShadedAreas);

            series.TopPoints = new List<double>();
            series.BottomPoints = new List<double>();
            var unbounded = ModuleGraph.Build(series, settings);
            Assert.Equal(new[] { "graph" }, unbounded.Curves.Select(c => c.Id));
            Assert.Empty(unbounded.ShadedAreas);

            series.MeanPoints = new List<double>();
            series.TopPoints = new List<double> { 4, 4, 4 };
            series.BottomPoints = new List<double> { 0, 0, 0 };
            Assert.Equal(new[] { "graph" }, ModuleGraph.Build(series, settings).Curves.Select(c => c.Id));
        }

        /// <summary>
        /// Each range list is read in groups of three: start x, end x and y, giving one horizontal
        /// "outOfRange" segment per complete group. Akinetic 10, 30, 2.5 gives (10,2.5) to
        /// (30,2.5). Hyperkinetic 5, 8 is incomplete and is skipped. Hypokinetic 40, 60, -1, 99
        /// gives one segment, and the trailing 99 is ignored.
        /// </summary>
        [Fact]
        public void CreateGraphData_DrawsOutOfRangeSegmentsFromCompleteRangesOnly()
        {
            var settings = ModuleGraph.DefaultSettings();
            var series = Series(1, 2);
            series.Akinetic = new List<double> { 10, 30, 2.5 };
            series.Hyperkinetic = new List<double> { 5, 8 };
            series.Hypokinetic = new List<double> { 40, 60, -1, 99 };

            var segments = ModuleGraph.Build(series, settings).Curves.Where(c => c.Id == "outOfRange").ToList();
            Assert.Equal(2, segments.Count);
            Assert.Equal(new[] { new Point(10, 2.5), new Point(30, 2.5) }, segments[0].Points);
            Assert.Equal(new[] { new Point(40, -1), new Point(60, -1) }, segments[1].Points);

            series.Akinetic = null;
            series.Hyperkinetic = new List<double> { 5, 8, 3 };
            series.Hypokinetic = null;
            // Null lists are skipped, and a complete hyperkinetic triple 5, 8, 3 now draws (5,3)
            // to (8,3).
            var only = Assert.Single(ModuleGraph.Build(series, settings).Curves, c => c.Id == "outOfRange");
            Assert.Equal(new[] { new Point(5, 3), new Point(8, 3) }, only.Points);
        }

        [Fact]
        public void SlagerGraphData_PlotsTopDownAndRebuildsValueTicks()
        {
            InEnglish(() =>
            {
                // Same null handling as CreateGraphData: null data returns null, and data with
                // null settings throws.
                Assert.Null(ModuleGraph.BuildSlager(true, null, null, new string[0]));
                Assert.Throws<ArgumentNullException>(() => ModuleGraph.BuildSlager(true, Series(1, 2), null, new string[0]));

                var settings = new GraphControlSettings();
                var ticks = settings.GraphSettings.YAxisProperties.CustomTick.Markers;
                // The tick at 99 is pre-added so the test can show the builder replaces the tick
                // list instead of appending to it.
                ticks.Add(new Marker { Position = 99 });
                var series = Series(1.2, 2.4, 3.6);
                series.TopPoints = new List<double> { 2, 3, 4 };
                series.BottomPoints = new List<double> { 0, 1, 2 };

                var graph = ModuleGraph.BuildSlager(true, series, settings, new string[0]);
                // Values are plotted top-down. Each point's x is the model value and its y is the
                // count minus its index, so with three values 1.2 gets y 3 and 3.6 gets y 1.
                // Bounds use the same y values, and indicators sit on the curve points.
                var expected = new[] { new Point(1.2, 3), new Point(2.4, 2), new Point(3.6, 1) };
                Assert.Equal(expected, Assert.Single(graph.Curves).Points);
                Assert.Equal(expected, graph.Indicators.Select(i => i.Position));
                Assert.Equal(new[] { new Point(2, 3), new Point(3, 2), new Point(4, 1) }, Assert.Single(graph.ShadedAreas).TopPoints);
                Assert.Equal("mm", settings.GraphSettings.XAxisProperties.UnitLabel.Text);
                Assert.True(settings.GraphSettings.XAxisProperties.UnitLabel.Visible);
                // One tick per value at those y positions, annotated with the value to one decimal
                // place.
                Assert.Equal(new[] { 3.0, 2, 1 }, ticks.Select(t => t.Position));
                Assert.Equal(new[] { "1.2", "2.4", "3.6" }, ticks.Select(t => t.Annotation));

                // A single value draws no curve or indicators but still gets a tick, and 4 shows
                // as "4.0".
                var single = ModuleGraph.BuildSlager(true, Series(4), settings, new string[0]);
                Assert.Empty(single.Curves);
                Assert.Empty(single.Indicators);
                Assert.Equal("4.0", Assert.Single(ticks).Annotation);
            });
        }

        [Fact]
        public void SlagerGraphData_NumbersFrontalAndBasalSegmentLabels()
        {
            InEnglish(() =>
            {
                var series = Series(1, 2);
                series.MeanPoints = new List<double> { 0.5, 1.5 };
                string[] labels = { "A", "B" };

                // Frontal markers use segment numbers 1 and 5 and basal markers 11 and 15. The
                // annotation combines the number, the label and the mean value, and frontal
                // positions are 10 and 6.
                var frontal = ModuleGraph.BuildSlager(true, series, new GraphControlSettings(), labels).Markers;
                Assert.Equal(new[] { GraphUtil.GetSlagerMarkerAnnotation(1, "A", 0.5), GraphUtil.GetSlagerMarkerAnnotation(5, "B", 1.5) },
                             frontal.Select(m => m.Annotation));
                Assert.Equal(new[] { 10.0, 6 }, frontal.Select(m => m.Position));
                Assert.All(frontal, m => Assert.Equal("label", m.Id));

                var basal = ModuleGraph.BuildSlager(false, series, new GraphControlSettings(), labels).Markers;
                Assert.Equal(new[] { GraphUtil.GetSlagerMarkerAnnotation(11, "A", 0.5), GraphUtil.GetSlagerMarkerAnnotation(15, "B", 1.5) },
                             basal.Select(m => m.Annotation));
            });
        }

        [Fact]
        public void RadialAndCenterlineGraphs_KeepPreviousSeriesWithoutResultsOrNewSeries()
        {
            var session = NewSession();
            var radial = new RadialGraphAreaControlViewModel(session);
            var centerline = new CenterlineBaseGraphAreaBaseControlViewModel(session);
            session.GraphData.RadialMotionGraphData = Series(1);
            session.GraphData.CenterlineMotionGraphData = Series(2);

            // A result without contours leaves both graphs unbuilt, even though series are
            // present.
            PublishResult(session, hasContours: false);
            Assert.Null(radial.NormalizedData);
            Assert.Null(centerline.NormalizedData);

            PublishResult(session);
            // The replacement graph data has only standard deviation series. After the next
            // result, the normalized graphs keep the series from the earlier refresh (1 and 2) and
            // the standard deviation graphs pick up 3 and 4.
            session.GraphData = new VentricleGraphData
            {
                RadialStandardDeviationGraphData = Series(3),
                CenterlineStandardDeviationGraphData = Series(4)
            };
            PublishResult(session);

            Assert.Equal(new double[] { 1 }, FirstCurveYs(radial.NormalizedData));
            Assert.Equal(new double[] { 3 }, FirstCurveYs(radial.StdDevData));
            Assert.Equal(new double[] { 2 }, FirstCurveYs(centerline.NormalizedData));
            Assert.Equal(new double[] { 4 }, FirstCurveYs(centerline.StdDevData));
        }

        [Fact]
        public void RegionalGraph_ReplacesRegionBordersOnEachRefresh()
        {
            var session = NewSession();
            var regional = new RegionalGraphAreaControlViewModel(session);
            // Region borders are the X-axis custom tick markers, which the view model changes in
            // place.
            var borders = regional.GraphSettings.GraphSettings.XAxisProperties.CustomTick.Markers;
            var series = Series(1, 2);
            series.Regions = new List<double> { 10, 20 };
            session.GraphData.RegionalGraphData = series;

            PublishResult(session, hasContours: false);
            Assert.Null(regional.GraphData);
            Assert.Empty(borders);

            PublishResult(session);
            // Two refreshes still give two borders, so the markers are replaced each time, not
            // appended.
            PublishResult(session);
            Assert.Equal(new double[] { 10, 20 }, borders.Select(m => m.Position));
            Assert.Equal(new double[] { 1, 2 }, FirstCurveYs(regional.GraphData));

            // With no regional series the refresh keeps the previous borders. A series without
            // regions clears them.
            session.GraphData.RegionalGraphData = null;
            PublishResult(session);
            Assert.Equal(2, borders.Count);

            session.GraphData.RegionalGraphData = Series(5);
            PublishResult(session);
            Assert.Empty(borders);
            Assert.Equal(new double[] { 5 }, FirstCurveYs(regional.GraphData));
        }
    }
}
