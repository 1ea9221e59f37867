/*
 * Shows the notifier at the bottom right of the work area without a close button, and fades it out
 * and closes it after a timeout. The timeout is chosen from which controls are visible.
 * determineBahaviour reads the button and warning visibility bound to the view model, and
 * startTimer arms a DispatcherTimer from that. Mouse and move events restart the timer, and a tick
 * fades opacity to zero over two seconds before closing. The view model is built before
 * InitializeComponent, so its constructor may end the process before any control exists.
 */
namespace NotifierApplication
{
    using System;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Interop;
    using System.Windows.Media.Animation;
    using Intel.EVLEVIA.UI.Services;
    using Models;

    /// <summary>
    /// The main Notifier application.
    /// </summary>
    public partial class NotifierMainWindow
    {
        /// <summary>
        /// Whether and how to present a countdown timer. Effectively a timeout.
        /// No Default timer(0)
        /// Set a timer for 5 seconds(1)
        /// Timer for 30 seconds(2)
        /// </summary>
        private int _behaviour = (int)NotifierMainWindowViewModel.ConfigurationOptions.YES_NO;

        /// <summary>
        /// One timer serves the whole window lifetime; its tick handler is attached only by
        /// startTimer.
        /// </summary>
        private readonly System.Windows.Threading.DispatcherTimer _dispatcherTimer = new System.Windows.Threading.DispatcherTimer();

        public NotifierMainWindow()
        {
            DataContext = new NotifierMainWindowViewModel();
            InitializeComponent();
        }

        private void WindowInitialized(object sender, EventArgs e)
        {
            ThemeService.ApplyDefaultTheme(this);
            // This also calls Show, so the window appears at its final position.
            LocateWindowAtTheRightBottom();
            HideCloseButton();
        }

        /// <summary>
        /// Maps control visibility to a timer code. If both buttons are visible, the code is YES_NO
        /// (3), a 30 s timer. If the later button is hidden, it is NoOptions (2), also 30 s. If the
        /// configure button is hidden, it is 1 (5 s) when the warning shows and 0 (no timer)
        /// otherwise.
        /// </summary>
        private void determineBahaviour()
        {
            _behaviour = (int)NotifierMainWindowViewModel.ConfigurationOptions.YES_NO;

            if (btnLater.Visibility != Visibility.Visible)
            {
                _behaviour = (int)NotifierMainWindowViewModel.ConfigurationOptions.NoOptions;
            }

            if (btnConfigure.Visibility != Visibility.Visible)
            {
                _behaviour = tbWarning.Visibility == Visibility.Visible ? 1 : 0;
            }
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            determineBahaviour();
            startTimer();
        }

        private void Leave()
        {
            Close();
        }

        private void DispatcherTimerTick(object sender, EventArgs e)
        {
            // Disabled first so the fade starts only once.
            _dispatcherTimer.IsEnabled = false;

            var daa = new DoubleAnimation(1.0, 0.0, TimeSpan.FromSeconds(2), FillBehavior.HoldEnd);
            daa.Completed += (s, _) => Leave();
            BeginAnimation(OpacityProperty, daa);
        }

        private void LocateWindowAtTheRightBottom()
        {
            var wa = SystemParameters.WorkArea;
            // Keeps the right edge one pixel inside the work area.
            this.Left = wa.Right - (this.Width + 1.0);
            this.Top = wa.Bottom - (this.Height);
            this.Show();
        }

        private void HideCloseButton()
        {
            var hwnd = new WindowInteropHelper(this).Handle;
            // Clears the WS_SYSMENU style bit, which removes the caption's system menu and its
            // close button.
            NativeMethods.SetWindowLong(hwnd, NativeMethods.GwlStyle, NativeMethods.GetWindowLong(hwnd, NativeMethods.GwlStyle) & ~NativeMethods.WsSysmenu);
        }

        private void startTimer()
        {
            if (_behaviour >= 1)
            {
                // Codes 2 and above wait 30 seconds; code 1 waits 5.
                int seconds = _behaviour >= 2 ? 30 : 5;

                _dispatcherTimer.Stop();
                // Removing before adding keeps a single handler when both WindowLoaded and
                // WarningIsVisible call this.
                _dispatcherTimer.Tick -= DispatcherTimerTick;
                _dispatcherTimer.Tick += DispatcherTimerTick;
                _dispatcherTimer.Interval = TimeSpan.FromSeconds(seconds);
                _dispatcherTimer.Start();
            }
        }

        private void keepAlive()
        {
            ResetTimer();
        }

        private void WindowMouseEnter(object sender, MouseEventArgs e)
        {
            keepAlive();
        }

        private void WindowMouseLeave(object sender, MouseEventArgs e)
        {
            keepAlive();
        }

        private void WindowMouseDown(object sender, MouseButtonEventArgs e)
        {
            // The timer stays stopped while a button is held; WindowMouseUp restarts it.
            _dispatcherTimer.Stop();
        }

        private void WindowMouseUp(object sender, MouseButtonEventArgs e)
        {
            keepAlive();
        }

        private void WindowLocationChanged(object sender, EventArgs e)
        {
            keepAlive();
        }

        private void ResetTimer()
        {
            // Stop then Start restarts the full interval instead of continuing the current one.
            _dispatcherTimer.Stop();
            _dispatcherTimer.Start();
        }

        private void WarningIsVisible(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Reacts when DoConfigure's failure makes the warning appear after load, recomputing
            // the timer code.
            if (tbWarning.Visibility == Visibility.Visible)
            {
                determineBahaviour();
                startTimer();
            }
        }

        /// <summary>
        /// Native Methods for hiding the close icon.
        /// </summary>
        static class NativeMethods
        {
            /// <summary>
            /// Index of the window style value for GetWindowLong and SetWindowLong.
            /// </summary>
            internal const int GwlStyle = (-16);     // hex FFFFFFF0
            /// <summary>
            /// Window style bit for the system menu.
            /// </summary>
            internal const int WsSysmenu = 0x00080000;

            [DllImport("user32.dll", SetLastError = true)]
            internal static extern int GetWindowLong(IntPtr hWnd, int nIndex);

            [DllImport("user32.dll")]
            internal static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);
        }
    }
}
