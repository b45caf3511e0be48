/*
 * Acts as an abstract base for the centerline analysis area, which groups an image area, a results
 * panel and a graph area behind the IXvaView interface. The constructor calls the abstract
 * InitViewModels, so a subclass builds those three child view models. Viewport reaches through the
 * image area to its first viewport.
 */
using System.Collections.Generic;
using ZalnoVex.Language.Properties;
using ZalnoVex.AnalysisApplication.ApplicationModulesInterface;
using ZalnoVex.AnalysisApplication.Viewing;
using ZalnoVex.Xva.Data;

namespace ZalnoVex.Xva.UI
{
    public abstract class CenterlineAnalysisAreaControlBaseViewModel : IXvaView
    {
        #region Constructor

        protected CenterlineAnalysisAreaControlBaseViewModel(IXvaSession xvaSession, VentricleSettings ventricleSettings, bool isLva)
        {
            // This runs before any derived constructor body, so an override cannot rely on fields
            // the subclass sets in its own constructor. TabControls is also still null at this
            // point, because it is created afterwards.
            InitViewModels(xvaSession, ventricleSettings);
            this.IsLva = isLva;

            this.TabControls = new List<VentricleTabViewModel>();
        }

        #endregion

        protected abstract void InitViewModels(IXvaSession xvaSession, VentricleSettings ventricleSettings);

        #region IView

        /// <summary>
        /// Left empty, so state updates passed to this view have no effect.
        /// </summary>
        public void UpdateState(object parameter)
        {
        }

        public string Title
        {
            get
            {
                return Language.Properties.Resources.LBL_CENTERLINE;
            }
        }

        public object Tag { get; set; }

        public bool HasResults { get; set; }

        public CenterlineImageAreaControlBaseViewModel CenterlineImageAreaBaseControl { get; protected set; }

        public CenterlineViewResultsBaseControlViewModel CenterlineViewResultsBaseControl { get; protected set; }

        public CenterlineBaseGraphAreaBaseControlViewModel CenterlineBaseGraphAreaBaseControl { get; protected set; }

        public ViewportViewModel Viewport
        {
            get
            {
                // Returns null until a subclass has set the image area, and otherwise passes on
                // whatever that area reports as its centerline viewport.
                return null != this.CenterlineImageAreaBaseControl ? this.CenterlineImageAreaBaseControl.CenterlineViewport : null;
            }
        }

        #endregion

        public bool IsLva { get; private set; }

        public IList<VentricleTabViewModel> TabControls { get; set; }
    }
}
