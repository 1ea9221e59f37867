namespace EvleviaCommon.Plugins
{
    public interface IPluginBase
    {
        /// <summary>
        /// The name of the plugin.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Full plugin display uri.
        /// </summary>
        /// <value>
        /// The full ui.
        /// </value>
        string DisplayUri { get; }

        /// <summary>
        /// Gets the compact ui, the displayUri but without all the NRM chrome around it.
        /// </summary>
        /// <value>
        /// The compact ui.
        /// </value>
        string CompactUri { get; }

        /// <summary>
        /// Gets the docked ui, the displayUri but without all the NRM chrome around it.
        /// </summary>
        /// <value>
        /// The docked ui.
        /// </value>
        string DockedUri { get; }

        /// <summary>
        /// Gets the home screen tile ui, the displayUri but without all the NRM chrome around it.
        /// </summary>
        /// <value>
        /// The home screen tile ui.
        /// </value>
        string HomeScreenTileUri { get; }

        /// <summary>
        /// The tooltip.
        /// </summary>
        /// <value>
        /// The tool tip.
        /// </value>
        string ToolTip { get; }

        /// <summary>
        /// Label for the context menu item for the full display uri.
        /// </summary>
        /// <value>
        /// The menu item label.
        /// </value>
        string MenuItemLabel { get; }

        /// <summary>
        /// Context menu item label, identical to the Full UI, used as a right click from the title to pull up a context menu 
        /// for the different user interfaces
        /// </summary>
        /// <value>
        /// The context menu item label.
        /// </value>
        string ContextMenuItemLabel { get; }

        /// <summary>
        /// Gets a value indicating whether this instance has full UI.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance has full UI; otherwise, <c>false</c>.
        /// </value>
        bool HasFullUi { get; }

        /// <summary>
        /// Gets a value indicating whether this instance has compact UI.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance has compact UI; otherwise, <c>false</c>.
        /// </value>
        bool HasCompactUi { get; }

        /// <summary>
        /// Gets a value indicating whether this instance has docked UI.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance has docked UI; otherwise, <c>false</c>.
        /// </value>
        bool HasDockedUi { get; }
    }
}
