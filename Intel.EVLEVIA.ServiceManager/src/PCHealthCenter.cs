/*
 * Maps PCHealthCenterTask objects to and from the service's HealthCenterConfigurationItem records
 * and hands them to HealthCenterImpl. ScheduleTask sends one converted task together with the
 * service password. UnScheduleTask does not delete a task: it reads the stored list, sets the
 * named task's RunInterval to Off, and schedules that task again through the same call. GetTasks
 * checks both configuration and password before reading. Each method reports its outcome as a
 * Status, taken from a CommunicationLayerException or converted from any other exception through
 * ToIntCommunicationLayerStatus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using Intel.EVLEVIA.PCHealthCenter.Common;
using Intel.EVLEVIA.Utils;
using Status = Intel.EVLEVIA.ServiceManager.Common.Status;
using TaskFrequency = Intel.EVLEVIA.ServiceManager.Common.TaskFrequency;
using TaskType = Intel.EVLEVIA.ServiceManager.Common.TaskType;
using TaskStatus = Intel.EVLEVIA.ServiceManager.Common.TaskStatus;

namespace Intel.EVLEVIA.ServiceManager
{
    /// <summary>
    /// The PCHealthCenter class wraps access to the PCHealthCenter service.
    /// </summary>
    public class PCHealthCenter
    {
        private static readonly Guid _pcHealthId = HealthCenterImpl.ApplicationId;

        /// <summary>
        /// Gets the PCHealth ID.
        /// </summary>
        public static Guid PCHealthId
        {
            get { return _pcHealthId; }
        }

        /// <summary>
        /// Schedules a PCHealthCenter task.
        /// </summary>
        /// <param name="servicePassword">A password securely passed to the service.</param>
        /// <param name="task">An instance of the PCHealthCenterTask class.</param>
        /// <returns>A value of Status enumeration.</returns>
        public static Status ScheduleTask(SecureString servicePassword, PCHealthCenterTask task)
        {
            try
            {
                // Only the fields a caller sets are copied. LastTimeTaskRun, NextTimeScheduled and
                // Status are left out here, although GetTasks copies them back.
                HealthCenterConfigurationItem item = new HealthCenterConfigurationItem
                {
                    Name = task.Name,
                    IsSelected = task.IsSelected,
                    ExecutionCommandPath = task.ExecutionCommandPath,
                    ExecutionCommandArguments = task.ExecutionCommandArguments,
                    TimeOfDay = task.TimeOfDay,
                    DayOfWeek = task.DayOfWeek,
                    RunInterval = task.RunInterval,
                    TaskType = task.TaskType,
                };

                var impl = new HealthCenterImpl();
                HealthCenterImpl.ScheduleTask(servicePassword, item);
            }
            catch (CommunicationLayerException e)
            {
                return e.Status;
            }
            catch (Exception e)
            {
                return (Status)e.ToIntCommunicationLayerStatus();
            }

            return Status.Success;
        }

        /// <summary>
        /// Unschedule an existing task.
        /// </summary>
        /// <param name="servicePassword">A password securely passed to the service.</param>
        /// <param name="taskName">The name of the existing task.</param>
        /// <returns>A value of Status enumeration.</returns>
        public static Status UnScheduleTask(SecureString servicePassword, string taskName)
        {
            try
            {
                HealthCenterImpl impl = new HealthCenterImpl();
                IEnumerable<HealthCenterConfigurationItem> tasks = impl.Tasks();
                // Names are matched with case-sensitive string equality, and the first match is
                // taken, so of two tasks with the same name only the first is changed. With no
                // match, First throws InvalidOperationException, which the general catch below
                // turns into a Status.
                HealthCenterConfigurationItem task = tasks.First(task1 => task1.Name == taskName);
                // Every other field of the stored item is sent back as the service returned it, so
                // only the frequency differs.
                task.RunInterval = TaskFrequency.Off;
                HealthCenterImpl.ScheduleTask(servicePassword, task);
            }
            catch (CommunicationLayerException e)
            {
                return e.Status;
            }
            catch (Exception e)
            {
                return (Status)e.ToIntCommunicationLayerStatus();
            }

            return Status.Success;
        }

        /// <summary>
        /// Gets the list of confiured PCHealth tasks.
        /// </summary>
        /// <param name="servicePassword">A password securely passed to the service.</param>
        /// <param name="tasks">A list of configured PCHealth tasks.</param>
        /// <returns>A value of Status enumeration.</returns>
        public static Status GetTasks(SecureString servicePassword, out List<PCHealthCenterTask> tasks)
        {
            // Set before the try so the caller always receives a list, which is empty when
            // NotConfigured is returned.
            tasks = new List<PCHealthCenterTask>();

            try
            {
                ServiceManager.Common.ServiceManager mgr = new ServiceManager.Common.ServiceManager();
                // Both checks must pass, so a wrong password also yields NotConfigured rather than
                // a separate status. The && skips the password check when the service is not
                // configured.
                if (mgr.IsServiceConfigured() && mgr.IsServicePasswordOk(servicePassword))
                {
                    HealthCenterImpl healthCenter = new HealthCenterImpl();
                    var sdkTasks = healthCenter.Tasks();
                    // Every item the service returns is copied, including its run times and
                    // status, so the result carries more fields than ScheduleTask sends.
                    tasks.AddRange(sdkTasks.Select(t => new PCHealthCenterTask()
                    {
                        Name = t.Name,
                        ExecutionCommandPath = t.ExecutionCommandPath,
                        ExecutionCommandArguments = t.ExecutionCommandArguments,
                        TimeOfDay = t.TimeOfDay,
                        DayOfWeek = t.DayOfWeek,
                        RunInterval = t.RunInterval,
                        TaskType = t.TaskType,
                        IsSelected = t.IsSelected,
                        LastTimeTaskRun = t.LastTimeTaskRun,
                        NextTimeScheduled = t.NextTimeScheduled,
                        Status = t.Status,
                    }));
                }
                else
                {
                    return Status.NotConfigured;
                }
            }
            catch (CommunicationLayerException e)
            {
                return e.Status;
            }
            catch (Exception e)
            {
                return (Status)e.ToIntCommunicationLayerStatus();
            }

            return Status.Success;
        }
    }
}
