/*
 * Sets up a graph of regional wall-motion data. The constructor starts from the base default
 * settings and changes them: the Y axis is centred with visible major ticks every 10 units, and
 * the X axis shows custom ticks instead of major ticks. SetGraphData replaces the X-axis markers
 * with one per region, stores the regional data and raises a change for GraphData. GraphData
 * combines the stored data with the current settings each time it is read.
 */
using System;
using System.Linq;
using ZalnoVex.Common.Settings;
using ZalnoVex.Graph.Data;
using ZalnoVex.Graph.Data.Enums;
using ZalnoVex.Graph.Settings;
using ZalnoVex.Xva.Data;

namespace ZalnoVex.Xva.UI
{
    public class RegionalGraphAreaControlViewModel : BaseGraphControlViewModel
    {
        #region Private Fields
        private GraphControlSettings m_GraphSettings;
        private WallMotionGraphData m_GraphData;
        private Guid m_ImageSetInUse;
        #endregion

        public RegionalGraphAreaControlViewModel(IXvaSession session)
            : base(session)
        {
            m_GraphSettings = GetGraphSettings();
        }

        /// <summary>
        /// Passes a null session to the base. The settings go through the property setter, so a
        /// non-null value raises a notification. ImageSetInUse is not carried over.
        /// </summary>
        private RegionalGraphAreaControlViewModel(RegionalGraphAreaControlViewModel source)
            : base(null)
        {
            GraphSettings = source.GraphSettings;
            m_GraphData = source.m_GraphData;
        }

        /// <summary>
        /// Only records the id and notifies; it does not load graph data.
        /// </summary>
        public void UpdateData(Guid imageSetId)
        {
            ImageSetInUse = imageSetId;
        }

        #region Property

        public Guid ImageSetInUse
        {
            get => m_ImageSetInUse;
            private set
            {
                m_ImageSetInUse = value;
                RaisePropertyChanged("ImageSetInUse");
            }
        }

        public GraphControlSettings GraphSettings
        {
            get => m_GraphSettings;
            set
            {
                m_GraphSettings = value;

                // A null value still overwrites the field but raises no notification.
                if (value != null)
                {
                    RaisePropertyChanged("GraphSettings");
                }
            }
        }

        public GraphData GraphData => CreateGraphData(m_GraphData, GraphSettings);
        #endregion

        private GraphControlSettings GetGraphSettings()
        {
            var defaultSettings = GetDefaultWallMotionGraphSettings(null);

            defaultSettings.GraphSettings.YAxisProperties.CustomTick = new CustomTickProperties
            {
                CurbId = "graph",
                CenterMarker = true
            };

            defaultSettings.GraphSettings.YAxisProperties.MajorTick.Distance = 10;
            defaultSettings.GraphSettings.YAxisProperties.MajorTick.Visible = true;
            defaultSettings.GraphSettings.YAxisProperties.Position = AxisPosition.Center;

            defaultSettings.GraphSettings.XAxisProperties.MajorTick.Visible = false;
            defaultSettings.GraphSettings.XAxisProperties.CustomTick.Visible = true;
            return defaultSettings;
        }

        protected override void SetGraphData(IXvaSession session)
        {
            // With no results, the earlier data and markers stay in place.
            if(!session.IsResultsAvailable)
                return;

            if (session.GraphData.RegionalGraphData != null)
            {
                // Clearing first stops repeated calls from stacking markers. If Regions is null,
                // the axis is left with no markers but the data is still replaced. Regions 0, 60
                // and 120 give three markers at those positions.
                GraphSettings.GraphSettings.XAxisProperties.CustomTick.Markers.Clear();
                if (session.GraphData.RegionalGraphData.Regions != null)
                {
                    GraphSettings.GraphSettings.XAxisProperties.CustomTick.Markers.AddRange(
                        session.GraphData.RegionalGraphData.Regions.Select(m => new Marker { Position = m }));
                }

                m_GraphData = session.GraphData.RegionalGraphData;
                RaisePropertyChanged("GraphData");
            }
        }

        public RegionalGraphAreaControlViewModel Clone()
        {
            return new RegionalGraphAreaControlViewModel(this);
        }

    }
}
