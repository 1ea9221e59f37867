/*
 * Tracks EULA acceptance in the 32-bit HKLM registry view and reports it to the IUM server through
 * a periodic timer. EulaAccepted moves the stored status from NotAccepted to AcceptedNotSent and
 * starts the timer. Each tick rechecks the status and the platform, builds the JSON payload and
 * POSTs it. The timer stops once the status is anything other than AcceptedNotSent. Because the
 * status lives in the registry, a pending send survives restarts and is retried whenever
 * StartEulaAcceptedTimer runs.
 */
using System;
using System.Configuration;
using System.Net;
using System.Threading;
using Microsoft.Win32;
using EvleviaCommon;
using EvleviaServiceCore.PlatformDetection;
using EvleviaServiceCore.WebSocket;

namespace EvleviaServiceCore.IumEvents
{
    public class IumProcessor
    {
        private readonly IRegistryReader _registryReader;
        private readonly IHttpSendAndRecieve _httpSendAndRecieve;
        private readonly IEventWebSocket _webSocket;
        private readonly IPlatformDetection _platformDetection;

        public const string EulaRegKey = "EulaStatus";
        public const string ResellerRegKey = "ResellerId";
        public const string DefaultResellerId = "11111111-1111-1111-1111-111111111111";
        public const string IumServerUriSetting = "IumServerUri";

        /// <summary>
        /// Stored in the registry as its int value, so the member order must not change.
        /// DoesNotExist is only the default returned when the value is missing.
        /// </summary>
        public enum EulaStatus
        {
            NotAccepted,
            AcceptedNotSent,
            Sent,
            ModeNotSupported,
            DoesNotExist
        }

        struct IumEndpointData
        {
            public Uri ServerUri;
            public string PublicKey;
        }

        /// <summary>
        /// Built afresh on each access. The server address comes from the IumServerUri app setting,
        /// with a built-in default when the setting is absent. An invalid address throws
        /// UriFormatException, which happens inside HttpPostEvent's try block.
        /// </summary>
        private IumEndpointData IumEndpoint
        {
            get
            {
                return new IumEndpointData
                {
                    ServerUri = new Uri(ConfigurationManager.AppSettings[IumServerUriSetting] ?? "https://ium-api.example/ium/v3/events/"),
                    PublicKey = "YOUR_IUM_API_KEY"
                };
            }
        }

        /// <summary>
        /// Timer period in milliseconds: 3600 * 1000 = 3,600,000, which is one hour between
        /// retries.
        /// </summary>
        private int _eulaTimeout = 3600 * 1000; // one hour
        private readonly Timer _sendEulaTimer;

        public IumProcessor(IRegistryReader registryReader, IHttpSendAndRecieve httpSendAndRecieve,
            IEventWebSocket eventSocket, IPlatformDetection platformDetection)
        {
            _registryReader = registryReader;
            _httpSendAndRecieve = httpSendAndRecieve;
            _webSocket = eventSocket;
            _platformDetection = platformDetection;
            var timerCallback = new TimerCallback(SendEulaTimerCallback);
            // Setting both the due time and the period to Infinite keeps the timer disabled until
            // StartEulaAcceptedTimer is called.
            _sendEulaTimer = new Timer(timerCallback, null, Timeout.Infinite, Timeout.Infinite); // create timer but don't start it yet
        }

        /// <summary>
        /// Affects only later calls to StartEulaAcceptedTimer, which read the value when they
        /// reschedule.
        /// </summary>
        public void SetEulaTimeout(int timeout) { _eulaTimeout = timeout; }

        public void StartEulaAcceptedTimer()
        {
            // A due time of 0 runs the callback at once on a thread-pool thread, then again every
            // _eulaTimeout milliseconds until a callback disables the timer.
            _sendEulaTimer.Change(0, _eulaTimeout);
        }

