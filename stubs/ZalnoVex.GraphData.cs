// Stand-in for the maker's graph data class. It sits in ZalnoVex, not in ZalnoVex.Graph.Data: the
// global GraphData.FrequencyData namespace would hide a GraphData type that is only imported.
using System.Collections.Generic;
using ZalnoVex.Graph.Data;

namespace ZalnoVex
{
    /// <summary>
    /// What one graph draws: curves, shaded areas, point indicators and markers.
    /// </summary>
    public class GraphData
    {
        public List<GraphValue> Curves { get; } = new List<GraphValue>();

        public List<ShadedArea> ShadedAreas { get; } = new List<ShadedArea>();

        public List<Indicator> Indicators { get; } = new List<Indicator>();

        public List<Marker> Markers { get; } = new List<Marker>();
    }
}
