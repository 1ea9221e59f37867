/*
 * Decides, when it is constructed, whether the notifier should ask the user to run a configuration
 * application, and exposes the window's localized text, visibility flags and commands. Initialize
 * loads NotifierData, picks a ConfigurationOptions value through CheckBehaviour, raises change
 * notifications, and may end the process at once. If choices remain, it counts one more reminder,
 * then may run the IEC executable and exit if that succeeds. The commands either start the
 * configuration executable elevated, exit the process, or unschedule the notifier before exiting.
 * The logger is set up by a field initializer, before any other member can log.
 */
namespace NotifierApplication.Models
{
    using System;
    using System.Security.Principal;
    using System.Windows;
    using System.Windows.Input;
    using Intel.EVLEVIA.Common;
    using Intel.EVLEVIA.Common.UI;
    using Intel.EVLEVIA.ServiceManager.Common;
    using Intel.EVLEVIA.Utils;

    /// <summary>
    /// Notifier Main Window's view model.
    /// </summary>
    internal class NotifierMainWindowViewModel : ViewModelBase
    {
        /// <summary>
        /// The Have* properties compare these numeric values, so their order matters: values above
        /// NoOptions show the choice buttons, and only YES_NO_LATER also shows the later button.
        /// </summary>
        public enum ConfigurationOptions : int { UNDEFINED=0, ExitNow=1, NoOptions=2, YES_NO=3, YES_NO_LATER=4 }

        /// <summary>
        /// Exists only so its constructor runs as a field initializer, which initializes the
        /// "NotifierLog" logger at Error level and logs the current Windows user.
        /// </summary>
        internal class LoggerHelper
        {
            public LoggerHelper()
            {
                EvleviaLogger.Instance.Init("NotifierLog");
                EvleviaLogger.Instance.Level = LoggingLevel.Error;
                EvleviaLogger.Instance.Verbose("User Name = " + WindowsIdentity.GetCurrent().Name);
            }
        }

        private readonly LoggerHelper _dummy = new LoggerHelper(); // This initializes the logger

        /// <summary>
        /// Stays UNDEFINED (0) until Initialize assigns it, so every Have* flag reads false before
        /// then.
        /// </summary>
        private ConfigurationOptions _behaviour;
        private readonly NotifierData _notifierData = new NotifierData();

        private string _warning = "Hello out there";

        /// <summary>
        /// Resolved as a file beside the executing assembly in doIEC.
        /// </summary>
        private static readonly string EVLEVIA_IEC_APP = "EvleviaNotifierIEC.exe";

        public NotifierMainWindowViewModel()
        {
            Initialize();
        }


        public String Header
        {
            get { return String.Format(LocalizedMessages.GetMessage(MessagesId.NotifyHeaderFormat), ProductName); }
        }

        public String Message
        {
            get { return String.Format(LocalizedMessages.GetMessage(MessagesId.NotifyMessageFormat), ProductName); }
        }

        public String Configure
        {
            get { return LocalizedMessages.GetMessage(MessagesId.NotifyConfigureButton); }
        }

        public String NotYet
        {
            get { return LocalizedMessages.GetMessage(MessagesId.NotifyNotYetButton); }
        }

        public String DontConfigure
        {
            get { return LocalizedMessages.GetMessage(MessagesId.NotifyDontConfigureButton); }
        }

        public String ConfigurationFail
        {
            get { return LocalizedMessages.GetMessage(MessagesId.NotifyConfigurationFailedMessage); }
        }

        public bool HaveMoreReminders
        {
            get { return _notifierData.HaveRemindersLeft; }
        }

        /// <summary>
        /// Errors are logged and swallowed, so callers go on to pick a behaviour or exit either
        /// way.
        /// </summary>
        private void Unschedule()
        {
            try
            {
                var sm = new ServiceManager();
                sm.UnScheduleNotifier();
            }
            catch (Exception ex)
            {
                EvleviaLogger.Instance.Error(ex, "Failed to un-schedule the notifier");
            }
        }

        /// <summary>
        /// True for YES_NO (3) and YES_NO_LATER (4).
        /// </summary>
        public bool HaveChoices
        {
            get { return (int)_behaviour > (int)ConfigurationOptions.NoOptions; }
        }

        /// <summary>
        /// True only for YES_NO_LATER (4), the case where another reminder will still be possible.
        /// </summary>
        public bool HaveReminderChoice
        {
            get { return (int)_behaviour > (int)ConfigurationOptions.YES_NO; }
        }

