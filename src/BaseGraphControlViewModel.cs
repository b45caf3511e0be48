/*
 * Builds the graph data and graph settings shared by the wall-motion view models, and connects a
 * derived view model to session results. When a session is passed in, a property observer calls
 * the derived class's SetGraphData whenever the session's VentricleAnalysisResult changes. Derived
 * classes then turn the stored WallMotionGraphData into GraphData through CreateGraphData or
 * CreateSlagerGraphData. The settings factories register curve, area, marker and indicator styles
 * under string Ids ("graph", "normalized", "outOfRange", "shaded", "label", "apex"), and the data
 * builders tag their items with the same Ids, so the two must stay in step. Both data builders
 * also write unit labels or ticks into the settings object they are given, so each settings object
 * should serve one graph only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalnoVex.XrayCommon.MVVM;
using ZalnoVex.Xva.Data;
using ZalnoVex.AnalysisApplication.DefineEditDrawing;
using ZalnoVex.AnalysisApplication.Common;
using ZalnoVex.Graph.Data.Extensions;
using ZalnoVex.Graph.Control;
using System.Windows;
using ZalnoVex.Graph.Data;
using ZalnoVex.Graph.Data.Enums;
using ZalnoVex.Graph.Settings;
using ZalnoVex.Graph.Primitives;
using ZalnoVex.Language.Properties;
using ZalnoVex.AnalysisApplication.Settings;

namespace ZalnoVex.Xva.UI
{
    /// <summary>
    /// The colours are read once from VisualStylesFactory into static fields, so every graph of
    /// every derived view model shares the same palette for the life of the process.
    /// </summary>
    public abstract class BaseGraphControlViewModel : ObservableObject
    {
        private static string FONT = Utils.DefaultFontFamilyName;
        private static readonly Color BackgroundColor = new Color(VisualStylesFactory.GetVentricleGraphBackgroundColor());
        private static readonly Color LineColor = new Color(VisualStylesFactory.GetVentricleGraphLineColor());

        /// <summary>
        /// Stays null when no session is given, which is how the private copy constructors of
        /// derived classes produce clones that no longer follow session results.
        /// </summary>
        protected PropertyObserver<IXvaSession> m_Observer;

        /// <summary>
        /// Invoked by the observer with the session whenever its VentricleAnalysisResult changes;
        /// implementations copy the new graph inputs and raise change notifications for their data
        /// properties.
        /// </summary>
        protected abstract void SetGraphData(IXvaSession session);

        protected BaseGraphControlViewModel(IXvaSession session = null)
        {
            if (session != null)
            {
                m_Observer = new PropertyObserver<IXvaSession>(session);
                // The handler is registered only here, so a view model built without a session
                // never receives result updates.
                m_Observer.RegisterHandler(n => n.VentricleAnalysisResult, SetGraphData);
            }
        }

        /// <summary>
        /// Turns one wall-motion data set into curves and a shaded band for a standard graph. It
        /// returns null for null data, an empty GraphData when there are no model points, and
        /// otherwise a main curve, an optional mean curve, up to three range bars and the band. The
        /// Y unit label of graphSettings is overwritten on every call, including the empty case,
        /// because it is set before the point check.
        /// </summary>
        protected static GraphData CreateGraphData(WallMotionGraphData data,
                                                    GraphControlSettings graphSettings)
        {
            if (data == null)
            {
                return null;
            }

            if (graphSettings == null)
            {
                throw new ArgumentNullException("graphSettings");
            }

            // A unit of "NONE" in any letter case, such as "none" or "None", is cleared to an
            // empty label; a null unit leaves the label null because the comparison with null is
            // false.
            graphSettings.GraphSettings.YAxisProperties.UnitLabel.Text = data.Unit;
            if (graphSettings.GraphSettings.YAxisProperties.UnitLabel.Text?.ToUpper() == "NONE")
            {
                graphSettings.GraphSettings.YAxisProperties.UnitLabel.Text = string.Empty;
            }

            var graphData = new GraphData();
            // From here on TopPoints, BottomPoints and MeanPoints are read without null checks, so
            // they must be non-null whenever model points exist.
            if (data.ModelPoints == null || data.ModelPoints.Count == 0)
            {
                return graphData;
            }

            // When the upper and lower band outlines are identical the band has no width, so the
            // mean curve is left out; the band itself is still added below if both lists have
            // points.
            bool showShadedArea = !data.TopPoints.SequenceEqual(data.BottomPoints);

            graphData.Curves.Add(new GraphValue()
            {
                Id = "graph",
                Points = GraphUtil.CreatePoints(data.ModelPoints, true)
            });

            if (data.MeanPoints.Any() && showShadedArea)
            {
                graphData.Curves.Add(new GraphValue()
                {
                    Id = "normalized",
                    Points = GraphUtil.CreatePoints(data.MeanPoints, true)
                });
            }

            // Each range list is read as [start, end, level] and drawn as a horizontal segment
            // from x = start to x = end at y = level; for example Akinetic {2, 5, 30} gives a bar
            // from (2, 30) to (5, 30). Lists shorter than three entries are skipped and extra
            // entries are ignored. All three ranges share the "outOfRange" Id and therefore the
            // same curve style.
            if (data.Akinetic != null && data.Akinetic.Count >= 3)
            {
                graphData.Curves.Add(new GraphValue()
                {
                    Id = "outOfRange",
                    Points = new List<Point>()
                    {
                        new Point(data.Akinetic[0], data.Akinetic[2]),
                        new Point(data.Akinetic[1], data.Akinetic[2])
                    }
                });
            }

            // Same [start, end, level] layout as the akinetic range.
            if (data.Hyperkinetic != null && data.Hyperkinetic.Count >= 3)
            {
                graphData.Curves.Add(new GraphValue()
                {
                    Id = "outOfRange",
                    Points = new List<Point>()
                    {
                        new Point(data.Hyperkinetic[0], data.Hyperkinetic[2]),
                        new Point(data.Hyperkinetic[1], data.Hyperkinetic[2])
                    }
                });
            }

            // Same [start, end, level] layout as the akinetic range.
            if (data.Hypokinetic != null && data.Hypokinetic.Count >= 3)
            {
                graphData.Curves.Add(new GraphValue()
                {
                    Id = "outOfRange",
                    Points = new List<Point>()
                    {
                        new Point(data.Hypokinetic[0], data.Hypokinetic[2]),
                        new Point(data.Hypokinetic[1], data.Hypokinetic[2])
                    }
                });
            }

            // The band is built from both outline lists under the "shaded" Id, whose colour comes
            // from GetShadedAreaColor.
            if (data.TopPoints.Any() && data.BottomPoints.Any())
            {
                graphData.ShadedAreas.Add(GraphUtil.CreateShadedArea(GraphUtil.CreatePoints(data.TopPoints, true),
                                                                     GraphUtil.CreatePoints(data.BottomPoints, true),
                                                                     "shaded"));
            }

            return graphData;
        }

        /// <summary>
        /// Builds the Slager-style graph: model points become a curve plus dot indicators placed
        /// top to bottom, the Y axis gets one custom tick per model point annotated with its value,
        /// and each mean point becomes a text marker built from labels. frontal selects where the
        /// marker numbering starts. Unlike CreateGraphData, ModelPoints, MeanPoints, TopPoints and
        /// BottomPoints are read without null checks, and labels must hold at least as many entries
        /// as MeanPoints or the indexing throws.
        /// </summary>
        protected static GraphData CreateSlagerGraphData(bool frontal,
                                                        WallMotionGraphData data,
                                                        GraphControlSettings graphSettings,
                                                        string[] labels)
        {
            if (data == null)
            {
                return null;
            }

            if (graphSettings == null)
            {
                throw new ArgumentNullException("graphSettings");
            }

            var graphData = new GraphData();

            // A curve needs at least two points; with fewer, no curve or indicators are added,
            // though the Y-axis ticks below are still rebuilt.
            if (data.ModelPoints.Count >= 2)
            {
                graphData.Curves.Add(new GraphValue()
                {
                    Id = "graph",
                    Points = GraphUtil.CreatePoints(data.ModelPoints, false)
                });

                // Indicator i sits at y = Count - i, so the first value is at the top: with three
                // model points the y positions are 3, 2 and 1, matching the tick positions set
                // below.
                graphData.Indicators.AddRange(data.ModelPoints.Select((v, i) => new Indicator("apex",
                                                new Point(v, data.ModelPoints.Count - i))));
            }

            if (data.TopPoints.Any() && data.BottomPoints.Any())
            {
                graphData.ShadedAreas.Add(GraphUtil.CreateShadedArea(GraphUtil.CreatePoints(data.TopPoints, false),
                                                                     GraphUtil.CreatePoints(data.BottomPoints, false),
                                                                     "shaded"));
            }


            // The X unit label is hidden in GetDefaultSlagerGraphSettings and switched on here
            // once data is built.
            graphSettings.GraphSettings.XAxisProperties.UnitLabel.Text = data.Unit;
            graphSettings.GraphSettings.XAxisProperties.UnitLabel.Visible = true;
            // Clearing first keeps ticks from piling up, since this method runs on every read of
            // the derived data properties against the same settings object.
            graphSettings.GraphSettings.YAxisProperties.CustomTick.Markers.Clear();

            // Each tick shows its value with one decimal, e.g. 3.14 as "3.1", at the same height
            // as its indicator.
            for (int i = 0; i < data.ModelPoints.Count; i++)
            {
                graphSettings.GraphSettings.YAxisProperties.CustomTick.Markers.Add(new Marker()
                {
                    Position = data.ModelPoints.Count - i,
                    Annotation = data.ModelPoints[i].ToString("0.0")
                });
            }

            // Frontal annotations are numbered from 1 and basal ones from 11.
            int startingId = (frontal)? 0 : 10;

            // Marker i gets annotation number startingId + 4i + 1 and position 10 - 4i: for
            // frontal data that is numbers 1, 5, 9 at positions 10, 6, 2, and for basal data 11,
            // 15, 19 at the same positions.
            for (int i = 0; i < data.MeanPoints.Count; i++)
            {
                graphData.Markers.Add(new Marker()
                {
                    Annotation = GraphUtil.GetSlagerMarkerAnnotation(startingId + i * 4 + 1, labels[i], data.MeanPoints[i]),
                    CanBeMoved = false,
                    Id = "label",
                    MaximumPosition = 100,
                    MinimumPosition = 0,
                    Position = 10 - i * 4,
                    ReserveSpace = true,
                    UseXAxis = false
                });
            }

            return graphData;
        }

        protected static Color GetLineColor()
        {
            return LineColor;
        }

        /// <summary>
        /// Built on first request and then reused for the process; it takes the line colour's red,
        /// green and blue with 64 as the fourth component, giving the fill used for every "shaded"
        /// area.
        /// </summary>
        private static Color m_ShadedAreaColor;
        protected static Color GetShadedAreaColor()
        {
            if (m_ShadedAreaColor == null)
            {
                m_ShadedAreaColor = new Color(GetLineColor().Red, LineColor.Green, LineColor.Blue, 64);
            }

            return m_ShadedAreaColor;
        }

        protected static Color GetDefaultBackgroundColor()
        {
            return BackgroundColor;
        }

        /// <summary>
        /// Returns a fresh settings object for a standard wall-motion graph, with title as the
        /// header text (null for none). Each call creates new objects, so callers that change the
        /// result do not affect one another.
        /// </summary>
        protected static GraphControlSettings GetDefaultWallMotionGraphSettings(string title = null)
        {
            var settings = new GraphControlSettings()
            {
                BackgroundColor = GetDefaultBackgroundColor(),
                HorizontalMargin = 10,
                VerticalMargin = 0,
            };

            settings.GraphSettings.TextProperties.Color = GetLineColor();
            settings.GraphSettings.TextProperties.Font = FONT;
            settings.GraphSettings.TextProperties.FontSize = 12;
            settings.GraphSettings.TextProperties.Spacing = 5;
            settings.GraphSettings.TextProperties.Text = title;

            settings.GraphSettings.XAxisProperties.Color = GetLineColor();
            settings.GraphSettings.XAxisProperties.CustomTick.Color = GetLineColor();
            settings.GraphSettings.XAxisProperties.CustomTick.CurbId = "graph";
            settings.GraphSettings.XAxisProperties.CustomTick.MarkerProperties.Color = GetLineColor();
            settings.GraphSettings.XAxisProperties.CustomTick.MarkerProperties.Visible = true;
            settings.GraphSettings.XAxisProperties.CustomTick.Visible = false;
            settings.GraphSettings.XAxisProperties.MajorTick.Color = GetLineColor();
            settings.GraphSettings.XAxisProperties.MajorTick.Distance = 10;
            settings.GraphSettings.XAxisProperties.MajorTick.Length = 6;
            settings.GraphSettings.XAxisProperties.MajorTick.Visible = true;
            settings.GraphSettings.XAxisProperties.MinorTick.Visible = false;
            settings.GraphSettings.XAxisProperties.UnitLabel.Color = GetLineColor();
            settings.GraphSettings.XAxisProperties.UnitLabel.Font = FONT;
            settings.GraphSettings.XAxisProperties.UnitLabel.FontSize = 8;
            // The X unit label stays hidden; CreateGraphData fills only the Y unit label.
            settings.GraphSettings.XAxisProperties.UnitLabel.Visible = false;

            settings.GraphSettings.YAxisProperties.Color = GetLineColor();
            settings.GraphSettings.YAxisProperties.MajorTick.Color = GetLineColor();
            settings.GraphSettings.YAxisProperties.MajorTick.Distance = 2;
            settings.GraphSettings.YAxisProperties.MajorTick.MarkerProperties.Color = GetLineColor();
            settings.GraphSettings.YAxisProperties.MajorTick.MarkerProperties.DashLength = 2;
            settings.GraphSettings.YAxisProperties.MajorTick.MarkerProperties.GapLength = 5;
            settings.GraphSettings.YAxisProperties.MajorTick.MarkerProperties.Visible = true;
            settings.GraphSettings.YAxisProperties.MajorTick.MarkerProperties.Weight = 1;
            settings.GraphSettings.YAxisProperties.MajorTick.Visible = true;
            settings.GraphSettings.YAxisProperties.UnitLabel.Color = GetLineColor();
            settings.GraphSettings.YAxisProperties.UnitLabel.Font = FONT;
            settings.GraphSettings.YAxisProperties.UnitLabel.FontSize = 8;

            // These Ids must match those used in CreateGraphData; the "normalized" mean curve is
            // drawn in the background colour rather than the line colour.
            settings.GraphSettings.CurvesProperties.Add("graph", new CurveProperties()
            {
                Color = GetLineColor(),
            });
            settings.GraphSettings.CurvesProperties.Add("normalized", new CurveProperties()
            {
                Color = GetDefaultBackgroundColor(),
            });
            settings.GraphSettings.CurvesProperties.Add("outOfRange", new CurveProperties()
            {
                Color = GetLineColor(),
                Weight = 2,
            });

            settings.GraphSettings.AreasProperties.Add("shaded", new AreaProperties()
            {
                Color = GetShadedAreaColor()
            });

            settings.GraphSettings.IndicatorProperties.Add("apex", new IndicatorProperties()
            {
                Color = GetLineColor(),
                Radius = 4.8,
                ShowOnAxis = false,
                StartingPointThickness = 1,
                Weight = 0
            });

            return settings;
        }

        /// <summary>
        /// Returns fresh settings for one Slager graph. With frontal both axes run left to right,
        /// otherwise both run right to left, so the basal graph is mirrored. The Y axis line and
        /// its major and minor ticks are hidden, leaving only the custom ticks that
        /// CreateSlagerGraphData fills with the model values.
        /// </summary>
        protected static GraphControlSettings GetDefaultSlagerGraphSettings(bool frontal)
        {
            var settings = new GraphControlSettings()
            {
                BackgroundColor = GetDefaultBackgroundColor(),
                HorizontalMargin = 10,
                VerticalMargin = 0
            };

            settings.GraphSettings.TextProperties.Color = GetLineColor();
            settings.GraphSettings.TextProperties.Font = FONT;
            settings.GraphSettings.TextProperties.FontSize = 10;
            settings.GraphSettings.TextProperties.Spacing = 5;

            settings.GraphSettings.XAxisProperties.Color = GetLineColor();
            settings.GraphSettings.XAxisProperties.MajorTick.Color = GetLineColor();
            settings.GraphSettings.XAxisProperties.MajorTick.Count = 10;
            settings.GraphSettings.XAxisProperties.MajorTick.Distance = 0;
            settings.GraphSettings.XAxisProperties.MajorTick.Visible = true;
            settings.GraphSettings.XAxisProperties.Orientation = (frontal)? FlowDirection.LeftToRight : FlowDirection.RightToLeft;
            settings.GraphSettings.XAxisProperties.UnitLabel.Color = GetLineColor();
            settings.GraphSettings.XAxisProperties.UnitLabel.Font = FONT;
            settings.GraphSettings.XAxisProperties.UnitLabel.FontSize = 8;
            settings.GraphSettings.XAxisProperties.UnitLabel.Spacing = 15;
            settings.GraphSettings.XAxisProperties.UnitLabel.Visible = false;
            settings.GraphSettings.XAxisProperties.Visible = true;

            settings.GraphSettings.YAxisProperties.AxisVisible = false;
            settings.GraphSettings.YAxisProperties.CustomTick.CenterMarker = false;
            settings.GraphSettings.YAxisProperties.CustomTick.Color = GetLineColor();
            settings.GraphSettings.YAxisProperties.CustomTick.Length = 8;
            settings.GraphSettings.YAxisProperties.CustomTick.MarkerProperties.GapLength = 0;
            settings.GraphSettings.YAxisProperties.CustomTick.MarkerProperties.Visible = false;
            settings.GraphSettings.YAxisProperties.CustomTick.Visible = true;
            settings.GraphSettings.YAxisProperties.MajorTick.Visible = false;
            settings.GraphSettings.YAxisProperties.MinorTick.Visible = false;
            settings.GraphSettings.YAxisProperties.Orientation = (frontal)? FlowDirection.LeftToRight : FlowDirection.RightToLeft;
            settings.GraphSettings.YAxisProperties.UnitLabel.Color = GetLineColor();
            settings.GraphSettings.YAxisProperties.UnitLabel.Font = FONT;
            settings.GraphSettings.YAxisProperties.UnitLabel.FontSize = 8;
            settings.GraphSettings.YAxisProperties.UnitLabel.Visible = false;

            settings.GraphSettings.CurvesProperties.Add("graph", new CurveProperties()
            {
                Color = GetLineColor()
            });
            settings.GraphSettings.AreasProperties.Add("shaded", new AreaProperties()
            {
                Color = GetShadedAreaColor()
            });
            // Styles the mean-point text markers that CreateSlagerGraphData adds under the "label"
            // Id; "apex" below styles its dot indicators.
            settings.GraphSettings.MarkersProperties.Add("label", new MarkerProperties()
            {
                Color = GetLineColor(),
                GapLength = 0
            });
            settings.GraphSettings.IndicatorProperties.Add("apex", new IndicatorProperties()
            {
                Color = GetLineColor(),
                DashLength = 0,
                Radius = 4.5,
                ShowOnAxis = false,
                StartingPointThickness = 0.5
            });

            return settings;
        }

        /// <summary>
        /// True only when extended privacy is not enforced and Save As is enabled in the
        /// application settings. It is recomputed on every read and raises no change notification,
        /// so a binding sees a settings change only when it reads the property again.
        /// </summary>
        public bool IsSaveSnapshotVisible
        {
            get { return !PrivacySettingsUtil.GetPrivacySettings().EnforceExtendedPrivacy && SettingsUtils.Settings.ApplicationServiceSettings.FileMenuSaveAsEnabled; }
        }
    }
}
