/*
 * Reports whether the Internet can be reached, through one shared instance created lazily under a
 * lock. IsInternetAvailable first asks the OS whether any network interface is up, and only then
 * uses the cached probe in NetworkListManager.
 */
using System;
using System.Net.NetworkInformation;

namespace Intel.EVLEVIA.Security.Authenticode
{
    /// <summary>
    /// Tells whether the Internet can be reached. It is a singleton
    /// </summary>
    public sealed class NetworkAccessibility
    {
        private NetworkAccessibility() { }


        public static NetworkAccessibility Instance
        {
            get
            {
                // Double-check locking
                if (_instance == null)
                {
                    lock (SyncObject)
                    {
                        if (_instance == null)
                            _instance = new NetworkAccessibility();

                    }
                }

                return _instance;
            }
        }

        private static volatile NetworkAccessibility _instance = null;
        private static readonly object SyncObject = new object();

        public bool IsInternetAvailable()
        {
            try
            {
                // Without any active network interface, the slower probe in NetworkListManager is
                // skipped.
                if (!NetworkInterface.GetIsNetworkAvailable())
                {
                    return false;
                }

                return NetworkListManager.Instance.IsConnectedToInternet;
            }
            catch (Exception)
            {
                // Any error from either check is reported as no Internet access.
                return false;
            }
        }
    }
}
