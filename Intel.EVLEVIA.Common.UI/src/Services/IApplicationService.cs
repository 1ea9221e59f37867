/*
 * The running WPF application as its parts see it: shutting it down, its resources and its
 * unhandled-exception event.
 */
using System.Windows;
using System.Windows.Threading;

namespace Intel.EVLEVIA.Common.UI.Services
{
    public interface IApplicationService
    {
        void Shutdown();

        void Shutdown(int exitCode);

        ResourceDictionary Resources { get; }

        event DispatcherUnhandledExceptionEventHandler DispatcherUnhandledException;
    }
}