        public void EulaAccepted()
        {
            Logger.WriteDebug("EulaAccepted IumEvent Called");
            // Any other status leaves both the status and the timer untouched, including
            // DoesNotExist when the registry value is missing, so repeated calls never resend.
            if (GetCurrentEulaStatus() == EulaStatus.NotAccepted)
            {
                SetCurrentEulaStatus(EulaStatus.AcceptedNotSent);
                StartEulaAcceptedTimer();
            }
        }

        private EulaStatus GetCurrentEulaStatus()
        {
            return (EulaStatus)_registryReader.GetValue(RegistryHive.LocalMachine, RegistryView.Registry32, "SOFTWARE\\Intel\\EVLEVIA Next", EulaRegKey, EulaStatus.DoesNotExist);
        }

        private void SetCurrentEulaStatus(EulaStatus newStatus)
        {
            _registryReader.SetValue(RegistryHive.LocalMachine, RegistryView.Registry32, "SOFTWARE\\Intel\\EVLEVIA Next", EulaRegKey, (int)newStatus);
        }

        /// <summary>
        /// The status check comes first, so a stopped or already-sent state halts the timer before
        /// any platform or network work is done.
        /// </summary>
        private void SendEulaTimerCallback(object state)
        {
            if (GetCurrentEulaStatus() != EulaStatus.AcceptedNotSent)
            {
                _sendEulaTimer.Change(Timeout.Infinite, Timeout.Infinite);
                return;
            }
            var evleviaType = _platformDetection.GetEvleviaType();
            // Any type other than EVLEVIA or SBB, such as SBC, is recorded as ModeNotSupported, so
            // later starts stop at the first check.
            if (evleviaType != EvleviaServiceCore.PlatformDetection.PlatformDetection.EVLEVIA && evleviaType != EvleviaServiceCore.PlatformDetection.PlatformDetection.SBB)
            {
                Logger.WriteDebug("Only send EULA Accepted to IUM for EVLEVIA or SBB mode");
                SetCurrentEulaStatus(EulaStatus.ModeNotSupported);
                _sendEulaTimer.Change(Timeout.Infinite, Timeout.Infinite);
                return;
            }
            // With no network the timer is left running, so the send is retried one period later.
            if (!_httpSendAndRecieve.GetIsNetworkAvailable())
            {
                Logger.WriteDebug("No network unable to send EULA Accepted to IUM");
                return;
            }

            string ium = CreateIumEulaEventJsonData();
            // A failed post leaves the status at AcceptedNotSent and the timer running, which
            // gives an hourly retry with the default period.
            if (HttpPostEvent(ium))
            {
                SetCurrentEulaStatus(EulaStatus.Sent);
                _sendEulaTimer.Change(Timeout.Infinite, Timeout.Infinite);
            }
        }

        private string CreateIumEulaEventJsonData()
        {
            // The reseller id is read from the same registry key and falls back to
            // DefaultResellerId when the value is missing.
            var resellerId = (string)_registryReader.GetValue(RegistryHive.LocalMachine, RegistryView.Registry32, "SOFTWARE\\Intel\\EVLEVIA Next", ResellerRegKey, DefaultResellerId);
            var eulaEvent = new EulaAcceptData(resellerId);
            return Serializer.SerializeToJson(eulaEvent);
        }

        private bool HttpPostEvent(string jsonData)
        {
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(IumEndpoint.ServerUri);
                request.ContentType = "application/json";
                request.Method = "POST";
                request.Headers.Add("api_key", IumEndpoint.PublicKey);
                // Any response that returns without an exception counts as success, and its body
                // is only logged. Every exception, including one for an error HTTP status, is
                // logged and reported as false.
                var responseValue = _httpSendAndRecieve.SendAndRecieve(request, jsonData);
                Logger.WriteDebug($"IUM Server Response Text : \n******    {responseValue}    \n******");
                return true;
            }
            catch (Exception e)
            {
                Logger.WriteDebug("Cannot contact IUM server", e);
                return false;
            }
        }
    }
}
