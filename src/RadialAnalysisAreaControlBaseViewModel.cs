using System.Collections.Generic;
using ZalnoVex.AnalysisApplication.Viewing;
using ZalnoVex.Language.Properties;
using ZalnoVex.Xva.Data;

namespace ZalnoVex.Xva.UI
{
    /// <summary>
    /// Base view model for the radial tab of the left ventricle analysis; subclasses build the image
    /// and graph view models in InitViewModels.
    /// </summary>
    public abstract class RadialAnalysisAreaControlBaseViewModel : IXvaView
    {
        #region Constructor

        protected RadialAnalysisAreaControlBaseViewModel(IXvaSession xvaSession, VentricleSettings ventricleSettings)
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
                return Resources.LBL_RADIAL;
            }
        }

        public RadialImageAreaControlBaseViewModel RadialImageAreaControl { get; protected set; }

        public RadialGraphAreaControlViewModel RadialGraphAreaControl { get; protected set; }

        /// <summary>
        /// Null until a subclass has created the image area, or while that area has no viewport.
        /// </summary>
        public ViewportViewModel Viewport
        {
            get
            {
                return null != this.RadialImageAreaControl ? this.RadialImageAreaControl.RadialViewport : null;
            }
        }

        #endregion

        public IList<VentricleTabViewModel> TabControls { get; set; }
    }
}
