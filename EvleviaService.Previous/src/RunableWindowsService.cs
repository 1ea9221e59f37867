// <summary>
// Runs the service as a windows service.
// </summary>
namespace EvleviaService
{
    using System.ServiceProcess;

    /// <summary>
    /// Defines the <see cref="RunableWindowsService" />
    /// </summary>
    internal class RunableWindowsService : IRunable
    {
        /// <summary>
        /// The Run
        /// </summary>
        /// <param name="setupForTesting">The setupForTesting<see cref="bool"/></param>
        public void Run(bool setupForTesting)
        {
            ServiceBase[] servicesToRun;
            servicesToRun = new ServiceBase[] { new EvleviaServiceBase() };

            // Blocks until the service stops. The service control manager then drives
            // EvleviaServiceBase through OnStart, OnStop, OnPowerEvent and OnShutdown.
            ServiceBase.Run(servicesToRun);
        }
    }
}
