using System.Collections.Generic;
using System.Linq;
using ZalnoVex.AnalysisApplication.BaseAnalysisModules;
using ZalnoVex.AnalysisApplication.ImageSet;
using ZalnoVex.VentricleAnalysis.DefineEdit;
using ZalnoVex.Xva.Data;
using ZalnoVex.XrayCommon.MVVM;

namespace ZalnoVex.Xva.UI
{
    public abstract partial class XvaBaseViewModel : MultipleImageSetAnalysisViewModel
    {
        #region Fields

        private IXvaSession m_XvaSession;
        private VentricleAnalysisDefineEdit m_SelectedVentricleAnalysisDefineEdit;
        private readonly Dictionary<string, string> m_AdDictionary = new Dictionary<string, string>();

        #endregion Fields

        #region Properties - Analysis

        /// <summary>
        /// The workflow panel (calibration, detection type, contour availability). It is set by the
        /// derived screen when it creates its controls, and cleared again in Close.
        /// </summary>
        public WorkFlowControlBaseViewModel WorkFlowControl
        {
            get
            {
                return m_WorkflowControl;
            }
            protected set
            {
                m_WorkflowControl = value;
            }
        }

        /// <summary>
        /// The analysis session, created by InitializeSession of the derived screen.
        /// </summary>
        public IXvaSession XvaSession
        {
            get
            {
                return m_XvaSession;
            }
            protected set
            {
                m_XvaSession = value;
                RaisePropertyChanged("XvaSession");
            }
        }

        public VentricleSettings VentricleSettings { get; protected set; }

        /// <summary>
        /// Texts of the administrative data (report state, trial name, ...) by tag name, for the
        /// report.
        /// </summary>
        public IDictionary<string, string> AdDictionary
        {
            get
            {
                return m_AdDictionary;
            }
        }

        /// <summary>
        /// The report page with the image information, made by the derived screen; null until then.
        /// </summary>
        public ImageInfoReportViewModel ImageInfoReportViewModel { get; protected set; }

        /// <summary>
        /// Lateral images are analysed for the right ventricle, and for the left ventricle only with
        /// the biplane licence.
        /// </summary>
        protected bool IsLateralAvailable
        {
            get
            {
                return !m_IsLva || m_IsLvaBiplaneLicenseAvailable;
            }
        }

        #endregion Properties - Analysis

        #region Properties - Selection

        /// <summary>
        /// The define edit the context menu commands act on: the one last right-clicked, else the
        /// one of the selected viewport.
        /// </summary>
        public VentricleAnalysisDefineEdit SelectedVentricleAnalysisDefineEdit
        {
            get
            {
                return m_SelectedVentricleAnalysisDefineEdit ?? GetDefineEdit(GetProjectionType(GetSelectedViewport()));
            }
            set
            {
                m_SelectedVentricleAnalysisDefineEdit = value;
                RaisePropertyChanged("SelectedVentricleAnalysisDefineEdit");
            }
        }

        /// <summary>
        /// Whether the frontal plane tab is shown. The workflow control keeps the selection once it
        /// exists, so both always agree.
        /// </summary>
        public bool IsFrontalSelected
        {
            get
            {
                return WorkFlowControl != null ? WorkFlowControl.IsFrontalSelected : m_IsFrontalSelected;
            }
            set
            {
                m_IsFrontalSelected = value;
                if (WorkFlowControl != null)
                {
                    WorkFlowControl.IsFrontalSelected = value;
                }
                RaisePropertyChanged("IsFrontalSelected");
            }
        }

        public bool IsWorkflowVisible
        {
            get
            {
                return m_IsWorkflowVisible;
            }
            set
            {
                m_IsWorkflowVisible = value;
                RaisePropertyChanged("IsWorkflowVisible");
            }
        }

        /// <summary>
        /// Set while the frontal plane is recalibrated; contour edits and swapping are disabled then.
        /// </summary>
        public bool IsFrontalInRecalibrateMode
        {
            get
            {
                return m_IsFrontalInRecalibrateMode;
            }
            protected set
            {
                m_IsFrontalInRecalibrateMode = value;
                RaisePropertyChanged("IsFrontalInRecalibrateMode");
                RefreshContextMenu(ImageSetOrientation.Frontal);
            }
        }

        public bool IsLateralInRecalibrateMode
        {
            get
            {
                return m_IsLateralInRecalibrateMode;
            }
            protected set
            {
                m_IsLateralInRecalibrateMode = value;
                RaisePropertyChanged("IsLateralInRecalibrateMode");
                RefreshContextMenu(ImageSetOrientation.Lateral);
            }
        }

        #endregion Properties - Selection

        #region Properties - Image sets

        public IImageSet FrontalEdImageSet
        {
            get
            {
                return m_FrontalEdImageSet;
            }
            set
            {
                m_FrontalEdImageSet = value;
                RaisePropertyChanged("FrontalEdImageSet");
            }
        }

        public IImageSet FrontalEsImageSet
        {
            get
            {
                return m_FrontalEsImageSet;
            }
            set
            {
                m_FrontalEsImageSet = value;
                RaisePropertyChanged("FrontalEsImageSet");
            }
        }

        public IImageSet LateralEdImageSet
        {
            get
            {
                return m_LateralEdImageSet;
            }
            set
            {
                m_LateralEdImageSet = value;
                RaisePropertyChanged("LateralEdImageSet");
            }
        }

        public IImageSet LateralEsImageSet
        {
            get
            {
                return m_LateralEsImageSet;
            }
            set
            {
                m_LateralEsImageSet = value;
                RaisePropertyChanged("LateralEsImageSet");
            }
        }

        #endregion Properties - Image sets

        #region Properties - Result areas

        public VentricleViewResultsControlBaseViewModel VentricleViewResults
        {
            get
            {
                return VentricleAnalysisAreaControl != null ? VentricleAnalysisAreaControl.VentricleViewResultsControl : null;
            }
        }

        public SlagerAnalysisAreaControlBaseViewModel SlagerAnalysisAreaControl
        {
            get
            {
                // Found like the regional and radial areas: by the type of the selected view.
                var area = AnalysisControl != null
                    ? AnalysisControl.AnalysisAreas.FirstOrDefault(a => a.SelectedAnalysisView is SlagerAnalysisAreaControlBaseViewModel)
                    : null;
                return area != null ? (SlagerAnalysisAreaControlBaseViewModel)area.SelectedAnalysisView : null;
            }
        }

        public SlagerImageAreaControlBaseViewModel SlagerImageAreaControl
        {
            get
            {
                return SlagerAnalysisAreaControl != null ? SlagerAnalysisAreaControl.SlagerImageAreaControl : null;
            }
        }

        #endregion Properties - Result areas

        #region Properties - Commands

        public RelayCommand DeleteVentricleContourCommand { get; private set; }

        public RelayCommand DeleteAllVentricleContoursCommand { get; private set; }

        public RelayCommand SwapPlanesCommand { get; private set; }

        public RelayCommand SmoothContourCommand { get; private set; }

        public RelayCommand OptimizeContourCommand { get; private set; }

        public RelayCommand DrawEpicardWallCommand { get; private set; }

        public RelayCommand RemoveEpicardWallCommand { get; private set; }

        #endregion Properties - Commands
    }
}
