/*
 * The version of Windows the program runs on. The values are the Windows version numbers (8.1 is
 * 9), so callers may also compare them as integers; Unknown is an older Windows or another
 * system. Several names stand for one version because callers of several versions use them.
 */
using System;
using Microsoft.Win32;

namespace Intel.EVLEVIA.Utils
{
    public enum OperatingSystemVersion
    {
        Unknown = 0,
        Windows7 = 7,
        Windows8 = 8,
        Windows81 = 9,
        Windows10 = 10,

        Seven = Windows7,
        Win7 = Windows7,
        Win8 = Windows8,
        WINDOWS_8 = Windows8
    }

    public static class WindowsVersion
    {
        private static readonly OperatingSystemVersion _version = GetVersion();

        public static OperatingSystemVersion Version
        {
            get { return _version; }
        }

        /// <summary>
        /// Windows 10 and later say so in the registry; older versions are told by
        /// Environment.OSVersion, which reports at most 6.2 to programs without a manifest.
        /// </summary>
        private static OperatingSystemVersion GetVersion()
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                return OperatingSystemVersion.Unknown;
            }

            try
            {
                using (var key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion"))
                {
                    if (key != null)
                    {
                        if (key.GetValue("CurrentMajorVersionNumber") is int)
                        {
                            return OperatingSystemVersion.Windows10;
                        }
                        if ("6.3".Equals(key.GetValue("CurrentVersion") as string))
                        {
                            return OperatingSystemVersion.Windows81;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            var osVersion = Environment.OSVersion.Version;
            if (osVersion.Major > 6 || (osVersion.Major == 6 && osVersion.Minor >= 2))
            {
                return OperatingSystemVersion.Windows8;
            }
            return osVersion.Major == 6 && osVersion.Minor == 1 ? OperatingSystemVersion.Windows7 : OperatingSystemVersion.Unknown;
        }
    }
}
