/*
 * Keeps the state behind a ventricle analysis image area: four projection slots, frontal and
 * lateral each at ED and ES. Each slot has its own viewing model, that model's first viewport, a
 * define-edit editor and a full-screen state. The constructor builds the four viewing models
 * around two shared calibration state objects. Context menus are built per viewport and later
 * enabled or hidden by header text. Swap and move exchange slot contents without notifications and
 * raise them at the end. The refresh methods drop an editor and restore it on a later dispatcher
 * pass. UpdateCalStateInfoViewportStateInfo writes the state of each viewport that shows an image
 * into the calibration objects.
 */
namespace ZalnoVex.Xva.UI
{
    using AnalysisApplication.Common;
    using AnalysisApplication.DefineEditDrawing;
    using AnalysisApplication.ImageSet;
    using AnalysisApplication.XRayViewing;
    using AnalysisModules.Common;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Threading;
    using VentricleAnalysis.DefineEdit;
    using XrayCommon.MVVM;
    using Xva.Data;
    using AnalysisApplication.Viewing;

    /// <summary>
    /// Each slot can be reached through its named properties or through the ProjectionType switches
    /// in the Get/Set helpers. Both paths read and write the same members, so a swap done through
    /// the helpers shows up in the named properties and their bindings.
    /// </summary>
    public class VentricleImageAreaControlBaseViewModel : ObservableObject
    {
        /// <summary>
        /// The four viewing models get the same two calibration arguments and differ only in
        /// ProjectionType. NumberOfViewports starts at 0 and the viewport-count controls are
        /// collapsed, so no slot offers a viewport-count choice.
        /// </summary>
        public VentricleImageAreaControlBaseViewModel(
            CalStateInfo frontalCalStateInfo,
            CalStateInfo lateralCalStateInfo)
        {
            // Kept so UpdateCalStateInfoViewportStateInfo can rebuild their viewport state. They
            // are the same objects handed to every viewing model below.
            m_FrontalCalStateInfo = frontalCalStateInfo;
            m_LateralCalStateInfo = lateralCalStateInfo;

            FrontalEDViewingViewModel = new XvaViewingViewModel(
                Guid.Empty,
                string.Empty,
                string.Empty,
                frontalCalStateInfo,
                lateralCalStateInfo,
                ProjectionType.FrontalEd)
                {
                    NumberOfViewports = default(int),
                    NumberOfViewportsControlsVisibility = Visibility.Collapsed
                };

            FrontalESViewingViewModel = new XvaViewingViewModel(
                Guid.Empty,
                string.Empty,
                string.Empty,
                frontalCalStateInfo,
                lateralCalStateInfo,
                ProjectionType.FrontalEs)
                {
                    NumberOfViewports = default(int),
                    NumberOfViewportsControlsVisibility = Visibility.Collapsed
                };

            LateralEDViewingViewModel = new XvaViewingViewModel(
                Guid.Empty,
                string.Empty,
                string.Empty,
                frontalCalStateInfo,
                lateralCalStateInfo,
                ProjectionType.LateralEd)
                {
                    NumberOfViewports = default(int),
                    NumberOfViewportsControlsVisibility = Visibility.Collapsed
                };

            LateralESViewingViewModel = new XvaViewingViewModel(
                Guid.Empty,
                string.Empty,
                string.Empty,
                frontalCalStateInfo,
                lateralCalStateInfo,
                ProjectionType.LateralEs)
                {
                    NumberOfViewports = default(int),
                    NumberOfViewportsControlsVisibility = Visibility.Collapsed
                };
        }

