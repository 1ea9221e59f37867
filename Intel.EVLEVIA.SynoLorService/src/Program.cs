/*
 * Entry point of the SynoLor service: run by the service control manager, or with -console as a
 * console program that starts the same ServiceControl, waits for Enter and stops it.
 */
using System;
using System.Linq;
using System.ServiceProcess;

namespace Intel.EVLEVIA.SynoLorService
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            if (args.Contains("-console", StringComparer.InvariantCultureIgnoreCase))
            {
                RunConsole();
            }
            else
            {
                ServiceBase.Run(new SynoLorServiceBase());
            }
        }

        private static void RunConsole()
        {
            using (var serviceControl = new ServiceControl(Console.Out))
            {
                Console.WriteLine("Starting the service pieces...");
                serviceControl.Start();

                Console.WriteLine("Press Enter to stop the service");
                Console.ReadLine();

                Console.WriteLine("Stopping the service pieces...");
                serviceControl.Stop();
            }
            Console.WriteLine("Shutdown complete");
        }
    }
}
