/*
 * The last stop for an exception that no handler of the UI thread caught: it is logged as
 * critical, the user is told that the program failed, and the program ends with
 * App.UnhandledCriticalException.
 */
using System.Windows;
using System.Windows.Threading;
using Intel.EVLEVIA.Common.Configuration;
using Intel.EVLEVIA.Common.UI.Controls;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.UI
{
    internal static class GlobalExceptionHandler
    {
        public static void UnhandledExceptionHandler(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            e.Handled = true;
            EvleviaLogger.Instance.Critical(e.Exception, string.Format(LocalizedMessages.GetUnlocalizedMessage(MessagesId.MainWindow_UiLoadError), GlobalApplicationInfo.NonLocalizedProductName));
            MessageBoxView.Error(string.Format(LocalizedMessages.GetMessage(MessagesId.MainWindow_UiLoadError), GlobalApplicationInfo.ProductName));
            Application.Current.Shutdown(App.UnhandledCriticalException);
        }
    }
}
