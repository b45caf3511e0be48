// Stand-in for the maker's ZalnoVex.Graph.Data namespace (graph library data holders): only the members this library calls.
using System.Collections.Generic;
using System.Windows;

namespace ZalnoVex.Graph.Data
{
    /// <summary>
    /// One wall-motion series as the analysis engine hands it to the graphs.
    /// </summary>
    public class WallMotionGraphData
    {
        public string Unit { get; set; }

        public List<double> ModelPoints { get; set; } = new List<double>();

        public List<double> MeanPoints { get; set; } = new List<double>();

        public List<double> TopPoints { get; set; } = new List<double>();

        public List<double> BottomPoints { get; set; } = new List<double>();

        /// <summary>
        /// Ranges read as [startX, endX, y].
        /// </summary>
        public List<double> Akinetic { get; set; }

        public List<double> Hyperkinetic { get; set; }

        public List<double> Hypokinetic { get; set; }

        /// <summary>
        /// X positions of the region borders.
        /// </summary>
        public List<double> Regions { get; set; }
    }

    /// <summary>
    /// A labelled position on an axis or in the graph.
    /// </summary>
    public class Marker
    {
        public string Id { get; set; }

        public double Position { get; set; }

        public string Annotation { get; set; }

        public bool CanBeMoved { get; set; }

        public double MinimumPosition { get; set; }

        public double MaximumPosition { get; set; }

        public bool ReserveSpace { get; set; }

        public bool UseXAxis { get; set; }
    }

    /// <summary>
    /// A curve: its points, styled by the curve properties registered under its id.
    /// </summary>
    public class GraphValue
    {
        public string Id { get; set; }

        public List<Point> Points { get; set; } = new List<Point>();
    }

    /// <summary>
    /// A point indicator, styled by the indicator properties registered under its id.
    /// </summary>
    public class Indicator
    {
        public Indicator(string id, Point position)
        {
            Id = id;
            Position = position;
        }

        public string Id { get; }

        public Point Position { get; }
    }

    /// <summary>
    /// The area between an upper and a lower bound, styled by the area properties registered under its id.
    /// </summary>
    public class ShadedArea
    {
        public string Id { get; set; }

        public List<Point> TopPoints { get; set; } = new List<Point>();

        public List<Point> BottomPoints { get; set; } = new List<Point>();
    }
}
