/*
 * Holds the behaviour every backup state shares: posting the feature's status to the health
 * centre, watching the File History event log, saving configuration changes and signalling them to
 * the owner. Start posts a Normal message with the bookkeeper's state. From Windows 8 on, it also
 * subscribes to File History log entries, so each new entry posts that message again.
 * BackupRecoverStateChange saves the new state before raising BackupRecoverStateChanged, whose
 * handler in BackupRecover replaces this object. Dispose releases the log watcher under a lock
 * that all instances share.
 */
using System;
using System.Diagnostics.Eventing.Reader;
using System.Security.Principal;
using Intel.EVLEVIA.BackupRecover.Common;
using Intel.EVLEVIA.PCHealthCenter.Common;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.BackupRecover.Service
{
    internal abstract class BackupRecoverStateBase : IDisposable
    {
        private const string FileHistoryLogSource = "Microsoft-Windows-FileHistory-Core/WHC";
        public event BackupRecoverStateChanged BackupRecoverStateChanged;
        private WindowsEventLogWatcher _windowsEventLogWatcher;
        private bool _disposed;
        /// <summary>
        /// Static, so watcher creation and disposal in every state instance take turns on the same
        /// lock.
        /// </summary>
        private static readonly object Locker = new object();

        protected BackupRecoverStateBase(BackupRecoverContext context)
        {
            Context = context;
        }

        protected BackupRecoverContext Context { get; private set; }

        public virtual void Start()
        {
            if (WindowsVersion.Version >= OperatingSystemVersion.Win8)
            {
                StartWatchingForFileHistoryUpdates();
            }
            Context.Messages.AddMessage(BackupRecoverImpl.ApplicationId, MessagesId.None, MessagesId.None,
                                        SeverityLevel.Normal,
                                        Context.SeverityStateBookkeeper.State);
        }

        public virtual void Stop()
        {
            // Stop only detaches from and disposes the context's task; with no task there is
            // nothing to release, and the log watcher is released only by Dispose.
            if (Context.WindowsBackupRestoreTask == null)
            {
                return;
            }
            Context.WindowsBackupRestoreTask.TaskUpdateEvent -= WindowsBackupRestoreTaskUpdate;
            Context.WindowsBackupRestoreTask.Dispose();
        }

        protected abstract void WindowsBackupRestoreTaskUpdate(string name);
        public void StartWatchingForFileHistoryUpdates()
        {
            lock (Locker)
            {
                // The null check under the lock keeps repeated Start calls on one instance from
                // creating a second watcher.
                if (_windowsEventLogWatcher == null)
                {
                    _windowsEventLogWatcher = new WindowsEventLogWatcher();
                    _windowsEventLogWatcher.StartWatchingForUpdates(FileHistoryLogSource, null,
                                                                    (o, args) =>
                                                                    Context.Messages.AddMessage(
                                                                        BackupRecoverImpl.ApplicationId,
                                                                        MessagesId.None, MessagesId.None,
                                                                        SeverityLevel.Normal,
                                                                        Context.SeverityStateBookkeeper.State));
                }
            }
        }
        public virtual void BackupRecoverStateChange(BackupRecoverConfigurationState state)
        {
            // Saves before notifying, so the handler that builds the next state reads the state
            // already stored.
            Context.Data.BackupRecoverConfigurationState = state;
            Context.ServiceData.Save();
            // Copying the delegate keeps the null check and the call on the same subscriber list,
            // even if the last subscriber leaves in between.
            var handler = BackupRecoverStateChanged;
            if (handler != null)
            {
                handler();
            }
        }

        protected void Dispose(bool disposing)
        {
            lock (Locker)
            {
                if (!_disposed)
                {
                    if (disposing)
                    {
                        if (_windowsEventLogWatcher != null)
                        {
                            _windowsEventLogWatcher.Dispose();
                            _windowsEventLogWatcher = null;
                        }
                    }
                    _disposed = true;
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~BackupRecoverStateBase()
        {
            Dispose(false);
        }
        internal virtual void Unconfigure()
        {

        }
    }
}
