// Stand-in for the maker's graph data class. It sits in ZalnoVex, not in ZalnoVex.Graph.Data: the
// global GraphData.FrequencyData namespace would hide a GraphData type that is only imported.
using System;

namespace ZalnoVex
{
    public class GraphData
    {
    }
}
