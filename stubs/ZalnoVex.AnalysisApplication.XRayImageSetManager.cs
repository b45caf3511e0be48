// Stand-in for the maker's ZalnoVex.AnalysisApplication.XRayImageSetManager namespace: only the members this library calls.
using System;

namespace ZalnoVex.AnalysisApplication.XRayImageSetManager
{
    public class ThumbnailDroppingEventArgs : EventArgs
    {
    }
}
