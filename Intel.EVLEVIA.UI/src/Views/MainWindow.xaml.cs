/*
 * The main window, composed through MEF with the main view model and shown by RunableApp. It owns
 * the tray icon: closing the window hides it to the tray, the tray's open item or a double click
 * brings it back, and the tray's exit item ends the program. It rotates the carousel to the applet
 * the view model selects, opens the USB unblock request and the update window that the tray's
 * messages ask for, and takes the command lines that later instances and the toast process send
 * over the dashboard pipe (MultipleInstanceChecker).
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows;
using Intel.EVLEVIA.Common.UI.Controls;
using Intel.EVLEVIA.UI.ViewModels;

namespace Intel.EVLEVIA.UI.Views
{
    [Export]
    internal partial class MainWindow : ResizableWindow
    {
        private readonly MainViewModel _viewModel;

        /// <summary>
        /// Set by ShutDownApp: only then does closing the window end it instead of hiding it.
        /// </summary>
        private bool _shuttingDown;

        public static NotificationIcon NotifyIcon { get; private set; }

        /// <summary>
        /// How often the window was asked to close.
        /// </summary>
        public static int CloseCount { get; private set; }

        [ImportingConstructor]
        public MainWindow(MainViewModel viewModel)
        {
            InitializeComponent();
            _viewModel = viewModel;
            DataContext = viewModel;
            viewModel.OnAutorotateCarousel = applet => Carousel.SelectedItem = applet;
            if (!viewModel.AllowCarouselView)
            {
                viewModel.SelectGridViewCommand.Execute(null);
            }

            NotifyIcon = new NotificationIcon();
            NotifyIcon.DoubleClick += RestoreFromSysTray;
            NotifyIcon.OpenApplicationClick += RestoreFromSysTray;
            NotifyIcon.ExitClick += () => ShutDownApp(0);
            NotifyIcon.UpdateAvailableMessageArrived += () => CheckUpdatesViewModel.LaunchCheckUpdateWindowByTrayIcon(null);
            NotifyIcon.UsbUnblockRequestMessageArrived += deviceInfo => Dispatcher.BeginInvoke(new Action(() => MainViewModel.LaunchUsbUnblockRequest(deviceInfo)));

            MultipleInstanceChecker.ListenForInstanceMessages(args => Dispatcher.BeginInvoke(new Action(() =>
            {
                RestoreFromSysTray();
                _viewModel.SelectItemFromCommandLine(args);
            })));

            if (App.RunMinimized)
            {
                MinimizeToSysTray();
            }
        }

        public void RestoreFromSysTray()
        {
            Show();
            ShowInTaskbar = true;
            WindowState = WindowState.Normal;
            Activate();
        }

        private void MinimizeToSysTray()
        {
            WindowState = WindowState.Minimized;
            ShowInTaskbar = false;
        }

        public void RefeshNotificationIcon()
        {
            if (NotifyIcon != null)
            {
                NotifyIcon.RefreshNotifyIconStatuses();
            }
        }

        public void ShutDownApp(int exitCode)
        {
            _shuttingDown = true;
            Application.Current.Shutdown(exitCode);
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            CloseCount++;
            if (!_shuttingDown)
            {
                e.Cancel = true;
                Hide();
                return;
            }
            base.OnClosing(e);
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            if (NotifyIcon != null)
            {
                NotifyIcon.Dispose();
                NotifyIcon = null;
            }
        }
    }
}
