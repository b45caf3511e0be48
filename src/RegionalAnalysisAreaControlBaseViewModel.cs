using System.Collections.Generic;
using ZalnoVex.AnalysisApplication.Viewing;
using ZalnoVex.Language.Properties;
using ZalnoVex.Xva.Data;

namespace ZalnoVex.Xva.UI
{
    /// <summary>
    /// Base view model for the regional tab of the left ventricle analysis; subclasses build the image
    /// and graph view models in InitViewModels.
    /// </summary>
    public abstract class RegionalAnalysisAreaControlBaseViewModel : IXvaView
    {
        #region Constructor

        protected RegionalAnalysisAreaControlBaseViewModel(IXvaSession xvaSession, VentricleSettings ventricleSettings)
        {
            // Runs before TabControls is set, so overrides must not rely on it.
            InitViewModels(xvaSession, ventricleSettings);

            this.TabControls = new List<VentricleTabViewModel>();
        }

        #endregion

        protected abstract void InitViewModels(IXvaSession xvaSession, VentricleSettings ventricleSettings);

        #region IView

        /// <summary>
        /// Hands the selected tab's parameter to the view.
        /// </summary>
        public abstract void UpdateState(object parameter);

        public string Title
        {
            get
            {
                return Resources.LBL_REGIONAL;
            }
        }

        public RegionalImageAreaControlBaseViewModel RegionalImageAreaControl { get; protected set; }

        public RegionalGraphAreaControlViewModel RegionalGraphAreaControl { get; protected set; }

        /// <summary>
        /// Null until a subclass has created the image area, or while that area has no viewport.
        /// </summary>
        public ViewportViewModel Viewport
        {
            get
            {
                return null != this.RegionalImageAreaControl ? this.RegionalImageAreaControl.RegionalViewport : null;
            }
        }

        #endregion

        public IList<VentricleTabViewModel> TabControls { get; set; }
    }
}
