/*
 * Runs a once-per-user background notifier: Main takes a named mutex so only one copy runs, sets
 * up logging and a shortcut, then builds the instance that subscribes to the service message
 * watcher. Incoming service messages reach WatcherEventArrived, which reshapes some texts, applies
 * the message filter and the notification type, and shows a toast only while the dashboard or
 * carousel process is running. Meanwhile Main blocks in a loop on a per-user named pipe, reading a
 * sender line and a command line per connection. The loop ends once an exit command arrives from
 * one UI process while the other is not running, or at once if setup failed.
 */
#define TestSafeCode

#region

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using Intel.EVLEVIA.Common.UI;
using Intel.EVLEVIA.Common.UI.Properties;
using Intel.EVLEVIA.Common.Configuration;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.Utils;
using Intel.EVLEVIA.Security.Authenticode;

#endregion

namespace Intel.EVLEVIA.Notifications
{
    /// <summary>
    /// Holds the watcher, the message filter and the notification type lookup that
    /// WatcherEventArrived uses, and releases the watcher on disposal.
    /// </summary>
    class Notifications : IDisposable
    {
        #region Common

        /// <summary>
        /// Named after the toast application identifier, so every process that uses the same name
        /// competes for one mutex.
        /// </summary>
        private static readonly Mutex SingleInstanceMutex = new Mutex(true, pipes.TOAST_APPLICATION_IDENIFIER);

        /// <summary>
        /// Gets a value indicating whether the instance of the service is in an error state,
        /// therefore unable to perform its functionality.
        /// </summary>
        public bool Error { get; private set; }

        /// <summary>
        /// Main function of the class, which acts like a regular Main function and includes
        /// a loop that waits for commands on a named pipe until it is asked to exit.
        /// </summary>
        /// <param name="args">Command line arguments</param>
        public static void Main(string[] args)
        {
            // Compiled in only while the TestSafeCode symbol defined above exists, because the
            // method carries a Conditional attribute.
            TestSafeCode();

            // An optional first argument is a culture name such as "en-US" that selects the
            // language of the Resources strings used for tablet toasts.
            if ((args != null) && (args.Length != 0))
            {
                Resources.Culture = new CultureInfo(args[0]);
            }

            // A zero timeout makes this return false at once when another process holds the mutex,
            // so a second copy exits without logging or doing any work.
            if (SingleInstanceMutex.WaitOne(TimeSpan.Zero, true))
            {
                string loggerFilename = LocalizedMessages.GetMessage(NonLocalizedMessagesId.TMLoggerFilename);
                if (string.IsNullOrEmpty(loggerFilename))
                {
                    loggerFilename = "SynoLor_Toast";
                } 
                EvleviaLogger.Instance.Init(loggerFilename);

                if (PlatformFeatureManager.Instance.MyPlatform != Platform.SERVER)
                {
                    Toast.CreateShortcut();
                }
                var serviceInstance = new Notifications();
                var stop = serviceInstance.Error;

                // A constructor failure leaves Error true, so the loop is skipped and the process
                // ends straight away.
                while (!stop)
                {
                    string from;
                    string command;
                    if (GetMessageFromNamedPipe(out from, out command))
                    {
                        EvleviaLogger.Instance.Verbose(string.Format("Received a message from '{0}': '{1}'", from, command));
                        if (pipes.EXIT_TOAST == command)
                        {
                            EvleviaLogger.Instance.Verbose(string.Format("'{0}' requested to exit", from));

                            // Exit requests are matched by substring on the sender line, and both
                            // branches need the other UI process to be gone, so while the
                            // dashboard and the carousel both run, no exit request stops the loop.
                            if ((from.Contains(pipes.CAROUSEL_PROCESS)) && !pipes.IsProcessRunning(pipes.DASHBOARD_PROCESS))
                            {
                                stop = true;
                            }
                            if (from.Contains(pipes.DASHBOARD_PROCESS) && !pipes.IsProcessRunning(pipes.CAROUSEL_PROCESS))
                            {
                                stop = true;
                            }
                        }
                    }
                }
                EvleviaLogger.Instance.Verbose("Toast Notification is exiting gracefully");
            }
        }

        #endregion Common

