/*
 * Runs the calibration side of a viewing area. Depending on the projection type it makes either
 * the frontal or the lateral calibration state the active one, listens to that state's changes and
 * enables or disables the calibration context-menu items on the first viewport. Each viewport's
 * selection and looping flags are copied into the active state's per-viewport entry, and the first
 * viewport's CalibrationFrame shows the accepted calibration frame. Menu commands always act on
 * the state that is active when they run.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using ZalnoVex.AnalysisApplication.ApplicationModulesInterface;
using ZalnoVex.AnalysisApplication.Common;
using ZalnoVex.AnalysisApplication.Viewing;
using ZalnoVex.AnalysisModules.Common;
using ZalnoVex.Language.Properties;
using ZalnoVex.Xva.Data;
using ZalnoVex.XrayCommon.MVVM;

namespace ZalnoVex.Xva.UI
{
    public class XvaViewingViewModel : ViewingViewModel
    {
        #region Private Fields

        /// <summary>
        /// Both states are fixed at construction; m_ActiveCalStateInfo always refers to one of them
        /// after SetActiveCalStateInfo.
        /// </summary>
        private readonly CalStateInfo m_FrontalCalStateInfo;
        private readonly CalStateInfo m_LateralCalStateInfo;
        private CalStateInfo m_ActiveCalStateInfo;

        private ProjectionType m_ProjectionType;

        /// <summary>
        /// A single command instance of each kind is shared by the menus of every viewport.
        /// </summary>
        private readonly RelayCommand m_DeleteCalibrationObjectsCommand;
        private readonly RelayCommand m_DeleteLastCalibrationObjectCommand;
        private readonly RelayCommand m_CopyCalibrationCommand;
        private readonly RelayCommand m_PasteCalibrationCommand;

        #endregion

        #region Construciton

        public XvaViewingViewModel(Guid imageSetId, string manufacturerName, string manufacturerVersion, CalStateInfo frontalCalStateInfo, CalStateInfo lateralCalStateInfo, ProjectionType projectionType)
            : base(imageSetId, manufacturerName, manufacturerVersion)
        {
            m_FrontalCalStateInfo = frontalCalStateInfo;
            m_LateralCalStateInfo = lateralCalStateInfo;

            m_ProjectionType = projectionType;

            m_DeleteCalibrationObjectsCommand = new RelayCommand(DeleteCalibrationObjectsExecute);
            m_DeleteLastCalibrationObjectCommand = new RelayCommand(DeleteLastCalibrationObjectExecute);
            m_CopyCalibrationCommand = new RelayCommand(CopyCalibrationFactorExecute);
            m_PasteCalibrationCommand = new RelayCommand(PasteCalibrationFactorExecute);

            // Called before the viewport events are hooked, so no viewport exists yet and
            // CalStateInfoUpdated returns early; menus are refreshed as viewports are added and
            // when the calibration state changes.
            SetActiveCalStateInfo();

            ViewportAdded += OnViewportAddedEventHandler;
            RemovingViewport += OnRemovingViewportEventHandler;
        }

        #endregion

        #region Properties
        /// <summary>
        /// The first viewport, or null when none exist; it is the only one whose menu items and
        /// CalibrationFrame are updated.
        /// </summary>
        private ViewportViewModel Viewport => Viewports != null && Viewports.Count > 0 ? Viewports[0] : null;

        public ProjectionType ProjectionType
        {
            get { return m_ProjectionType; }
            set
            {
                // The state is chosen again on every set, even when the value is unchanged, which
                // also refreshes the menus.
                m_ProjectionType = value;
                SetActiveCalStateInfo();
            }
        }

        #endregion

        #region Private Methods

        #region Events

        /// <summary>
        /// Each added viewport gets its own menu instance, but only the first viewport's menu is
        /// enabled or disabled, here from the calibration state as it is now and later on its
        /// changes.
        /// </summary>
        private void OnViewportAddedEventHandler(ViewportViewModel viewport)
        {
            viewport.PropertyChanged += OnViewportPropertyChangedEventHandler;
            CreateContextMenuItems(viewport);
            CalStateInfoUpdated();
        }

        private void OnRemovingViewportEventHandler(ViewportViewModel viewport)
        {
            viewport.AttachedMenuItemsInsertTwo = null;
            viewport.PropertyChanged -= OnViewportPropertyChangedEventHandler;

            // Removes the entry from both states, since one may have been stored under the other
            // projection's state before the projection changed.
            m_FrontalCalStateInfo.RemoveViewportInfo(viewport.InstanceId);
            m_LateralCalStateInfo.RemoveViewportInfo(viewport.InstanceId);
        }

        /// <summary>
        /// Writes go to the state active now, so after a projection switch entries accumulate in
        /// the other state as well. Property names other than the two below are ignored.
        /// </summary>
        private void OnViewportPropertyChangedEventHandler(object sender, PropertyChangedEventArgs e)
        {
            ViewportViewModel viewport = (ViewportViewModel)sender;
            switch (e.PropertyName)
            {
                case "IsSelected":
                    m_ActiveCalStateInfo.GetCalViewportStateInfo(viewport.InstanceId).IsSelected = viewport.IsSelected;
                    break;
                case "IsLooping":
                    m_ActiveCalStateInfo.GetCalViewportStateInfo(viewport.InstanceId).IsLooping = viewport.IsLooping;
                    break;
            }
        }

        private void OnCalStateInfoPropertyChangedEventHandler(object sender, PropertyChangedEventArgs e)
        {
            string name = e.PropertyName;
            // Only these five property names cause a refresh; all other changes on the state are
            // ignored.
            if (name == "CanDeleteLastObject" || name == "CanDeleteAllObjects" || name == "CanCopyCalibration" || name == "CanPasteCalibration" || name == "AcceptedCalibration")
                CalStateInfoUpdated();
        }
        #endregion

        #region Commands

        /// <summary>
        /// Each command reads m_ActiveCalStateInfo when it runs, so after a projection change it
        /// targets the newly active state.
        /// </summary>
        private void DeleteCalibrationObjectsExecute() { m_ActiveCalStateInfo.DeleteAllObjects(); }

        private void DeleteLastCalibrationObjectExecute() { m_ActiveCalStateInfo.DeleteLastObject(); }

        private void CopyCalibrationFactorExecute() { m_ActiveCalStateInfo.CopyCalibration(); }

        private void PasteCalibrationFactorExecute() { m_ActiveCalStateInfo.PasteCalibration(); }

        #endregion

        private void CreateContextMenuItems(ViewportViewModel viewport)
        {
            var menuItemsList = new List<MenuItem>();
            // The header texts are the same resource strings that CalStateInfoUpdated later passes
            // to SetMenuEnabled to find each item.
            menuItemsList.Add(new MenuItem(() => Resources.LBL_CALIBRATION, null, true, new ObservableCollection<MenuItem>
                {
                    new MenuItem(() => Resources.LBL_DELETE_CALIBRATION_OBJECTS, m_DeleteCalibrationObjectsCommand, false),
                    new MenuItem(() => Resources.LBL_DELETE_LAST_CALIBRATION_OBJECT, m_DeleteLastCalibrationObjectCommand, false),
                    new MenuItem(() => Resources.LBL_COPY_CF, m_CopyCalibrationCommand, false),
                    new MenuItem(() => Resources.LBL_PASTE_CF, m_PasteCalibrationCommand, false)
                }));

            viewport.AttachedMenuItemsInsertTwo = new XvaMenuItemsControlViewModel(menuItemsList);
        }

        private void SetMenuEnabled(string menuHeader, bool enabled)
        {
            // Only the first viewport's menu is searched. The cast requires the control to be the
            // one created by CreateContextMenuItems.
            if (Viewport != null && Viewport.AttachedMenuItemsInsertTwo != null)
            {
                SetMenuEnabled(((XvaMenuItemsControlViewModel)Viewport.AttachedMenuItemsInsertTwo).MenuItems, menuHeader, enabled);
            }
        }

        /// <summary>
        /// Searches depth first by header text. A return inside a nested call only ends that level.
        /// For LBL_COPY_CF, the top-level Calibration item does not match, so its children are
        /// searched and the third child is switched; the outer loop then has no further items.
        /// </summary>
        private void SetMenuEnabled(IEnumerable<MenuItem> menuItems, string header, bool enabled)
        {
            foreach (MenuItem item in menuItems)
            {
                if (item.Header == header)
                {
                    item.IsEnabled = enabled;
                    return;
                }

                if (item.Children != null)
                {
                    SetMenuEnabled(item.Children, header, enabled);
                }
            }
        }

        private void AttachCalStateInfoEvents(bool attach)
        {
            // This guard covers the first call from the constructor, when no state is active yet.
            if (m_ActiveCalStateInfo == null)
                return;

            if (attach)
                m_ActiveCalStateInfo.PropertyChanged += OnCalStateInfoPropertyChangedEventHandler;
            else
                m_ActiveCalStateInfo.PropertyChanged -= OnCalStateInfoPropertyChangedEventHandler;
        }

        private void SetActiveCalStateInfo()
        {
            // Detaching from the old state first means its later changes no longer refresh these
            // menus.
            AttachCalStateInfoEvents(false);

            // LateralEd and LateralEs select the lateral state; every other projection selects the
            // frontal state.
            m_ActiveCalStateInfo = m_ProjectionType == ProjectionType.LateralEd || m_ProjectionType == ProjectionType.LateralEs ? m_LateralCalStateInfo : m_FrontalCalStateInfo;

            AttachCalStateInfoEvents(true);
            CalStateInfoUpdated();
        }

        private void CalStateInfoUpdated()
        {
            if (Viewport == null)
                return;
            // The two delete items need a preliminary calibration that belongs to this viewport,
            // while copy and paste depend only on the state's own flags.
            bool isPrelimCalibrated = m_ActiveCalStateInfo.PreliminaryCalibration != null && m_ActiveCalStateInfo.PreliminaryCalibration.ViewportInstanceId == Viewport.InstanceId;
            SetMenuEnabled(Resources.LBL_DELETE_LAST_CALIBRATION_OBJECT, isPrelimCalibrated && m_ActiveCalStateInfo.CanDeleteLastObject);
            SetMenuEnabled(Resources.LBL_DELETE_CALIBRATION_OBJECTS, isPrelimCalibrated && m_ActiveCalStateInfo.CanDeleteAllObjects);
            SetMenuEnabled(Resources.LBL_COPY_CF, m_ActiveCalStateInfo.CanCopyCalibration);
            SetMenuEnabled(Resources.LBL_PASTE_CF, m_ActiveCalStateInfo.CanPasteCalibration);

            // Example: an accepted calibration on this viewport at frame 12 gives CalibrationFrame
            // 12. While calibrating, or when the accepted calibration belongs to another viewport,
            // it becomes -1.
            bool isAccepted = !m_ActiveCalStateInfo.IsCalibrating && m_ActiveCalStateInfo.AcceptedCalibration != null && m_ActiveCalStateInfo.AcceptedCalibration.ViewportInstanceId == Viewport.InstanceId;
            Viewport.CalibrationFrame = isAccepted ? m_ActiveCalStateInfo.AcceptedCalibration.FrameNumber : -1;
        }

        #endregion
    }
}
