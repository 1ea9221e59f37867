/*
 * Holds alarm-clock data: a list with an optional default alarm and up to four named optional
 * alarms, each alarm checking its fields as they are set. Setters are internal, so values enter
 * through the constructors, which run each value through the same checks. Start times are limited
 * to the end of 2037, DefaultAlarm rejects negative intervals, names are limited in length and
 * characters, and time zones may not be null. Both alarm structs compare by value and hash exactly
 * the fields they compare.
 */
using System;
using System.Collections.Generic;
using Intel.Manageability.Exceptions;

namespace Intel.Manageability.AlarmClock
{
    public class AlarmClockList
    {
        /// <summary>
        /// Starts with an empty optional list and no default alarm.
        /// </summary>
        public AlarmClockList()
        {
            OptionalAlarms = new List<OptionalAlarm>();
        }

        public AlarmClockList(DefaultAlarm defaultAlarm, List<OptionalAlarm> optionalAlarmsList)
        {
            // Goes through the OptionalAlarms setter, so a null list or one with more than four
            // entries throws.
            OptionalAlarms = optionalAlarmsList;
            this.DefaultAlarm = defaultAlarm;
        }

        public AlarmClockList(DefaultAlarm defaultAlarm)
        {
            OptionalAlarms = new List<OptionalAlarm>();
            this.DefaultAlarm = defaultAlarm;
        }

        /// <summary>
        /// DefaultAlarm stays null with this constructor.
        /// </summary>
        public AlarmClockList(List<OptionalAlarm> optionalAlarmsList)
        {
            OptionalAlarms = optionalAlarmsList;
        }

        /// <summary>
        /// null means no default alarm is set.
        /// </summary>
        public DefaultAlarm? DefaultAlarm
        {
            get;
            set;
        }


        private List<OptionalAlarm> optionalAlarms = new List<OptionalAlarm>();
        /// <summary>
        /// Maximum number of optional alarms: a list of 4 is accepted and a list of 5 throws.
        /// </summary>
        private int alarmsCount = 4;
        public List<OptionalAlarm> OptionalAlarms
        {
            get { return optionalAlarms; }
            set
            {
                if (value == null) throw new ManageabilityIllegalInputException("OptionalAlarms List cannot be null.");
                if (value.Count > alarmsCount) throw new ManageabilityIllegalInputException(
                    "Cannot set more than " + alarmsCount + " optional alarms.");
                // Stores the caller's list itself, so entries added to it later, or through the
                // getter, are not checked against the limit.
                optionalAlarms = value;
            }
        }

    }

    public struct DefaultAlarm : IEquatable<DefaultAlarm>
    {
        private DateTime startTime;
        private TimeSpan interval;
        private TimeZoneInfo timeZone;

        /// <summary>
        /// TimeZone is set first, so the StartTime year check can see it.
        /// </summary>
        public DefaultAlarm(DateTime startTime, TimeZoneInfo timezone, TimeSpan interval)
            : this()
        {
            this.TimeZone = timezone;
            this.StartTime = startTime;
            this.Interval = interval;
        }

        /// <summary>
        /// Interval stays TimeSpan.Zero with this constructor.
        /// </summary>
        public DefaultAlarm(DateTime startTime, TimeZoneInfo timezone)
            : this()
        {
            this.TimeZone = timezone;
            this.StartTime = startTime;
        }

        public DateTime StartTime
        {
            get { return startTime; }
            internal set {
                // Years up to 2037 pass at once. A later year is rejected outright when timeZone
                // is the TimeZoneInfo.Utc instance; otherwise it is rejected only if
                // ToUniversalTime still lands after 2037. ToUniversalTime converts Local and
                // Unspecified values by the machine's local zone, not by timeZone: on a UTC+2
                // machine, 2038-01-01 00:30 becomes 2037-12-31 22:30 and is accepted.
                if (value.Year > 2037)
                {
                    if (timeZone == TimeZoneInfo.Utc)
                    {
                        throw new ManageabilityIllegalInputException("The maximum value for StartTime is 31/12/2037");
                    }
                    else if (value.ToUniversalTime().Year > 2037)
                    {
                        throw new ManageabilityIllegalInputException("The maximum value for StartTime is 31/12/2037");
                    }
                }
                startTime = value; 
            }
        }

        public TimeSpan Interval
        {
            get { return interval; }
            internal set
            {
                // Zero is allowed; any negative span throws.
                if (value.TotalSeconds < 0) throw new ManageabilityIllegalInputException("Interval property cannot be negative.");
                interval = value;
            }
        }

        internal string InstanceId
        {
            get;
            set;
        }

        public TimeZoneInfo TimeZone
        {
            get { return timeZone; }
            internal set {
                if (value == null) throw new ManageabilityIllegalInputException("TimeZone cannot be null, use TimeZoneInfo.UTC for unspecified time zone.");
                timeZone = value;
            }
        }


