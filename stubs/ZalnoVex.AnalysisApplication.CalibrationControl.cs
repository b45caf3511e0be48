// Stand-in for the maker's ZalnoVex.AnalysisApplication.CalibrationControl namespace: only the members this library calls.
using System;

namespace ZalnoVex.AnalysisApplication.CalibrationControl
{
    public class CalibrationControlViewModel
    {
    }
}
