/*
 * Entry point that chooses how the process runs: as a console host, which is refused when
 * EvleviaService is already running, or under the service control manager. Localization is set up from
 * the arguments before either host runs. Any unhandled exception in the domain is logged with the
 * product name and ends the process with exit code -1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceProcess;
using EvleviaCommon;
using EvleviaCommon.Extensions;
using EvleviaCommon.Localization;

namespace EvleviaService
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            // Registered first, so failures during host selection and startup also reach the
            // handler.
            AppDomain.CurrentDomain.UnhandledException += CurrentDomainUnhandledException;

            IRunable runable;
            if (RunAsConsole(args))
            {
                if (IsServiceRunning())
                {
                    Logger.WriteDebug("Cannot start in console mode because the EvleviaService is already running.");
                    // Refusing here keeps a console copy from starting the same ServiceControl
                    // components as the running service.
                    Environment.Exit(-1);
                }

                // The flag is static because RunableConsoleService reads it inside Run instead of
                // receiving it as a parameter.
                RunableConsoleService.Uninstall = Uninstall(args);
                runable = new RunableConsoleService();
            }
            else
            {
                runable = new RunableWindowsService();
            }

            LocalizedUtils.SetupLocalization(args);
            runable.Run(SetupForTesting(args));
        }

        private static void CurrentDomainUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            var exception = e.ExceptionObject as Exception;
            if (exception != null)
            {
                var productName = LocalizedUtils.GetMessage(LocalizedMessagesId.ProductName);
                Logger.WriteError(LocalizedMessagesId.GenericError, productName, exception);
            }

            Environment.Exit(-1);
        }

        private static bool RunAsConsole(IEnumerable<string> args)
        {
            return args.Contains("-console", StringComparer.InvariantCultureIgnoreCase);
        }

        public static bool SetupForTesting(IEnumerable<string> args)
        {
            return args.Contains("-test", StringComparer.InvariantCultureIgnoreCase);
        }

        private static bool Uninstall(IEnumerable<string> args)
        {
            return args.Contains("-uninstall", StringComparer.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// A service counts only when its name matches exactly and its status is Running; a
        /// starting or stopping service gives false.
        /// </summary>
        private static bool IsServiceRunning()
        {
            // Note: ServiceController.GetServices may return access denied if the account
            //       running this process does not have service control rights.
            try
            {
                return ServiceController.GetServices().Count(serviceController => serviceController.ServiceName == "EvleviaService" && serviceController.Status == ServiceControllerStatus.Running) > 0;
            }
            catch (NotImplementedException)
            {
                // Mono has no service control manager, so no EvleviaService can be running.
                return false;
            }
        }
    }
}
