/*
 * Runs the service components inside a console process. It checks the SSL certificate setup,
 * starts the same ServiceControl the Windows service uses, then either runs the uninstall steps or
 * waits for a key press, and finally stops everything. The static Uninstall flag must be set
 * before Run is called. LoggerMessage sends the setup helpers' messages and errors to the console.
 */
using System;
using System.Threading;
using CustomAction;
using EvleviaCommon;
using EvleviaCommon.Localization;

namespace EvleviaService
{
    internal class RunableConsoleService : IRunable
    {
        public static bool Uninstall;

        public void Run(bool setupForTesting)
        {
            Logger.ConfigureConsoleLogger();

            var messages = new LoggerMessage();

            using (var serviceControl = new ServiceControl())
            {
                Console.WriteLine("Checking SSL certificates");
                // If certificate setup fails, Run returns before Start, so the using block
                // disposes a ServiceControl that never started anything.
                if (!SslCertificateHelper.InstallSslCertificateSupprt(messages))
                {
                    Console.WriteLine("Error with SSL certificate setup...");
                    return;
                }

                Console.WriteLine("Loading Services...");

                Console.WriteLine("Starting Services...");
                serviceControl.Start(setupForTesting);

                if (Uninstall)
                {
                    // HACK: give the service components time to load
                    Thread.Sleep(5000);

                    var errCode = UninstallHelper.UninstallUnconfigure(messages, string.Empty, true);
                    // The delete step runs only after unconfigure returns NoError. On any other
                    // code the error is printed and the components are still stopped below.
                    if (errCode == Consts.ErrorCodes.NoError)
                    {
                        UninstallHelper.UninstallDelete(messages, string.Empty);
                    }
                    else
                    {
                        Console.WriteLine("\nError during uninstall, error code: " + errCode);
                    }
                }
                else
                {
                    Console.WriteLine("Press the any key to stop the service");
                    Console.ReadKey();
                }

                Console.WriteLine("\nStopping Services...");
                serviceControl.Stop();

                Console.WriteLine("Shutdown Complete");
            }
        }
    }

    public class LoggerMessage : IMesssages
    {
        public void LogMessage(string mesage)
        {
            Console.WriteLine(mesage);
        }

        public void ErrorMessageBox(string errorMessage)
        {
            Console.WriteLine(errorMessage);
        }
    }
}
