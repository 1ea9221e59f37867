/*
 * Watches the toast process while the program runs: every few seconds it looks for the process in
 * the user's session and, the first time it is gone, raises ToastNotRunning (the tray icon then
 * tells the user and ends the program). ShutDown stops the watching before the program ends the
 * toast process itself.
 */
using System;
using System.Threading;
using Intel.EVLEVIA.Common.UI;

namespace Intel.EVLEVIA.UI
{
    internal sealed class ToastProcessMonitor : IDisposable
    {
        private const int CheckIntervalMilliseconds = 5000;

        private static readonly ToastProcessMonitor _instance = new ToastProcessMonitor();

        private readonly Timer _timer;

        private ToastProcessMonitor()
        {
            _timer = new Timer(CheckToastProcess, null, Timeout.Infinite, Timeout.Infinite);
        }

        public static ToastProcessMonitor Instance
        {
            get { return _instance; }
        }

        public event EventHandler ToastNotRunning;

        public void StartMonitor()
        {
            _timer.Change(CheckIntervalMilliseconds, CheckIntervalMilliseconds);
        }

        public void ShutDown()
        {
            _timer.Change(Timeout.Infinite, Timeout.Infinite);
        }

        private void CheckToastProcess(object state)
        {
            if (pipes.IsProcessRunning(pipes.TOAST_PROCESS))
            {
                return;
            }
            ShutDown();
            var handler = ToastNotRunning;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        public void Dispose()
        {
            _timer.Dispose();
        }
    }
}
