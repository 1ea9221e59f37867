/*
 * Service object exported to MEF as IBackupRecover, which the view models bind to. The constructor
 * picks the behavior by Windows version: Seven uses the classic backup behavior and every other
 * version uses File History. It then starts a message watcher keyed by that behavior and points
 * the WMI wrapper at the module's namespace. Settings and tasks load lazily on first read and
 * reload whenever the watcher reports an alert, and change notifications tell bindings to re-read.
 * Dispose releases the watcher.
 */
using System;
using System.Security;
using Intel.EVLEVIA.BackupRecover.Common;
using System.ComponentModel;
using System.ComponentModel.Composition;
using Intel.EVLEVIA.BackupRecover.UI.ViewModel;
using Intel.EVLEVIA.Common;
using Intel.EVLEVIA.Common.Contracts;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.Utils;
using EvleviaLogger = Intel.EVLEVIA.Utils.EvleviaLogger;
using System.Management;

namespace Intel.EVLEVIA.BackupRecover.UI
{
    [Export(typeof(IBackupRecover))]
    internal class BackupRecover : IBackupRecover, INotifyPropertyChanged, IDisposable
    {
        # region Fields

        readonly IApplicationModel _application;
        MessageEventWatcherImpl _watcher;
        BackupSettings _backupSettings;
        private IBackupBehavior backupBehavior;
        private System.Collections.Generic.List<BackupAndRestoreTaskViewModel> _tasks;

        #endregion

        # region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="BackupRecover"/> class.
        /// </summary>
        public BackupRecover()
        {
            _application = new ApplicationModel();
            // Shows Scanning until ApplicationViewModel resets the status to Neutral.
            _application.Status = ApplicationStatus.Scanning;

            if (WindowsVersion.Version == Intel.EVLEVIA.Utils.OperatingSystemVersion.Seven)
            {
                _application.ShortDescription = Intel.EVLEVIA.Common.UI.Properties.Resources.ApplicationModel_ApplicationModel_Backup_ShortDescription;
                backupBehavior = new BackupRestoreBehavior();
            }
            else
            {
                _application.ShortDescription = Intel.EVLEVIA.Common.UI.Properties.Resources.FileHistoryDescription;
                backupBehavior = new FileHistoryBehavior();
            }

            if (_watcher == null)
            {
                _watcher = new MessageEventWatcherImpl(backupBehavior.WatcherString);
                _watcher.EventArrived += HandleAlert;
            }

            _watcher.Start();

            var scope = new ManagementScope("root\\SynoLor");

            // Static scope shared by the WMI wrapper calls that later settings loads make.
            Intel.EVLEVIA.BackupRecover.Common.WMI.BackupRecover.StaticScope = scope;
        }

        private void HandleAlert(EvleviaMessage alert)
        {
            LoadSettings();
        }

        # endregion

        # region Publics

        public BackupSettings BackupSettings
        {
            get
            {
                // Lazy load on first read. If the behavior returns null, this stays null, so every
                // later read tries again.
                if (_backupSettings == null)
                {
                    LoadSettings();
                }
                return _backupSettings;
            }

            private set
            {
                _backupSettings = value;
                NotifyPropertyChanged("BackupSettings");
            }
        }

        void LoadSettings()
        {
            BackupSettings = backupBehavior.LoadSettings();
            // Clearing Tasks raises its change event and makes the next Tasks read rebuild the
            // rows from the new settings. BackupSettings was already raised in its setter, so it
            // is raised twice.
            Tasks = null;

            NotifyPropertyChanged("Service");
            NotifyPropertyChanged("BackupSettings");
        }

        # endregion

        #region Implementation of IBackupRecover

        public IApplicationModel Application
        {
            get
            {
                return _application;
            }
        }

        public static bool ConfigureState()
        {
            // Configuration counts as successful only when the WMI method returns 0; callers
            // receive whatever the controller helper returns for that.
            Func<bool> method = () => (Intel.EVLEVIA.BackupRecover.Common.WMI.BackupRecover.Configure() == 0);

            return EvleviaServiceController.ServiceRestarter(method);
        }
        #endregion

        public System.Collections.Generic.List<BackupAndRestoreTaskViewModel> Tasks
        {
            get
            {
                // Built once from the behavior and reused until LoadSettings clears it.
                if (_tasks != null) return _tasks;
                
                _tasks = backupBehavior.Tasks;

                return _tasks;
            }

            private set
            {
                _tasks = value;
                NotifyPropertyChanged("Tasks");
            }
        }
        
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public void LaunchBackup(System.Security.SecureString password)
        {
            // The password is passed to the behavior unchanged.
            backupBehavior.LaunchBackup(password);
        }

        public void BrowseRetoredFiles()
        {
            backupBehavior.BrowseRestoredFiles();
        }

        #region Disposable

        bool _disposed;

        /// <summary>
        /// Standard dispose pattern: only an explicit Dispose touches the managed watcher, the
        /// finalizer path just marks the object disposed, and repeated calls return early.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing && _watcher != null)
            {
                _watcher.Dispose();
                _watcher = null;
            }
            _disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~BackupRecover()
        {
            Dispose(false);
        }

        #endregion
    }
}
