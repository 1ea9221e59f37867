/*
 * Creates an optional alarm and checks it in two places: the alarm clock API and the device's own
 * IPS_AlarmClockOccurrence objects. It then deletes the alarm and checks that both places lose it.
 */
using System;
using System.Linq;
using Intel.Manageability.AlarmClock;
using Xunit;

namespace Firmware.Tests
{
    public class AlarmClockTests
    {
        [Fact]
        public void AlarmSettingsAreCreatedListedAndDisabled()
        {
            var amt = Device.Connect("alarm-clock-device");
            // Using next year keeps the start time in the future whenever the test runs.
            var start = new DateTime(DateTime.UtcNow.Year + 1, 3, 1, 7, 30, 0, DateTimeKind.Utc);

            amt.AlarmClock.CreateOrUpdateAlarms(new AlarmClockList
            {
                OptionalAlarms = { new OptionalAlarm("EVLEVIAWakeUp", start, TimeZoneInfo.Utc, new TimeSpan(1, 2, 0, 0)) }
            });

            var listed = amt.AlarmClock.GetAllAlarmsSettings().OptionalAlarms.Single(a => a.AlarmName == "EVLEVIAWakeUp");
            // The read-back start is compared in UTC, so a listing returned in another time kind
            // still matches.
            Assert.Equal(start, listed.StartTime.ToUniversalTime());
            // One day and two hours, read back unchanged.
            Assert.Equal(new TimeSpan(1, 2, 0, 0), listed.Interval);
            // Assert.Single fails on zero or several matches, so exactly one occurrence object
            // must exist on the device.
            Assert.Single(Device.At("alarm-clock-device").Find(new AmtDevice.ObjRef("IPS_AlarmClockOccurrence")));

            amt.AlarmClock.DeleteOptionalAlarm("EVLEVIAWakeUp");

            Assert.DoesNotContain(amt.AlarmClock.GetAllAlarmsSettings().OptionalAlarms, a => a.AlarmName == "EVLEVIAWakeUp");
            Assert.Empty(Device.At("alarm-clock-device").Find(new AmtDevice.ObjRef("IPS_AlarmClockOccurrence")));
        }
    }
}
