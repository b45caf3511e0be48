// Stand-in for the maker's ZalnoVex.AnalysisApplication.ApplicationModulesInterface namespace: only the members this library calls.
using System;

namespace ZalnoVex.AnalysisApplication.ApplicationModulesInterface
{
    public interface IView
    {
    }
}
