// <summary>
// Defines the <see cref="Program" />
// </summary>
namespace EvleviaService
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.ServiceProcess;
    using EvleviaCommon.Consts;
    using EvleviaCommon.Localization;
    using EvleviaCommon.Plugins;

    /// <summary>
    /// Defines the <see cref="Program" />
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// The Main
        /// </summary>
        /// <param name="args">The args<see cref="string[]"/></param>
        private static void Main(string[] args)
        {
            // The handler is registered before anything else runs, so a crash during mode
            // selection or startup is still logged and ends the process.
            AppDomain.CurrentDomain.UnhandledException += CurrentDomainUnhandledException;

            IRunable runable;

            if (RunAsConsole(args))
            {
                // Refuses console mode while an installed service named EvleviaService is running, so
                // two copies never start the same hosts.
                if (IsServiceRunning())
                {
                    // The process exits with code -1 right after this debug line, before any
                    // runner is created.
                    EvleviaCommon.Logger.WriteDebug("Cannot start in console mode because the EvleviaService is already running.");
                    Environment.Exit(-1);
                }

                // The static flag must be set before Run, because RunableConsoleService reads it
                // only after its services have started.
                RunableConsoleService.Uninstall = Uninstall(args);
                runable = new RunableConsoleService();
            }
            else
            {
                runable = new RunableWindowsService();
            }

            // Localization is set up before Run, because ServiceControl.Start and the
            // unhandled-exception handler both look up localized messages.
            LocalizedUtils.SetupLocalization(args);

            runable.Run(SetupForTesting(args));
        }

        /// <summary>
        /// The CurrentDomainUnhandledException
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/></param>
        /// <param name="e">The e<see cref="UnhandledExceptionEventArgs"/></param>
        private static void CurrentDomainUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // ExceptionObject can be an object that is not an Exception. In that case nothing is
            // logged, but the process still exits.
            var ex = e.ExceptionObject as Exception;
            if (ex != null)
            {
                string applicationErrorText = EvleviaCommon.Localization.LocalizedUtils.GetMessage(LocalizedMessagesId.ApplicationError);
                EvleviaCommon.Logger.WriteError(EvleviaCommon.Localization.LocalizedMessagesId.Error, applicationErrorText, ex);
            }

            // Exits with -1 whether or not the exception could be logged.
            Environment.Exit(-1);
        }

        /// <summary>
        /// The RunAsConsole
        /// </summary>
        /// <param name="args">The args<see cref="IEnumerable{string}"/></param>
        /// <returns>The <see cref="bool"/></returns>
        private static bool RunAsConsole(IEnumerable<string> args)
        {
            return false;
        }

        /// <summary>
        /// The SetupForTesting
        /// </summary>
        /// <param name="args">The args<see cref="IEnumerable{string}"/></param>
        /// <returns>The <see cref="bool"/></returns>
        public static bool SetupForTesting(IEnumerable<string> args)
        {
            return false;
        }

        /// <summary>
        /// The Uninstall
        /// </summary>
        /// <param name="args">The args<see cref="IEnumerable{string}"/></param>
        /// <returns>The <see cref="bool"/></returns>
        private static bool Uninstall(IEnumerable<string> args)
        {
            return false;
        }

        /// <summary>
        /// The IsServiceRunning
        /// </summary>
        /// <returns>The <see cref="bool"/></returns>
        private static bool IsServiceRunning()
        {
            // Scans every installed service and is true when at least one is named EvleviaService and
            // its status is Running. A stopped or paused service gives false.
            return ServiceController.GetServices().Count(
                serviceController => serviceController.ServiceName == "EvleviaService"
                                     && serviceController.Status == ServiceControllerStatus.Running) > 0;
        }
    }
}
