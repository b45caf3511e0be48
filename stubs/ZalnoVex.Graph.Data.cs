// Stand-in for the maker's ZalnoVex.Graph.Data namespace: only the members this library calls.
using System;

namespace ZalnoVex.Graph.Data
{
    public class Marker
    {
    }

    public class WallMotionGraphData
    {
    }
}