        /// <summary>
        /// Builds one menu for each of the four slots from the same commands. Each call makes its
        /// own item objects, so a later SetMenuEnabled on one viewport does not change another. A
        /// slot whose viewing model has no viewport yet is skipped by the overload's null check.
        /// </summary>
        public void CreateContextMenuItems(
            RelayCommand swapPlanesCommand,
            RelayCommand smoothContourCommand,
            RelayCommand optimizeContourCommand,
            RelayCommand drawEpicardWallCommand,
            RelayCommand removeEpicardWallCommand,
            RelayCommand deleteVentricleContourCommand,
            RelayCommand deleteAllVentricleContoursCommand)
        {
            CreateContextMenuItems(
                swapPlanesCommand,
                smoothContourCommand,
                optimizeContourCommand,
                drawEpicardWallCommand,
                removeEpicardWallCommand,
                deleteVentricleContourCommand,
                deleteAllVentricleContoursCommand,
                FrontalEDViewport);
            CreateContextMenuItems(
                swapPlanesCommand,
                smoothContourCommand,
                optimizeContourCommand,
                drawEpicardWallCommand,
                removeEpicardWallCommand,
                deleteVentricleContourCommand,
                deleteAllVentricleContoursCommand,
                FrontalESViewport);
            CreateContextMenuItems(
                swapPlanesCommand,
                smoothContourCommand,
                optimizeContourCommand,
                drawEpicardWallCommand,
                removeEpicardWallCommand,
                deleteVentricleContourCommand,
                deleteAllVentricleContoursCommand,
                LateralEDViewport);
            CreateContextMenuItems(
                swapPlanesCommand,
                smoothContourCommand,
                optimizeContourCommand,
                drawEpicardWallCommand,
                removeEpicardWallCommand,
                deleteVentricleContourCommand,
                deleteAllVentricleContoursCommand,
                LateralESViewport);
        }

        /// <summary>
        /// Item order is: swap planes, only when lateral is available; smooth; optimize, only when
        /// a command is given; delete contour; delete all; then an epicard wall parent with draw
        /// and remove children. Example: with no lateral and a null optimize command the menu has
        /// four top-level entries.
        /// </summary>
        public void CreateContextMenuItems(
            RelayCommand swapPlanesCommand,
            RelayCommand smoothContourCommand,
            RelayCommand optimizeContourCommand,
            RelayCommand drawEpicardWallCommand,
            RelayCommand removeEpicardWallCommand,
            RelayCommand deleteVentricleContourCommand,
            RelayCommand deleteAllVentricleContoursCommand,
            ViewportViewModel viewportViewModel)
        {
            // The viewport getters return null when a viewing model has no viewports, so this
            // guard is what makes the four-slot overload work on empty slots.
            if (viewportViewModel == null)
            {
                return;
            }

            // A fresh list per viewport keeps the menu item instances separate between slots.
            List<MenuItem> menuItems = new List<MenuItem>();

            // IsLateralAvailable is read only here, so changing it later does not add or remove
            // the swap item from menus already built. The third argument is IsLateralAvailable for
            // this item and false for every other item.
            if (IsLateralAvailable)
            {
                menuItems.Add(new MenuItem(
                    () => Language.Properties.Resources.LBL_SWAP_PLANES,
                    swapPlanesCommand,
                    IsLateralAvailable));
            }

            menuItems.Add(new MenuItem(
                () => Language.Properties.Resources.LBL_SMOOTH_CONTOUR,
                smoothContourCommand,
                false));

            // The optimize entry is the only optional command. The other commands are added even
            // if null.
            if (optimizeContourCommand != null)
            {
                menuItems.Add(new MenuItem(
                () => Language.Properties.Resources.LBL_OPTIMIZE_CONTOUR,
                optimizeContourCommand,
                false));
            }

            menuItems.Add(new MenuItem(
                () => Language.Properties.Resources.LBL_DELETE_VENTRICLE_CONTOUR,
                deleteVentricleContourCommand,
                false));

            menuItems.Add(new MenuItem(
                () => Language.Properties.Resources.LBL_DELETE_ALL_VENTRICLE_CONTOURS,
                deleteAllVentricleContoursCommand,
                false));

            // The parent item has no command and exists only to group the two epicard children.
            // SetMenuEnabled reaches those children through its recursion.
            menuItems.Add(new MenuItem(
                () => Language.Properties.Resources.LBL_EPICARD_WALL,
                null,
                false,
                new ObservableCollection<MenuItem>
                {
                    new MenuItem(
                        () => Language.Properties.Resources.LBL_DRAW_EPICARD_WALL,
                        drawEpicardWallCommand,
                        false),
                    new MenuItem(
                        () => Language.Properties.Resources.LBL_REMOVE_EPICARD_WALL,
                        removeEpicardWallCommand,
                        false)
                }));

            // Assigning a new control model replaces any menu the viewport had before. Calling
            // this twice does not append items.
            viewportViewModel.AttachedMenuItemsInsertOne = new XvaMenuItemsControlViewModel(menuItems);
        }

