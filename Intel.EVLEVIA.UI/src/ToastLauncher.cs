/*
 * Starts and ends the per-user toast process (050, ToastNotifications\Intel.EVLEVIA.Notifications.exe
 * beside the program's folder). Toasts are shown from Windows 8 on; before that the tray icon's
 * balloon tips are the only notifications. The toast process takes the UI culture as its argument
 * and ends when the program asks it to over its pipe.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using Intel.EVLEVIA.Common.UI;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.UI
{
    internal static class ToastLauncher
    {
        // ReSharper disable once InconsistentNaming
        public static readonly bool win8 = WindowsVersion.Version >= OperatingSystemVersion.Windows8;

        public static void LaunchProcess(string path)
        {
            try
            {
                if (!File.Exists(path))
                {
                    EvleviaLogger.Instance.Error(string.Format("The toast process {0} is missing", path));
                    return;
                }
                if (!pipes.IsProcessRunning(pipes.TOAST_PROCESS))
                {
                    Process.Start(new ProcessStartInfo(path, CultureInfo.CurrentUICulture.Name) { UseShellExecute = false });
                }
            }
            catch (Exception ex)
            {
                EvleviaLogger.Instance.Error(ex);
            }
        }

        /// <summary>
        /// Asks the toast process to end; it does so unless the tablet carousel still runs.
        /// </summary>
        public static void ShutDown()
        {
            pipes.SendNamedPipe(pipes.TOAST_PIPE_NAME, pipes.EXIT_TOAST);
        }
    }
}
