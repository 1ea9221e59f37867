/*
 * Decides which notification type and application name each message uses. A static table gives
 * each message id a version tier and a notification type. GetNotificationType picks the row that
 * fits the running Windows version and falls back to BALLOON. The constructor fills a static map
 * from message id to application name, and GetAppType reads that map, falling back to
 * "alertcenter". GetAppType therefore needs an instance to have been constructed first.
 */
using System;
using System.Collections.Generic;

namespace Intel.EVLEVIA.Utils
{
  public class ToastCommon
  {
    /// <summary>
    /// Static, but every constructor call rebuilds it, so all instances share the map that the
    /// latest constructor created.
    /// </summary>
    private static Dictionary<MessagesId, string> _notificationAppHash;
    public static readonly string APP_ID = "Intel.EVLEVIA";

    private static readonly string AppUSB = "USBblocker";
    private static readonly string AppSW = "SWMonitor";
    private static readonly string AppPCH = "PCHealth";

    /// <summary>
    /// One row of the lookup table: a message id, a version tier (1 or 2 in the rows below) and the
    /// type to use on that tier.
    /// </summary>
    class NotificationTypeData
    {
      public MessagesId _id;
      public int _winVer;
      public NotificationType _type;

      public NotificationTypeData (MessagesId id, int winVer, NotificationType type)
      {
        _id = id;
        _winVer = winVer;
        _type = type;
      }
    }

    /// <summary>
    /// An id may appear once per tier. Ids listed only with tier 2 have no tier 1 row, so on lower
    /// versions GetNotificationType falls back to BALLOON for them.
    /// </summary>
    static List<NotificationTypeData> _notificationTypeData = new List<NotificationTypeData> ()
    {
      new NotificationTypeData(MessagesId.UsbBlockingDeviceBlocked, 1, NotificationType.USB_SPECIAL),
      new NotificationTypeData(MessagesId.UsbBlockingDeviceBlocked, 2, NotificationType.USB_SPECIAL),
      new NotificationTypeData(MessagesId.UnknownDeviceWasBlocked,  1, NotificationType.USB_SPECIAL),
      new NotificationTypeData(MessagesId.UnknownDeviceWasBlocked,  2, NotificationType.USB_SPECIAL),

      new NotificationTypeData(MessagesId.MonitoredSwNotRunning,    2, NotificationType.TOAST_SPECIFIC),
      new NotificationTypeData(MessagesId.MonitoredSwStoppedRunning,2, NotificationType.TOAST_SPECIFIC),
      new NotificationTypeData(MessagesId.HealthCenterTaskScheduleErrorFormattedMessage,2, NotificationType.TOAST_SPECIFIC),
      new NotificationTypeData(MessagesId.SettingsError,            2, NotificationType.TOAST_SPECIFIC),
      new NotificationTypeData(MessagesId.HealthCenterTaskScheduleError,2, NotificationType.TOAST_SPECIFIC),
      new NotificationTypeData(MessagesId.EnergySaverSleepWarning1,  2, NotificationType.TOAST_SPECIFIC),
      new NotificationTypeData(MessagesId.EnergySaverSleepWarning2,  2, NotificationType.TOAST_SPECIFIC),

      new NotificationTypeData(MessagesId.EnergySaverTaskSettingsErrorFormattedMessage,2, NotificationType.TOAST_GENERAL),
      new NotificationTypeData(MessagesId.EnergySaverTaskSettingsError,2, NotificationType.TOAST_GENERAL),
      new NotificationTypeData(MessagesId.FhsvcIsOffButServiceIsOn,  2, NotificationType.TOAST_GENERAL),
      new NotificationTypeData(MessagesId.MonitoredSwCorrupted,     2, NotificationType.TOAST_GENERAL),
      new NotificationTypeData(MessagesId.HealthCenterTaskCorrupted,2, NotificationType.TOAST_GENERAL),
      new NotificationTypeData(MessagesId.HealthCenterTaskSettingsErrorFormattedMessage,2, NotificationType.TOAST_GENERAL),
      new NotificationTypeData(MessagesId.HealthCenterTaskSettingsError,2,NotificationType.TOAST_GENERAL),
      new NotificationTypeData(MessagesId.HealthCenterCantGetAlarmClock,2, NotificationType.TOAST_GENERAL)
    };

