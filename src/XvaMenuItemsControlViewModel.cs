using System.Collections.Generic;
using System.Collections.ObjectModel;
using ZalnoVex.AnalysisApplication.Viewing;

namespace ZalnoVex.Xva.UI
{
    /// <summary>
    /// The analysis' own context menu items attached to a viewport. The items are found again by
    /// their header to enable, disable or hide them.
    /// </summary>
    public class XvaMenuItemsControlViewModel
    {
        #region Constructor

        public XvaMenuItemsControlViewModel(IEnumerable<MenuItem> menuItems)
        {
            MenuItems = new ObservableCollection<MenuItem>(menuItems);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Cleared when the viewport's handlers are cleared, so the menu no longer holds the
        /// analysis' commands.
        /// </summary>
        public ObservableCollection<MenuItem> MenuItems { get; private set; }

        #endregion
    }
}
