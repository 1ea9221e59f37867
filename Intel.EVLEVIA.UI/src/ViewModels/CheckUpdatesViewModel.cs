/*
 * Drives the update-check dialog. The view model exposes for binding whether an update is
 * available, plus logos and product-name flags. Its commands close the dialog, save the reminder
 * choice, and then either start the download progress window or re-arm a reminder. Static members
 * share one dialog, one one-shot timer and the reminder flag across all instances. As a result, a
 * timer firing a day later reopens the dialog in the tray corner, and each new view model re-arms
 * or disarms that timer.
 */
using System;
using System.Threading;
using System.Windows.Threading;
using Intel.EVLEVIA.Common;
using Intel.EVLEVIA.Common.Configuration;
using Intel.EVLEVIA.Common.UI;
using Intel.EVLEVIA.UI.Views;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.UI.ViewModels
{
    /// <summary>
    /// Model to display updates
    /// </summary>
    internal class CheckUpdatesViewModel : ViewModelBase
    {
        /// <summary>
        /// Used as the timer's due time with a period of 0, so each arming fires at most once.
        /// </summary>
        private const int PopUpDownloadWindowTimeout = 24*3600*1000; // 24 hours in milliseconds
        /// <summary>
        /// The only open dialog, or null. A launch method sets it and CloseCheckUpdateWindow clears
        /// it, so it also marks whether a dialog is showing.
        /// </summary>
        private static CheckUpdatesView _checkUpdateView;
        private bool _useCustomProductName;
        private bool _useIntelProductName;
        private System.Windows.Media.Imaging.BitmapImage _customLogo1;
        private bool _useCustomLogo;
        private System.Windows.Media.Imaging.BitmapImage _customLogo2;
        private System.Windows.Media.Imaging.BitmapImage _successIcon;
        /// <summary>
        /// The UI launch holds this around its dispatcher call and the tray launch holds it inside
        /// its dispatched action, so launches from the timer thread and from the UI are serialized.
        /// </summary>
        private static readonly object SynchCheckUpdateWindowLaunch = new object();
        /// <summary>
        /// Shared by all instances and created only once. Its callback runs on a thread-pool
        /// thread.
        /// </summary>
        private static Timer _timer;
        /// <summary>
        /// Static backing for DontRemindMe, so every view model sees the last loaded or set value.
        /// </summary>
        private static bool _dontDownloadReminder;
        /// <summary>
        /// Records which launch method opened the current dialog; Download passes it on to the
        /// progress window.
        /// </summary>
        private static bool _launchedFromTray;

        public CheckUpdatesViewModel()
        {
            UseCustomLogo = GlobalApplicationInfo.LeftLogoExists;
            CustomLogo1 = GlobalApplicationInfo.CustomLogoLeft;
            CustomLogo2 = GlobalApplicationInfo.CustomLogoRight;
            // Both names go through the same ToLowerReplaceCopyrights call before comparing, so
            // the flag is true only when they still differ afterward.
            UseCustomProductName = base.ProductName.ToLowerReplaceCopyrights() != LocalizedMessages.GetMessage(MessagesId.OemDefaultIntelProductName).ToLowerReplaceCopyrights();
            _successIcon = new System.Windows.Media.Imaging.BitmapImage(new Uri("/Intel.EVLEVIA.Common.UI;component/Controls/Images/successful_small.png", UriKind.Relative));
            // Reloads the saved choice each time a view model is built, overwriting the shared
            // flag.
            _dontDownloadReminder = AllUsersGuiData.Instance.NeverRemindUpdate;
            // The timer is created unarmed the first time; later instances reuse it.
            if (_timer == null)
            {
                _timer = new Timer(LaunchCheckUpdateWindowByTrayIcon);
            }
            // Every construction either disarms the timer (Infinite due time) or re-arms it for a
            // full 24 hours from now.
            if (DontRemindMe)
            {
                _timer.Change(Timeout.Infinite, 0);
            }
            else
            {
                _timer.Change(PopUpDownloadWindowTimeout, 0);
            }
        }

        public System.Windows.Media.Imaging.BitmapImage CustomLogo1
        {
            get { return _customLogo1; }
            set
            {
                _customLogo1 = value;
                NotifyPropertyChanged();
            }
        }

        public System.Windows.Media.Imaging.BitmapImage CustomLogo2
        {
            get { return _customLogo2; }
            set
            {
                _customLogo2 = value;
                NotifyPropertyChanged();
            }
        }

        public bool UseCustomLogo
        {
            get
            {
                return _useCustomLogo;
            }
            set
            {
                _useCustomLogo = value;
                NotifyPropertyChanged();
            }
        }
        public bool UseCustomProductName
        {
            get { return _useCustomProductName; }
            set
            {
                _useCustomProductName = value;
                // Keeps the two name flags opposite and raises change events for both, so bindings
                // on either one refresh.
                _useIntelProductName = !value;
                NotifyPropertyChanged();
                NotifyPropertyChanged("UseIntelProductName");
            }
        }

        public bool UseIntelProductName
        {
            get
            {
                return _useIntelProductName;
            }
            set
            {
                _useIntelProductName = value;
                _useCustomProductName = !value;
                NotifyPropertyChanged();
                NotifyPropertyChanged("UseCustomProductName");
            }
        }

        public string PoweredByString
        {
            get { return LocalizedMessages.GetMessage(MessagesId.PoweredBy); }
        }

        public System.Windows.Media.Imaging.BitmapImage SuccessIcon
        {
            get { return _successIcon; }
            set
            {
                _successIcon = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// These three read the global flag on every get; nothing here raises change events for
        /// them.
        /// </summary>
        public bool ShowSoftwareUpToDate
        {
            get
            {
                return (!GlobalApplicationInfo.UpdateAvailable);
            }
        }

        public bool ShowNewUpdateAvailable
        {
            get
            {
                return GlobalApplicationInfo.UpdateAvailable;
            }
        }

        public bool ShowSuccessIcon
        {
            get { return (!GlobalApplicationInfo.UpdateAvailable); }
        }

        /// <summary>
        /// The caption also acts as the mode: Download when an update exists, otherwise OK. The
        /// Download command compares against it.
        /// </summary>
        public string DownloadOkButtonContent
        {
            get { return GlobalApplicationInfo.UpdateAvailable ? Intel.EVLEVIA.Common.UI.Properties.Resources.Download : Intel.EVLEVIA.Common.UI.Properties.Resources.OK; }
        }

        public bool DontRemindMe
        {
            get { return _dontDownloadReminder; }
            set
            {
                _dontDownloadReminder = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Each get builds a new command. It closes the window passed as the parameter, saves the
        /// checkbox as the never-remind setting, then disarms the timer or arms it for another 24
        /// hours.
        /// </summary>
        public System.Windows.Input.ICommand DontDownload
        {
            get
            {
                return new RelayCommand<System.Windows.Window>(param =>
                {
                    try
                    {
                        if (param != null)
                        {
                            // Setting DialogResult ends the modal ShowDialog call made in the
                            // launch method.
                            param.DialogResult = true;
                            param.Close();
                        }
                        AllUsersGuiData.Instance.NeverRemindUpdate = DontRemindMe;
                        AllUsersGuiData.Instance.Save();
                        if (DontRemindMe)
                        {
                            _timer.Change(Timeout.Infinite, 0);
                        }
                        else
                        {
                            _timer.Change(PopUpDownloadWindowTimeout, 0);
                        }
                    }
                    catch (Exception e)
                    {
                        // Save or timer failures are only logged; by then the window has already
                        // been closed if one was passed.
                        EvleviaLogger.Instance.Error(e);
                    }
                });
            }

        }
        
        /// <summary>
        /// Each get builds a new command. It clears the never-remind setting and stops the timer in
        /// every case. The progress window opens only when the caption reads Download, so with no
        /// update the button just acts as OK.
        /// </summary>
        public System.Windows.Input.ICommand Download
        {
            get
            {
                return new RelayCommand<System.Windows.Window>(param =>
                {
                    try
                    {
                        if (param != null)
                        {
                            param.DialogResult = true;
                            param.Close();
                        }
                        AllUsersGuiData.Instance.NeverRemindUpdate = false;
                        AllUsersGuiData.Instance.Save();
                        // Disarmed here; the next view model construction re-arms it.
                        _timer.Change(Timeout.Infinite, 0);
                        if (DownloadOkButtonContent == Intel.EVLEVIA.Common.UI.Properties.Resources.Download)
                        {
                            ProgressViewModel.LaunchProgressWindow(_launchedFromTray);
                        }
                    }
                    catch (Exception e)
                    {
                        EvleviaLogger.Instance.Error(e);
                    }
                });
            }
        }
        /// <summary>
        /// Runs as the timer callback on a thread-pool thread, so the window work is marshalled to
        /// the UI thread with a synchronous Dispatcher.Invoke.
        /// </summary>
        public static void LaunchCheckUpdateWindowByTrayIcon(object sender)
        {
            try
            {
					System.Windows.Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new System.Action(
								() =>
                            {
                            lock (SynchCheckUpdateWindowLaunch)
                            {
                                // When a dialog is already open, only focus it. ShowDialog blocks
                                // until the dialog closes, and the Closed handler clears the
                                // field, so the focus call that follows finds null and does
                                // nothing.
                                if (_checkUpdateView == null)
                                {
                                    _launchedFromTray = true;
									// Building the view model here also re-arms the timer for
									// another 24 hours, unless reminders are off.
									_checkUpdateView = new CheckUpdatesView
									{
										DataContext = new CheckUpdatesViewModel(),
										Owner = System.Windows.Application.Current.MainWindow,
										WindowStartupLocation = System.Windows.WindowStartupLocation.Manual
									};
                                    _checkUpdateView.Closed += CloseCheckUpdateWindow;
                                    // Places the dialog in the lower-right corner of the primary
                                    // screen's working area. For example, bottom 1040 and height
                                    // 300 give Top 740; right 1920 and width 400 give Left 1520.
                                    _checkUpdateView.Top = System.Windows.SystemParameters.WorkArea.Bottom - _checkUpdateView.Height;
                                    _checkUpdateView.Left = System.Windows.SystemParameters.WorkArea.Right - _checkUpdateView.Width;
                                    _checkUpdateView.ShowDialog();
                                }

                                FocusCheckForUpdateWindow();
                            }
                            }));
		}
		catch (Exception e)
		{
			EvleviaLogger.Instance.Error(e, SupportInfo.CheckForSWUpdateFails);
		}
        }

        /// <summary>
        /// Opened on request from the UI and centred on the main window. Otherwise it follows the
        /// same flow as the tray launch, without repositioning.
        /// </summary>
        public static void LaunchCheckUpdateWindow()
        {
            try
            {
                lock (SynchCheckUpdateWindowLaunch)
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new System.Action(
                            () =>
                            {
                                if (_checkUpdateView == null)
                                {
                                    _launchedFromTray = false;
									_checkUpdateView = new CheckUpdatesView
									{
										DataContext = new CheckUpdatesViewModel(),
										Owner = System.Windows.Application.Current.MainWindow,
										WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner
									};
                                    _checkUpdateView.Closed += CloseCheckUpdateWindow;
                                    _checkUpdateView.ShowDialog();
                                }

                                FocusCheckForUpdateWindow();
                            }));
                }
            }
            catch (Exception e)
            {
                EvleviaLogger.Instance.Error(e, SupportInfo.CheckForSWUpdateFails);
            }
        }

        /// <summary>
        /// Closed handler. Clearing the field lets the next launch create a fresh dialog and makes
        /// LaunchedWindowIsActive return false.
        /// </summary>
        public static void CloseCheckUpdateWindow(object sender, EventArgs eventArgs)
        {
            _checkUpdateView = null;
        }

        public static bool LaunchedWindowIsActive()
        {
            return _checkUpdateView != null;
        }
        
        /// <summary>
        /// Restores a minimized dialog and brings it forward. Setting Topmost on and then off
        /// raises it above other windows without leaving it always on top.
        /// </summary>
        public static void FocusCheckForUpdateWindow()
        {
            if (_checkUpdateView != null)
            {
                _checkUpdateView.WindowState = System.Windows.WindowState.Normal;
                _checkUpdateView.Activate();
                _checkUpdateView.Topmost = true;  // important
                _checkUpdateView.Topmost = false; // important
                _checkUpdateView.Focus();         // important
            }
        }
    }
}
