using System;
using System.Collections;
using System.Management;
using System.Runtime.InteropServices;
using System.Threading;
using Intel.EVLEVIA.Utils;
using Microsoft.Win32;

namespace Intel.EVLEVIA.Common
{
    /// <summary>
    /// Starts the EVLEVIA service, and runs the clients' calls to it so that a call that finds the
    /// service stopped or not yet ready starts it and is made again.
    /// </summary>
    public static class EvleviaServiceController
    {
        public const string ServiceName = "SynoLor";

        private const int StartTimeoutInMinutes = 1;
        private const int CallAttempts = 3;
        private const int CallRetryDelayInMilliseconds = 1000;

        public static bool Start()
        {
            return Start(StartTimeoutInMinutes);
        }

        public static bool Start(int timeoutInMinutes)
        {
            return WindowsServiceAPIs.StartService(ServiceName, timeoutInMinutes);
        }

        /// <summary>
        /// Makes the service start automatically, some time after the system started.
        /// </summary>
        public static void SetServiceToStartAtDelayedStart()
        {
            using (var serviceKey = Registry.LocalMachine.CreateSubKey(@"SYSTEM\CurrentControlSet\Services\" + ServiceName))
            {
                serviceKey.SetValue("Start", 2, RegistryValueKind.DWord);
                serviceKey.SetValue("DelayedAutostart", 1, RegistryValueKind.DWord);
            }
        }

        /// <summary>
        /// Runs the action until it succeeds, at most retries more times, waiting between tries.
        /// </summary>
        public static bool RetryIfFail(Func<bool> action, int delayInMilliseconds, int retries)
        {
            for (var attempt = 0; ; attempt++)
            {
                if (action())
                {
                    return true;
                }
                if (attempt >= retries)
                {
                    return false;
                }
                Thread.Sleep(delayInMilliseconds);
            }
        }

        public static void ServiceRestarter(Action call)
        {
            ServiceRestarter(() =>
            {
                call();
                return true;
            });
        }

        public static T ServiceRestarter<T>(Func<T> call)
        {
            for (var attempt = 1; ; attempt++)
            {
                try
                {
                    return call();
                }
                catch (Exception ex) when (attempt < CallAttempts && IsServiceUnavailable(ex))
                {
                    EvleviaLogger.Instance.Warning(ex, "The service did not answer; starting it and calling again");
                    Start();
                    Thread.Sleep(CallRetryDelayInMilliseconds);
                }
            }
        }

        /// <summary>
        /// A WMI query runs when its collection is first read, so the count is read inside the
        /// restarter.
        /// </summary>
        public static T ServiceGetInstancesRestarter<T>(Func<T> getInstances)
        {
            return ServiceRestarter(() =>
            {
                var instances = getInstances();
                var collection = instances as ICollection;
                if (collection != null)
                {
                    var count = collection.Count;
                }
                return instances;
            });
        }

        private static bool IsServiceUnavailable(Exception ex)
        {
            return ex is ManagementException || ex is COMException || ex is ServiceNotReadyException;
        }
    }
}
