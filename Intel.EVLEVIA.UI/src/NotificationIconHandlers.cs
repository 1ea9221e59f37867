/*
 * The events of the tray icon (NotificationIcon) as the main window handles them: a double click
 * or a menu item, a USB unblock request with the device's name and id, and the news that an update
 * is available.
 */
namespace Intel.EVLEVIA.UI
{
    internal delegate void NotificationIconDoubleClickHandler();

    internal delegate void NotificationIconClickHandler();

    /// <summary>
    /// The quoted parts of the request message: the device's name, then its id.
    /// </summary>
    internal delegate void NotificationIconUsbUnblockRequestMessageArrivedHandler(string[] deviceInfo);

    internal delegate void NotificationIconUpdateAvailableMessageArrivedHandler();
}