        /// <summary>
        /// frontal picks the frontal or lateral pair, and isEd narrows it: null means both ED and
        /// ES, true means ED only, false means ES only. Example: (header, false, false, true)
        /// disables and sets the visibility of that item on the lateral ED viewport only. Viewports
        /// without a menu are skipped.
        /// </summary>
        public void SetMenuEnabled(string menuHeader, bool enabled, bool frontal, bool? isEd = null, Visibility visibility = Visibility.Visible)
        {
            if (frontal)
            {
                if (isEd == null || (bool)isEd)
                {
                    if (FrontalEDViewport != null && FrontalEDViewport.AttachedMenuItemsInsertOne != null)
                    {
                        // A hard cast: the attached menu must be the XvaMenuItemsControlViewModel
                        // that CreateContextMenuItems assigns, or this throws.
                        SetMenuEnabled(((XvaMenuItemsControlViewModel)FrontalEDViewport.AttachedMenuItemsInsertOne).MenuItems,
                        menuHeader, enabled, visibility);
                    }
                }

                if (isEd == null || !((bool)isEd))
                {
                    if (FrontalESViewport != null && FrontalESViewport.AttachedMenuItemsInsertOne != null)
                    {
                        SetMenuEnabled(((XvaMenuItemsControlViewModel)FrontalESViewport.AttachedMenuItemsInsertOne).MenuItems,
                        menuHeader, enabled, visibility);
                    }
                }
            }
            else
            {
                if (isEd == null || (bool)isEd)
                {
                    if (LateralEDViewport != null && LateralEDViewport.AttachedMenuItemsInsertOne != null)
                    {
                        SetMenuEnabled(((XvaMenuItemsControlViewModel)LateralEDViewport.AttachedMenuItemsInsertOne).MenuItems,
                        menuHeader, enabled, visibility);
                    }
                }

                if (isEd == null || !((bool)isEd))
                {
                    if (LateralESViewport != null && LateralESViewport.AttachedMenuItemsInsertOne != null)
                    {
                        SetMenuEnabled(((XvaMenuItemsControlViewModel)LateralESViewport.AttachedMenuItemsInsertOne).MenuItems,
                        menuHeader, enabled, visibility);
                    }
                }
            }
        }

