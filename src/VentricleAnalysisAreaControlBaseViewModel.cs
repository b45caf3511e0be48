/*
 * Builds the ventricle analysis view from an image-area view model and a results view model, both
 * created from the session handed to the constructor. A bool passed through UpdateState or
 * assigned to Tag is forwarded to the results view model as cathlab visibility.
 * ClearAllEventHandlers drops both child view models; after that, Tag still stores values but no
 * longer forwards them.
 */
using System;
using System.Collections.Generic;
using ZalnoVex.AnalysisApplication.ApplicationModulesInterface;
using ZalnoVex.AnalysisModules.Common;
using ZalnoVex.Common.AttributeTraceLogger;
using ZalnoVex.Language.Properties;
using ZalnoVex.Xva.Data;

namespace ZalnoVex.Xva.UI
{
    public class VentricleAnalysisAreaControlBaseViewModel : IXvaView, IView
    {
        #region Private Fields

        private object m_Tag;

        #endregion

        /// <summary>
        /// xvaSession is dereferenced here, so it must not be null. The image area takes only
        /// FrontalCalStateInfo and LateralCalStateInfo from it, while the results view model gets
        /// the whole session and adminData.
        /// </summary>
        public VentricleAnalysisAreaControlBaseViewModel(IXvaSession xvaSession, AdministrativeData adminData)
        {
            TabControls = new List<VentricleTabViewModel>();

            VentricleImageAreaControl = new VentricleImageAreaControlBaseViewModel(xvaSession.FrontalCalStateInfo, xvaSession.LateralCalStateInfo);

            VentricleViewResultsControl = new VentricleViewResultsControlBaseViewModel(xvaSession,adminData);

            XvaSession = xvaSession;
        }


        /// <summary>
        /// Any parameter that is not a bool, including null, is ignored.
        /// </summary>
        public virtual void UpdateState(object parameter)
        {
            if (parameter is bool)
            {
                VentricleViewResultsControl.SetCathlabVisibility((bool)parameter);
            }
        }

        /// <summary>
        /// Gets the title for the control.
        /// </summary>
        public String Title
        {
            get
            {
                return Resources.LBL_VENTRICLE_ANALYSIS_REPORT;
            }
        }

        /// <summary>
        /// Gets or sets the data object for the view.
        /// </summary>
        public object Tag
        {
            get { return m_Tag; }
            set
            {
                m_Tag = value;

                // The null check covers use after ClearAllEventHandlers; the value is stored
                // either way.
                if (value is bool && VentricleViewResultsControl != null)
                {
                    VentricleViewResultsControl.SetCathlabVisibility((bool)value);
                }
            }
        }

        public Boolean HasResults { get; set; }

        public VentricleImageAreaControlBaseViewModel VentricleImageAreaControl { get; protected set; }

        public VentricleViewResultsControlBaseViewModel VentricleViewResultsControl { get; protected set; }

        public IXvaSession XvaSession { get; set; }

        /// <summary>
        /// Only releases the two child view models by setting them to null; XvaSession and
        /// TabControls are kept.
        /// </summary>
        public void ClearAllEventHandlers()
        {
            VentricleImageAreaControl = null;
            VentricleViewResultsControl = null;
        }

        [TraceProperty(Category = "UIEvents")]
        public IList<VentricleTabViewModel> TabControls { get; set; }
    }
}
