// Stand-in for the maker's ZalnoVex.AnalysisApplication.Settings namespace: only the members this library calls.
using System;

namespace ZalnoVex.AnalysisApplication.Settings
{
    public class RotationRanges
    {
    }

    public class ServiceSettings
    {
    }
}