        public string Warning
        {
            get { return _warning; }

            set
            {
                _warning = value;
                NotifyPropertyChanged("Warning");
            }
        }

        /// <summary>
        /// Only DoConfigure sets NoOptions, after the configuration application failed to start.
        /// </summary>
        public bool HaveWarning
        {
            get
            {
                return _behaviour == ConfigurationOptions.NoOptions;
            }
        }

        public bool HaveMessage
        {
            get { return (int)_behaviour > (int)ConfigurationOptions.NoOptions; }
        }

        /// <summary>
        /// Tests run in order and the first match wins; the default is YES_NO_LATER. For example,
        /// when the product is not configured, the user is in user mode, reminders are left, the
        /// configuration process is not running and WillHaveRemindersLeft is false, the result is
        /// YES_NO, which hides the later button.
        /// </summary>
        ConfigurationOptions CheckBehaviour()
        {
            var b = ConfigurationOptions.YES_NO_LATER;

            if (NotifierData.IsEvleviaConfigured)
            {
                Warning = "Is already configured";
                EvleviaLogger.Instance.Verbose("Evlevia is already configured");
                Unschedule();
                b = ConfigurationOptions.ExitNow;
            }
            else if (!NotifierData.InUserMode)
            {
                Warning = "Not in User Mode";
                EvleviaLogger.Instance.Verbose("Not in User Mode");
                b = ConfigurationOptions.ExitNow;
            }
            else if (!_notifierData.HaveRemindersLeft)
            {
                // This should never happen, but let's be safe
                Warning = "No Reminders Left";
                EvleviaLogger.Instance.Verbose("No Reminders Left");
                Unschedule();
                b = ConfigurationOptions.ExitNow;
            }
            else if (IsRunning(System.IO.Path.GetFileNameWithoutExtension(_notifierData.ConfigExeName)))
            {
                Warning = "Application already running";
                EvleviaLogger.Instance.Verbose("Application already running");
                // Launches the configuration executable again with ConfigParams; the returned
                // error string is not checked.
                StartApplication(true);
                b = ConfigurationOptions.ExitNow;
            }
            else if (!_notifierData.WillHaveRemindersLeft)
            {
                b = ConfigurationOptions.YES_NO;
            }

            return b;
        }

        /// <summary>
        /// Raises every property that depends on _behaviour or _warning, because DoConfigure writes
        /// those fields directly.
        /// </summary>
        private void NotifyOnChangeInBehaviour()
        {
            NotifyPropertyChanged("HaveMessage");
            NotifyPropertyChanged("HaveChoices");
            NotifyPropertyChanged("HaveReminderChoice");
            NotifyPropertyChanged("Warning");
            NotifyPropertyChanged("HaveWarning");
        }

        public void Initialize()
        {
            _notifierData.Load();

            _behaviour = CheckBehaviour();
            NotifyOnChangeInBehaviour();

            if (_behaviour == ConfigurationOptions.ExitNow)
            {
                // Ends the process before the window is shown, because Initialize runs from the
                // view model constructor.
                Environment.Exit(0);
            }

            if (HaveChoices)
            {
                // Set before IncreaseReminders, so that call runs with the setting enabled.
                _notifierData.ForceStoreOnSet = true;
                _notifierData.IncreaseReminders();
            }

            //
            // OK. EVLEVIA is Not configured. Not Running. But, can we launch the IEC application?
            //
            if (CheckIEC())
            {
                // Runs for any behaviour that did not exit, after the reminder count may already
                // have been raised.
                if (doIEC())
                    Environment.Exit(0);
            }
        }

        private bool CheckIEC()
        {
            bool b = DiscoveryZoneHandler.IsEvleviaIntegratedWithIEC();
               
            EvleviaLogger.Instance.Verbose(String.Format(
                "IEC {0} relevant.", b ? "IS" : "is NOT"));

            return b;
        }

