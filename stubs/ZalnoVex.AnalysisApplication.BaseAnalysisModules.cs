// Stand-in for the maker's ZalnoVex.AnalysisApplication.BaseAnalysisModules namespace (plumbing of the analysis modules): only the members this library calls.
using ZalnoVex.AnalysisApplication.Examinations;

namespace ZalnoVex.AnalysisApplication.BaseAnalysisModules
{
    /// <summary>
    /// Ids of the validation messages an analysis module reports when it cannot start.
    /// </summary>
    public enum AnalysisValidationMessageId
    {
    }

    /// <summary>
    /// Creates the views of an analysis module.
    /// </summary>
    public interface IAnalysisModuleViewsFactory
    {
    }

    /// <summary>
    /// Selects the views of an analysis module: registered with the module's views factory, an
    /// optional key and a rank (the application prefers the selector of highest rank).
    /// </summary>
    public class BaseAnalysisViewSelector
    {
        public BaseAnalysisViewSelector(IAnalysisModuleViewsFactory factory, string key, int rank)
        {
            Factory = factory;
            Key = key;
            Rank = rank;
        }

        public IAnalysisModuleViewsFactory Factory { get; private set; }

        public string Key { get; private set; }

        public int Rank { get; private set; }
    }

    /// <summary>
    /// Links each open analysis module to the examination it belongs to.
    /// </summary>
    public static class BaseAnalysisModule
    {
        /// <summary>
        /// The examination the module belongs to, or null. The host opens the examinations; none
        /// is open in the stand-in.
        /// </summary>
        public static ExaminationViewModel GetExamination(object module)
        {
            return null;
        }
    }
}
