/*
 * Derives a SoftwareState for monitored software either from a running process's threads or from a
 * Windows service's status. GetProcessState and GetServiceState try each candidate name in order
 * and stop at the first one giving anything other than STATE_UNKNOWN. Both hold the same static
 * lock, so only one lookup runs at a time across threads. Process states come from
 * AnalyzeProcessStateAccordingToItsThreads, which maps thread states through the private
 * ThreadState overload, while service states use the public ServiceControllerStatus overload.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.ServiceProcess;
using Intel.EVLEVIA.ServiceManager.Common;

namespace Intel.EVLEVIA.SoftwareMonitor.Common
{
    public class SoftwareMonitorUtils
    {
        private static readonly object SynchRoot = new object();

        public static SoftwareState GetProcessState(List<string> processNames)
        {
            lock (SynchRoot)
            {
                var state = SoftwareState.STATE_UNKNOWN;
                // An empty list returns STATE_UNKNOWN. For ["a","b"] with no process named "a",
                // "a" gives STATE_UNKNOWN and "b" is tried. Only the first process returned for a
                // name is examined.
                foreach (string name in processNames)
                {
                    Process[] instanceProcesses = Process.GetProcessesByName(name);
                    state = instanceProcesses.Length > 0 ? AnalyzeProcessStateAccordingToItsThreads(instanceProcesses[0])
                            : SoftwareState.STATE_UNKNOWN;
                    if(SoftwareState.STATE_UNKNOWN!=state)
                    {
                        break;
                    }
                }
                return state;
            }
        }

        public static SoftwareState GetServiceState(List<string> serviceNames)
        {
            lock (SynchRoot)
            {
                var state = SoftwareState.STATE_UNKNOWN;
                foreach (string name in serviceNames)
                {
                    try
                    {
                        // A failure creating the controller or reading Status is turned into
                        // STATE_UNKNOWN by the bare catch, so the next name is tried;
                        // STATE_UNDEFINED from an unmapped status still stops the loop.
                        using (var service = new ServiceController(name))
                        {
                            var serviceCtlStatus = service.Status;
                            state = ConvertServiceStatusToSoftwareToMonitorState(serviceCtlStatus);
                        }
                    }
                    catch
                    {
                        state = SoftwareState.STATE_UNKNOWN;
                    }
                    if(SoftwareState.STATE_UNKNOWN != state)
                    {
                        break;
                    }
                }
                return state;
            }
        }

        public static SoftwareState AnalyzeProcessStateAccordingToItsThreads(Process process)
        {
            //the first thread that is running or waiting decides the state of the Process
            //if it is waiting and all threads are suspended --> the Process is suspended
            //if no thread is running or waiting --> the state of the last thread is used
            //if the process has no threads --> Process is Terminated
            SoftwareState status;
            // ThreadState here is System.Diagnostics.ThreadState, the OS thread state of a
            // ProcessThread, not System.Threading.ThreadState.
            int count = process.Threads.Count;
            if (count > 0)
            {
                int i;
                for (i = 0; i < count; i++)
                {
                    if (process.Threads[i].ThreadState == ThreadState.Running || process.Threads[i].ThreadState == ThreadState.Wait)
                    {
                        break;
                    }
                }
                // i equal to count means no thread was Running or Wait; for example, threads
                // [Standby, Ready] fall through and the last one, Ready, maps to STATE_READY.
                if (i == count)
                {
                    ThreadState thtState = process.Threads[count - 1].ThreadState;
                    status = ConvertServiceStatusToSoftwareToMonitorState(thtState);
                }
                else
                {
                    // For example, [Ready, Wait, Running] stops at index 1 (Wait) and defers to
                    // AnalyzeWaitThreadsState; a Running thread found first gives STATE_RUNNING
                    // directly.
                    status = process.Threads[i].ThreadState == ThreadState.Wait ? AnalyzeWaitThreadsState(process) : SoftwareState.STATE_RUNNING;
                }
            }
            else
            {
                status = SoftwareState.STATE_TERMINATED;
            }
            return status;
        }

        /// <summary>
        /// Returns STATE_SUSPENDED only when every thread's WaitReason is Suspended; the first
        /// thread with another reason stops the scan and STATE_RUNNING is kept. For three threads
        /// all Suspended, i reaches 3 and the result is suspended.
        /// </summary>
        private static SoftwareState AnalyzeWaitThreadsState(Process process)
        {
            int count = process.Threads.Count;
            int i = 0;
            SoftwareState state = SoftwareState.STATE_RUNNING;
            for (; i < count; i++)
            {
                if ( process.Threads[i].WaitReason!=ThreadWaitReason.Suspended)
                {
                    break;
                }
            }
            if (i == count)
            {
                state = SoftwareState.STATE_SUSPENDED;
            }
            return state;
        }

        /// <summary>
        /// Reached only for the last thread when no thread is Running or Wait, so its Running and
        /// Wait cases are not hit from that caller; Terminated and Unknown fall to STATE_UNDEFINED.
        /// </summary>
        private static SoftwareState ConvertServiceStatusToSoftwareToMonitorState(ThreadState threadState)
        {
            SoftwareState result;
            switch (threadState)
            {
                case ThreadState.Initialized:
                    result = SoftwareState.STATE_INITIALIZING;
                    break;
                case ThreadState.Ready:
                    result = SoftwareState.STATE_READY;
                    break;
                case ThreadState.Running:
                    result = SoftwareState.STATE_RUNNING;
                    break;
                case ThreadState.Standby:
                    result = SoftwareState.STATE_STAND_BY;
                    break;
                case ThreadState.Wait:
                    result = SoftwareState.STATE_SUSPENDED;
                    break;
                case ThreadState.Transition:
                    result = SoftwareState.STATE_TRANSITION;
                    break;
                default:
                    result = SoftwareState.STATE_UNDEFINED;
                    break;
            }
            return result;
        }


        /// <summary>
        /// Public mapping from a service controller status, one SoftwareState per status; values
        /// outside the seven listed give STATE_UNDEFINED.
        /// </summary>
        public static SoftwareState ConvertServiceStatusToSoftwareToMonitorState(ServiceControllerStatus serviceStatus)
        {
            SoftwareState result;
            switch (serviceStatus)
            {
                case ServiceControllerStatus.Stopped:
                    result = SoftwareState.STATE_STOPPED;
                    break;
                case ServiceControllerStatus.StartPending:
                    result = SoftwareState.STATE_START_PENDING;
                    break;
                case ServiceControllerStatus.StopPending:
                    result = SoftwareState.STATE_STOP_PENDING;
                    break;
                case ServiceControllerStatus.Running:
                    result = SoftwareState.STATE_RUNNING;
                    break;
                case ServiceControllerStatus.ContinuePending:
                    result = SoftwareState.STATE_CONTINUE_PENDING;
                    break;
                case ServiceControllerStatus.PausePending:
                    result = SoftwareState.STATE_PAUSE_PENDING;
                    break;
                case ServiceControllerStatus.Paused:
                    result = SoftwareState.STATE_PAUSED;
                    break;
                default:
                    result = SoftwareState.STATE_UNDEFINED;
                    break;
            }
            return result;
        }        
    }
}
