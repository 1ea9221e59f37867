namespace Intel.EVLEVIA.UsbBlocker.UI.ViewModel
{
    /// <summary>
    /// window handling commands
    /// </summary>
    internal enum WindowCommand
    {
        /// <summary>
        /// call main window
        /// </summary>
        MainWindow,

        /// <summary>
        /// open main messages no policy
        /// </summary>
        MainNoIdWindow,

        /// <summary>
        /// call unblock window
        /// </summary>
        UnblockWindow,

        /// <summary>
        /// call request approval window
        /// </summary>
        RequestWindow,

        /// <summary>
        /// close window
        /// </summary>
        CloseWindow
    }
}
