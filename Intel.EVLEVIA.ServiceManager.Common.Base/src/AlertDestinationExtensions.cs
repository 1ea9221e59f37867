/*
 * Alert destination bit flags, plus a test for whether a destination set covers one destination,
 * with zero standing for every destination.
 */
using System;

namespace Intel.EVLEVIA.ServiceManager.Common
{
    [Flags]
    public enum AlertDestination
    {
        All = 0,
        AlertCenter = 1,
        NotificationIcon = 2,
        UpdateUi = 4,

        // Names that callers of other versions use for the destinations above
        Default = All,
        UiAndLogsAndEmail = All,
        RemoteAndLocalUser = All,
        Tray = NotificationIcon,
        UiAlert = AlertCenter,
        UIOnly = AlertCenter,
        AlertsAndHistory = AlertCenter,
        MessageCenter = AlertCenter | NotificationIcon,
        UI = AlertCenter | NotificationIcon,
        Import = UpdateUi
    }

    public static class AlertDestinationExtensions
    {
        public static bool HasFlag(this AlertDestination targetVal, AlertDestination checkVal)
        {
            // A target of All (0) matches any check; otherwise every checked bit must be set, so 3
            // against UpdateUi (4) gives 3 & 4 = 0, which is false.
            return targetVal == AlertDestination.All || (targetVal & checkVal) == checkVal;
        }
    }
}
