/*
 * Supplies the centerline wall motion graphs: a normalized motion graph and a standard deviation
 * graph. The constructor builds default wall motion settings for each, titled from localized
 * resources, with the Y axis on the left. When the session has results, SetGraphData stores the
 * session's centerline graph data and announces both graph properties. The NormalizedData and
 * StdDevData getters then combine the stored data with the matching settings through
 * CreateGraphData. Clone produces a detached copy through a private constructor that passes no
 * session to the base.
 */
using ZalnoVex.BaseAnalysisModules;
using ZalnoVex.Xva.Data;
using ZalnoVex.Graph.Data;
using ZalnoVex.Graph.Data.Enums;
using ZalnoVex.Graph.Settings;
using ZalnoVex.Language.Properties;

namespace ZalnoVex.Xva.UI
{
    public class CenterlineBaseGraphAreaBaseControlViewModel : BaseGraphControlViewModel
    {
        private GraphControlSettings m_NormalizedViewSettings;
        private GraphControlSettings m_StdDevViewSettings;

        private WallMotionGraphData m_NormalizedData;
        private WallMotionGraphData m_StdDevData;

        public CenterlineBaseGraphAreaBaseControlViewModel(IXvaSession session):
            base(session)
        {
            this.m_NormalizedViewSettings = GetGraphSettings(NormalizedMotionGraphText);
            this.m_StdDevViewSettings = GetGraphSettings(StandardDeviationGraphText);
        }

        /// <summary>
        /// Passes a null session to the base, and then takes the source's settings and stored graph
        /// data. The settings are set through the properties, so a non-null value raises its
        /// change.
        /// </summary>
        private CenterlineBaseGraphAreaBaseControlViewModel(CenterlineBaseGraphAreaBaseControlViewModel source) : base(null)
        {
            this.NormalizedSettings = source.NormalizedSettings;
            this.StdDevSettings = source.StdDevSettings;
            this.m_NormalizedData = source.m_NormalizedData;
            this.m_StdDevData = source.m_StdDevData;
        }

        private GraphControlSettings GetGraphSettings(string title)
        {
            GraphControlSettings settings = GetDefaultWallMotionGraphSettings(title);
            // The default wall motion settings are adjusted so that both graphs draw their Y axis
            // on the left.
            settings.GraphSettings.YAxisProperties.Position = AxisPosition.Left;
            return settings;
        }

        private System.Guid m_ImageSetInUse;

        /// <summary>
        /// Only records the image set id and announces ImageSetInUse; it does not touch the graph
        /// data.
        /// </summary>
        public void UpdateImage(System.Guid imageSetId)
        {
            this.ImageSetInUse = imageSetId;
        }

        /// <summary>
        /// Sets the graph data.
        /// </summary>
        /// <param name="session">The session.</param>
        protected override void SetGraphData(IXvaSession session)
        {
            // Without results, nothing is stored and no change is raised, so the graphs keep what
            // they last showed.
            if (!session.IsResultsAvailable)
            {
                return;
            }

            // The null-coalescing keeps the previous curve whenever the session has no data for
            // that graph. A result without centerline data therefore leaves the old graph visible
            // rather than clearing it.
            m_NormalizedData = session.GraphData.CenterlineMotionGraphData ?? m_NormalizedData;
            m_StdDevData = session.GraphData.CenterlineStandardDeviationGraphData ?? m_StdDevData;
            // Both data properties are computed on read, so these notifications make bindings call
            // CreateGraphData again with the new data.
            RaisePropertyChanged("NormalizedData");
            RaisePropertyChanged("StdDevData");
        }

        public CenterlineBaseGraphAreaBaseControlViewModel Clone()
        {
            return new CenterlineBaseGraphAreaBaseControlViewModel(this);
        }

        public System.Guid ImageSetInUse
        {
            get
            {
                return m_ImageSetInUse;
            }

            private set
            {
                m_ImageSetInUse = value;
                this.RaisePropertyChanged("ImageSetInUse");
            }
        }

        public GraphControlSettings NormalizedSettings
        {
            get
            {
                return m_NormalizedViewSettings;
            }

            set
            {
                m_NormalizedViewSettings = value;
                // A null assignment is stored silently, so bindings keep showing the previous
                // settings until a non-null value arrives.
                if (value != null)
                {
                    RaisePropertyChanged("NormalizedSettings");
                }
            }
        }

        public GraphControlSettings StdDevSettings
        {
            get
            {
                return m_StdDevViewSettings;
            }

            set
            {
                m_StdDevViewSettings = value;
                if (value != null)
                {
                    RaisePropertyChanged("StdDevSettings");
                }
            }
        }

        public GraphData NormalizedData
        {
            get
            {
                // Each read calls CreateGraphData with the current data and settings, so changing
                // either is reflected on the next read.
                return CreateGraphData(m_NormalizedData, NormalizedSettings);
            }
        }

        public GraphData StdDevData
        {
            get
            {
                return CreateGraphData(m_StdDevData, StdDevSettings);
            }
        }

        public string NormalizedMotionGraphText
        {
            get
            {
                return Resources.LBL_NORMALIZED_MOTION;
            }
        }

        public string StandardDeviationGraphText
        {
            get
            {
                return Resources.LBL_STANDARD_DEVIATION_TITLE;
            }
        }
    }
}
