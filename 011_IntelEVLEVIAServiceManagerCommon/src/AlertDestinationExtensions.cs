using System;

namespace Intel.EVLEVIA.ServiceManager.Common
{
    [Flags]
    public enum AlertDestination
    {
        All = 0,
        AlertCenter = 1,
        NotificationIcon = 2,
        UpdateUi = 4
    }

    public static class AlertDestinationExtensions
    {
        public static bool HasFlag(this AlertDestination targetVal, AlertDestination checkVal)
        {
            return targetVal == AlertDestination.All || (targetVal & checkVal) == checkVal;
        }
    }
}