        [Conditional("TestSafeCode")]
        private static void TestSafeCode()
        {
            // Ends the process with exit code 0 and ignores the path and problem it is given.
            Action<string, string> abortAction = delegate (string path, string problem)
            {
                Environment.Exit(0);
            };

            var files = new List<string>();
            SafeCode.TestSafeCode(files, abortAction);
        }

        #region Implementation

        /// <summary>
        /// Any exception during setup is logged and recorded in Error rather than thrown, and Main
        /// uses Error to decide whether to serve the pipe at all.
        /// </summary>
        private Notifications()
        {
            try
            {
                _notificationInfo = new ToastCommon();
                Error = false;

                _messagesFilter = new NotificationMessagesFilter();
                _watcher = new MessageEventWatcherImpl();

                // The handler is attached before Start so that no event raised once watching
                // begins is missed.
                _watcher.EventArrived += WatcherEventArrived;

                _watcher.Start();
            }
            catch (UnauthorizedAccessException ua)
            {
                Error = true;

                EvleviaLogger.Instance.Error(ua, string.Format(LocalizedMessages.GetUnlocalizedMessage(MessagesId.SERVICE_NEEDS_TO_BE_REGISTERED), GlobalApplicationInfo.NonLocalizedProductName));
            }
            catch (Exception ex)
            {
                Error = true;
                EvleviaLogger.Instance.Error(ex, string.Format(LocalizedMessages.GetUnlocalizedMessage(MessagesId.IMCHECKER_REGISTER_FAILED), GlobalApplicationInfo.NonLocalizedProductName));
            }
        }

        /// <summary>
        /// Builds a fresh pipe for each message and blocks until a client connects, so Main handles
        /// one sender at a time.
        /// </summary>
        private static bool GetMessageFromNamedPipe(out string from, out string message)
        {
            var currentUser = WindowsIdentity.GetCurrent().User;
            PipeSecurity pSec = new PipeSecurity();
            // Grants the group with this well-known SID read, write and attribute rights, so
            // clients running in other processes of the user can connect; only the current user
            // may create new instances, so no other user can serve this pipe.
            pSec.AddAccessRule(new PipeAccessRule(new SecurityIdentifier("S-1-5-32-545"),
                PipeAccessRights.ReadData | PipeAccessRights.WriteData | PipeAccessRights.ReadAttributes |
                PipeAccessRights.WriteAttributes | PipeAccessRights.ReadExtendedAttributes |
                PipeAccessRights.WriteExtendedAttributes | PipeAccessRights.ReadPermissions,
                AccessControlType.Allow));
            pSec.AddAccessRule(new PipeAccessRule(currentUser, PipeAccessRights.CreateNewInstance, AccessControlType.Allow));

            // Appending the current user's SID to the pipe name gives each user session its own
            // pipe; up to 10 instances, message mode and 1024-byte buffers.
            using (var serverPipe = new NamedPipeServerStream(pipes.TOAST_PIPE_NAME + currentUser, PipeDirection.InOut, 10, PipeTransmissionMode.Message, PipeOptions.None, 1024, 1024, pSec))
            {
                EvleviaLogger.Instance.Verbose("Toast is all set up and waiting for a connection...");

                serverPipe.WaitForConnection();

                bool result;
                using (var reader = new StreamReader(serverPipe))
                {
                    var msg = new List<string>();

                    while (!reader.EndOfStream)
                    {
                        // Expecting two lines: the sender, then the command
                        msg.Add(reader.ReadLine());
                    }

                    // Anything other than exactly two lines, for example a single line or an extra
                    // trailing line, is returned as false with empty strings, and Main ignores it.
                    if (msg.Count == 2)
                    {
                        result = true;
                        from = msg[0];
                        message = msg[1];
                    }
                    else
                    {
                        result = false;
                        from = "";
                        message = "";
                    }
                }
                return result;
            }
        }

