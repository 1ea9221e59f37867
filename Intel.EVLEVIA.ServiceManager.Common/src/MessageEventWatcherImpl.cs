/*
 * Subscribes to WMI EVLEVIA_MessageEvent notifications in the root\\SynoLor namespace and raises
 * each one again as an EvleviaMessage through EventArrived. The constructor builds the query,
 * filtered by application ID if one is given, and attaches the handler. Start begins delivery,
 * Stop ends it and swallows any exception, and Dispose releases the watcher.
 */
using System;
using System.Management;
using Intel.EVLEVIA.Utils;
using System.Globalization;

namespace Intel.EVLEVIA.ServiceManager.Common
{
    public sealed class MessageEventWatcherImpl : IDisposable
    {
        public MessageEventWatcherImpl() : this(null) { }

        public MessageEventWatcherImpl(string appId)
        {
            // A null or empty ID subscribes to message events from every application.
            if (String.IsNullOrEmpty(appId))
            {
                _watcher = new ManagementEventWatcher("root\\SynoLor", "SELECT * FROM EVLEVIA_MessageEvent");
            }
            else
            {
                // Will send WMI event only for a specific application ID
                var query = String.Format(CultureInfo.InvariantCulture,
                    "SELECT * FROM EVLEVIA_MessageEvent WHERE ApplicationId = '{0}'",
                    appId.Replace("\\", "\\\\").Replace("'", "\\'"));
                // The query doubles backslashes before escaping quotes, so the escape characters
                // added for quotes are not doubled again; O'Neil becomes O\'Neil inside the quoted
                // literal.
                _watcher = new ManagementEventWatcher("root\\SynoLor", query);
            }

            _watcher.EventArrived += WatcherEventArrived;
        }

        private readonly ManagementEventWatcher _watcher;
        
        public event MessageEventArrivedEventHandler EventArrived;

        public void Start()
        {
            _watcher.Start();
        }

        public void Stop()
        {
            try
            {
                _watcher.Stop();
            }
            catch ( Exception )
            {
                // Stop() may throw exception if being invoked while attempting to deliver events ...
            }
        }

        /// <summary>
        /// Called by the watcher once per event. Each event property is cast directly to its
        /// expected type, and ApplicationId is parsed as a GUID string.
        /// </summary>
        private void WatcherEventArrived( object sender, EventArrivedEventArgs e )
        {
            var message = new EvleviaMessage
                              {
                                  ApplicationId = new Guid( ( string ) e.NewEvent["ApplicationId"] ),
                                  ApplicationName = ( string ) e.NewEvent["ApplicationName"],
                                  EventId = ( int ) e.NewEvent["EventId"],
                                  EventTitle = ( string ) e.NewEvent["EventTitle"],
                                  Message = ( string ) e.NewEvent["Message"],
                                  EventSeverityLevel = ( SeverityLevel ) ( int )e.NewEvent["EventSeverityLevel"],
                                  ApplicationSeverityLevel = ( SeverityLevel ) ( int )e.NewEvent["ApplicationSeverityLevel"],
                                  Timestamp = WmiUtils.ToDateTime( ( string ) e.NewEvent["Timestamp"] ),
                                  AlertDestination = ( AlertDestination ) e.NewEvent["AlertDestination"]
                              };

            // EventArrived is invoked without a null check, so a subscriber is expected to be
            // attached before Start.
            EventArrived( message );
        }

        /// <summary>
        /// Only disposes the watcher; it does not call Stop first and does not detach the handler.
        /// </summary>
        public void Dispose()
        {
            if (_watcher != null)
            {
                _watcher.Dispose();
            }
        }
    }
}
