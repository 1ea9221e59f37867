/*
 * Watches the service's messages for the news that this machine is not one the product runs on
 * (the service sends ProductOnlyWorkOnEVLEVIAMachines and stops). The program then tells the user,
 * in the language it was started in, as App does for App.NotSbtArgument, and ends.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Windows;
using Intel.EVLEVIA.Common.UI.Controls;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.UI
{
    internal sealed class IsSbtWatcher : IDisposable
    {
        private readonly string _cultureStr;
        private MessageEventWatcherImpl _watcher;

        public IsSbtWatcher(string cultureStr)
        {
            _cultureStr = cultureStr;
            _watcher = new MessageEventWatcherImpl();
            _watcher.EventArrived += WatcherEventArrived;
            _watcher.Start();
        }

        private void WatcherEventArrived(EvleviaMessage message)
        {
            if (message.EventId != (int)MessagesId.ProductOnlyWorkOnEVLEVIAMachines)
            {
                return;
            }
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(_cultureStr);
                MessageBoxView.Error(Common.UI.Properties.Resources.App_Shutdown_UnsupportedPlatform, false);
                EvleviaLogger.Instance.Critical(SupportInfo.PlatformNotSupported);
                Environment.Exit(-1);
            }));
        }

        public void Dispose()
        {
            if (_watcher != null)
            {
                _watcher.Stop();
                _watcher.EventArrived -= WatcherEventArrived;
                _watcher.Dispose();
                _watcher = null;
            }
        }
    }
}
