namespace Intel.EVLEVIA.UsbBlocker.UI.ViewModel
{
    /// <summary>
    /// view event handler with the window command flags
    /// </summary>
    /// <param name="window">window command</param>
    internal delegate void ViewEventHandler(WindowCommand window);
}
