/*
 * Probes Internet connectivity by resolving a fixed host name and fetching a fixed text file, then
 * caching the outcome. One instance, created lazily under a lock, holds the last result and the
 * time of the last probe. IsConnectedToInternet returns the cached result for 60 seconds, and a
 * full probe runs under the SyncCache lock, so concurrent callers wait for it to finish.
 * GetHostEntryAsync bounds the DNS lookup to five seconds, and the HTTP request has a ten-second
 * timeout.
 */
using System;
using System.Net;

namespace Intel.EVLEVIA.Security.Authenticode
{
    internal class NetworkListManager
    {
        private const string MsftDns = "dns.msftncsi.com";
        private const string MsftIp = "131.107.255.255";
        private const string MsftFile = "http://www.msftncsi.com/ncsi.txt";
        private const string MsftContents = "Microsoft NCSI";
        private bool _lastResult;
        private DateTime _lastChecked = DateTime.MinValue;
        /// <summary>
        /// Set once a DNS lookup times out or fails without completing; after that, every call
        /// returns the cached result without probing again.
        /// </summary>
        private bool _leak = false;
        private const int ValidIntervalSeconds = 60;

        private static volatile NetworkListManager _instance = null;
        private static readonly object SyncObject = new object();
        private static readonly object SyncCache = new object();

        private NetworkListManager()
        {
        }

        public static NetworkListManager Instance
        {
            get
            {
                // Double-check locking
                if (_instance == null)
                {
                    lock (SyncObject)
                    {
                        if (_instance == null)
                            _instance = new NetworkListManager();
                    }
                }

                return _instance;
            }
        }

        public bool IsConnectedToInternet
        {
            get
            {
                // Fast path taken under the lock, so a caller waits for any probe in progress.
                lock (SyncCache)
                {
                    // Example: a probe at 12:00:00 leaves the result cached until 12:01:00, so a
                    // call at 12:00:30 returns it at once.
                    if (_leak || (DateTime.Now < _lastChecked.AddSeconds(ValidIntervalSeconds)))
                    {
                        return _lastResult;
                    }
                }
                try
                {
                    lock (SyncCache)
                    {
                        // Checked again inside the lock, because another thread may have finished
                        // a probe between the two locks.
                        if (_leak || (DateTime.Now < _lastChecked.AddSeconds(ValidIntervalSeconds)))
                        {
                            return _lastResult;
                        }
                        // Recorded before the probe starts, so a failed or excepting probe is also
                        // cached for the full interval.
                        _lastChecked = DateTime.Now;
                        IPHostEntry ipHost = GetHostEntryAsync(MsftDns);
                        // Null means the lookup timed out or failed without completing; this case
                        // alone sets _leak.
                        if (ipHost == null)
                        {
                            _leak = true;
                            _lastResult = false;
                            return _lastResult;
                        }
                        if (ipHost.AddressList == null || ipHost.AddressList.Length == 0)
                        {
                            _lastResult = false;
                            return _lastResult;
                        }
                        // Only the first resolved address is compared, as text, with the expected
                        // address; any other answer counts as not connected.
                        if (!ipHost.AddressList[0].ToString().Equals(MsftIp))
                        {
                            _lastResult = false;
                            return _lastResult;
                        }

                        // The host resolved as expected, so the file is fetched; a timeout or
                        // error status throws WebException, which the catch handles.
                        var request = (HttpWebRequest)WebRequest.Create(MsftFile);
                        request.Timeout = 10000;
                        var response = (HttpWebResponse)request.GetResponse();
                        if (response.StatusCode != HttpStatusCode.OK)
                        {
                            response.Close();
                            _lastResult = false;
                            return _lastResult;
                        }
                        using (var sr = new System.IO.StreamReader(response.GetResponseStream()))
                        {
                            // The body must equal the expected text exactly and case-sensitively,
                            // so any difference gives false.
                            _lastResult = sr.ReadToEnd().Equals(MsftContents, StringComparison.InvariantCulture);
                            return _lastResult;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A WebException can carry an error response, which is closed here so its
                    // connection is released.
                    WebException webException = ex as WebException;
                    if (webException != null && webException.Response != null)
                    {
                        webException.Response.Close();
                    }

                    lock (SyncCache)
                    {
                        _lastResult = false;
                        return _lastResult;
                    }
                }
            }
        }

        private delegate IPHostEntry GetHostEntryHandler(string hostNameOrAddress);

        /// <summary>
        /// Runs Dns.GetHostEntry on a delegate's asynchronous call and waits up to five seconds; on
        /// timeout it returns null without ending the call.
        /// </summary>
        private static IPHostEntry GetHostEntryAsync(string hostNameOrAddress)
        {
            IAsyncResult result = null;
            try
            {
                var del = new GetHostEntryHandler(Dns.GetHostEntry);
                result = del.BeginInvoke(hostNameOrAddress, null, null);
                const int timeoutMilli = 5000;
                if (result.AsyncWaitHandle.WaitOne(timeoutMilli, false))
                {
                    if (result.AsyncWaitHandle != null)
                    {
                        result.AsyncWaitHandle.Close();
                    }
                    // EndInvoke returns the resolved entry, or rethrows any exception the lookup
                    // raised, which the catch below handles.
                    return del.EndInvoke(result);
                }
                return null;
            }
            catch (Exception)
            {
                try
                {
                    if (result != null)
                    {
                        // A lookup that completed but threw returns an empty IPHostEntry, whose
                        // null AddressList makes the caller report false without setting _leak.
                        if (result.AsyncWaitHandle != null && result.IsCompleted)
                        {
                            result.AsyncWaitHandle.Close();
                            return new IPHostEntry();
                        }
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
