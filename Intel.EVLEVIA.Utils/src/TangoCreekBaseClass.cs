/*
 * Supplies shared identifiers and Windows helpers to derived classes through static members, so
 * nothing here needs an instance. The service offering id is picked by platform on every read,
 * while the domain and environment ids are fixed strings. GeoLocationHelper reads the user's
 * nation geo ID through a kernel32 call, and CommandStatus lists numeric result codes.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;

namespace Intel.EVLEVIA.Utils
{
    public abstract class TangoCreekBaseClass
    {
        protected static string _EvleviaServiceOfferingId;
        protected static string EvleviaServiceOfferingId
        {
            get
            {
                // The static field is overwritten on every read, so it follows the platform that
                // PlatformFeatureManager reports at that moment.
                _EvleviaServiceOfferingId = PlatformFeatureManager.Instance.MyPlatform == Platform.CloverTrail ? "53a1f998-0793-4615-9356-a4d2575d4c36" : "177383A2-EB7F-4753-AE6F-338D19A16275";
                return _EvleviaServiceOfferingId;
            }
        }


        protected TangoCreekBaseClass()
        {
        }

        protected static string EvleviaDomainId = "33DA0634-AF73-465D-9C05-F15FEA425952";
        protected static string EvleviaEnviormentId = "11111111-1111-1111-1111-111111111111";

        internal static class GeoLocationHelper
        {
            public static string GetMachineLocation()
            {
                // The integer is formatted with the invariant culture so its digits do not depend
                // on the thread's current culture.
                return NativeMethods.GetUserGeoID(GeoClass.Nation).ToString((IFormatProvider)CultureInfo.InvariantCulture);
            }

            internal enum GeoClass
            {
                Region = 14,
                Nation = 16
            }
        }

        /// <summary>
        /// OK is 0, the small codes and -1 are general failures, and the remaining codes form one
        /// block from 20482 to 20493.
        /// </summary>
        public enum CommandStatus
        {
            OK = 0,
            InternalError = 1,
            NoAvailableConnection = 2,
            UnknownServiceOffering = 20482,
            ServiceRequestError = 20483,
            RequestTimeout = 20484,
            ServiceInternalError = 20485,
            UpdateServiceBusy = 20486,
            UpdateServiceNotInstalled = 20487,
            ServiceProxyLoadError = 20488,
            BadParameter = 20489,
            NoAdminRight = 20490,
            SafeModeNotInstalled = 20491,
            DownloadError = 20492,
            InstallError = 20493,
            Error = -1
        }

        protected static class NativeMethods
        {
            /// <summary>
            /// SetLastError keeps the Win32 error code for Marshal.GetLastWin32Error, and
            /// ExactSpelling stops the marshaller from looking for A or W suffixed names.
            /// </summary>
            [DllImport("kernel32.dll", ExactSpelling = true, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
            internal static extern int GetUserGeoID(GeoLocationHelper.GeoClass geoClass);

            [DllImport("kernel32.dll")]
            internal static extern int GetGeoInfo(int geoid, int geoType,
              System.Text.StringBuilder lpGeoData, int cchData, int langid);

        }

    }
}
