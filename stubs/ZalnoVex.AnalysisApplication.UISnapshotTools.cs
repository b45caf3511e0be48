// Stand-in for the maker's ZalnoVex.AnalysisApplication.UISnapshotTools namespace: only the members this library calls.
using System;

namespace ZalnoVex.AnalysisApplication.UISnapshotTools
{
    public class Snapshot
    {
    }

    public class SnapshotTakenEventArgs : EventArgs
    {
    }
}