        public bool Equals(DefaultAlarm other)
        {
            // Time zones are compared with object.Equals, so two null zones count as equal.
            return other.interval.Equals(this.interval) && other.StartTime.Equals(this.StartTime) && Equals(other.TimeZone, this.TimeZone);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            // Exact type check: only a boxed DefaultAlarm can match; anything else, including
            // null, returns false.
            if (obj.GetType() != typeof(DefaultAlarm)) return false;
            return Equals((DefaultAlarm)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Combines the same three fields Equals compares, multiplying by 397 between
                // steps; unchecked lets the product wrap instead of throwing.
                int result = interval.GetHashCode();
                result = (result * 397) ^ StartTime.GetHashCode();
                result = (result * 397) ^ (TimeZone != null ? TimeZone.GetHashCode() : 0);
                return result;
            }
        }
        
        public static bool operator ==(DefaultAlarm left, DefaultAlarm right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(DefaultAlarm left, DefaultAlarm right)
        {
            return !left.Equals(right);
        }
    }

    public struct OptionalAlarm
    {
        private DateTime startTime;
        private TimeSpan interval;
        private string alarmName;
        private TimeZoneInfo timeZone;
        
        /// <summary>
        /// TimeZone is set first, so the StartTime year check can see it.
        /// </summary>
        public OptionalAlarm(string alarmName, DateTime startTime, TimeZoneInfo timezone, TimeSpan interval)
            : this()
        {
            this.TimeZone = timezone;
            this.StartTime = startTime;
            this.Interval = interval;
            this.AlarmName = alarmName;
        }

        public OptionalAlarm(string alarmName, DateTime startTime, TimeZoneInfo timezone, DeleteOptions deleteOption)
            : this()
        {
            TimeZone = timezone;
            this.StartTime = startTime;
            // This form sets DeleteOption and leaves Interval at TimeSpan.Zero; the other
            // constructor leaves DeleteOption at its default.
            this.DeleteOption = deleteOption;
            this.AlarmName = alarmName;
        }

        public DateTime StartTime
        {
            get { return startTime; }
            internal set
            {
                if (value.Year > 2037)
                {
                    if (timeZone == TimeZoneInfo.Utc)
                    {
                        throw new ManageabilityIllegalInputException("The maximum value for StartTime is 31/12/2037");
                    }
                    else if (value.ToUniversalTime().Year > 2037)
                    {
                        throw new ManageabilityIllegalInputException("The maximum value for StartTime is 31/12/2037");
                    }
                }
                startTime = value;
            }
        }

        public TimeSpan Interval
        {
            get { return interval; }
            internal set
            {
                if (value.TotalDays < 0) throw new ManageabilityIllegalInputException("Interval property cannot be negative.");
                interval = value;
            }
        }

        public string AlarmName
        {
            get { return alarmName; }

            internal set
            {
                // Names of 1 to 31 characters pass; a 32-character name, or any name containing <
                // or ', throws.
                if (string.IsNullOrEmpty(value)) throw new ManageabilityIllegalInputException("AlarmName property cannot be empty or null.");
                if (value.Length > 31) throw new ManageabilityIllegalInputException("AlarmName's max length is 31 characters.");
                if (value.Contains("<"))
                    throw new ManageabilityIllegalInputException("AlarmName cannot contain the '<' character.");
                if (value.Contains("'"))
                    throw new ManageabilityIllegalInputException("AlarmName cannot contain \" ' \" character.");
                alarmName = value;
            }
        }

        public DeleteOptions DeleteOption
        {
            get;
            internal set;
        }

        public TimeZoneInfo TimeZone
        {
            get { return timeZone; }
            internal set {
                if (value == null) throw new ManageabilityIllegalInputException("TimeZone cannot be null, use TimeZoneInfo.UTC for unspecified time zone.");
                timeZone = value;
            }
        }

        internal string InstanceId
        {
            get;
            set;
        }

        public bool Equals(OptionalAlarm other)
        {
            // TimeZone and InstanceId take no part in equality, so two alarms that differ only in
            // zone compare equal.
            return other.interval.Equals(this.interval) && other.StartTime.Equals(this.StartTime) && Equals(other.AlarmName, this.AlarmName) && Equals(other.DeleteOption, this.DeleteOption);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (obj.GetType() != typeof(OptionalAlarm)) return false;
            return Equals((OptionalAlarm)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Hashes the same four fields Equals compares, in the same 397-multiply pattern as
                // DefaultAlarm.
                int result = interval.GetHashCode();
                result = (result * 397) ^ StartTime.GetHashCode();
                result = (result * 397) ^ (AlarmName != null ? AlarmName.GetHashCode() : 0);
                result = (result * 397) ^ DeleteOption.GetHashCode();
                return result;
            }
        }
        
        public static bool operator ==(OptionalAlarm left, OptionalAlarm right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(OptionalAlarm left, OptionalAlarm right)
        {
            return !left.Equals(right);
        }
    }
}
