// <summary>
// Runs the service as a console application.
// </summary>
using System;
using System.Threading;
using EvleviaCommon;
using EvleviaCommon.Consts;

namespace EvleviaService
{
    /// <summary>
    /// Defines the <see cref="RunableConsoleService" />
    /// </summary>
    internal class RunableConsoleService : IRunable
    {
        /// <summary>
        /// Whether an uninstall is run after the services have been started
        /// </summary>
        public static bool Uninstall;

        /// <summary>
        /// The Run
        /// </summary>
        /// <param name="setupForTesting">The setupForTesting<see cref="bool"/></param>
        public void Run(bool setupForTesting)
        {
            // Console logging is configured first, so that later messages from the certificate
            // check and from ServiceControl reach the console.
            Logger.ConfigureConsoleLogger();
            LoggerMessage loggerMessage = new LoggerMessage();

            using (ServiceControl serviceControl = new ServiceControl())
            {
                Console.WriteLine("Checking SSL certificates");
                // If the SSL certificate setup reports failure, the method returns before anything
                // is started; the using block still disposes serviceControl on that path.
                if (!CustomAction.SslCertificateHelper.InstallSslCertificateSupprt(loggerMessage))
                {
                    Console.WriteLine("Error with SSL certificate setup...");
                    return;
                }

                Console.WriteLine("Loading Services...");
                Console.WriteLine("Starting Services...");
                // Start returns while the hosts and plug-ins are still being started on a
                // background worker, so startup may not be finished when the next line runs.
                serviceControl.Start(setupForTesting);

                if (Uninstall)
                {
                    // Waits 5000 ms before the uninstall begins, which gives the background
                    // startup begun by Start time to run.
                    Thread.Sleep(5000);
                    ErrorCodes errorCode = CustomAction.UninstallHelper.UninstallUnconfigure(loggerMessage, string.Empty, true);
                    // The delete step runs only when unconfigure returns NoError. Any other code
                    // is printed, and nothing is deleted.
                    if (errorCode == ErrorCodes.NoError)
                    {
                        CustomAction.UninstallHelper.UninstallDelete(loggerMessage, string.Empty);
                    }
                    else
                    {
                        Console.WriteLine(string.Concat("\nError during uninstall, error code: ", errorCode));
                    }
                }
                else
                {
                    Console.WriteLine("Press the any key to stop the service");
                    // Blocks until a key is pressed; the services keep running on other threads
                    // meanwhile.
                    Console.ReadKey();
                }

                Console.WriteLine("\nStopping Services...");
                // Stop runs on every path that reached Start, including after an uninstall
                // attempt.
                serviceControl.Stop();
                Console.WriteLine("Shutdown Complete");
            }
        }
    }
}
