// Stand-in for the maker's ZalnoVex.VentricleAnalysis.DefineEdit namespace: only the members this library calls.
using System;

namespace ZalnoVex.VentricleAnalysis.DefineEdit
{
    public class AvailableEventArgs : EventArgs
    {
    }

    public class CountourEditedEventArgs : EventArgs
    {
    }

    public class VentricleAnalysisDefineEdit
    {
    }

    public class VentricleDetectionInput
    {
    }

    public class ViewportAttachedEventArgs : EventArgs
    {
    }
}
