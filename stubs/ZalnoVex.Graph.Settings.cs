// Stand-in for the maker's ZalnoVex.Graph.Settings namespace: only the members this library calls.
using System;

namespace ZalnoVex.Graph.Settings
{
    public class GraphControlSettings
    {
    }
}
