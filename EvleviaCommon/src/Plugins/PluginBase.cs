namespace EvleviaCommon.Plugins
{
    public abstract class PluginBase 
    {
        private readonly string _name;

        /// <summary>
        /// Root constructor.
        /// </summary>
        /// <param name="name">The name of the plugin.  Must have value.</param>        
        protected PluginBase(string name)
        {
            _name = name;
        }

        /// <summary>
        /// Full plugin display uri.
        /// </summary>
        /// <value>
        /// The full ui.
        /// </value>
        public string DisplayUri { get; protected set; }

        /// <summary>
        /// Gets the compact ui, the displayUri but without all the NRM chrome around it.
        /// </summary>
        /// <value>
        /// The compact ui.
        /// </value>
        public string CompactUri { get; protected set; }

        /// <summary>
        /// Gets the docked ui, the displayUri but without all the NRM chrome around it.
        /// </summary>
        /// <value>
        /// The docked ui.
        /// </value>
        public string DockedUri { get; protected set; }

        /// <summary>
        /// Gets the home screen tile ui, the displayUri but without all the NRM chrome around it.
        /// </summary>
        /// <value>
        /// The home screen tile ui.
        /// </value>
        public string HomeScreenTileUri { get; protected set; }

        /// <summary>
        /// The tooltip.
        /// </summary>
        /// <value>
        /// The tool tip.
        /// </value>
        public string ToolTip { get; protected set; }

        /// <summary>
        /// Label for the context menu item for the full display uri.
        /// </summary>
        /// <value>
        /// The menu item label.
        /// </value>
        public string MenuItemLabel { get; protected set; }
      
        /// <summary>
        /// Context menu item label, identical to the Full UI, used as a right click from the title to pull up a context menu 
        /// for the different user interfaces
        /// </summary>
        /// <value>
        /// The context menu item label.
        /// </value>
        public string ContextMenuItemLabel { get; protected set; }

        /// <summary>
        /// Gets a value indicating whether this instance has full UI.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance has full UI; otherwise, <c>false</c>.
        /// </value>
        public bool HasFullUi { get; protected set; }

        /// <summary>
        /// Gets a value indicating whether this instance has compact UI.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance has compact UI; otherwise, <c>false</c>.
        /// </value>
        public bool HasCompactUi { get; protected set; }

        /// <summary>
        /// Gets a value indicating whether this instance has docked UI.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance has docked UI; otherwise, <c>false</c>.
        /// </value>
        public bool HasDockedUi { get; protected set; }

        public string Name
        {
            get { return _name; }
        }
    }
}