        /// <summary>
        /// Setting the property to null raises a change, and the queued restore raises a second
        /// one. Bound views therefore see the editor removed and then returned, rather than one
        /// notification that keeps the same reference.
        /// </summary>
        public void RefreshFrontalEDDefineEdit()
        {
            // The instance must be captured before the property is cleared, because the queued
            // action runs after the field has become null.
            var tempFrontalEDDefineEdit = m_FrontalEDViewportDefineEdit;

            FrontalEDViewportDefineEdit = null;

            // The restore is queued on the calling thread's dispatcher at Normal priority, so it
            // runs after the null value has been handled by the current pass.
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)(() =>
            {
                FrontalEDViewportDefineEdit = tempFrontalEDDefineEdit;
                // Events on the restored editor stay locked while this viewport has no
                // MeasDefineEdit. The check runs inside the queued action, so it uses the
                // viewport's state at that time, not at the time of the call. An empty slot has
                // no editor to lock.
                if (FrontalEDViewportDefineEdit != null)
                {
                    FrontalEDViewportDefineEdit.LockEvents = FrontalEDViewport.MeasDefineEdit == null;
                }
            }));
        }

        public void RefreshFrontalESDefineEdit()
        {
            var tempFrontalESDefineEdit = m_FrontalESViewportDefineEdit;

            FrontalESViewportDefineEdit = null;

            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)(() =>
            {
                FrontalESViewportDefineEdit = tempFrontalESDefineEdit;
                if (FrontalESViewportDefineEdit != null)
                {
                    FrontalESViewportDefineEdit.LockEvents = FrontalESViewport.MeasDefineEdit == null;
                }
            }));
        }

        /// <summary>
        /// Same clear-and-restore pattern as the frontal methods. Here the restore step leaves the
        /// editor's LockEvents as it was.
        /// </summary>
        public void RefreshLateralEDDefineEdit()
        {
            var tempLateralEDDefineEdit = m_LateralEDViewportDefineEdit;

            LateralEDViewportDefineEdit = null;

            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)(() =>
            {
                LateralEDViewportDefineEdit = tempLateralEDDefineEdit;
            }));
        }

        public void RefreshLateralESDefineEdit()
        {
            var tempLateralESDefineEdit = m_LateralESViewportDefineEdit;

            LateralESViewportDefineEdit = null;

            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)(() =>
            {
                LateralESViewportDefineEdit = tempLateralESDefineEdit;
            }));
        }

        /// <summary>
        /// For each slot, the menu items are cleared first, then the viewport's handlers, then the
        /// viewing model's handlers. The base handlers are cleared before any slot.
        /// </summary>
        public override void ClearAllEventHandlers()
        {
            base.ClearAllEventHandlers();

            if (FrontalEDViewport != null)
            {
                // The 'as' cast gives null when no menu, or a different menu type, is attached,
                // and ClearMenuItems ignores null.
                ClearMenuItems(FrontalEDViewport.AttachedMenuItemsInsertOne as XvaMenuItemsControlViewModel);
                FrontalEDViewport.ClearAllEventHandlers();
            }

            if (FrontalEDViewingViewModel != null)
            {
                FrontalEDViewingViewModel.ClearAllEventHandlers();
            }

            if (FrontalESViewport != null)
            {
                ClearMenuItems(FrontalESViewport.AttachedMenuItemsInsertOne as XvaMenuItemsControlViewModel);
                FrontalESViewport.ClearAllEventHandlers();
            }

            if (FrontalESViewingViewModel != null)
            {
                FrontalESViewingViewModel.ClearAllEventHandlers();
            }

            if (LateralEDViewport != null)
            {
                ClearMenuItems(LateralEDViewport.AttachedMenuItemsInsertOne as XvaMenuItemsControlViewModel);
                LateralEDViewport.ClearAllEventHandlers();
            }

            if (LateralEDViewingViewModel != null)
            {
                LateralEDViewingViewModel.ClearAllEventHandlers();
            }

            if (LateralESViewport != null)
            {
                ClearMenuItems(LateralESViewport.AttachedMenuItemsInsertOne as XvaMenuItemsControlViewModel);
                LateralESViewport.ClearAllEventHandlers();
            }

            if (LateralESViewingViewModel != null)
            {
                LateralESViewingViewModel.ClearAllEventHandlers();
            }
        }

        /// <summary>
        /// Any ProjectionType outside the four slots maps to no editor, so callers get null instead
        /// of an exception.
        /// </summary>
        public VentricleAnalysisDefineEdit GetDefineEdit(ProjectionType type)
        {
            switch (type)
            {
                case ProjectionType.FrontalEd: return FrontalEDViewportDefineEdit;
                case ProjectionType.FrontalEs: return FrontalESViewportDefineEdit;
                case ProjectionType.LateralEd: return LateralEDViewportDefineEdit;
                case ProjectionType.LateralEs: return LateralESViewportDefineEdit;
            }

            return null;
        }

        public XvaViewingViewModel FrontalEDViewingViewModel { get; protected set; }

        public XvaViewingViewModel FrontalESViewingViewModel { get; protected set; }

        public XvaViewingViewModel LateralEDViewingViewModel { get; protected set; }

        public XvaViewingViewModel LateralESViewingViewModel { get; protected set; }

        /// <summary>
        /// Each slot shows only its viewing model's first viewport. It returns null while the
        /// Viewports list is null or empty.
        /// </summary>
        public ViewportViewModel LateralEDViewport
        {
            get
            {
                return LateralEDViewingViewModel.Viewports != null &&
                LateralEDViewingViewModel.Viewports.Count > 0 ?
                    LateralEDViewingViewModel.Viewports[0] : null;
            }
        }

        public ViewportViewModel LateralESViewport
        {
            get
            {
                return LateralESViewingViewModel.Viewports != null &&
                LateralESViewingViewModel.Viewports.Count > 0 ?
                    LateralESViewingViewModel.Viewports[0] : null;
            }
        }

        public ViewportViewModel FrontalEDViewport
        {
            get
            {
                return FrontalEDViewingViewModel.Viewports != null &&
                    FrontalEDViewingViewModel.Viewports.Count > 0 ?
                    FrontalEDViewingViewModel.Viewports[0] : null;
            }
        }

        public ViewportViewModel FrontalESViewport
        {
            get
            {
                return FrontalESViewingViewModel.Viewports != null &&
                FrontalESViewingViewModel.Viewports.Count > 0 ?
                    FrontalESViewingViewModel.Viewports[0] : null;
            }
        }

        /// <summary>
        /// The four editor setters raise a change on every assignment, even when the same instance
        /// is assigned again. The refresh methods rely on this to send their clear and restore
        /// notifications.
        /// </summary>
        public VentricleAnalysisDefineEdit LateralEDViewportDefineEdit
        {
            get
            {
                return m_LateralEDViewportDefineEdit;
            }

            set
            {
                m_LateralEDViewportDefineEdit = value;
                RaisePropertyChanged("LateralEDViewportDefineEdit");
            }
        }

        public VentricleAnalysisDefineEdit LateralESViewportDefineEdit
        {
            get
            {
                return m_LateralESViewportDefineEdit;
            }

            set
            {
                m_LateralESViewportDefineEdit = value;
                RaisePropertyChanged("LateralESViewportDefineEdit");
            }
        }

        public VentricleAnalysisDefineEdit FrontalEDViewportDefineEdit
        {
            get
            {
                return m_FrontalEDViewportDefineEdit;
            }

            set
            {
                m_FrontalEDViewportDefineEdit = value;
                RaisePropertyChanged("FrontalEDViewportDefineEdit");
            }
        }

        public VentricleAnalysisDefineEdit FrontalESViewportDefineEdit
        {
            get
            {
                return m_FrontalESViewportDefineEdit;
            }

            set
            {
                m_FrontalESViewportDefineEdit = value;
                RaisePropertyChanged("FrontalESViewportDefineEdit");
            }
        }

        /// <summary>
        /// Unlike the other setters, this one raises a change only when the value actually changes.
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                return m_SelectedIndex;
            }

            set
            {
                if (m_SelectedIndex == value)
                {
                    return;
                }

                m_SelectedIndex = value;
                RaisePropertyChanged("SelectedIndex");
            }
        }

        /// <summary>
        /// Attaches the specified element.
        /// </summary>
        /// <param name="isFrontal">if set to <c>true</c> [is frontal].</param>
        public void Attach(bool isFrontal)
        {
            // Only the ED editor of the chosen side is checked. The signal is sent when that
            // editor exists and either has no drawing helper or its helper reports
            // IsMainViewport(null). With no ED editor on that side nothing happens.
            if ((isFrontal &&
                FrontalEDViewportDefineEdit != null &&
                (FrontalEDViewportDefineEdit.ContourDrawingHelper == null ||
                FrontalEDViewportDefineEdit.ContourDrawingHelper.IsMainViewport(null))) ||
                (!isFrontal &&
                LateralEDViewportDefineEdit != null &&
                (LateralEDViewportDefineEdit.ContourDrawingHelper == null ||
                LateralEDViewportDefineEdit.ContourDrawingHelper.IsMainViewport(null))))
            {
                // The flag is pulsed: listeners get a change with true and then with false, and
                // the property always ends false. A binding must react to the true notification,
                // not to the final value.
                Action action = () =>
                {
                    if (isFrontal)
                    {
                        AttachElementFrontal = true;
                        RaisePropertyChanged("AttachElementFrontal");
                        AttachElementFrontal = false;
                        RaisePropertyChanged("AttachElementFrontal");
                    }
                    else
                    {
                        AttachElementLateral = true;
                        RaisePropertyChanged("AttachElementLateral");
                        AttachElementLateral = false;
                        RaisePropertyChanged("AttachElementLateral");
                    }
                };

                // Queued at Render priority on the calling thread's dispatcher, so the pulse comes
                // after the current work rather than inside this call.
                Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Render, action);
            }
        }

        /// <summary>
        /// The setter raises a change each time, but menus already built keep the swap entry they
        /// were created with.
        /// </summary>
        public bool IsLateralAvailable
        {
            get
            {
                return m_IsLateralAvailable;
            }

            set
            {
                m_IsLateralAvailable = value;
                RaisePropertyChanged("IsLateralAvailable");
            }
        }

        public IXvaSession XvaSession { get; set; }

        public bool AttachElementFrontal { get; set; }

        public bool AttachElementLateral { get; set; }

        public bool IsPreloading { get; private set; }

        /// <summary>
        /// The four full-screen state properties are plain stored values that raise a change on
        /// every set.
        /// </summary>
        public FullscreenState FrontalEdFullScreenState
        {
            get
            {
                return m_FrontalEdFullScreenState;
            }

            set
            {
                m_FrontalEdFullScreenState = value;
                RaisePropertyChanged("FrontalEdFullScreenState");
            }
        }

        public FullscreenState FrontalEsFullScreenState
        {
            get
            {
                return m_FrontalEsFullScreenState;
            }

            set
            {
                m_FrontalEsFullScreenState = value;
                RaisePropertyChanged("FrontalEsFullScreenState");
            }
        }

        public FullscreenState LateralEdFullScreenState
        {
            get
            {
                return m_LateralEdFullScreenState;
            }

            set
            {
                m_LateralEdFullScreenState = value;
                RaisePropertyChanged("LateralEdFullScreenState");
            }
        }

        public FullscreenState LateralEsFullScreenState
        {
            get
            {
                return m_LateralEsFullScreenState;
            }

            set
            {
                m_LateralEsFullScreenState = value;
                RaisePropertyChanged("LateralEsFullScreenState");
            }
        }

        /// <summary>
        /// Exchanges both the viewing models and the editors of two slots. Example:
        /// SwapProjections(FrontalEd, LateralEd) with models A and B and editors a and b leaves
        /// FrontalEd holding B and b, and LateralEd holding A and a. SetViewModel and the
        /// ProjectionType updates give each moved object the type of its new slot.
        /// </summary>
        public void SwapProjections(ProjectionType projection1, ProjectionType projection2)
        {
            var viewingViewModel1 = GetViewModel(projection1);
            var viewingViewModel2 = GetViewModel(projection2);

            SetViewModel(projection1, viewingViewModel2);
            SetViewModel(projection2, viewingViewModel1);

            var de1 = GetDefineEdit(projection1);
            var de2 = GetDefineEdit(projection2);

            // Fields are written without notification. After this line both slots briefly hold
            // de2, and listeners must not see that intermediate state.
            SetSilentDefineEdit(projection1, de2);

            if (de2 != null)
            {
                de2.XvaStateInfo.ProjectionType = projection1;
                // Each moved editor gets its new projection type and is detached from its old
                // viewport with DetachViewport(false).
                de2.DetachViewport(false);
            }

            SetSilentDefineEdit(projection2, de1);

            if (de1 != null)
            {
                de1.XvaStateInfo.ProjectionType = projection2;
                de1.DetachViewport(false);
            }

            // Notifications are raised only after both slots are consistent: viewing models first,
            // then editors.
            RaiseViewingViewModelChanged(projection1);
            RaiseViewingViewModelChanged(projection2);

            RaiseViewportDefineEditChanged(projection1);
            RaiseViewportDefineEditChanged(projection2);
        }

        /// <summary>
        /// Moves the content of 'from' into 'to' and leaves 'from' empty. The view models are
        /// exchanged, the model now in 'to' comes from 'from', and the model that ends in 'from'
        /// has its image set removed. The editor from 'from' goes to 'to' and is detached. The
        /// editor that was in 'to' has its ventricle contours deleted, and the 'from' slot ends
        /// with no editor.
        /// </summary>
        public void MoveProjection(ProjectionType from, ProjectionType to)
        {
            var fromDefineEdit = GetDefineEdit(from);
            var toDefineEdit = GetDefineEdit(to);

            var fromViewingViewModel = GetViewModel(from);
            var toViewingViewModel = GetViewModel(to);

            SetViewModel(to, fromViewingViewModel);
            SetViewModel(from, toViewingViewModel);

            // Runs after the exchange, so it acts on the model that came from 'to'. That model
            // must have a first viewport, because its ImageSetId is read here.
            GetViewModel(from).RemoveImageSet(GetViewportViewModel(from).ImageSetId, false);

            SetSilentDefineEdit(to, fromDefineEdit);

            SetSilentDefineEdit(from, toDefineEdit);

            // The displaced editor is stamped with 'from' and its ventricle contours deleted
            // before the slot is emptied below.
            if (toDefineEdit != null)
            {
                toDefineEdit.XvaStateInfo.ProjectionType = from;
                toDefineEdit.DeleteContours(true, true, AnalysisMode.VentricleContour);
            }

            if (fromDefineEdit != null)
            {
                fromDefineEdit.XvaStateInfo.ProjectionType = to;
                fromDefineEdit.DetachViewport(false);
            }

            // Unlike SetSilentDefineEdit, this raises a change, so 'from' is notified here and
            // again by the raise that follows.
            SetDefineEdit(from, null);

            // Here editors are announced before viewing models, the opposite order to
            // SwapProjections.
            RaiseViewportDefineEditChanged(to);
            RaiseViewportDefineEditChanged(from);

            RaiseViewingViewModelChanged(to);
            RaiseViewingViewModelChanged(from);
        }

        private ViewportViewModel GetViewportViewModel(ProjectionType type)
        {
            switch (type)
            {
                case ProjectionType.FrontalEd: return FrontalEDViewport;
                case ProjectionType.FrontalEs: return FrontalESViewport;
                case ProjectionType.LateralEd: return LateralEDViewport;
                case ProjectionType.LateralEs: return LateralESViewport;
            }

            return null;
        }

        private XvaViewingViewModel GetViewModel(ProjectionType type)
        {
            switch (type)
            {
                case ProjectionType.FrontalEd: return FrontalEDViewingViewModel;
                case ProjectionType.FrontalEs: return FrontalESViewingViewModel;
                case ProjectionType.LateralEd: return LateralEDViewingViewModel;
                case ProjectionType.LateralEs: return LateralESViewingViewModel;
            }

            return null;
        }

        /// <summary>
        /// value must not be null, because its ProjectionType is set after the switch. An unknown
        /// type leaves every slot unchanged but still stamps that type on value.
        /// </summary>
        public void SetViewModel(ProjectionType type, XvaViewingViewModel value)
        {
            switch (type)
            {
                case ProjectionType.FrontalEd: FrontalEDViewingViewModel = value; break;
                case ProjectionType.FrontalEs: FrontalESViewingViewModel = value; break;
                case ProjectionType.LateralEd: LateralEDViewingViewModel = value; break;
                case ProjectionType.LateralEs: LateralESViewingViewModel = value; break;
            }

            value.ProjectionType = type;
        }

        /// <summary>
        /// Writes only the backing field and raises nothing. Callers must raise
        /// RaiseViewportDefineEditChanged once all slots are set.
        /// </summary>
        private void SetSilentDefineEdit(ProjectionType type, VentricleAnalysisDefineEdit value)
        {
            switch (type)
            {
                case ProjectionType.FrontalEd: m_FrontalEDViewportDefineEdit = value; break;
                case ProjectionType.FrontalEs: m_FrontalESViewportDefineEdit = value; break;
                case ProjectionType.LateralEd: m_LateralEDViewportDefineEdit = value; break;
                case ProjectionType.LateralEs: m_LateralESViewportDefineEdit = value; break;
            }
        }

        /// <summary>
        /// Goes through the public properties, so each assignment raises its change notification at
        /// once.
        /// </summary>
        private void SetDefineEdit(ProjectionType type, VentricleAnalysisDefineEdit value)
        {
            switch (type)
            {
                case ProjectionType.FrontalEd: FrontalEDViewportDefineEdit = value; break;
                case ProjectionType.FrontalEs: FrontalESViewportDefineEdit = value; break;
                case ProjectionType.LateralEd: LateralEDViewportDefineEdit = value; break;
                case ProjectionType.LateralEs: LateralESViewportDefineEdit = value; break;
            }
        }

        private void RaiseViewingViewModelChanged(ProjectionType type)
        {
            switch (type)
            {
                case ProjectionType.FrontalEd: RaisePropertyChanged("FrontalEDViewingViewModel"); break;
                case ProjectionType.FrontalEs: RaisePropertyChanged("FrontalESViewingViewModel"); break;
                case ProjectionType.LateralEd: RaisePropertyChanged("LateralEDViewingViewModel"); break;
                case ProjectionType.LateralEs: RaisePropertyChanged("LateralESViewingViewModel"); break;
            }
        }

        private void RaiseViewportDefineEditChanged(ProjectionType type)
        {
            switch (type)
            {
                case ProjectionType.FrontalEd: RaisePropertyChanged("FrontalEDViewportDefineEdit"); break;
                case ProjectionType.FrontalEs: RaisePropertyChanged("FrontalESViewportDefineEdit"); break;
                case ProjectionType.LateralEd: RaisePropertyChanged("LateralEDViewportDefineEdit"); break;
                case ProjectionType.LateralEs: RaisePropertyChanged("LateralESViewportDefineEdit"); break;
            }
        }

        private void ClearMenuItems(XvaMenuItemsControlViewModel menuControl)
        {
            if (menuControl != null)
            {
                menuControl.MenuItems.Clear();
            }
        }

        /// <summary>
        /// Depth-first search by exact header text, so callers must pass the same localized text
        /// the item shows. A match updates that item and stops scanning its own level. A match
        /// found inside a child list does not stop the outer loop, so later siblings are still
        /// checked.
        /// </summary>
        private void SetMenuEnabled(IEnumerable<MenuItem> menuItems, string header, bool enabled, Visibility visibility)
        {
            foreach (MenuItem mi in menuItems)
            {
                if (mi.Header == header)
                {
                    mi.IsEnabled = enabled;
                    mi.Visibility = visibility;
                    return;
                }
                else if (mi.Children != null)
                {
                    SetMenuEnabled(mi.Children, header, enabled, visibility);
                }
            }
        }

        /// <summary>
        /// Adds one entry for the viewport, keyed by its InstanceId. A null viewport adds nothing.
        /// </summary>
        private void UpdateCalStateInfoViewportStateInfo(CalStateInfo calStateInfo, ViewportViewModel viewport, VentricleAnalysis.DefineEdit.VentricleAnalysisDefineEdit defineEdit)
        {
            if (viewport == null)
            {
                return;
            }

            ContourDrawingHelper contourDrawingHelper = null;
            IImageFrame frame = null;
            if (defineEdit != null)
            {
                contourDrawingHelper = defineEdit.ContourDrawingHelper;
            }

            // The frame comes from the editor's drawing helper at the viewport's TimeFrameNumber.
            // With no editor or no helper, CurrentFrame is stored as null.
            if (contourDrawingHelper != null)
            {
                frame = contourDrawingHelper.GetFrame(false, viewport.TimeFrameNumber);
            }

            // Viewports with no image set (Guid.Empty) are left out, so they do not count as
            // active in the calibration state.
            if (viewport.ImageSetId != Guid.Empty)
            {
                calStateInfo.ViewportStateInfo.Add(viewport.InstanceId,
                                 new CalViewportStateInfo
                                 {
                                     CurrentFrame = frame,
                                     IsLooping = viewport.IsLooping,
                                     IsSelected = viewport.IsSelected
                                 });
            }
        }

        /// <summary>
        /// Rebuilds both calibration states from scratch. The frontal ED and ES viewports feed the
        /// frontal state and the lateral pair feeds the lateral state. Example: frontal ED shows an
        /// image while frontal ES has Guid.Empty, so the frontal state gets one entry and its
        /// calibration keeps running.
        /// </summary>
        public void UpdateCalStateInfoViewportStateInfo()
        {
            // Clearing first keeps entries from viewports that were emptied or swapped away from
            // lingering.
            m_FrontalCalStateInfo.ViewportStateInfo.Clear();
            m_LateralCalStateInfo.ViewportStateInfo.Clear();

            UpdateCalStateInfoViewportStateInfo(
                m_FrontalCalStateInfo,
                FrontalEDViewport,
                FrontalEDViewportDefineEdit);

            UpdateCalStateInfoViewportStateInfo(
                m_FrontalCalStateInfo,
                FrontalESViewport,
                FrontalESViewportDefineEdit);

            UpdateCalStateInfoViewportStateInfo(
                m_LateralCalStateInfo,
                LateralEDViewport,
                LateralEDViewportDefineEdit);

            UpdateCalStateInfoViewportStateInfo(
                m_LateralCalStateInfo,
                LateralESViewport,
                LateralESViewportDefineEdit);

            // A side that is still calibrating but has no viewport with an image left ends its
            // calibration with FinishCalibration(false).
            if (m_FrontalCalStateInfo.ViewportStateInfo.Count == 0 && m_FrontalCalStateInfo.IsCalibrating)
            {
                m_FrontalCalStateInfo.FinishCalibration(false);
            }

            if (m_LateralCalStateInfo.ViewportStateInfo.Count == 0 && m_LateralCalStateInfo.IsCalibrating)
            {
                m_LateralCalStateInfo.FinishCalibration(false);
            }
        }

        #region Private members
        private VentricleAnalysisDefineEdit m_LateralEDViewportDefineEdit;

        private VentricleAnalysisDefineEdit m_LateralESViewportDefineEdit;

        private VentricleAnalysisDefineEdit m_FrontalEDViewportDefineEdit;

        private VentricleAnalysisDefineEdit m_FrontalESViewportDefineEdit;

        private int m_SelectedIndex;

        private bool m_IsLateralAvailable;

        private FullscreenState m_FrontalEdFullScreenState;

        private FullscreenState m_FrontalEsFullScreenState;

        private FullscreenState m_LateralEdFullScreenState;

        private FullscreenState m_LateralEsFullScreenState;

        /// <summary>
        /// Assigned once in the constructor. Only their contents are rebuilt, by
        /// UpdateCalStateInfoViewportStateInfo.
        /// </summary>
        private readonly CalStateInfo m_FrontalCalStateInfo;

        private readonly CalStateInfo m_LateralCalStateInfo;

        #endregion
    }
}
