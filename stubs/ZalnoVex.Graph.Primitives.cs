// Stand-in for the maker's ZalnoVex.Graph.Primitives namespace: only the members this library calls.
using System;

namespace ZalnoVex.Graph.Primitives
{
    public class Color
    {
    }
}