    /// <summary>
    /// Returns the first row whose id matches and whose tier fits the running version, or null if
    /// none does. A version value of 8 or more selects tier 2, and anything lower selects tier 1.
    /// For example, on version 6 UnknownDeviceWasBlocked matches its tier 1 row, while
    /// SettingsError finds nothing.
    /// </summary>
    private NotificationTypeData typeData (MessagesId eventId)
    {
      NotificationTypeData ret = null;
      bool bIsWin10OrHigher = (int)WindowsVersion.Version >= 8;

      foreach (var item in _notificationTypeData)
      {
        // Take winVer into acount as well
        if (item._id == eventId)
        {
          if ((bIsWin10OrHigher && item._winVer == 2)
              || (!bIsWin10OrHigher && item._winVer == 1))
          {
            ret = item;
            break;
          }
        }
      }

      return ret;
    }

    /// <summary>
    /// Dictionary.Add throws on a repeated key, so each message id may be registered only once
    /// here.
    /// </summary>
    public ToastCommon()
    {
      _notificationAppHash = new Dictionary<MessagesId, string>();

      string platform = PlatformFeatureManager.Instance.MyPlatform; // Just in case we will need it in the future

      _notificationAppHash.Add(MessagesId.UsbBlockingDeviceBlocked, AppUSB);

      _notificationAppHash.Add(MessagesId.MonitoredSwNotRunning, AppSW);
      _notificationAppHash.Add(MessagesId.MonitoredSwStoppedRunning, AppSW);

      _notificationAppHash.Add(MessagesId.SettingsError, AppPCH);
      _notificationAppHash.Add(MessagesId.HealthCenterTaskScheduleErrorFormattedMessage, AppPCH);
      _notificationAppHash.Add(MessagesId.HealthCenterTaskScheduleError, AppPCH);
      _notificationAppHash.Add(MessagesId.HealthCenterTaskCorrupted, AppPCH);
      _notificationAppHash.Add(MessagesId.HealthCenterCantGetAlarmClock, AppPCH);
      _notificationAppHash.Add(MessagesId.HealthCenterTaskSettingsErrorFormattedMessage, AppPCH);
      _notificationAppHash.Add(MessagesId.HealthCenterTaskSettingsError, AppPCH);
      _notificationAppHash.Add(MessagesId.MonitoredSwCorrupted, AppSW);
    }

    public enum Commands
    {
      TOAST_QUIT = 0,
      TOAST_INFO = 1,
      TOAST_WARNING = 2,
      TOAST_ERROR = 3
    }
    /// <summary>
    /// The later names are aliases that share numeric values with the first six, so a value such as
    /// 3 cannot tell Desktop, Mobile and TOAST_SPECIFIC apart.
    /// </summary>
    public enum NotificationType
    {
      NONE = 0,
      BALLOON = 1,
      TOAST_GENERAL = 2,
      TOAST_SPECIFIC = 3,
      USB_SPECIAL = 4,
      AvastRequestReceived = 5,

      // Names that the tray and the toast programs use for the types above
      BaloonTip = BALLOON,
      Silent = NONE,
      Desktop = TOAST_SPECIFIC,
      Mobile = TOAST_SPECIFIC,
      Tablet = TOAST_GENERAL
    }

    /* Get notification type of the message for the current Windows version */
    public NotificationType GetNotificationType (MessagesId eventId)
    {
      // BALLOON is the result whenever typeData finds no row for this id on the running version.
      NotificationType ret = NotificationType.BALLOON;
      NotificationTypeData data = this.typeData (eventId);

      if (data != null)
      {
        ret = data._type;
      }

      return ret;
    }

    /// <summary>
    /// Ids that the constructor does not register, such as the EnergySaver messages, get the
    /// default "alertcenter".
    /// </summary>
    public string GetAppType (MessagesId eventId)
    {
      string ret = "alertcenter";

      if (_notificationAppHash.ContainsKey (eventId))
      {
        ret = _notificationAppHash[eventId];
      }

      return ret;
    }
  }
}
