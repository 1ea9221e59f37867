/*
 * Starts Windows services by name and waits for them to run.
 */
using System;
using System.ServiceProcess;

namespace Intel.EVLEVIA.Utils
{
    public static class WindowsServiceAPIs
    {
        public const string TaskSchedulerServiceName = "Schedule";
        public const string EventLogServiceName = "EventLog";

        /// <summary>
        /// Starts the service unless it already runs and waits up to timeoutMinutes for it to
        /// run. Returns whether it runs; a missing service or one that cannot start gives false.
        /// </summary>
        public static bool StartService(string serviceName, int timeoutMinutes)
        {
            try
            {
                using (var service = new ServiceController(serviceName))
                {
                    if (service.Status == ServiceControllerStatus.Running)
                    {
                        return true;
                    }
                    if (service.Status != ServiceControllerStatus.StartPending)
                    {
                        service.Start();
                    }
                    service.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromMinutes(timeoutMinutes));
                    return true;
                }
            }
            catch (Exception ex)
            {
                EvleviaLogger.Instance.Warning(ex, "Failed to start the service " + serviceName);
                return false;
            }
        }
    }
}
