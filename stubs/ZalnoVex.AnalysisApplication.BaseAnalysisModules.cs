// Stand-in for the maker's ZalnoVex.AnalysisApplication.BaseAnalysisModules namespace: only the members this library calls.
using System;

namespace ZalnoVex.AnalysisApplication.BaseAnalysisModules
{
    public class AnalysisModuleException
    {
    }

    public enum AnalysisValidationMessageId
    {
    }

    public class BaseAnalysisViewSelector
    {
    }

    public interface IAnalysisModuleViewsFactory
    {
    }

    public abstract class MultipleImageSetAnalysisViewModel
    {
    }
}
