// Stand-in for the maker's ZalnoVex.AnalysisApplication.BaseAnalysisModules namespace (plumbing of the analysis modules): only the members this library calls.
using System.Runtime.CompilerServices;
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
        private static readonly ConditionalWeakTable<object, ExaminationViewModel> s_Examinations = new ConditionalWeakTable<object, ExaminationViewModel>();

        public static void RegisterExamination(object module, ExaminationViewModel examination)
        {
            s_Examinations.Remove(module);
            s_Examinations.Add(module, examination);
        }

        /// <summary>
        /// The examination the module was registered with, or null.
        /// </summary>
        public static ExaminationViewModel GetExamination(object module)
        {
            ExaminationViewModel examination;
            s_Examinations.TryGetValue(module, out examination);
            return examination;
        }
    }
}
