/*
 * Holds one wake-up alarm: when it next fires, how often it repeats and its name. Valid gathers
 * every rule the alarm must meet before use.
 */
using System;

namespace SynoLor
{
    public class AlarmClockSettings
    {
        public const Int32 MaxAlarmClockSettings = 5;
        /// <summary>
        /// Alarm names must be predictable so that the client application and server service
        /// can determine if a evlevia alarm has been modified
        /// </summary>
        public const string NamePrefix = "EVLEVIA";
        private DateTime m_NextAlarmTime;
        private AlarmInterval m_Interval;
        private string m_Name;

        public AlarmClockSettings(DateTime nextAlarmTime, AlarmInterval alarmInterval, string name)
        {
            NextAlarmTime = nextAlarmTime;
            AlarmInterval = alarmInterval;
            Name = name;
        }

        public DateTime NextAlarmTime { get { return m_NextAlarmTime; } set { m_NextAlarmTime = value; } }
        public AlarmInterval AlarmInterval { get { return m_Interval; } set { m_Interval = value; } }
        public string Name { get { return m_Name; } set { m_Name = value; } }

        public bool Valid
        {
            get
            {
                // Names must start with the prefix in the same case, so "EVLEVIAWake" passes while
                // "evleviaWake" and "Wake" fail.
                if (string.IsNullOrEmpty(Name) || (!(Name.StartsWith(NamePrefix, StringComparison.InvariantCulture)))) return false;
                // Days must fit an unsigned 16-bit count, 0 to 65535. Hours and minutes must stay
                // below a full day and a full hour.
                if ((AlarmInterval.Days < 0) || (AlarmInterval.Days > UInt16.MaxValue)) return false;
                if ((AlarmInterval.Hours < 0) || (AlarmInterval.Hours >= 24)) return false;
                if ((AlarmInterval.Minutes < 0) || (AlarmInterval.Minutes >= 60)) return false;
                // Only the year is compared, so a time earlier in the current year still passes,
                // and any year after 2037 fails.
                if ((NextAlarmTime.Year < DateTime.Now.Year) || (NextAlarmTime.Year > 2037)) return false;
                return true;
            }

        }
    }
}
