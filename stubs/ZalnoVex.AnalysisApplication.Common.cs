// Stand-in for the maker's ZalnoVex.AnalysisApplication.Common namespace: only the members this library calls.
using System;

namespace ZalnoVex.AnalysisApplication.Common
{
    public class CalStateInfo
    {
    }

    public enum CalibrationObjectType
    {
    }
}
