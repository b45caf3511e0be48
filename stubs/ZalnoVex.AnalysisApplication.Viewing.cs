// Stand-in for the maker's ZalnoVex.AnalysisApplication.Viewing namespace: only the members this library calls.
using System;

namespace ZalnoVex.AnalysisApplication.Viewing
{
    public class ContrastBrightnessEffect
    {
    }

    public enum FullscreenState
    {
    }

    public class LiveSnapshotRetrievedEventArgs : EventArgs
    {
    }

    public class MenuItem
    {
    }

    public class ViewingViewModel
    {
    }

    public class ViewportViewModel
    {
    }
}
