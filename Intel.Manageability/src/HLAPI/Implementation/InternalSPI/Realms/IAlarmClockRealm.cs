/*
 * Declares the alarm clock operations of one firmware interface: setting the service's single or
 * recurring next alarm, reading its settings, and listing, creating, updating and deleting named
 * optional alarms.
 */
using System.Collections.Generic;
using Intel.Manageability.AlarmClock;
using Intel.Manageability.InternalSPI.Realms;

namespace HLAPI.Implementation.InternalSPI.Realms
{
    /// <summary>
    /// Alarm clock operations over one firmware interface.
    /// </summary>
    internal interface IAlarmClockRealm : IRealm
    {
        void SetSingleAlarm(System.DateTime nextTime);

        void SetRecurringAlarm(System.DateTime nextTime, AlarmInterval interval);

        AlarmClockSettings GetAlarmClockSettings();

        List<OptionalAlarm> GetAllAlarms();

        void CreateAlarm(OptionalAlarm alarm);

        void UpdateAlarm(OptionalAlarm alarm);

        void DeleteAlarm(string alarmName);

        void DeleteAllAlarms();
    }
}
