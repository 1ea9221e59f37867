using System;
using System.Linq;
using HLAPI.Implementation.CimFrameworkSPIImpl;
using HLAPI.Implementation.InternalSPI.Realms;
using Intel.Manageability.AlarmClock;
using Intel.Manageability.Impl;

namespace HLAPI.Implementation.InternalSPI
{
    /// <summary>
    /// Alarm clock of an AMT instance: the default alarm of the alarm clock service and the named
    /// optional alarms.
    /// </summary>
    internal class AlarmClockManager : BaseImpl, IAlarmClock
    {
        private readonly IAlarmClockRealm alarmClock;

        public AlarmClockManager(AMTInstanceManager amtInstance)
            : base(amtInstance)
        {
            alarmClock = new CimAlarmClockImpl(amtInstance);
        }

        /// <summary>
        /// The default alarm is present only when the service has a next alarm time; every
        /// optional alarm the device holds is listed.
        /// </summary>
        public AlarmClockList GetAllAlarmsSettings()
        {
            AlarmClockList list = new AlarmClockList();
            AlarmClockSettings settings = alarmClock.GetAlarmClockSettings();
            if (settings.NextAlarmTime != DateTime.MinValue)
            {
                TimeSpan interval = settings.Interval == null ? TimeSpan.Zero : new TimeSpan(settings.Interval.Days, settings.Interval.Hours, settings.Interval.Minutes, 0);
                list.DefaultAlarm = new DefaultAlarm(settings.NextAlarmTime, TimeZoneInfo.Utc, interval);
            }
            list.OptionalAlarms.AddRange(alarmClock.GetAllAlarms());
            return list;
        }

        /// <summary>
        /// Optional alarms whose name exists are updated, the others are created. A default alarm
        /// in the list replaces the service's next alarm time.
        /// </summary>
        public void CreateOrUpdateAlarms(AlarmClockList alarms)
        {
            var existing = alarmClock.GetAllAlarms();
            foreach (OptionalAlarm alarm in alarms.OptionalAlarms)
            {
                if (existing.Any(e => e.AlarmName == alarm.AlarmName))
                    alarmClock.UpdateAlarm(alarm);
                else
                    alarmClock.CreateAlarm(alarm);
            }

            if (alarms.DefaultAlarm.HasValue)
            {
                DefaultAlarm defaultAlarm = alarms.DefaultAlarm.Value;
                DateTime start = TimeZoneInfo.ConvertTimeToUtc(DateTime.SpecifyKind(defaultAlarm.StartTime, DateTimeKind.Unspecified), defaultAlarm.TimeZone);
                if (defaultAlarm.Interval == TimeSpan.Zero)
                    alarmClock.SetSingleAlarm(start);
                else
                    alarmClock.SetRecurringAlarm(start, new AlarmInterval(defaultAlarm.Interval.Days, defaultAlarm.Interval.Hours, defaultAlarm.Interval.Minutes));
            }
        }

        public void DeleteOptionalAlarm(string alarmName)
        {
            alarmClock.DeleteAlarm(alarmName);
        }

        public void DeleteAllAlarms()
        {
            alarmClock.DeleteAllAlarms();
        }
    }
}
