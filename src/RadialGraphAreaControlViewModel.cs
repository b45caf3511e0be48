/*
 * Holds the data and settings for two standard wall-motion graphs, the normalized radial motion
 * and its standard deviation, each titled from localized resources with its Y axis on the right.
 * When the session's results change, SetGraphData stores the new radial data and announces
 * NormalizedData and StdDevData, whose getters rebuild GraphData through CreateGraphData on every
 * read. Clone produces a detached copy that shows the same data without following the session.
 */
using System;
using ZalnoVex.Graph.Data;
using ZalnoVex.Graph.Data.Enums;
using ZalnoVex.Graph.Settings;
using ZalnoVex.AnalysisApplication.Common;
using ZalnoVex.XrayCommon.MVVM;
using ZalnoVex.Xva.Data;
using ZalnoVex.Language.Properties;

namespace ZalnoVex.Xva.UI
{
    public class RadialGraphAreaControlViewModel : BaseGraphControlViewModel
    {
        private GraphControlSettings m_NormalizedViewSettings;
        private GraphControlSettings m_StdDevViewSettings;
        private WallMotionGraphData m_NormalizedData;
        private WallMotionGraphData m_StdDevData;
        private Guid m_ImageSetInUse;

        /// <summary>
        /// The titles come from the localized resource properties of this instance; the session is
        /// handed to the base class, which wires SetGraphData to result changes.
        /// </summary>
        public RadialGraphAreaControlViewModel(IXvaSession session)
            : base(session)
        {
            m_NormalizedViewSettings = GetGraphSettings(NormalizedMotionGraphText);
            m_StdDevViewSettings = GetGraphSettings(StandardDeviationGraphText);
        }

        /// <summary>
        /// Copies the settings and data of viewModel but passes no session to the base, so the copy
        /// receives no later results; ImageSetInUse is not copied and stays Guid.Empty.
        /// </summary>
        private RadialGraphAreaControlViewModel(RadialGraphAreaControlViewModel viewModel)
            : base()
        {
            NormalizedSettings = viewModel.NormalizedSettings;
            StdDevSettings = viewModel.StdDevSettings;
            m_NormalizedData = viewModel.m_NormalizedData;
            m_StdDevData = viewModel.m_StdDevData;
        }

        private GraphControlSettings GetGraphSettings(string title)
        {
            GraphControlSettings settings = GetDefaultWallMotionGraphSettings(title);
            settings.GraphSettings.YAxisProperties.Position = AxisPosition.Right;

            return settings;
        }

        /// <summary>
        /// Only records the image set and raises a change for ImageSetInUse; the graph data is not
        /// reloaded here.
        /// </summary>
        public void UpdateData(Guid imageSetId)
        {
            ImageSetInUse = imageSetId;
        }

        protected override void SetGraphData(IXvaSession session)
        {
            // Without results nothing is stored or announced, so the graphs keep their previous
            // data.
            if (!session.IsResultsAvailable)
            {
                return;
            }

            // A null value from the session keeps the data already held instead of clearing the
            // graph.
            m_NormalizedData = session.GraphData.RadialMotionGraphData ?? m_NormalizedData;
            m_StdDevData = session.GraphData.RadialStandardDeviationGraphData ?? m_StdDevData;
            RaisePropertyChanged(nameof(NormalizedData));
            RaisePropertyChanged(nameof(StdDevData));
        }

        public RadialGraphAreaControlViewModel Clone()
        {
            return new RadialGraphAreaControlViewModel(this);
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

        public GraphControlSettings NormalizedSettings
        {
            get
            {
                return m_NormalizedViewSettings;
            }
            // A null value is stored but raises no change notification, so bound views keep the
            // old settings until the next non-null assignment.
            set
            {
                m_NormalizedViewSettings = value;
                if (value != null)
                {
                    RaisePropertyChanged(nameof(NormalizedSettings));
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
                    RaisePropertyChanged(nameof(StdDevSettings));
                }
            }
        }

        public GraphData NormalizedData
        {
            get
            {
                // Each read builds new GraphData and also rewrites the Y unit label in
                // NormalizedSettings.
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
