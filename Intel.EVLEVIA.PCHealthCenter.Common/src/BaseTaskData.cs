/*
 * Holds the settings of one scheduled task and checks each value as it is assigned, throwing
 * ArgumentOutOfRangeException named after the property when a value is out of range. The name and
 * both command strings have length limits, and the enum properties accept only named members. The
 * run time is kept as one TimeSpan and exposed as separate hour and minute properties, each of
 * which rebuilds the TimeSpan and keeps the other part. XmlSerializer assigns values through these
 * same setters, so a stored value that breaks a rule also fails when it is read back.
 */
using System;
using System.Xml.Serialization;

namespace Intel.EVLEVIA.PCHealthCenter.Common
{
    /// <summary>
    /// Base task settings with length and range checks in the setters; invalid values throw
    /// ArgumentOutOfRangeException.
    /// </summary>
    public class BaseTaskData
    {
        /// <summary>
        /// MaxNameLength applies only to Name, while MaxArgumentLength is shared by
        /// ExecutionCommand and ExecutionCommandArguments.
        /// </summary>
        private const int MaxNameLength = 256;
        private const int MaxArgumentLength = 1024;

        private string _name;
        /// <summary>
        /// Until a setter runs, these fields hold their type's default value (zero or null), and
        /// that default is never validated.
        /// </summary>
        private ServiceManager.Common.TaskType _taskType;
        private ServiceManager.Common.TaskFrequency _taskFrequency;
        private string _executionCommand;
        private string _executionCommandArguments;
        /// <summary>
        /// The default of zero here means Sunday.
        /// </summary>
        private DayOfWeek _dayOfWeek;

        /// <summary>
        /// Serialized under the element name IsSelected, not the property name.
        /// </summary>
        [XmlElement("IsSelected")]
        public bool IsPcHealthTask { get; set; }

        public string Name
        {
            get
            {
                return _name;
            }

            set
            {
                // Null, empty, or names over 256 characters are rejected.
                if (string.IsNullOrEmpty(value) || value.Length > MaxNameLength)
                {
                    throw new ArgumentOutOfRangeException("Name");
                }

                _name = value;
            }
        }

        public ServiceManager.Common.TaskType TaskType
        {
            get
            {
                return _taskType;
            }

            set
            {
                // Enum.IsDefined accepts only exact named members, so a value cast from an
                // unmatched integer such as (TaskType)99 throws.
                if (!Enum.IsDefined(typeof(ServiceManager.Common.TaskType), value))
                {
                    throw new ArgumentOutOfRangeException("TaskType");
                }

                _taskType = value;
            }
        }

        public ServiceManager.Common.TaskFrequency TaskFrequency
        {
            get
            {
                return _taskFrequency;
            }

            set
            {
                if (!Enum.IsDefined(typeof(ServiceManager.Common.TaskFrequency), value))
                {
                    throw new ArgumentOutOfRangeException("TaskFrequency");
                }

                _taskFrequency = value;
            }
        }

        public string ExecutionCommand
        {        
            get
            {
                return _executionCommand;
            }

            set
            {
                // Null is allowed; only values longer than 1024 characters are rejected.
                if (value != null && value.Length > MaxArgumentLength)
                {
                    throw new ArgumentOutOfRangeException("ExecutionCommand");
                }

                _executionCommand = value;
            }
        }
        public string ExecutionCommandArguments
        {
            get
            {
                return _executionCommandArguments;
            }

            set
            {
                // The 1024-character limit is the same one ExecutionCommand uses, and an empty
                // string passes.
                if (value != null && value.Length > MaxArgumentLength)
                {
                    throw new ArgumentOutOfRangeException("ExecutionCommandArguments");
                }

                _executionCommandArguments = value;
            }
        }

        /// <summary>
        /// The getter returns only the hours component, so a TimeOfDay of 1.02:30 reads as 2
        /// because the day part is not reflected.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [System.ComponentModel.Browsable(false)]
        public int TimeOfDayHour
        {
            get
            {
                return TimeOfDay.Hours;
            }

            // Valid hours are 0 to 23; the current minute is kept.
            set
            {
                if (value < 0 || value > 23)
                {
                    throw new ArgumentOutOfRangeException("TimeOfDayHour");
                }

                // Seconds and days are dropped when the TimeSpan is rebuilt; setting 9 on 07:45:30
                // gives 09:45:00.
                TimeOfDay = new TimeSpan(value, TimeOfDayMinute, 0);
            }
        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public int TimeOfDayMinute
        {
            get
            {
                return TimeOfDay.Minutes;
            }

            set
            {
                // Valid minutes are 0 to 59; the current hour is kept.
                if (value < 0 || value > 59)
                {
                    throw new ArgumentOutOfRangeException("TimeOfDayMinute");
                }

                // Because each setter keeps the other part, hour and minute may be assigned in
                // either order; setting 15 on 07:45 gives 07:15:00.
                TimeOfDay = new TimeSpan(TimeOfDayHour, value, 0);
            }
        }

        /// <summary>
        /// Not serialized directly; it travels through TimeOfDayHour and TimeOfDayMinute.
        /// </summary>
        [XmlIgnore]
        public TimeSpan TimeOfDay { get; set; }
 
        public DayOfWeek DayOfWeek
        {
            get
            {
                return _dayOfWeek;
            }

            set
            {
                // Only 0 (Sunday) through 6 (Saturday) pass the check.
                if (!Enum.IsDefined(typeof(DayOfWeek), value))
                {
                    throw new ArgumentOutOfRangeException("DayOfWeek");
                }


                _dayOfWeek = value;
            }
        }

        /// <summary>
        /// Not range checked here.
        /// </summary>
        public int DayOfMonth { get; set; }
 

        /// <summary>
        /// No format check is done here, so any string, null or empty, is accepted.
        /// </summary>
        public string Guid { get; set; }
    }
}