        /// <summary>
        /// Returns true only when the IEC executable exists, starts, and exits with code 0. A
        /// missing file, a failed Start, a nonzero exit code or an exception all leave it false.
        /// WaitForExit blocks the calling thread until the process ends.
        /// </summary>
        private bool doIEC()
        {
            bool b = false;

            var me = System.IO.Path.GetDirectoryName( System.Reflection.Assembly.GetExecutingAssembly().Location ) 
                ?? string.Empty;
            // The relative ".\" prefix is combined with the assembly directory to form the full
            // path.
            var c = string.Format(@".\{0}", EVLEVIA_IEC_APP);
            var p = System.IO.Path.Combine(me, c);

            if (System.IO.File.Exists(p))
            {
                // Handed to TestAnyProcess as the way to show an error dialog.
                Action<string, string> messageBox = delegate(string message, string caption)
                    {
                        MessageBox.Show(
                            message,
                            caption,
                            MessageBoxButton.OK,
                            MessageBoxImage.Error);
                    };

                Intel.EVLEVIA.Security.Authenticode.SafeCode.TestAnyProcess(p, messageBox);

                using (var process = new System.Diagnostics.Process())
                {
                    try
                    {
                        process.StartInfo.Arguments = null;
                        process.StartInfo.FileName = p;
                        process.StartInfo.CreateNoWindow = true;
                        process.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                        process.StartInfo.UseShellExecute = false;
                        if (process.Start())
                        {
                            process.WaitForExit();

                            var exitCode = process.ExitCode;
                            if (exitCode == 0)
                            {
                                b = true;
                            }
                            else
                            {
                                b = false;
                                EvleviaLogger.Instance.Error(System.String.Format("Running {0} returned {1}", p, exitCode));
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        EvleviaLogger.Instance.Error(String.Format(
                            "Exception Running {0}: {1}", 
                            p, 
                            ex.Message));
                    }
                }
    
                EvleviaLogger.Instance.Verbose(String.Format(
                    "IEC launch({0}) {1} successful.", p, b ? "WAS" : "was NOT"));
            }

            return b;
        }

        public ICommand ConfigureCommand
        {
            get
            {
                // A new command is built on every get; it takes no parameter.
                return new RelayCommand(param => DoConfigure());
            }
        }

        /// <summary>
        /// StartApplication returns an empty string on success, and then the process exits.
        /// Otherwise the view switches to NoOptions with the failure text as its warning. The
        /// window then hides the choice buttons, and its timer logic closes it after a delay.
        /// </summary>
        private void DoConfigure()
        {
            string s = StartApplication(false);

            // No error: the configuration application was started.
            if (string.IsNullOrEmpty(s))
            {
                System.Environment.Exit(0);
            }
            else
            {
                _behaviour = ConfigurationOptions.NoOptions;
                // Written to the field directly; NotifyOnChangeInBehaviour raises "Warning" right
                // after.
                _warning = ConfigurationFail;
                NotifyOnChangeInBehaviour();
            }
        }

        public ICommand RemindMeLaterCommand
        {
            get
            {
                // Exits without touching the schedule, so the notifier runs again at its next
                // scheduled time.
                return new RelayCommand(param => System.Environment.Exit(0));
            }
        }

        public ICommand NeverRemindMeAgainCommand
        {
            get
            {
                return new RelayCommand(param => NeverRemindMeAgain());
            }
        }

        private void NeverRemindMeAgain()
        {
            // Next time the Notifier is run, it'll see that the timer has been unscheduled
            // and it'll exit.
            _notifierData.NeverRemindMeAgain = true;
            Unschedule();
            System.Environment.Exit(0);
        }

        /// <summary>
        /// Matches by process name without extension, for any user's session that
        /// GetProcessesByName can see.
        /// </summary>
        private bool IsRunning(string procname)
        {
            var pl = System.Diagnostics.Process.GetProcessesByName(procname);
            return (System.Linq.Enumerable.Count(pl) != 0);
        }

        /// <summary>
        /// Returns an empty string on success, or "(path)\nmessage" when starting fails. The runas
        /// verb with UseShellExecute asks for elevation, and refusing the prompt throws, which is
        /// caught here and returned as a failure.
        /// </summary>
        private string StartApplication(bool evleviaAppIsRunning)
        {
            string s = string.Empty;

            string currentDirectory = System.IO.Path.GetDirectoryName( System.Reflection.Assembly.GetExecutingAssembly().Location );
            string p = System.IO.Path.Combine(currentDirectory, _notifierData.ConfigExeName);

            try
            {
                var startInfo = new System.Diagnostics.ProcessStartInfo(p)
                {
                    UseShellExecute = true,
                    WorkingDirectory = currentDirectory,
                    Verb = "runas"
                };

                if (evleviaAppIsRunning)
                {
                    startInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Normal;
                    startInfo.Arguments = _notifierData.ConfigParams;
                }
                else
                {
                    startInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Normal;
                    startInfo.Arguments = _notifierData.ConfigParams;
                }

                System.Diagnostics.Process.Start(startInfo);
            }
            catch (Exception ex)
            {
                s = String.Format("({0})\n{1}", p, ex.Message);
                EvleviaLogger.Instance.Error(ex, "Failed to launch SynoLor: " + p);
            }

            return s;
        }
    }
}
