// Stand-in for the maker's ZalnoVex.AnalysisApplication.XRayViewing namespace: only the members this library calls.
using System;

namespace ZalnoVex.AnalysisApplication.XRayViewing
{
    public interface IResultOverlay
    {
    }

    public class XRayViewportViewModel
    {
    }
}
