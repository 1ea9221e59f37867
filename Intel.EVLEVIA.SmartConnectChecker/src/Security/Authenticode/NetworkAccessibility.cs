using System;

namespace Intel.EVLEVIA.Security.Authenticode
{
    /// <summary>
    /// Singleton class, use this to check Network Status
    /// </summary>
    public sealed class NetworkAccessibility
    {
        private static readonly object SyncObject = new object();

        /// <summary>
        /// Volatile so the double-checked locking in Instance never exposes a partly built object.
        /// </summary>
        private static volatile NetworkAccessibility _instance = null;

        private NetworkAccessibility()
        {
        }

        /// <summary>
        /// Gets the instance of this singleton
        /// </summary>
        public static NetworkAccessibility Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (SyncObject)
                    {
                        if (_instance == null)
                        {
                            _instance = new NetworkAccessibility();
                        }
                    }
                }

                return _instance;
            }
        }

        /// <summary>
        /// Try to connet to an outside website, and return whether internet is available
        /// </summary>
        /// <returns>The internet availability</returns>
        public bool IsInternetAvailable()
        {
            try
            {
                // Checks for a connected adapter first so the DNS and HTTP probe are skipped when
                // there is none.
                if (!System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable())
                {
                    return false;
                }

                return NetworkListManager.Instance.IsConnectedToInternet;
            }
            catch (System.Exception)
            {
                // Any failure in the probe is reported as no internet.
                return false;
            }
        }
    }
}
