/*
 * Holds the data and settings for the pair of Slager graphs, frontal and basal, whose settings are
 * mirrored versions built by GetDefaultSlagerGraphSettings. When session results change,
 * SetGraphData takes the first two Slager data sets and announces FrontalGraphData and
 * BasalGraphData. Their getters rebuild GraphData through CreateSlagerGraphData on every read,
 * each with a fixed set of three labels. Clone produces a detached copy that keeps the current
 * data but no longer follows the session.
 */
using System;
using ZalnoVex.Graph.Data;
using ZalnoVex.Graph.Settings;
using ZalnoVex.AnalysisApplication.Common;
using ZalnoVex.XrayCommon.MVVM;
using ZalnoVex.Xva.Data;
using ZalnoVex.Language.Properties;

namespace ZalnoVex.Xva.UI
{
    public class SlagerGraphAreaControlViewModel : BaseGraphControlViewModel
    {
        private GraphControlSettings m_FrontalGraphSettings;
        private GraphControlSettings m_BasalGraphSettings;
        private WallMotionGraphData m_FrontalGraphData;
        private WallMotionGraphData m_BasalGraphData;
        private Guid m_ImageSetInUse;

        public SlagerGraphAreaControlViewModel(IXvaSession session)
            :base(session)
        {
            m_FrontalGraphSettings = GetDefaultSlagerGraphSettings(true);
            m_BasalGraphSettings = GetDefaultSlagerGraphSettings(false);
        }

        /// <summary>
        /// Copies settings and data but gives the base no session, so the copy ignores later
        /// results and its ImageSetInUse stays Guid.Empty.
        /// </summary>
        private SlagerGraphAreaControlViewModel(SlagerGraphAreaControlViewModel source)
            :base()
        {
            FrontalGraphSettings = source.FrontalGraphSettings;
            BasalGraphSettings = source.BasalGraphSettings;
            m_FrontalGraphData = source.m_FrontalGraphData;
            m_BasalGraphData = source.m_BasalGraphData;
        }

        public void UpdateData(Guid imageSetId)
        {
            ImageSetInUse = imageSetId;
        }

        protected override void SetGraphData(IXvaSession session)
        {
            if (!session.IsResultsAvailable)
            {
                return;
            }

            // Entry 1 holds the frontal data and entry 0 the basal data; with fewer than two
            // entries nothing changes and no notification is raised, and a null entry keeps the
            // data already held.
            if (session.GraphData.SlagerGraphData.Count >= 2)
            {
                m_FrontalGraphData = session.GraphData.SlagerGraphData[1] ?? m_FrontalGraphData;
                m_BasalGraphData = session.GraphData.SlagerGraphData[0] ?? m_BasalGraphData;
                RaisePropertyChanged(nameof(FrontalGraphData));
                RaisePropertyChanged(nameof(BasalGraphData));
            }
        }

        public Guid ImageSetInUse
        {
            get { return m_ImageSetInUse; }
            private set
            {
                m_ImageSetInUse = value;
                RaisePropertyChanged(nameof(ImageSetInUse));
            }
        }

        public GraphControlSettings FrontalGraphSettings
        {
            get
            {
                return m_FrontalGraphSettings;
            }
            // A null value is stored silently; only non-null assignments notify bindings.
            set
            {
                m_FrontalGraphSettings = value;
                if (value != null)
                {
                    RaisePropertyChanged(nameof(FrontalGraphSettings));
                }
            }
        }

        public GraphControlSettings BasalGraphSettings
        {
            get
            {
                return m_BasalGraphSettings;
            }
            set
            {
                m_BasalGraphSettings = value;
                if (value != null)
                {
                    RaisePropertyChanged(nameof(BasalGraphSettings));
                }
            }
        }

        public GraphData FrontalGraphData
        {
            get
            {
                // The three labels pair with the mean points by index, so the frontal data may
                // carry at most three mean points; the third marker gets an empty label.
                string[] labels = {
                    Resources.LBL_ANTERO_BASAL,
                    Resources.LBL_ANTERO_LATERAL,
                    "" // Second marker of LAD has no label
                };

                return CreateSlagerGraphData(true, m_FrontalGraphData, FrontalGraphSettings, labels);
            }
        }

        public GraphData BasalGraphData
        {
            get
            {
                // Three labels for the basal markers, matched to mean points by index in the same
                // way.
                string[] labels = {
                    Resources.LBL_POSTERO_BASAL,
                    Resources.LBL_DIAPHRAGMATIC,
                    Resources.LBL_APICAL
                };

                return CreateSlagerGraphData(false, m_BasalGraphData, BasalGraphSettings, labels);
            }
        }

        public SlagerGraphAreaControlViewModel Clone()
        {
            return new SlagerGraphAreaControlViewModel(this);
        }
    }
}
