/*
 * What the program needs of the machine before it opens its window: Windows 7 or later
 * (App.ShutdownIfMinimumPlatformNotMet ends it with UnsupportedOperatingSystemErrorCode
 * otherwise).
 */
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.UI
{
    internal static class DependencyChecker
    {
        public static bool IsPlatformSupported
        {
            get { return WindowsVersion.Version >= OperatingSystemVersion.Windows7; }
        }
    }
}
