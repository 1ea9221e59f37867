/*
 * The screen's scale from WPF's device-independent units to device pixels (1.25 at 120 dpi).
 */
using System;
using System.Drawing;

namespace Intel.EVLEVIA.Common.UI
{
    public static class DpiHelper
    {
        private const float StandardDpi = 96f;

        public static double DpiX
        {
            get
            {
                using (var graphics = Graphics.FromHwnd(IntPtr.Zero))
                {
                    return graphics.DpiX / StandardDpi;
                }
            }
        }
    }
}
