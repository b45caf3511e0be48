// Stand-in for the maker's ZalnoVex.AnalysisApplication.Examinations namespace (open examinations): only the members this library calls.
namespace ZalnoVex.AnalysisApplication.Examinations
{
    public class Examination
    {
        public string ExaminationId { get; private set; }
    }

    /// <summary>
    /// An open examination as the application shows it.
    /// </summary>
    public class ExaminationViewModel
    {
        public Examination Examination { get; private set; }

        /// <summary>
        /// True while a context menu of one of its viewports is open.
        /// </summary>
        public bool IsContextMenuVisible { get; set; }
    }
}
