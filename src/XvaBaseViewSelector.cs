/*
 * Hands the given views factory to BaseAnalysisViewSelector together with null and the fixed value
 * 99, and adds no behaviour of its own.
 */
using System.ComponentModel.Composition;
using ZalnoVex.AnalysisApplication.XRayViewing;
using ZalnoVex.AnalysisApplication.Language.Xva;
using ZalnoVex.AnalysisApplication.BaseAnalysisModules;
using ZalnoVex.AnalysisApplication.Common;

namespace ZalnoVex.Xva.UI
{
    public class XvaBaseViewSelector : BaseAnalysisViewSelector
    {
        public XvaBaseViewSelector(IAnalysisModuleViewsFactory factory) :
            base(factory, null, 99)
        {
        }
    }
}
