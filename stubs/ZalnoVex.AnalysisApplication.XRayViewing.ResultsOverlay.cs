// Stand-in for the maker's ZalnoVex.AnalysisApplication.XRayViewing.ResultsOverlay namespace: only the members this library calls.
using System;

namespace ZalnoVex.AnalysisApplication.XRayViewing.ResultsOverlay
{
    public class CathlabButtonCommandParameter
    {
    }

    public class UtilityButtonViewModel
    {
    }

    public class XRayOverlayContainerViewModel
    {
    }
}
