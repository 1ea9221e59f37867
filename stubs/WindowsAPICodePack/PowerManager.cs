// Stand-in for PowerManager of the Windows API Code Pack (Microsoft.WindowsAPICodePack.ApplicationServices):
// the monitor power state and its change event. The display is a device this stand-in has no
// notifications from: the monitor counts as on, and the change event is kept for its subscribers
// but never raised here.
using System;

namespace Microsoft.WindowsAPICodePack.ApplicationServices
{
    public static class PowerManager
    {
        /// <summary>
        /// Whether the monitor is on.
        /// </summary>
        public static bool IsMonitorOn
        {
            get { return true; }
        }

        /// <summary>
        /// Raised when the monitor is turned on or off.
        /// </summary>
        public static event EventHandler IsMonitorOnChanged;
    }
}
