/*
 * Turns the results held in an Lva or Rva session into WPF shapes and text blocks for an overlay
 * canvas. GetOverlayElements checks the session type and whether results exist, picks the contour
 * data, and dispatches on the result page to one builder. Each builder appends polylines, lines,
 * dots and labels to one shared collection in drawing order. Every element takes its color from
 * the shared Style, and dots and labels are centred on their coordinates through Canvas.Left and
 * Canvas.Top.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using ZalnoVex.AnalysisApplication.Common;
using ZalnoVex.AnalysisApplication.DefineEditDrawing;
using ZalnoVex.AnalysisModules.Common;
using ZalnoVex.CAASNET;
using ZalnoVex.CAASNET.Meas;
using ZalnoVex.Xva.Data;
using Point = System.Windows.Point;

namespace ZalnoVex.Xva.UI
{
    public static class ExtractUiElements
    {
        /// <summary>
        /// Dot size in pixels. AddPoint halves it with integer division, so a dot at (100, 50) gets
        /// Left 98 and Top 48 and spans 98 to 103.
        /// </summary>
        private const short CONTOUR_POINTS_DIAMETER = 5;
        /// <summary>
        /// Loaded once for the type. Every brush created here uses its Color, so all overlay
        /// elements share one color.
        /// </summary>
        private static readonly VisualStyles Style = VisualStylesFactory.GetVentricleContoursStyle();
        /// <summary>
        /// Font size for wall-motion indicator text in AddText; measurement labels use a fixed 24
        /// instead.
        /// </summary>
        private const short FONT_SIZE = 18;


        /// <summary>
        /// Returns a new collection on each call. A session that is neither Lva nor Rva throws
        /// ArgumentNullException, and a session without results yields an empty collection. The
        /// ImageInfo and Centerline pages need a frame for the projection. The Regional,
        /// RadialMotion and Slager pages accept only Lva sessions and throw ArgumentNullException
        /// for Rva.
        /// </summary>
        public static ObservableCollection<UIElement> GetOverlayElements(IXvaSession session, ProjectionType type, VentricleResultPage resultPage, IMeasData measData)
        {
            var elements = new ObservableCollection<UIElement>();

            var isLva = session is Lva.Integration.LvaSession;
            var isRva = session is Rva.Integration.RvaSession;
            if (!isLva && !isRva)
            {
                throw new ArgumentNullException("session");
            }
            if (!session.IsResultsAvailable)
            {
                return new ObservableCollection<UIElement>();
            }

            // Both session types expose ContourData. The explicit cast on the Lva side gives the
            // conditional expression one common type, VentricleContourData.
            var data = isLva ? (VentricleContourData)((Lva.Integration.LvaSession)session).ContourData : ((Rva.Integration.RvaSession)session).ContourData;
            switch (resultPage)
            {
                case VentricleResultPage.ImageInfo:
                    // Without a frame for this projection nothing is added, so the page returns an
                    // empty overlay.
                    if (session.GetFrame(type) != null)
                    {
                        // The frame id selects which measurements AddMeas draws.
                        AddInformationPageData(data, type, session.GetFrame(type).Id, measData, elements);
                    }
                    break;
                case VentricleResultPage.Centerline:
                    if (session.GetFrame(type) != null)
                    {
                        // The projection only gates this page; the drawing itself always uses the
                        // frontal ED and ES contours.
                        AddCenterlineWallMotionData(data, elements);
                    }
                    break;
                case VentricleResultPage.Regional:
                    if (!isLva)
                        throw new ArgumentNullException("session");
                    // Regional, radial and Slager data live on LvaContourData, so the session is
                    // cast again here instead of using data.
                    AddRegionalWallMotionData(((Lva.Integration.LvaSession)session).ContourData, elements);
                    break;
                case VentricleResultPage.RadialMotion:
                    if (!isLva)
                        throw new ArgumentNullException("session");
                    AddRadialWallMotionData(((Lva.Integration.LvaSession)session).ContourData, elements);
                    break;
                case VentricleResultPage.Slager:
                    if (!isLva)
                        throw new ArgumentNullException("session");
                    AddSlagerWallMotionData(((Lva.Integration.LvaSession)session).ContourData, elements);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("resultPage");
            }
            return elements;
        }

        /// <summary>
        /// Draws the frontal ED and ES outlines with their valve and apex marks, then the
        /// centerline, its chords and the chord labels, in that order.
        /// </summary>
        private static void AddCenterlineWallMotionData(VentricleContourData data, ICollection<UIElement> elements)
        {
            AddWallMotionContours(data, elements);
            AddContour(data.CenterlineWallMotionData.CenterlineContour, elements);
            AddWallMotionChords(data.CenterlineWallMotionData.CenterlineChords.Select(x => x.CenterlineChord), elements);
            AddWallMotionChordIndicators(data.CenterlineWallMotionData.CenterlineChordsIndicators, elements);
        }

        /// <summary>
        /// Draws a single projection: outline, apex and valve markers, valve line, spline points,
        /// then the measurements of the marked frame. An empty ventricle outline returns before
        /// anything is added, measurements included.
        /// </summary>
        private static void AddInformationPageData(VentricleContourData data, ProjectionType type, Guid markedFrame, IMeasData measData, ObservableCollection<UIElement> elements)
        {
            var contour = GetVentricleContour(data, type);

            if (contour.Ventricle.IsEmpty)
                return; // New calculations being done, old contours online

            AddContour(contour.Ventricle, elements);
            AddValveApexPoints(contour, elements);
            AddValveLine(contour, elements);

            foreach (var point in contour.SplinePoints.Points)
                AddPoint(point, elements);

            AddMeas(markedFrame, measData, elements);
        }

        /// <summary>
        /// Builds an open polyline. The first point is not repeated, unlike the closed option of
        /// the PointF overload.
        /// </summary>
        private static void AddContour(Contour contour, ICollection<UIElement> elements)
        {
            var polyline = new Polyline();
            var points = new PointCollection();

            foreach (var p in contour.Points)
            {
                points.Add(new Point(p.X, p.Y));
            }

            polyline.Points = points;
            polyline.Stroke = new SolidColorBrush(Style.Color);
            polyline.StrokeThickness = 1f;
            elements.Add(polyline);
        }

        private static void AddContours(List<MeasContour> contours, bool closed, ObservableCollection<UIElement> elements)
        {
            foreach (var contour in contours)
            {
                AddContour(contour.PointList, closed, elements);
            }

        }

        /// <summary>
        /// When closed is set, the first point is appended again so the polyline ends where it
        /// began; a 3-point list becomes 4 points. With closed set, an empty list makes points[0]
        /// throw ArgumentOutOfRangeException.
        /// </summary>
        private static void AddContour(List<System.Drawing.PointF> points, bool closed, ObservableCollection<UIElement> elements)
        {
            var polyline = new Polyline();
            var uiPoints = new PointCollection();

            foreach (var p in points)
            {
                uiPoints.Add(new Point(p.X, p.Y));
            }

            if (closed)
            {
                uiPoints.Add(new Point(points[0].X, points[0].Y));
            }

            polyline.Points = uiPoints;
            polyline.Stroke = new SolidColorBrush(Style.Color);
            polyline.StrokeThickness = 1f;
            elements.Add(polyline);
        }

        /// <summary>
        /// Draws nothing for Guid.Empty. With a null measData the contour list stays empty, so no
        /// contours or labels appear. Otherwise each measurement item adds its contours first and
        /// then its labels.
        /// </summary>
        private static void AddMeas(Guid markedFrame, IMeasData measData, ObservableCollection<UIElement> elements)
        {
            if (markedFrame == Guid.Empty)
            {
                return;
            }
            List<MeasContourData> contourList = new List<MeasContourData>();
            if (measData != null)
            {
                contourList = measData.GetMeasContourData(markedFrame); 
            }

            foreach (var item in contourList)
            {
                // Contours
                if (item.Contours != null)
                {
                    // Only area measurements form a closed outline; other measurement methods draw
                    // open polylines.
                    var isClosed = item.MeasurementMethod == MeasurementMethod.Area;
                    AddContours(item.Contours, isClosed, elements);
                }

                //Measurement annotations
                var labels = new List<KeyValuePair<System.Drawing.PointF, string>>();
                if (measData != null)
                {
                    labels = measData.GetLabels(markedFrame, item); 
                }
                AddMeasLabels(labels, elements);
            }

        }

        /// <summary>
        /// Each label is centred on its key point and colored with Style here, because
        /// CreateIndicatorTextBlock sets no foreground.
        /// </summary>
        private static void AddMeasLabels(IEnumerable<KeyValuePair<System.Drawing.PointF, string>> labels, ObservableCollection<UIElement> elements)
        {
            foreach (var label in labels)
            {
                var textBlock = CreateIndicatorTextBlock(label.Value, label.Key);
                textBlock.Foreground = new SolidColorBrush(Style.Color);
                elements.Add(textBlock);
            }

        }

        /// <summary>
        /// Creates a 24-point label centred on position; the caller sets the foreground.
        /// </summary>
        private static TextBlock CreateIndicatorTextBlock(string labelText, System.Drawing.PointF position)
        {
            var textBlock = new TextBlock
            {
                Text = labelText,
                FontSize = 24,
            };

            // Measuring with unlimited space and then arranging sets ActualWidth and ActualHeight
            // before the block is on any canvas, which the centring below needs. For example, a
            // 40×30 label at (100, 50) gets Left 80 and Top 35.
            textBlock.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            textBlock.Arrange(new Rect(textBlock.DesiredSize));

            Canvas.SetLeft(textBlock, position.X - textBlock.ActualWidth / 2);
            Canvas.SetTop(textBlock, position.Y - textBlock.ActualHeight / 2);
            return textBlock;
        }

        private static void AddLine(LineF line, ICollection<UIElement> elements)
        {

            var uiLine = new Line
            {
                X1 = line.StartPoint.X,
                Y1 = line.StartPoint.Y,
                X2 = line.EndPoint.X,
                Y2 = line.EndPoint.Y,
                Stroke = new SolidColorBrush(Style.Color),
                StrokeThickness = 1f
            };

            elements.Add(uiLine);
        }

        /// <summary>
        /// Skips positions that IsValidPosition rejects. Dots are round by default; isSquare draws
        /// a square, which is used for the two valve points.
        /// </summary>
        private static void AddPoint(System.Drawing.PointF position, ICollection<UIElement> elements, bool isSquare = false)
        {
            if (!IsValidPosition(position))
                return;

            Shape dot;

            if (!isSquare)
                dot = new Ellipse();
            else
                dot = new Rectangle();

            dot.Height = CONTOUR_POINTS_DIAMETER;
            dot.Width = CONTOUR_POINTS_DIAMETER;
            dot.Fill = new SolidColorBrush(Style.Color);
            dot.Stroke = new SolidColorBrush(Style.Color);

            Canvas.SetLeft(dot, position.X - CONTOUR_POINTS_DIAMETER / 2);
            Canvas.SetTop(dot, position.Y - CONTOUR_POINTS_DIAMETER / 2);

            elements.Add(dot);
        }

        /// <summary>
        /// Adds the frontal ED and ES outlines, the radial chords with their labels, and then the
        /// ED and ES motion centres as dots.
        /// </summary>
        private static void AddRadialWallMotionData(Lva.Integration.LvaContourData data, ICollection<UIElement> elements)
        {
            AddWallMotionContours(data, elements);
            AddWallMotionChords(data.RadialWallMotionData.RadialChords, elements);
            AddWallMotionChordIndicators(data.RadialWallMotionData.RadialChordsIndicators, elements);
            AddPoint(data.RadialWallMotionData.EdContourMotionCenter, elements);
            AddPoint(data.RadialWallMotionData.EsContourMotionCenter, elements);
        }

        /// <summary>
        /// Follows the radial page layout, but uses the regional angle lines as chords and the ED
        /// and ES heart centres as dots.
        /// </summary>
        private static void AddRegionalWallMotionData(Lva.Integration.LvaContourData data, ICollection<UIElement> elements)
        {
            AddWallMotionContours(data, elements);
            AddWallMotionChords(data.RegionalWallMotionData.RegionalAngels, elements);
            AddWallMotionChordIndicators(data.RegionalWallMotionData.RegionalChordsIndicators, elements);
            AddPoint(data.RegionalWallMotionData.EdContourHeartCenter, elements);
            AddPoint(data.RegionalWallMotionData.EsContourHeartCenter, elements);
        }

        /// <summary>
        /// After the outlines, chords and labels, every ED contraction centre becomes a dot;
        /// AddPoint skips invalid ones.
        /// </summary>
        private static void AddSlagerWallMotionData(Lva.Integration.LvaContourData data, ICollection<UIElement> elements)
        {
            AddWallMotionContours(data, elements);
            AddWallMotionChords(data.SlagerWallMotionData.SlagerChords, elements);
            AddWallMotionChordIndicators(data.SlagerWallMotionData.SlagerChordsIndicators, elements);
            foreach (var point in data.SlagerWallMotionData.SlagerEdContractionCenters)
                AddPoint(point, elements);
        }

        /// <summary>
        /// Works like CreateIndicatorTextBlock but uses FONT_SIZE, sets the foreground here, and
        /// drops invalid positions before creating anything.
        /// </summary>
        private static void AddText(string text, System.Drawing.PointF position, ICollection<UIElement> elements)
        {
            if (!IsValidPosition(position))
                return;

            var uiText = new TextBlock
            {
                FontSize = FONT_SIZE,
                Foreground = new SolidColorBrush(Style.Color),
                Text = text
            };

            uiText.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            uiText.Arrange(new Rect(uiText.DesiredSize));

            Canvas.SetLeft(uiText, position.X - uiText.ActualWidth / 2.0);
            Canvas.SetTop(uiText, position.Y - uiText.ActualHeight / 2.0);

            elements.Add(uiText);
        }

        private static void AddValveApexPoints(VentricleContour contour, ICollection<UIElement> elements)
        {
            AddPoint(contour.Apex, elements);
            AddPoint(contour.Valve1, elements, true);
            AddPoint(contour.Valve2, elements, true);
        }

        private static void AddValveLine(VentricleContour contour, ICollection<UIElement> elements)
        {
            var valveLine = new Line
            {
                X1 = contour.Valve1.X,
                Y1 = contour.Valve1.Y,
                X2 = contour.Valve2.X,
                Y2 = contour.Valve2.Y,
                Stroke = new SolidColorBrush(Style.Color),
                StrokeThickness = 1f
            };

            elements.Add(valveLine);
        }

        private static void AddWallMotionChords(IEnumerable<LineF> chords, ICollection<UIElement> elements)
        {
            foreach (var chord in chords)
                AddLine(chord, elements);
        }

        private static void AddWallMotionChordIndicators(IEnumerable<VentricleWallMotionIndicator> indicators, ICollection<UIElement> elements)
        {
            foreach (var indicator in indicators)
                AddText(indicator.IndicatorText, indicator.Position, elements);
        }

        /// <summary>
        /// Uses only the frontal ED and ES contours, so every wall-motion page ignores the lateral
        /// projections. Outlines are added before markers, and markers before valve lines.
        /// </summary>
        private static void AddWallMotionContours(VentricleContourData data, ICollection<UIElement> elements)
        {
            AddContour(data.FrontalEd.Ventricle, elements);
            AddContour(data.FrontalEs.Ventricle, elements);
            AddValveApexPoints(data.FrontalEd, elements);
            AddValveApexPoints(data.FrontalEs, elements);
            AddValveLine(data.FrontalEd, elements);
            AddValveLine(data.FrontalEs, elements);
        }

        /// <summary>
        /// Maps the four ED/ES projections to their contours; any other value throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private static VentricleContour GetVentricleContour(VentricleContourData data, ProjectionType type)
        {
            switch (type)
            {
                case ProjectionType.FrontalEd:
                    return data.FrontalEd;
                case ProjectionType.FrontalEs:
                    return data.FrontalEs;
                case ProjectionType.LateralEd:
                    return data.LateralEd;
                case ProjectionType.LateralEs:
                    return data.LateralEs;
                default:
                    throw new ArgumentOutOfRangeException("type");
            }
        }

        /// <summary>
        /// PointF.IsEmpty is true when both coordinates are zero, so a point at (0, 0) counts as
        /// missing, as does any point with a NaN coordinate.
        /// </summary>
        private static bool IsValidPosition(System.Drawing.PointF position)
        {
            if (position.IsEmpty)
                return false;
            if (Single.IsNaN(position.X))
                return false;
            if (Single.IsNaN(position.Y))
                return false;
            return true;
        }
    }
}
