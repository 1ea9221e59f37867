/*
 * Builds and shows Windows toast notifications for alert messages, and routes a click on one to
 * the alert view. ShowToastMessage fills a single-text toast template and stores the caller's
 * parameter string in the toast's launch attribute. It then attaches the activation, dismissal and
 * failure handlers and shows the toast through the notifier for ToastCommon.APP_ID. On activation,
 * ToastActivated reads that launch attribute back and branches on platform. On desktop it signals
 * a running dashboard over a named pipe or starts the dashboard executable through LaunchUi; on
 * tablets it sends a start request to the carousel process.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading;
using System.Windows;
using Windows.Data.Xml.Dom;
using Windows.Foundation;
using Windows.UI.Notifications;
using Intel.EVLEVIA.Common.Configuration;
using Intel.EVLEVIA.Common.UI;
using Intel.EVLEVIA.Security.Authenticode;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.Notifications
{
    /// <summary>
    /// Keeps no per-toast state; each ShowToastMessage call builds an independent toast, and its
    /// events come back to the handlers below.
    /// </summary>
    class Toast
    {
        public Toast()
        {
        }

        private static string AppID = ToastCommon.APP_ID;

        /// <summary>
        /// This template has one text element, which ShowToastMessage fills at index 0, so
        /// switching to a template with more text fields would leave the others empty.
        /// </summary>
        private const ToastTemplateType TOAST_TEMPLATE = ToastTemplateType.ToastText01; // only simple text header

        /// <summary>
        /// Handle the user's interaction with the toast. In our case we need to start the Alert Center.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ToastActivated(ToastNotification sender, object e)
        {
            // Starts empty so that a missing toast element, a missing attribute or a failure while
            // reading the content all lead to the default behaviour below.
            string toastLaunch = "";
            try
            {
                // get the actual toast launch info we set when the toast was created
                var xmlDoc = sender.Content;
                // The launch attribute read here is the one ShowToastMessage set from its param
                // argument, so this is how the caller's parameter reaches the activation.
                var toastElement = xmlDoc.GetElementsByTagName("toast").FirstOrDefault() as XmlElement;
                if (toastElement != null)
                {
                    toastLaunch = toastElement.GetAttribute("launch");
                }
                EvleviaLogger.Instance.Verbose($"Toast Activated with parameters: '{toastLaunch}'");
            }
            catch (Exception)
            {
                // Any exception while reading the toast content is swallowed here, and activation
                // continues with an empty launch string.
                EvleviaLogger.Instance.Verbose($"Toast Activated with no parameters");
            }

            if ("" != toastLaunch)
            {
                EvleviaLogger.Instance.Verbose($"There are parameters to toast so parse the string to know what to do.");
                Console.WriteLine(toastLaunch);
            }

            // The launch string only affects the tablet branch; the desktop branch always opens
            // the alert screen, whatever parameter was stored.
            if (PlatformFeatureManager.Instance.MyPlatform == Platform.Desktop)
            {
                // on a desktop, try to bring up the Alert Center
                if (pipes.IsProcessRunning(pipes.DASHBOARD_PROCESS))
                {
                    // When the dashboard is already running it is told over its pipe to show the
                    // alert screen, instead of starting a second copy.
                    pipes.SendNamedPipe(pipes.DASHBOARD_PIPE_NAME, pipes.ALERT_SCREEN);
                }
                else
                {
                    // Look for the Dashboard exe if we have it
                    var myFullPathAndExe = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                    if (myFullPathAndExe != null)
                    {
                        // Resolves a sibling Dashboard folder of this assembly's folder, for
                        // example dir\Notifications becomes dir\Notifications\..\Dashboard\
                        // followed by the dashboard process name plus .exe.
                        var launchUi = Path.Combine(myFullPathAndExe, "..\\Dashboard", pipes.DASHBOARD_PROCESS + ".exe");
                        LaunchUi(launchUi, pipes.ALERT_SCREEN);
                        // Returning here skips the error log below, which is reached only when the
                        // assembly's directory name comes back null.
                        return;

                    }
                    EvleviaLogger.Instance.Verbose($"ERROR: Need to bring up the {pipes.DASHBOARD_PROCESS + ".exe"} but it is not available.");
                }

            }
            else
            {
                // on a tablet, bring up the Assist side carousel
                if (pipes.IsProcessRunning(pipes.CAROUSEL_PROCESS))
                {
                    // emulate the DASH/Alert_View_OpenCloseEvent, which brings up the
                    // alert icon.
                    Mutex alertView = new Mutex(false, pipes.ALERTVIEW_ID);
                    // A zero timeout tests the named mutex without blocking, so the carousel is
                    // signalled only when the mutex could be acquired at once; otherwise nothing
                    // is sent.
                    if (alertView.WaitOne(TimeSpan.Zero, true))
                    {
                        alertView.ReleaseMutex();
                        alertView.Close();

                        // Without a launch parameter the carousel is asked for the alert center; a
                        // non-empty parameter, such as a value passed to ShowToastMessage,
                        // replaces it as the application name.
                        string reason = "alertcenter";
                        if (toastLaunch != "")
                        {
                            reason = toastLaunch;
                        }


                        List<string> args = new List<string>
                            {
                                "-startapplication",
                                reason
                            };
                        pipes.SendNamedPipe(pipes.CAROUSEL_PIPE_NAME, args);

                    }
                    else
                    {
                        alertView.Close();
                    }
                }
            }
        }

        private static void LaunchUi(string ui, string argument)
        {
            // A missing executable produces a message box naming the full path; it does not throw.
            if (File.Exists(ui))
            {
                try
                {
                    Action<string, string> showError = (message, caption) =>
                    {
                        MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Hand);
                    };

                    // The path and a callback that shows a hand-icon message box are passed to
                    // SafeCode.TestHelperProcess before the process is started; any exception
                    // raised there or by Process.Start goes to the catch below.
                    SafeCode.TestHelperProcess(ui, showError);
                    var myProcess = new System.Diagnostics.ProcessStartInfo()
                    {
                        FileName = ui,
                        Arguments = argument
                    };
                    System.Diagnostics.Process.Start(myProcess);
                }
                catch (Exception ie)
                {
                    // Launch failures are logged rather than rethrown, so the toast event handler
                    // that called this returns normally.
                    EvleviaLogger.Instance.Error(ie);
                }
            }
            else
            {
                MessageBox.Show(string.Format(Common.UI.Properties.Resources.ToastNotifications_Cannot_display_alert_Center, ui),
                    Common.UI.Properties.Resources.ToastNotifications_File_Not_Found, MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Handle if the user dismisses the toast.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void ToastDismissed(ToastNotification sender, ToastDismissedEventArgs e)
        {
            // Logs a fixed verbose entry for every dismissal, without recording the dismissal
            // reason carried in e.
            EvleviaLogger.Instance.Verbose($"Toast Dismissed: '{"NOW"}'");
        }

        /// <summary>
        /// Handle if the toast fails.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void ToastFailed(ToastNotification sender, ToastFailedEventArgs e)
        {
            // ErrorCode is exposed as an exception here, so its Message text is what gets logged.
            EvleviaLogger.Instance.Error($"Toast failed: '{e.ErrorCode.Message}'");
        }

        /// <summary>
        /// Assist only.
        /// Create toast using our event text and any parameters to pass to the action taken when user activates a toast.
        /// </summary>
        /// <param name="evleviaMessage"></param>
        /// <param name="param"></param>
        public void ShowToastMessage(EvleviaMessage evleviaMessage, string param)
        {
            // Uses the event title as a fallback; for example, a message with title "Disk alert"
            // and an empty or whitespace Message shows "Disk alert", otherwise the Message text is
            // shown.
            var message = evleviaMessage.EventTitle;
            if (!string.IsNullOrWhiteSpace(evleviaMessage.Message))
            {
                message = evleviaMessage.Message;
            }

            ShowToastMessage(message, param, evleviaMessage.EventSeverityLevel);
        }

        /// <summary>
        /// The product's Start-menu shortcut is there.
        /// </summary>
        public static bool ShortcutExists()
        {
            var link = EvleviaShortcutHelper.GetEvleviaStartMenuLink();
            return File.Exists(Path.Combine(WindowsUtils.GetPublicStartDirectory(), link.appStartMenuDirName, link.appStartMenuFileName));
        }

        /// <summary>
        /// Toasts show under ToastCommon.APP_ID only while a Start-menu shortcut carries that id:
        /// a missing shortcut is made and given the id. Tells whether the shortcut is there.
        /// </summary>
        public static bool CreateShortcut()
        {
            if (!ShortcutExists())
            {
                try
                {
                    EvleviaShortcutHelper.CreateTile();
                    EvleviaShortcutHelper.AddAppIdToShortcut();
                }
                catch (Exception ex)
                {
                    EvleviaLogger.Instance.Error(ex, "Failed to create the shortcut that toasts need");
                }
            }
            return ShortcutExists();
        }

        /// <summary>
        /// Create toast using our event text and any parameters to pass to the action taken when user activates a toast.
        /// </summary>
        /// <param name="textBody"></param>
        /// <param name="param"></param>
        /// <param name="eventSeverityLevel"></param>
        public void ShowToastMessage(string textBody, string param, SeverityLevel eventSeverityLevel)
        {
            // have to use the template for calls to work
            XmlDocument toastXml = ToastNotificationManager.GetTemplateContent(TOAST_TEMPLATE);

            // Set the text only.
            XmlNodeList toastTextElement = toastXml.GetElementsByTagName("text");
            // The text is appended as a text node, so the body is treated as plain text and is not
            // parsed as markup.
            toastTextElement[0].AppendChild(toastXml.CreateTextNode(textBody));

            // set up the parameters we will pass back if the user activates this toast.
            XmlNodeList toastParameter = toastXml.GetElementsByTagName("toast");
            ((XmlElement)toastParameter[0]).SetAttribute("launch", param);

            // The handlers must be attached before Show, or activation, dismissal and failure of
            // this toast would not reach them.
            var toast = new ToastNotification(toastXml);
            toast.Activated += ToastActivated;
            toast.Dismissed += ToastDismissed;
            toast.Failed += ToastFailed;

            EvleviaLogger.Instance.Verbose($"Toast-Body:'{textBody}'");

            if (PlatformFeatureManager.Instance.MyPlatform == Platform.Desktop)
            {
                // We need the Desktop Icon to have the desired appId for the AUMID stuff to work.
                // Currently the only thing that uses AUMID is the toast notifier so this should be ok to leave here.
                // But if we ever decide to use AUMIDs in other ways then we might need to move this somewhere else.
                CreateShortcut();
            }
            // The notifier is created with the same application ID as the toast handlers' AppID
            // field, so the toast is shown under that ID.
            ToastNotificationManager.CreateToastNotifier(ToastCommon.APP_ID).Show(toast);
        }
    }
}