        private void WatcherEventArrived(EvleviaMessage evleviaMessage)
        {
            // Checked once before formatting, so a UI that starts or stops while this handler runs
            // is not noticed.
            bool isDashboardProcessRunning = pipes.IsProcessRunning(pipes.DASHBOARD_PROCESS) | pipes.IsProcessRunning(pipes.CAROUSEL_PROCESS);

            // Only notify if UI is present
            ToastCommon.NotificationType notificationType = _notificationInfo.GetNotificationType((MessagesId)evleviaMessage.EventId);
            if (evleviaMessage.EventId == (int)MessagesId.INTELSA_SERVICE_RESUMED || evleviaMessage.EventId == (int)MessagesId.INTELSA_SERVICE_DISABLED_UI)
            {
                if (!StringUtils.IsTrimmedStringNullOrEmpty(evleviaMessage.Message))
                {
                    var token = evleviaMessage.Message;
                    // Text after the first '|' is dropped only when that bar sits at index 2 or
                    // later; a bar at index 0 or 1 leaves the whole text in place.
                    var index = token.IndexOf("|");
                    if (index > 1)
                    {
                        token = token.Substring(0, index);
                    }
                    if (!string.IsNullOrEmpty(token))
                    {
                        // Keeps the first quoted name. For example, Title with `run "abc" now|x`
                        // is cut to `run "abc" now`, split on quotes into "run ", "abc" and "
                        // now", and becomes "Title: 'abc'".
                        var splitToken = token.Split(new[] { '"' }, StringSplitOptions.RemoveEmptyEntries);
                        if (splitToken.Length >= 2)
                        {         
                            evleviaMessage.Message = string.Format("{0}: '{1}'", evleviaMessage.EventTitle, splitToken[1]);
                        }
                    }                    
                }
            }
            else if (evleviaMessage.EventId == (int)MessagesId.IA_MEMORY_IS_AVAILABLE)
            {
                evleviaMessage.Message = evleviaMessage.EventTitle;
            }

            // Tablet notifications look up the application type with id 0 instead of the event id.
            string appName = _notificationInfo.GetAppType((MessagesId)((notificationType == ToastCommon.NotificationType.Tablet) ? 0 : evleviaMessage.EventId));

            EvleviaLogger.Instance.Verbose(string.Format("ShowToastMessage-AppId:'{0}', EventId:'{1}', SeverityLevel:'{2}'", evleviaMessage.ApplicationId, evleviaMessage.EventId, evleviaMessage.EventSeverityLevel));
            // A message must pass the filter, have a non-empty application name and not be Silent;
            // even then it is shown only if a UI process was seen running.
            if (_messagesFilter.DoesMessagePassFilter(evleviaMessage.ApplicationId, evleviaMessage.EventId, evleviaMessage.EventSeverityLevel) &&
                evleviaMessage.ApplicationName.Length > 0 && notificationType != ToastCommon.NotificationType.Silent)
            {
                if (isDashboardProcessRunning)
                {
                    var toast  = new Toast();

                    if (ToastCommon.NotificationType.Desktop == notificationType || ToastCommon.NotificationType.Mobile == notificationType)
                    {
                        toast.ShowToastMessage(evleviaMessage, appName);
                    }
                    else if (ToastCommon.NotificationType.Tablet == notificationType)
                    {
                        // Tablet notifications show a general resource text with the product name
                        // in place of the event text, and keep only the event severity.
                        var carouselMessageFormat = Resources.ToastGeneralMessage_toastTablet;
                        var appDisplayName = GlobalApplicationInfo.ProductName;
                        var carouselMessage = String.Format(carouselMessageFormat, appDisplayName);

                        toast.ShowToastMessage(carouselMessage, appName, evleviaMessage.EventSeverityLevel);
                    }
                }
            }
        }

        #endregion Implementation

        #region Dispose

        private bool _isDisposed;
        private MessageEventWatcherImpl _watcher;
        private readonly NotificationMessagesFilter _messagesFilter;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Safe to call more than once because of the _isDisposed guard. The watcher is released
        /// only on an explicit Dispose, never from the finalizer.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_isDisposed)
            {
                return;
            }

            if (disposing && (_watcher != null))
            {
                try
                {
                    _watcher.Dispose();
                }
                finally
                {
                    // Cleared even if the watcher's Dispose throws, so a second call never tries
                    // to dispose it again.
                    _watcher = null;
                }
            }

            _isDisposed = true;
        }

        ~Notifications()
        {
            Dispose(false);
        }

        #endregion Dispose

        /// <summary>
        /// Created first in the constructor and used by WatcherEventArrived to map event ids to
        /// notification types and application types.
        /// </summary>
        private readonly ToastCommon _notificationInfo;
    }
}
