using System;

namespace Intel.Manageability.AlarmClock
{
    /// <summary>
    /// The next alarm time of the alarm clock service and its repeat interval (null for none).
    /// </summary>
    public class AlarmClockSettings
    {
        public AlarmClockSettings(DateTime nextAlarmTime, AlarmInterval interval)
        {
            NextAlarmTime = nextAlarmTime;
            Interval = interval;
        }

        public DateTime NextAlarmTime { get; private set; }

        public AlarmInterval Interval { get; private set; }
    }
}
