/*
 * Logs a heartbeat on a background timer as soon as the first instance is created and then once a
 * minute, and stops the repeats once the management service reports it is configured. All
 * instances share one static timer, so disposing any instance disposes it. Each tick creates a new
 * service manager to check that state.
 */
using System;
using System.Threading;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.Common.UI
{
    public class HeartbeatService : IDisposable
    {
        #region Private Members
        /// <summary>
        /// Static, so one timer serves every instance in the process.
        /// </summary>
        private static System.Threading.Timer _heartbeatTimer;
        #endregion

        #region Private Properties
        private static TimeSpan HeartbeatTime
        {
            get
            {
                return TimeSpan.FromMinutes(1);
            }
        }
        #endregion

        #region Constructors
        public HeartbeatService()
        {
            // Only the first instance starts the timer; a due time of zero runs the first tick at
            // once on a thread-pool thread.
            if (_heartbeatTimer == null)
            {
                _heartbeatTimer = new System.Threading.Timer(SendHeartbeat, null, TimeSpan.Zero, HeartbeatTime);
            }
        }
        #endregion

        #region Private Methods
        private static void SendHeartbeat(object sender)
        {
            try
            {
                EvleviaLogger.Instance.Info("Sending a heart beat");
                if (ServiceConfigured)
                {
                    // A due time and period of -1 stop further ticks without disposing the timer.
                    _heartbeatTimer.Change(-1, -1);
                }
            }
            catch (Exception ex)
            {
                // Catching here keeps a failed log call or service check from throwing out of the
                // callback, so the next tick still runs on schedule.
                EvleviaLogger.Instance.Info(ex);
            }
        }

        private static bool ServiceConfigured
        {
            get
            {
                Intel.EVLEVIA.ServiceManager.Common.ServiceManager serviceManager = new Intel.EVLEVIA.ServiceManager.Common.ServiceManager();
                return serviceManager.IsServiceConfigured();
            }
        }
        #endregion

        private bool _disposed;

        #region Public Methods
        private void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            // Only an explicit Dispose call touches the timer; the finalizer passes false and
            // leaves it alone.
            if ((disposing) && (_heartbeatTimer != null))
            {
                _heartbeatTimer.Dispose();
                _heartbeatTimer = null;
            }

            _disposed = true;
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, 
        /// or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~HeartbeatService()
        {
            Dispose(false);
        }
        #endregion
    }
}
