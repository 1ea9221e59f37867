/*
 * Works out the running Windows release and the processor word size once, when an instance is
 * constructed. The constructor reads the PROCESSOR_ARCHITECTURE environment variable and
 * Environment.OSVersion into private fields. GetVersion then maps the platform and version numbers
 * onto OSVer. The getters and AtLeastVersion only read those cached results, so detecting again
 * takes a new instance.
 */
using System;

using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using System.Drawing.Imaging;
using Microsoft.Win32;

namespace Intel.EVLEVIA.Common.UI
{
    class OSVersion
    {
        /// <summary>
        /// AtLeastVersion compares the underlying values, so members must stay in release order.
        /// NOT_FOUND is lowest, so an unrecognised system fails every check except one against
        /// NOT_FOUND itself.
        /// </summary>
        public enum OSVer
        {
            NOT_FOUND,
            WIN_95,
            WIN_98SE,
            WIN_98,
            WIN_ME,
            NT_3_1,
            NT_4_0,
            WIN_2000,
            WIN_XP,
            VISTA,
            WIN_7,
            WIN_8,
            WIN_FUTURE
        }

        private int OSArchitecture;
        private int Major;
        private int Minor;
        private OSVer OSVersionEnum;
        private PlatformID Platform;
        private int Revision;

        public OSVersion()
        {
            OSArchitecture = 32;
            string arch =
                        Environment.GetEnvironmentVariable("PROCESSOR_ARCHITECTURE");
            if (!string.IsNullOrEmpty(arch))
            {
                // This compares only the first three characters and ignores case. "x86" gives 32,
                // any other value such as "AMD64" gives 64, and an unset or empty variable keeps
                // the default of 32.
                OSArchitecture = String.Compare(arch, 0, "x86", 0, 3, true) == 0 ? 32 : 64;
            }

            OperatingSystem osVersion = Environment.OSVersion;
            Platform = osVersion.Platform;

            Version version = osVersion.Version;
            Major = version.Major;
            Minor = version.Minor;
            Revision = version.Revision;

            // This must run last, because GetVersion reads Platform, Major, Minor and Revision.
            GetVersion();
        }

        public int GetOSArchitecture()
        {
            return OSArchitecture;
        }

        public OSVer GetOSVersion()
        {
            return OSVersionEnum;
        }

        /// <summary>
        /// On Windows 7, for example, AtLeastVersion(OSVer.VISTA) is true because WIN_7 comes after
        /// VISTA.
        /// </summary>
        public bool AtLeastVersion(OSVer ver)
        {
            bool result = false;
            if (OSVersionEnum >= ver)
                result = true;
            return result;
        }

        private void GetVersion()
        {
            OSVer ver = OSVer.NOT_FOUND;
            if (Platform == PlatformID.Win32Windows)
            {
                // The Win32Windows branch looks only at Minor: 0 is 95, 10 is the 98 family, and
                // 90 is ME. Any other minor value leaves NOT_FOUND.
                switch (Minor)
                {
                    case 0:
                        ver = OSVer.WIN_95;
                        break;
                    case 10:
                        if (Revision.ToString() == "2222A")
                        {
                            ver = OSVer.WIN_98SE;
                        }
                        else
                        {
                            ver = OSVer.WIN_98;
                        }
                        break;
                    case 90:
                        ver = OSVer.WIN_ME;
                        break;
                }
            }

            else if (Platform == PlatformID.Win32NT)
            {
                switch (Major)
                {
                    case 3:
                        ver = OSVer.NT_3_1;
                        break;
                    case 4:
                        ver = OSVer.NT_4_0;
                        break;
                    // 5.0 is Windows 2000, and every other 5.x minor value, such as 5.1 or 5.2,
                    // maps to WIN_XP.
                    case 5:
                        if (Minor == 0)
                            ver = OSVer.WIN_2000;
                        else
                            ver = OSVer.WIN_XP;
                        break;
                    case 6:
                        switch (Minor)
                        {
                            case 0:
                                ver = OSVer.VISTA;
                                break;
                            case 1:
                                ver = OSVer.WIN_7;
                                break;
                            case 2:
                                ver = OSVer.WIN_8;
                                break;
                            // 6.3 and any later 6.x minor value fall through to WIN_FUTURE.
                            default:
                                ver = OSVer.WIN_FUTURE;
                                break;
                        }
                        break;
                    // Major versions above 6 are WIN_FUTURE. Those below 3 stay NOT_FOUND, as do
                    // platforms that are neither Win32Windows nor Win32NT.
                    default:
                        if (Major > 6)
                            ver = OSVer.WIN_FUTURE;
                        break;
                }
            }

            OSVersionEnum = ver;
        }
    }
}
