// Stand-in for the maker's ZalnoVex.AnalysisApplication.DefineEditDrawing namespace: only the members this library calls.
using System;

namespace ZalnoVex.AnalysisApplication.DefineEditDrawing
{
    public class VisualStyles
    {
    }
}
