// Stand-in for the maker's ZalnoVex.AnalysisModules.Common namespace: only the members this library calls.
using System;

namespace ZalnoVex.AnalysisModules.Common
{
    public class AdministrativeData
    {
    }

    public class CalibrationResult
    {
    }

    public interface IMeasData
    {
    }
}
