/*
 * Converts between caller-facing EnergySaverTask objects, which hold sleep and wake times as
 * time-of-day spans, and the service's EnergySaverConfigurationItem records, which hold them as
 * DateTime values. It passes the converted records to or from EnergySaverImpl. ScheduleTask sends
 * a whole converted list in one call, while GetTasks first checks that the service is configured
 * and then maps each stored item back. Neither method throws: a CommunicationLayerException
 * supplies its own Status, and any other exception is converted through
 * ToIntCommunicationLayerStatus.
 */
using System;
using System.Collections.Generic;
using Intel.EVLEVIA.EnergySaver.Common;
using Intel.EVLEVIA.Utils;
using Status = Intel.EVLEVIA.ServiceManager.Common.Status;

namespace Intel.EVLEVIA.ServiceManager
{
    /// <summary>
    /// The EnergySaver class wraps access to the EnergySaver service.
    /// </summary>
    public class EnergySaver
    {
        private static readonly Guid _energySaverId = EnergySaverImpl.ApplicationId;

        /// <summary>
        /// Gets the Energy Saver ID.
        /// </summary>
        public static Guid EnergySaverId
        {
            get { return _energySaverId; }
        }

        /// <summary>
        /// Schedules an Energy Saver task.
        /// </summary>
        /// <param name="tasks">List of EnergySaverTask.</param>
        /// <returns>A value of Status enumeration.</returns>
        public static Status ScheduleTask(List<EnergySaverTask> tasks)
        {
            try
            {
                // The whole list is converted before the service is called. A null list or a null
                // entry therefore throws here, nothing is scheduled, and the caller gets a
                // converted Status.
                List<EnergySaverConfigurationItem> tasksToSchedule = new List<EnergySaverConfigurationItem>();
                foreach (var task in tasks)
                {
                    EnergySaverConfigurationItem item = new EnergySaverConfigurationItem();
                    item.DayOfWeek = task.DayOfWeek;
                    item.IsSelected = task.IsEnabled;
                    // The time of day is pinned to today's date, so a SleepTime of 22:30 becomes
                    // today at 22:30. A span of a day or more rolls the date forward, and GetTasks
                    // reads back only TimeOfDay, so 25:00 comes back as 01:00.
                    if (task.SleepTime.HasValue)
                        item.SleepTime = DateTime.Today.Add(task.SleepTime.Value);
                    else
                        item.SleepTime = null;
                    // Null stays null in both directions, so an unset time survives a round trip
                    // through GetTasks.
                    if (task.WakeTime.HasValue)
                        item.WakeTime = DateTime.Today.Add(task.WakeTime.Value);
                    else
                        item.WakeTime = null;
                    tasksToSchedule.Add(item);
                }
                EnergySaverImpl.ScheduleTasks(tasksToSchedule);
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
        /// Gets the list of configured Energy Saver tasks.
        /// </summary>
        /// <param name="tasks">List of EnergySaverTask.</param>
        /// <returns>A value of Status enumeration.</returns>
        public static Status GetTasks(out List<EnergySaverTask> tasks)
        {
            // Assigned before the try so the caller always gets a list. It stays empty when
            // NotConfigured is returned, and holds the items already converted if an exception
            // stops the loop.
            tasks = new List<EnergySaverTask>();
            try
            {
                ServiceManager.Common.ServiceManager mgr = new ServiceManager.Common.ServiceManager();
                if (mgr.IsServiceConfigured())
                {
                    EnergySaverImpl energySaver = new EnergySaverImpl();
                    IEnumerable<EnergySaverConfigurationItem> configurationTasks = energySaver.Tasks();
                    foreach (var item in configurationTasks)
                    {
                        EnergySaverTask task = new EnergySaverTask();
                        task.DayOfWeek = item.DayOfWeek;
                        task.IsEnabled = item.IsSelected;
                        // Only the time of day is kept; the date part of the stored value is
                        // discarded.
                        if (item.SleepTime.HasValue)
                            task.SleepTime = item.SleepTime.Value.TimeOfDay;
                        else
                            task.SleepTime = null;
                        if (item.WakeTime.HasValue)
                            task.WakeTime = item.WakeTime.Value.TimeOfDay;
                        else
                            task.WakeTime = null;
                        tasks.Add(task);
                    }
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
