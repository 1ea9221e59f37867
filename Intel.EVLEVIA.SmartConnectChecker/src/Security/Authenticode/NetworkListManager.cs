/*
 * Decides whether the machine has working internet access. It resolves a known probe host name and
 * checks that the first address matches an expected IP, then downloads a small text file and
 * compares its body to expected text. A single lazily created instance keeps the last answer and
 * returns it for 60 seconds, and a lock lets only one caller probe at a time. A DNS lookup that
 * does not finish within five seconds sets a flag that pins the cached false answer for the rest
 * of the process. NetworkAccessibility calls IsConnectedToInternet only after seeing that some
 * network interface is up.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Intel.EVLEVIA.Security.Authenticode
{
    /// <summary>
    /// Singleton class, checks the network status and environment.
    /// Leak detection and DNS hijack detection are performed on this class.
    /// This instance will assume no network connectivity when and if DNS lookup times out.
    /// </summary>
    internal class NetworkListManager
    {
        private const string MsftDns = "dns.msftncsi.com";
        private const string MsftIp = "131.107.255.255";
        private const string MsftFile = "http://www.msftncsi.com/ncsi.txt";
        private const string MsftContents = "Microsoft NCSI";
        /// <summary>
        /// A result computed at second 0 is returned by every call made before second 60; the first
        /// call at or after second 60 probes again.
        /// </summary>
        private const int ValidIntervalSeconds = 60;

        /// <summary>
        /// SyncObject guards only instance creation; SyncCache serializes probes and updates to the
        /// cached fields.
        /// </summary>
        private static readonly object SyncObject = new object();
        private static readonly object SyncCache = new object();

        /// <summary>
        /// Volatile so a thread reading the instance outside the lock sees a fully built object.
        /// </summary>
        private static volatile NetworkListManager _instance = null;
        private bool _lastResult;
        /// <summary>
        /// MinValue makes the first call always run a probe.
        /// </summary>
        private DateTime _lastChecked = DateTime.MinValue;

        /// <summary>
        /// Never reset once set, so after one DNS timeout every later call returns false without
        /// probing.
        /// </summary>
        private bool _leak;

        /// <summary>
        /// Limit the scope of passing param.
        /// </summary>
        /// <param name="hostNameOrAddress">ip or dns</param>
        /// <returns>dns response</returns>
        private delegate IPHostEntry GetHostEntryHandler(string hostNameOrAddress);

        /// <summary>
        /// internal, don't do anything in the constructor except set defaults
        /// </summary>
        private NetworkListManager()
        {
        }

        /// <summary>
        /// Gets the instance of this singleton
        /// </summary>
        public static NetworkListManager Instance
        {
            get
            {
                // Checked once without the lock for speed, then again inside it so only one
                // instance is ever created.
                if (_instance == null)
                {
                    lock (SyncObject)
                    {
                        if (_instance == null)
                        {
                            _instance = new NetworkListManager();
                        }
                    }
                }

                return _instance;
            }
        }

        /// <summary>
        /// Gets a value indicating whether it is connected to internet. Performs internal caching.
        /// </summary>
        public bool IsConnectedToInternet
        {
            get
            {
                // Unlocked fast path; the check is repeated under the lock below.
                if (_leak || DateTime.Now < _lastChecked.AddSeconds(ValidIntervalSeconds))
                {
                    return _lastResult;
                }
                
                try
                {
                    lock (SyncCache)
                    {
                        // A caller that waited on the lock while another thread probed sees the
                        // new timestamp here and reuses that result instead of probing again.
                        if (_leak || DateTime.Now < _lastChecked.AddSeconds(ValidIntervalSeconds))
                        {
                            return _lastResult;
                        }

                        // Stamped before probing so that a failed or throwing probe is also cached
                        // for the full interval.
                        _lastChecked = DateTime.Now;
                        IPHostEntry ipHostEntry = GetHostEntryAsync(MsftDns);

                        // assume not connected in case of dns resolution timeout
                        if (ipHostEntry == null)
                        {
                            _leak = true;
                            _lastResult = false;
                            return _lastResult;
                        }

                        // test address exists
                        if (ipHostEntry.AddressList == null || ipHostEntry.AddressList.Length == 0)
                        {
                            // An entry with no addresses also comes back when a completed lookup
                            // threw, and it gives false without setting the leak flag, so probing
                            // resumes after the interval.
                            _lastResult = false;
                            return _lastResult;
                        }

                        // test address is correct
                        if (!ipHostEntry.AddressList[0].ToString().Equals(MsftIp))
                        {
                            _lastResult = false;
                            return _lastResult;
                        }

                        // Reached only when the first resolved address, as text, equals MsftIp
                        // exactly; any other addresses in the list are ignored.
                        HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(MsftFile);
                        webRequest.Timeout = 10 * 1000;

                        // The response is closed once checked or read; non-success statuses usually throw here
                        // and land in the catch below.
                        HttpWebResponse webResponse = (HttpWebResponse)webRequest.GetResponse();
                        if (webResponse.StatusCode != HttpStatusCode.OK)
                        {
                            webResponse.Close();
                            _lastResult = false;
                            return _lastResult;
                        }

                        using (var httpStream = new System.IO.StreamReader(webResponse.GetResponseStream()))
                        {
                            // Case-sensitive whole-body comparison, so any extra characters in the
                            // response make the result false.
                            _lastResult = httpStream.ReadToEnd().Equals(MsftContents, StringComparison.InvariantCulture);

                            return _lastResult;
                        }
                    }
                }
                catch (Exception ex)
                {
                    WebException webException = ex as WebException;
                    if (webException != null && webException.Response != null)
                    {
                        webException.Response.Close();
                    }

                    // The lock taken in the try is released as the exception leaves it, so it is
                    // taken again here to store the result.
                    lock (SyncCache)
                    {
                        _lastResult = false;
                        return _lastResult;
                    }
                }
            }
        }

        /// <summary>
        /// Runs Dns.GetHostEntry as an asynchronous delegate call and waits at most 5 seconds. It
        /// returns the entry on success and null on timeout, which makes the caller set the leak
        /// flag.
        /// </summary>
        private static IPHostEntry GetHostEntryAsync(string hostNameOrAddress)
        {
            IAsyncResult ar = null;
            try
            {
                GetHostEntryHandler getHostEntryHandler = new GetHostEntryHandler(Dns.GetHostEntry);
                ar = getHostEntryHandler.BeginInvoke(hostNameOrAddress, null, null);
                bool result = ar.AsyncWaitHandle.WaitOne(5 * 1000, false);

                if (result)
                {
                    if (ar.AsyncWaitHandle != null)
                    {
                        ar.AsyncWaitHandle.Close();
                    }

                    return getHostEntryHandler.EndInvoke(ar);
                }

                // On timeout EndInvoke is never called, so the lookup's eventual result is
                // dropped.
                return null;
            }
            catch (Exception)
            {
                try
                {
                    // A lookup that completed but whose EndInvoke threw, for example for an
                    // unknown host, yields an empty entry rather than null.
                    if (ar != null && ar.AsyncWaitHandle != null && ar.IsCompleted)
                    {
                        ar.AsyncWaitHandle.Close();
                        return new IPHostEntry();
                    }
                }
                catch (Exception)
                {
                    return null;
                }

                return null;
            }
        }
    }
}
