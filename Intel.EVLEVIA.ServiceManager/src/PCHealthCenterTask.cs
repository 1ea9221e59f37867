using System;
using Intel.EVLEVIA.Utils;
using TaskFrequency = Intel.EVLEVIA.ServiceManager.Common.TaskFrequency;
using TaskType = Intel.EVLEVIA.ServiceManager.Common.TaskType;
using TaskStatus = Intel.EVLEVIA.ServiceManager.Common.TaskStatus;

namespace Intel.EVLEVIA.ServiceManager
{
    /// <summary>
    /// The PCHealthCenterTask class encapsulates the attributes of a PCHealth task.
    /// </summary>
    public class PCHealthCenterTask
    {
        /// <summary>
        /// Gets or sets the task name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the date an time the task was last run.
        /// </summary>
        public DateTime? LastTimeTaskRun { get; set; }

        /// <summary>
        /// Gets or sets the next time the task is scheduled to run.
        /// </summary>
        public DateTime? NextTimeScheduled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the task is to be run or not.
        /// </summary>
        public bool? IsSelected { get; set; }

        /// <summary>
        /// Gets or sets the task run frequency.
        /// </summary>
        public TaskFrequency RunInterval { get; set; }

        /// <summary>
        /// Gets or sets the task status.
        /// </summary>
        public TaskStatus Status { get; set; }

        /// <summary>
        /// Gets or sets the complete task path to be executed.
        /// </summary>
        public string ExecutionCommandPath { get; set; }

        /// <summary>
        /// Gets or sets the task command line arguments.
        /// </summary>
        public string ExecutionCommandArguments { get; set; }

        /// <summary>
        /// Gets or sets the task type.
        /// </summary>
        public TaskType TaskType { get; set; }

        /// <summary>
        /// Gets or sets the day of the week at which to go to run the task.
        /// </summary>
        public DayOfWeek DayOfWeek { get; set; }

        /// <summary>
        /// Gets or sets the time of day at which to run the task.
        /// </summary>
        public TimeSpan TimeOfDay { get; set; }
    }
}
