namespace Intel.Manageability.AlarmClock
{
    /// <summary>
    /// Wake-up alarms of an Intel AMT device.
    /// </summary>
    public interface IAlarmClock
    {
        AlarmClockList GetAllAlarmsSettings();

        void CreateOrUpdateAlarms(AlarmClockList alarms);

        void DeleteOptionalAlarm(string alarmName);

        void DeleteAllAlarms();
    }
}
