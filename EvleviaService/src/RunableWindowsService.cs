/*
 * Hands control to the service control manager, which runs one EvleviaServiceBase.
 */
using System.ServiceProcess;

namespace EvleviaService
{
    internal class RunableWindowsService : IRunable
    {
        public void Run(bool setupForTesting)
        {
            ServiceBase.Run(new ServiceBase[] { new EvleviaServiceBase() });
        }
    }
}
