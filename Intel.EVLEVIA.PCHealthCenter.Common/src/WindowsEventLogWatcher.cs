using System;
using System.Diagnostics.Eventing.Reader;

namespace Intel.EVLEVIA.PCHealthCenter.Common
{
    /// <summary>
    /// Wraps one EventLogWatcher; the lock is static, so all instances share it.
    /// </summary>
    public sealed class WindowsEventLogWatcher : IDisposable
    {
        private static readonly object _locker = new object();
        // Held as IDisposable, so that the class loads where the event log types are missing (Mono).
        private IDisposable _watcher;

        public void StartWatchingForUpdates(string logPath, string query, EventHandler<EventRecordWrittenEventArgs> handler)
        {
            // The log is enabled and set to circular before subscribing; SaveChanges must be
            // called for the settings to take effect.
            var cfg = new EventLogConfiguration(logPath);
            cfg.IsEnabled = true;
            cfg.LogMode = EventLogMode.Circular;
            cfg.SaveChanges();//have to commit changes first

            EventLogQuery subscriptionQuery;

            lock (_locker)
            {
                subscriptionQuery = new EventLogQuery(logPath, PathType.LogName, query);

                // Any earlier subscription is stopped so only one handler stays attached.
                StopWatchingForUpdates();

                var watcher = new EventLogWatcher(subscriptionQuery);
                watcher.EventRecordWritten += handler;
                // A new watcher does not deliver events until Enabled is set to true.
                watcher.Enabled = true; //have to start it manually - Subscribe method does not do this for you
                _watcher = watcher;
            }

            cfg.Dispose();
        }

        public void StopWatchingForUpdates()
        {
            lock (_locker)
            {
                if (_watcher == null)
                    return;

                //have to disable it before dispose
                ((EventLogWatcher)_watcher).Enabled = false;
                // Disabled first, then disposed, and set to null so repeated calls do nothing.
                _watcher.Dispose();
                _watcher = null;
            }
        }

        public void Dispose()
        {
            lock (_locker)
            {
                StopWatchingForUpdates();
            }
        }
    }
}
