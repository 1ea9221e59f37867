/*
 * What the UI processes of one user tell each other over named pipes: the dashboard (042), the
 * toast process (050) and the tablet carousel. Each process listens on its pipe name followed by
 * the user's SID, so every user session has its own pipes. A message is one connection that
 * carries two lines, the sender's process name and then the command, and closes; the toast
 * process reads exactly that. The process names let each one see which of the others runs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Security.Principal;
using Intel.EVLEVIA.Common.Configuration;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.Common.UI
{
    public static class pipes
    {
        #region Processes

        /// <summary>
        /// The dashboard, 042's program.
        /// </summary>
        public static readonly string DASHBOARD_PROCESS = Path.GetFileNameWithoutExtension(GlobalApplicationInfo.EvleviaExecutableName);

        /// <summary>
        /// The toast process, 050's program, in the ToastNotifications folder beside the dashboard's.
        /// </summary>
        public const string TOAST_PROCESS = "Intel.EVLEVIA.Notifications";

        /// <summary>
        /// The tablet's side carousel, a program outside this source.
        /// </summary>
        public const string CAROUSEL_PROCESS = "EVLEVIA_Assist";

        #endregion

        #region Names

        public const string DASHBOARD_PIPE_NAME = "EVLEVIA_Dashboard_Pipe_";

        public const string TOAST_PIPE_NAME = "EVLEVIA_Toast_Pipe_";

        public const string CAROUSEL_PIPE_NAME = "EVLEVIA_Carousel_Pipe_";

        /// <summary>
        /// The mutex that keeps one toast process per session, named after the toast application id.
        /// </summary>
        public static readonly string TOAST_APPLICATION_IDENIFIER = ToastCommon.APP_ID + ".Toast";

        /// <summary>
        /// The mutex the dashboard's alert view holds while it is open.
        /// </summary>
        public const string ALERTVIEW_ID = "DASH/Alert_View_OpenCloseEvent";

        #endregion

        #region Commands

        /// <summary>
        /// Asks the toast process to end.
        /// </summary>
        public static readonly string EXIT_TOAST = ToastCommon.Commands.TOAST_QUIT.ToString();

        /// <summary>
        /// Opens the alert center: the dashboard's command line arguments (042 MainViewModel).
        /// </summary>
        public const string ALERT_SCREEN = "-startapplication alertcenter";

        #endregion

        /// <summary>
        /// How long a sender waits for the listener to take the connection.
        /// </summary>
        private const int ConnectTimeoutMilliseconds = 5000;

        public static bool IsProcessRunning(string processName)
        {
            var sessionId = Process.GetCurrentProcess().SessionId;
            return Process.GetProcessesByName(processName).Any(process => process.SessionId == sessionId);
        }

        /// <summary>
        /// Sends the command to the process listening on the user's pipe of that name; false when
        /// nobody listens or the sending fails.
        /// </summary>
        public static bool SendNamedPipe(string pipeName, string command)
        {
            try
            {
                using (var clientPipe = new NamedPipeClientStream(".", pipeName + WindowsIdentity.GetCurrent().User, PipeDirection.Out))
                {
                    clientPipe.Connect(ConnectTimeoutMilliseconds);
                    using (var writer = new StreamWriter(clientPipe))
                    {
                        writer.WriteLine(Process.GetCurrentProcess().ProcessName);
                        writer.WriteLine(command);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                EvleviaLogger.Instance.Error(ex, string.Format("Failed to send '{0}' to {1}", command, pipeName));
                return false;
            }
        }

        /// <summary>
        /// Sends command line arguments as one command line.
        /// </summary>
        public static bool SendNamedPipe(string pipeName, List<string> arguments)
        {
            return SendNamedPipe(pipeName, string.Join(" ", arguments));
        }
    }
}
