// Stand-in for the maker's ZalnoVex.ImageSetManager namespace: only the members this library calls.
using System;

namespace ZalnoVex.ImageSetManager
{
    /// <summary>
    /// The platform's image set manager, named by the ImageSetMgr alias of XvaBaseViewModel.DefineEditsAndReports.cs.
    /// No file calls a member of it: the sets are fetched through
    /// ZalnoVex.AnalysisApplication.ImageSet.ImageSetManager.
    /// </summary>
    public class ImageSetMgr
    {
    }
}
