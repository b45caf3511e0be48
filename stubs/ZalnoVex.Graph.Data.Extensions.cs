// Stand-in for the maker's ZalnoVex.Graph.Data.Extensions namespace (graph data helpers): only the members this library calls.
using System.Collections.Generic;
using System.Globalization;
using System.Windows;

namespace ZalnoVex.Graph.Data.Extensions
{
    /// <summary>
    /// Builds graph data items from plain value series.
    /// </summary>
    public static class GraphUtil
    {
        /// <summary>
        /// Horizontal: value i is plotted at (i, value). Vertical: at (value, count - i), so the
        /// first value is at the top.
        /// </summary>
        public static List<Point> CreatePoints(IList<double> values, bool horizontal)
        {
            var points = new List<Point>();
            for (int i = 0; i < values.Count; i++)
            {
                points.Add(horizontal ? new Point(i, values[i]) : new Point(values[i], values.Count - i));
            }

            return points;
        }

        public static ShadedArea CreateShadedArea(List<Point> topPoints, List<Point> bottomPoints, string id)
        {
            return new ShadedArea()
            {
                Id = id,
                TopPoints = topPoints,
                BottomPoints = bottomPoints
            };
        }

        /// <summary>
        /// Segment number and label on the first line, the mean value to one decimal below.
        /// </summary>
        public static string GetSlagerMarkerAnnotation(int segmentNumber, string label, double meanValue)
        {
            string title = string.IsNullOrEmpty(label) ? segmentNumber.ToString(CultureInfo.CurrentCulture) : segmentNumber + " " + label;
            return title + "\n" + meanValue.ToString("0.0", CultureInfo.CurrentCulture);
        }
    }
}
