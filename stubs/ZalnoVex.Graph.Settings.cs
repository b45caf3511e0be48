// Stand-in for the maker's ZalnoVex.Graph.Settings namespace (graph library styling settings): only the members this library calls.
using System.Collections.Generic;
using System.Windows;
using ZalnoVex.Graph.Data;
using ZalnoVex.Graph.Data.Enums;
using ZalnoVex.Graph.Primitives;

namespace ZalnoVex.Graph.Settings
{
    /// <summary>
    /// Everything a graph control is drawn with.
    /// </summary>
    public class GraphControlSettings
    {
        public Color BackgroundColor { get; set; }

        public double HorizontalMargin { get; set; }

        public double VerticalMargin { get; set; }

        public GraphSettings GraphSettings { get; } = new GraphSettings();
    }

    /// <summary>
    /// Title, axes and the styles of curves, areas, markers and indicators, keyed by their ids.
    /// </summary>
    public class GraphSettings
    {
        public TextProperties TextProperties { get; } = new TextProperties();

        public AxisProperties XAxisProperties { get; } = new AxisProperties();

        public AxisProperties YAxisProperties { get; } = new AxisProperties();

        public Dictionary<string, CurveProperties> CurvesProperties { get; } = new Dictionary<string, CurveProperties>();

        public Dictionary<string, AreaProperties> AreasProperties { get; } = new Dictionary<string, AreaProperties>();

        public Dictionary<string, MarkerProperties> MarkersProperties { get; } = new Dictionary<string, MarkerProperties>();

        public Dictionary<string, IndicatorProperties> IndicatorProperties { get; } = new Dictionary<string, IndicatorProperties>();
    }

    /// <summary>
    /// A text (graph title or axis unit label) and how it is written.
    /// </summary>
    public class TextProperties
    {
        public string Text { get; set; }

        public Color Color { get; set; }

        public string Font { get; set; }

        public double FontSize { get; set; }

        public double Spacing { get; set; }

        public bool Visible { get; set; } = true;
    }

    public class AxisProperties
    {
        /// <summary>
        /// Kept as a plain value so this class loads without PresentationCore.
        /// </summary>
        private int m_Orientation;

        public Color Color { get; set; }

        public bool Visible { get; set; } = true;

        public bool AxisVisible { get; set; } = true;

        public AxisPosition Position { get; set; }

        public FlowDirection Orientation
        {
            get { return (FlowDirection)m_Orientation; }
            set { m_Orientation = (int)value; }
        }

        public TextProperties UnitLabel { get; } = new TextProperties();

        public TickProperties MajorTick { get; } = new TickProperties();

        public TickProperties MinorTick { get; } = new TickProperties();

        public CustomTickProperties CustomTick { get; set; } = new CustomTickProperties();
    }

    public class TickProperties
    {
        public Color Color { get; set; }

        public bool Visible { get; set; }

        public double Distance { get; set; }

        public double Length { get; set; }

        public int Count { get; set; }

        /// <summary>
        /// The grid line drawn from each tick.
        /// </summary>
        public MarkerProperties MarkerProperties { get; } = new MarkerProperties();
    }

    /// <summary>
    /// Ticks at the given marker positions, optionally following a curve (CurbId).
    /// </summary>
    public class CustomTickProperties : TickProperties
    {
        public string CurbId { get; set; }

        public bool CenterMarker { get; set; }

        public List<Marker> Markers { get; } = new List<Marker>();
    }

    public class MarkerProperties
    {
        public Color Color { get; set; }

        public bool Visible { get; set; }

        public double Weight { get; set; }

        public double DashLength { get; set; }

        public double GapLength { get; set; }
    }

    public class CurveProperties
    {
        public Color Color { get; set; }

        public double Weight { get; set; } = 1;
    }

    public class AreaProperties
    {
        public Color Color { get; set; }
    }

    public class IndicatorProperties
    {
        public Color Color { get; set; }

        public double Radius { get; set; }

        public bool ShowOnAxis { get; set; }

        public double StartingPointThickness { get; set; }

        public double Weight { get; set; }

        public double DashLength { get; set; }
    }
}
