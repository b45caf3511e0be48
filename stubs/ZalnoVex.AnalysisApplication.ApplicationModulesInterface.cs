// Stand-in for the maker's ZalnoVex.AnalysisApplication.ApplicationModulesInterface namespace: only the members this library calls.
namespace ZalnoVex.AnalysisApplication.ApplicationModulesInterface
{
    /// <summary>
    /// A view an analysis module hands to the application (viewports, result areas, report pages).
    /// </summary>
    public interface IView
    {
        /// <summary>
        /// Title the application shows for the view.
        /// </summary>
        string Title { get; }
    }
}
