/*
 * Defines a view that holds a list of ventricle tab view models and accepts state updates.
 */
using System.Collections.Generic;
using ZalnoVex.AnalysisApplication.ApplicationModulesInterface;

namespace ZalnoVex.Xva.UI
{
    public interface IXvaView : IView
    {
        IList<VentricleTabViewModel> TabControls { get; set; }
        void UpdateState(object parameter);
    }
}
