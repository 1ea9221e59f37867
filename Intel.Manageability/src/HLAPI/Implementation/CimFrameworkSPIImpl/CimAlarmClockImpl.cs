/*
 * Reads and writes the remote system's alarm clock over WS-Management in two ways. The single
 * default alarm is a next time plus an optional recurrence interval. It goes through a cached
 * typed AMT_AlarmClockService instance, which GetServiceInstance fetches once and re-reads on
 * every later call, so each setter edits fresh values and writes them back with Put. Named
 * optional alarms are IPS_AlarmClockOccurrence instances. They are enumerated, fetched, updated or
 * deleted through selector queries built by BuildOccurrenceQuery, and created by invoking AddAlarm
 * with an XML template on the service reference made in the constructor. Private helpers convert
 * between DateTime/TimeSpan and the CIM text forms, and failures surface as ManageabilityException
 * or as AlarmClockManageabilityException carrying the connection address.
 */
namespace HLAPI.Implementation.CimFrameworkSPIImpl
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.Xml;
    using Intel.Management.Wsman;
    using Intel.Manageability;
    using Intel.Manageability.CimFrameworkSPIImpl;
    using Intel.Manageability.Impl;
    using Intel.Manageability.InternalSPI.Realms;
    using Intel.Manageability.Exceptions;
    using HLAPI.Implementation.InternalSPI.Realms;
    using AlarmClockType = System.String;
    using Cim = Intel.Manageability.Cim;

    internal class CimAlarmClockImpl : CimFrameworkBase, IAlarmClockRealm
    {
        #region Constant Members
        /// <summary>
        /// Selects the alarm clock service instance by its Name; the constructor turns this query
        /// into AlarmClockServiceRef, the target of AddAlarm calls.
        /// </summary>
        private const string ALARM_CLOCK_SERVICE_SQL = "SELECT * FROM AMT_AlarmClockService WHERE Name='Intel(r) AMT Alarm Clock Service'";
        /// <summary>
        /// Selector query for one alarm occurrence. BuildOccurrenceQuery fills {0} with the alarm
        /// name inside the single quotes, which is why names containing a quote are rejected.
        /// </summary>
        private const string ALARM_CLOCK_OCCURRENCE_SQL = "SELECT * FROM IPS_AlarmClockOccurrence WHERE InstanceID='{0}'";
        /// <summary>
        /// Class name used to enumerate every alarm occurrence in GetAllAlarms and DeleteAllAlarms.
        /// </summary>
        private const string ALARM_CLOCK_OCCURRENCE_NAME = "IPS_AlarmClockOccurrence";
        /// <summary>
        /// Used only by DeleteAlarm, to pick a dedicated message when the missing alarm is the
        /// default one.
        /// </summary>
        private const string DEFAULT_ALARM_NAME = "DefaultAlarm";

        /// <summary>
        /// DeleteAlarm treats an exception whose message ends with this text as a missing alarm,
        /// and reports AlarmClockFailure.NotExist instead of a general error.
        /// </summary>
        private const string NOT_EXIST_EXCEPTION = "No route can be determined to reach the destination role defined by the WSAddressing To.";

        #endregion Constant Members

        #region Members

        /// <summary>
        /// Cached typed service instance and its reference. Both stay null until the first
        /// GetServiceInstance call, after which the reference is used to re-read the same instance.
        /// </summary>
        private Cim.Typed.AMT_AlarmClockService _alarmClockService;
        private Cim.CimReference _alarmClockServiceRef;

        #endregion Members

        #region Properties

        #endregion Properties

        #region Construction
        
        /// <summary>
        /// The root object accepting a active values. 
        /// </summary>
        /// <param name="context">A non-null AMTInstanceManager object.</param>
        public CimAlarmClockImpl(AMTInstanceManager context)
        {
            // Client backs the typed Cim objects used for the default alarm, while Connection
            // backs the untyped references and enumerations used for optional alarms.
            Client = context.WsManClient;
            Connection = context.WsManConnection;
            //Get the WsManConnection target address
            machineOrigin  = context.WsManConnection.Address;

            // Use WsMan object model.
            AlarmClockServiceRef = Connection.NewReference(ALARM_CLOCK_SERVICE_SQL);
        }
        #endregion Construction

        #region Implement Interfaces IAlarmClockRealm

        /// <summary>
        /// Set a new single alarm clock for the PC. 
        /// </summary>
        /// <param name="nextTime">The date and time of the alarm clock</param>
        public void SetSingleAlarm(DateTime nextTime)
        {
            // Only year through minute are sent, so seconds in nextTime are dropped. Any existing
            // interval is removed before Put so the alarm fires once instead of recurring. Every
            // failure, including the initial read, is replaced by one generic message with no
            // inner exception.
            try
            {
                Cim.Typed.AMT_AlarmClockService service = GetServiceInstance();
                service.NextAMTAlarmTime = new Intel.Manageability.Cim.Typed.CIMDateTimeAbsolute(
                    nextTime.Year, nextTime.Month, nextTime.Day, nextTime.Hour, nextTime.Minute);
                if (service.AMTAlarmClockIntervalExist)
                {
                    service.RemoveAMTAlarmClockInterval();
                }
                service.Put();
            }
            catch (Exception)
            {
                throw new ManageabilityException("Error: Failed to set single alarm, please ensure the time is valid.");
            }
        }

        /// <summary>
        /// Set a new recurring alarm clock for the PC. 
        /// </summary>
        /// <param name="nextTime">The date and time of the alarm clock.</param>
        /// <param name="interval">The interval of the recurring alarm.</param>
        public void SetRecurringAlarm(DateTime nextTime, string interval)
        {
            try
            {
                // VerifyDate runs before anything is read or written. Its 'Date already passed'
                // exception is caught below and replaced by the generic message, so callers only
                // ever see that text.
                VerifyDate(nextTime);
                Cim.Typed.AMT_AlarmClockService service = GetServiceInstance();
                service.NextAMTAlarmTime = new Intel.Manageability.Cim.Typed.CIMDateTimeAbsolute(
                    nextTime.Year, nextTime.Month, nextTime.Day, nextTime.Hour, nextTime.Minute);
                // The interval text goes to CimDateTimeInterval unchanged; any value it cannot
                // take ends in the generic exception below.
                service.AMTAlarmClockInterval = new Intel.Manageability.Cim.Typed.CimDateTimeInterval(interval);
                service.Put();
            }
            catch (Exception)
            {
                throw new ManageabilityException("Error: Failed to set recurring alarm, please ensure the time and the interval are valid.");
            }
        }

        /// <summary>
        /// Set a new recurring alarm clock for the PC.
        /// </summary>
        /// <param name="nextTime">The date and time of the alarm clock.</param>
        /// <param name="interval">The interval of the recurring alarm.</param>
        public void SetRecurringAlarm(DateTime nextTime, Intel.Manageability.AlarmClock.AlarmInterval interval)
        {
            try
            {
                Cim.Typed.AMT_AlarmClockService service = GetServiceInstance();
                service.NextAMTAlarmTime = new Intel.Manageability.Cim.Typed.CIMDateTimeAbsolute(
                    nextTime.Year, nextTime.Month, nextTime.Day, nextTime.Hour, nextTime.Minute);
                // Only Days, Hours and Minutes of the interval are used, and every other field of
                // the CIM interval is zero.
                service.AMTAlarmClockInterval = new Intel.Manageability.Cim.Typed.CimDateTimeInterval(0, 0,
                    interval.Days, interval.Hours, interval.Minutes, 0, 0);
                service.Put();
            }
            catch (Exception)
            {
                throw new ManageabilityException("Error: Failed to set recurring alarm, please ensure the time and the interval are valid.");
            }
        }

        /// <summary>
        /// Clear all alarm clock settings in the PC.
        /// </summary>
        public void ClearSettings()
        {
            try
            {
                Cim.Typed.AMT_AlarmClockService service = GetServiceInstance();

                // Each property is removed only when present, then one Put writes the cleared
                // instance; the wrapping exception keeps only the original message text.
                if(service.NextAMTAlarmTimeExist)
                {
                    service.RemoveNextAMTAlarmTime();
                }
                if(service.AMTAlarmClockIntervalExist)
                {
                    service.RemoveAMTAlarmClockInterval();
                }
                service.Put();
            }
            catch (Exception e)
            {
                throw new ManageabilityException("Error: " + e.Message);
            }
        }

        /// <summary>
        /// Retrieve the alarm clock settings from the PC.
        /// </summary>
        /// <returns>The alarm clock settings.</returns>
        public Intel.Manageability.AlarmClock.AlarmClockSettings GetAlarmClockSettings()
        {
            // This method has no try, so read errors reach the caller as thrown. A missing alarm
            // time becomes DateTime.MinValue and a missing interval becomes null, which lets
            // callers tell an unset value apart.
            Cim.Typed.AMT_AlarmClockService service = GetServiceInstance();
            Cim.Typed.CimDateTime cimtime = service.NextAMTAlarmTimeExist ? service.NextAMTAlarmTime : null;
            // Seconds are carried over for the alarm time, while the interval below keeps only
            // days, hours and minutes.
            DateTime clock = (cimtime == null) ? DateTime.MinValue : new DateTime(cimtime.Years, cimtime.Months, cimtime.Days, cimtime.Hours, cimtime.Minutes, cimtime.Seconds);

            cimtime = service.AMTAlarmClockIntervalExist ? service.AMTAlarmClockInterval : null;
            Intel.Manageability.AlarmClock.AlarmInterval interval = (cimtime == null) ? null : new Intel.Manageability.AlarmClock.AlarmInterval(cimtime.Days, cimtime.Hours, cimtime.Minutes);

            Intel.Manageability.AlarmClock.AlarmClockSettings settings = new Intel.Manageability.AlarmClock.AlarmClockSettings(clock, interval);
            return settings;
        }

        #endregion Implement Interfaces IAlarmClockRealm
        /// <summary>
        /// Get the service instance.
        /// </summary>
        private Cim.Typed.AMT_AlarmClockService GetServiceInstance()
        {
            // The lock is on the shared Type object, so it serializes this fetch across all
            // instances of the class. The first call creates the instance, Gets it and remembers
            // its reference; later calls re-read through that reference, so the one cached object
            // returned to every caller holds the device's current values.
            lock (typeof(Cim.Typed.AMT_AlarmClockService))
            {
                if (_alarmClockService == null)
                {
                    _alarmClockService = new Cim.Typed.AMT_AlarmClockService(Client);
                    _alarmClockService.Get();
                    _alarmClockServiceRef = _alarmClockService.Reference;
                }
                else
                {
                    _alarmClockService.Get(_alarmClockServiceRef);
                }
            }
            return _alarmClockService;
        }

        /// <summary>
        /// Asks the device for its clock as seconds since the Unix epoch and throws if date is
        /// earlier; for example, a timeValue of 86400 gives one day after the epoch. Neither side
        /// is converted between time zones, and a date equal to the device time passes.
        /// </summary>
        private void VerifyDate(DateTime date)
        {
            Cim.Typed.AMT_TimeSynchronizationService timeSync = new Cim.Typed.AMT_TimeSynchronizationService(Client);
            uint timeValue;
            timeSync.GetLowAccuracyTimeSynch(out timeValue);
            DateTime sTime = new DateTime(1970, 1, 1, 0, 0, 0);
            DateTime now = sTime.AddSeconds((double)timeValue);
            if (date < now)
            {
                throw new ManageabilityException("Date already passed.");
            }
        }

        #region Members

        /// <summary>
        /// Reference to the alarm clock service, built in the constructor from
        /// ALARM_CLOCK_SERVICE_SQL; CreateAlarm builds the AddAlarm input from it and invokes the
        /// method on it.
        /// </summary>
        internal IManagedReference AlarmClockServiceRef{ get; set; }

        /// <summary>
        /// Connection address captured in the constructor and placed in every
        /// AlarmClockManageabilityException to name the machine.
        /// </summary>
        readonly string machineOrigin;

        #endregion Members

        #region Implement IAmtAlarmClockExtension
        #region Public methods

        /// <summary>
        /// Gets all the alarms stored in the pc.
        /// </summary>
        /// <returns>A list of all AMT alarms.</returns>
        public List<Intel.Manageability.AlarmClock.OptionalAlarm> GetAllAlarms()
        {
            List<Intel.Manageability.AlarmClock.OptionalAlarm> alarms = new List<Intel.Manageability.AlarmClock.OptionalAlarm>();
            try
            {
                // Enumerates every occurrence instance; an empty enumeration gives an empty list.
                // Interval is parsed only when present, StartTime is required, DeleteOnCompletion
                // counts as set only for the exact text true, and every alarm is tagged UTC.
                IWsmanEnumeration reference = Connection.NewReference(ALARM_CLOCK_OCCURRENCE_NAME).Enumerate(null, null);
                foreach (IWsmanItem item in reference)
                {
                    Intel.Manageability.AlarmClock.OptionalAlarm alarm = new Intel.Manageability.AlarmClock.OptionalAlarm();
                    if (!item.Object.GetProperty("Interval").IsNull)
                    {
                        alarm.Interval = ParseInterval(item.Object.GetProperty("Interval").Object.Text);
                    }
                    alarm.StartTime = ParseDateString(item.Object.GetProperty("StartTime").Object.Text);
                    alarm.DeleteOption = (item.Object.GetProperty("DeleteOnCompletion").ToString() == "true") ?
                        Intel.Manageability.AlarmClock.DeleteOptions.AutoDeleteOnCompletion : Intel.Manageability.AlarmClock.DeleteOptions.NoAutoDelete;
                    alarm.AlarmName = item.Object.GetProperty("InstanceID").ToString();
                    alarm.TimeZone = TimeZoneInfo.Utc;
                    alarms.Add(alarm);
                }
            }
            catch (Exception e)
            {
                // Any failure, including the parse helpers' own exceptions, is rewrapped as
                // GeneralError with the original kept as the inner exception, and no partial list
                // is returned.
                throw new AlarmClockManageabilityException("Failed to get all alarms.",
                "GetAllAlarms", machineOrigin, AlarmClockFailure.GeneralError, string.Empty, e);
            }
            return alarms;
        }

        /// <summary>
        /// Creates an optional alarm in PC.
        /// </summary>
        /// <param name="alarm">The optional alarm to be created.</param>
        public void CreateAlarm(Intel.Manageability.AlarmClock.OptionalAlarm alarm)
        {
            // Building the input and the template happens outside the try, so errors there reach
            // the caller unwrapped; only the invoke itself is wrapped.
            IManagedInstance addAlarmInput = AlarmClockServiceRef.CreateMethodInput("AddAlarm");
            IManagedInstance template = Connection.NewInstance(BuildAlarmTemplate(alarm).ToString());
            addAlarmInput.SetProperty(null, template);

            IManagedInstance response;
            try
            {
                response = AlarmClockServiceRef.InvokeMethod(addAlarmInput);
            }
            catch (Exception exception)
            {
                throw new AlarmClockManageabilityException("Failed to create alarm.",
                "CreateAlarm", machineOrigin, AlarmClockFailure.GeneralError, "Ensure all AlarmClock properties are valid.", exception);
            }

            uint result;
            // The call can succeed at transport level yet report failure in ReturnValue. A
            // non-zero value that parses as an unsigned number is passed on as the error code.
            if (response.GetProperty("ReturnValue").ToString() != "0" && UInt32.TryParse(response.GetProperty("ReturnValue").ToString(), out result))
            {
                throw new AlarmClockManageabilityException("Failed to create alarm.",
                "CreateAlarm", machineOrigin, AlarmClockFailure.GeneralError, "Ensure all AlarmClock properties are valid.", result);
            }
        }

        /// <summary>
        /// Update an existing alarm in the PC.
        /// </summary>
        /// <param name="alarm">The alarm to be updated.</param>
        public void UpdateAlarm(Intel.Manageability.AlarmClock.OptionalAlarm alarm)
        {
            // BuildOccurrenceQuery runs before the try, so a name containing a quote fails with
            // InvalidInput rather than with the general update error.
            IManagedReference reference = Connection.NewReference(BuildOccurrenceQuery(alarm.AlarmName, "UpdateAlarm"));
            try
            {
                // Read-modify-write: the current instance is fetched, StartTime, Interval and
                // DeleteOnCompletion are replaced, and Put writes the result back.
                IManagedInstance instance = reference.Get();
                IManagedInstance prop = Connection.NewInstance("Datetime");
                prop.Text = CreateDateTimeString(alarm.StartTime);
                instance.SetProperty("StartTime", prop);

                // A zero interval means a one-shot alarm, so the Interval property is removed
                // instead of written; BuildAlarmTemplate makes the same choice.
                if (alarm.Interval.TotalMilliseconds != 0)
                {
                    prop = Connection.NewInstance("Interval");
                    prop.Text = CreateIntervalString(alarm.Interval);
                    instance.SetProperty("Interval", prop);
                }
                else
                {
                    instance.RemoveProperty("Interval");
                }

                instance.SetProperty("DeleteOnCompletion", (alarm.DeleteOption == Intel.Manageability.AlarmClock.DeleteOptions.AutoDeleteOnCompletion) ? "true" : "false");
                reference.Put(instance);
            }
            catch (Exception e)
            {
                
                throw new AlarmClockManageabilityException("Failed to update alarm.",
                "UpdateAlarm", machineOrigin, AlarmClockFailure.GeneralError, "Ensure StartTime and Interval properties are valid.", e);
            }
        }

        /// <summary>
        /// Delete an existing alarm in the PC.
        /// </summary>
        /// <param name="alarmName">Name of the alarm to be deleted.</param>
        public void DeleteAlarm(AlarmClockType alarmName)
        {
            IManagedReference reference = Connection.NewReference(BuildOccurrenceQuery(alarmName, "DeleteAlarm"));
            try
            {
                reference.Delete();
            }
            catch (Exception e)
            {
                // A missing alarm is recognised by the message suffix. That case gives NotExist
                // without an inner exception; anything else gives GeneralError with the original
                // exception attached.
                if (e.Message.EndsWith(NOT_EXIST_EXCEPTION))
                {
                    if (alarmName == DEFAULT_ALARM_NAME)
                    {
                        throw new AlarmClockManageabilityException(string.Format("Failed to delete DefaultAlarm, this alarm does not exist."),
                        "DeleteAlarm", machineOrigin, AlarmClockFailure.NotExist, string.Empty);
                    }
                    throw new AlarmClockManageabilityException(string.Format("Failed to delete Optional Alarm Name {0}, this alarm does not exist.", alarmName),
                   "DeleteAlarm", machineOrigin, AlarmClockFailure.NotExist, string.Empty);
                }
                throw new AlarmClockManageabilityException("Failed to delete alarm.",
                "DeleteAlarm", machineOrigin, AlarmClockFailure.GeneralError, string.Empty, e);
            }
        }

        /// <summary>
        /// Delete all alarms (including default alarm) stored in the PC.
        /// </summary>
        public void DeleteAllAlarms()
        {
            IManagedReference reference;
            // Enumerate is called outside the try, so errors from it propagate unwrapped. Alarms
            // are deleted one by one by InstanceID, and the loop stops at the first failure:
            // alarms already deleted stay gone and later ones remain.
            IWsmanEnumeration all = Connection.NewReference(ALARM_CLOCK_OCCURRENCE_NAME).Enumerate(null, null);
            try
            {
                foreach (IWsmanItem alarm in all)
                {
                    string instanceid = alarm.Object.GetProperty("InstanceID").ToString();
                    reference = Connection.NewReference(BuildOccurrenceQuery(instanceid, "DeleteAllAlarms"));
                    reference.Delete();
                }
            }
            catch (Exception e)
            {
                throw new AlarmClockManageabilityException("Failed to delete all alarms.", 
                "DeleteAllAlarms", machineOrigin, AlarmClockFailure.GeneralError, string.Empty, e);
            }
        }
        #endregion Public methods

        #region Private methods
        /// <summary>
        /// The name goes between single quotes in the query, where a quote would end the value
        /// early, so such names are rejected with InvalidInput under the caller's method name.
        /// Example: Wake gives the query ending InstanceID='Wake'.
        /// </summary>
        private string BuildOccurrenceQuery(string alarmName, string methodName)
        {
            if (alarmName != null && alarmName.IndexOf('\'') != -1)
            {
                throw new AlarmClockManageabilityException("Alarm name contains an invalid character.",
                methodName, machineOrigin, AlarmClockFailure.InvalidInput, string.Empty);
            }
            return string.Format(ALARM_CLOCK_OCCURRENCE_SQL, alarmName);
        }

        /// <summary>
        /// Reads days, hours and minutes from duration text. Tracing P1DT2H30M: the text after P is
        /// 1DT2H30M, the part before T is 1D so days is 1, and the part after T is 2H30M, which
        /// gives hours 2 and then minutes 30. Seconds and other units are ignored.
        /// </summary>
        private TimeSpan ParseInterval(string intervalString)
        {
            // Null or empty text gives a zero TimeSpan, the same value that CreateIntervalString,
            // UpdateAlarm and BuildAlarmTemplate treat as no interval.
            if (String.IsNullOrEmpty(intervalString))
            {
                return new TimeSpan();
            }
            int days = 0, hours = 0, minutes = 0;
            string newString = intervalString;
            // Text without a P has no second element, so indexing it throws
            // IndexOutOfRangeException, which GetAllAlarms wraps as a general error.
            newString = newString.Split(new char[] { 'P' })[1];
            string timeString = newString;
            if (timeString.Contains("T"))
            {
                timeString = newString.Split(new char[] { 'T' })[0];
            }
            if (timeString.IndexOf("D") != -1)
            {
                if (!Int32.TryParse(timeString.Split(new char[] { 'D' })[0], out days))
                {
                    throw new AlarmClockManageabilityException("Input intervalString is in an invalid format.",
                    "ParseDateString", machineOrigin, AlarmClockFailure.InvalidInput, string.Empty);
                }
            }
            // The time part is the text after the first T. For PT45M the date part is empty, so no
            // days are read and minutes become 45.
            if (intervalString.Contains("T"))
            {
                timeString = newString.Split(new char[] { 'T' })[1];
                if (timeString.IndexOf("H") != -1)
                {
                    if (!Int32.TryParse(timeString.Split(new char[] { 'H' })[0], out hours))
                    {
                        throw new AlarmClockManageabilityException("Input intervalString is in an invalid format.",
                        "ParseDateString", machineOrigin, AlarmClockFailure.InvalidInput, string.Empty);
                    }
                    timeString = timeString.Split(new char[] { 'H' })[1];
                }
                if (timeString.IndexOf("M") != -1)
                {
                    if (!Int32.TryParse(timeString.Split(new char[] { 'M' })[0], out minutes))
                    {
                        throw new AlarmClockManageabilityException("Input intervalString is in an invalid format.",
                        "ParseDateString", machineOrigin, AlarmClockFailure.InvalidInput, string.Empty);
                    }
                }
            }
            return new TimeSpan(days, hours, minutes, 0);
        }

        /// <summary>
        /// Parses year-month-day before T and hours:minutes after it. Seconds and any zone suffix
        /// are dropped, and the result's Kind is Unspecified. Non-numeric parts throw InvalidInput,
        /// a missing T or too few parts throw IndexOutOfRangeException, and out-of-range values
        /// throw from the DateTime constructor.
        /// </summary>
        private DateTime ParseDateString(string dateTimeString)
        {
            string dateString = dateTimeString.Split(new char[] { 'T' })[0];
            string[] dateStrings = dateString.Split(new char[] { '-' });
            
            int year = 0;
            if (!Int32.TryParse(dateStrings[0], out year))
            {
                throw new AlarmClockManageabilityException("Invalid format of the IntervalString input.",
                    "ParseDateString", machineOrigin, AlarmClockFailure.InvalidInput, string.Empty);
            }
            int month = 0;
            if (!Int32.TryParse(dateStrings[1], out month))
            {
                throw new AlarmClockManageabilityException("Invalid format of the IntervalString input.",
                    "ParseDateString", machineOrigin, AlarmClockFailure.InvalidInput, string.Empty);
            }
            int date = 0;
            if (!Int32.TryParse(dateStrings[2], out date))
            {
                throw new AlarmClockManageabilityException("Invalid format of the IntervalString input.",
                    "ParseDateString", machineOrigin, AlarmClockFailure.InvalidInput, string.Empty);
            }

            string timeString = dateTimeString.Split(new char[] { 'T' })[1];
            string[] timeStrings = timeString.Split(new char[] { ':' });
            int hours = 0;
            if (!Int32.TryParse(timeStrings[0], out hours))
            {
                throw new AlarmClockManageabilityException("Invalid format of the IntervalString input.",
                    "ParseDateString", machineOrigin, AlarmClockFailure.InvalidInput, string.Empty);
            }
            int minutes = 0;
            if (!Int32.TryParse(timeStrings[1], out minutes))
            {
                throw new AlarmClockManageabilityException("Invalid format of the IntervalString input.",
                    "ParseDateString", machineOrigin, AlarmClockFailure.InvalidInput, string.Empty);
            }
            return new DateTime(year, month, date, hours, minutes, 0);
        }

        /// <summary>
        /// Builds the AddAlarm template XML by hand: InstanceID from the alarm name, StartTime and
        /// the optional Interval serialized through Connection.NewInstance, and DeleteOnCompletion
        /// as true or false.
        /// </summary>
        private StringBuilder BuildAlarmTemplate(Intel.Manageability.AlarmClock.OptionalAlarm alarmClock)
        {
            StringBuilder alarmXMLBuilder = new StringBuilder();
            alarmXMLBuilder.Append("<d:AlarmTemplate");
            alarmXMLBuilder.Append(" xmlns:d=\"http://intel.com/wbem/wscim/1/amt-schema/1/AMT_AlarmClockService\"");
            alarmXMLBuilder.Append(" xmlns:s=\"http://intel.com/wbem/wscim/1/ips-schema/1/IPS_AlarmClockOccurrence\">");
                // Setting InnerText and reading InnerXml of a scratch element escapes XML special
                // characters in the name; for example, a&b becomes a&amp;b.
                XmlDocument document = new XmlDocument();
                XmlElement occElement = document.CreateElement("aaaa");
                occElement.InnerText = alarmClock.AlarmName;
            alarmXMLBuilder.Append("<s:InstanceID>"+occElement.InnerXml +"</s:InstanceID>");

            IManagedInstance prop = Connection.NewInstance("Datetime");
            prop.Text = CreateDateTimeString(alarmClock.StartTime);
            alarmXMLBuilder.Append("<s:StartTime>");
            alarmXMLBuilder.Append(prop.Xml);
            alarmXMLBuilder.Append("</s:StartTime>");

            // A zero interval is left out so the alarm fires once, matching UpdateAlarm.
            if (alarmClock.Interval.TotalMilliseconds != 0)
            {
                prop = Connection.NewInstance("Interval");
                prop.Text = CreateIntervalString(alarmClock.Interval);
                alarmXMLBuilder.Append("<s:Interval>");
                alarmXMLBuilder.Append(prop.Xml);
                alarmXMLBuilder.Append("</s:Interval>");
            }
            alarmXMLBuilder.Append("<s:DeleteOnCompletion>");
            alarmXMLBuilder.Append((alarmClock.DeleteOption == Intel.Manageability.AlarmClock.DeleteOptions.AutoDeleteOnCompletion)
                ? "true" : "false");
            alarmXMLBuilder.Append("</s:DeleteOnCompletion>");

            alarmXMLBuilder.Append("</d:AlarmTemplate>");

            return alarmXMLBuilder;
        }

        /// <summary>
        /// Builds duration text from days, hours and minutes: 1 day 2 hours 30 minutes gives
        /// P1DT2H30M, 2 days gives P2D, and zero gives just P. T is added only when hours or
        /// minutes are positive. Seconds are dropped, negative hours or minutes are left out, and
        /// nonzero days of either sign are written.
        /// </summary>
        private string CreateIntervalString(TimeSpan timeSpan)
        {
            string result = "P";
            if (timeSpan.Days != 0)
            {
                result += timeSpan.Days + "D";
            }
            if (timeSpan.Hours > 0 || timeSpan.Minutes > 0)
            {
                result += "T";
            }
            if (timeSpan.Hours > 0)
            {
                result += timeSpan.Hours + "H";
            }
            if (timeSpan.Minutes > 0)
            {
                result += timeSpan.Minutes + "M";
            }
            return result;
        }

        /// <summary>
        /// Formats the value as year-month-day, then T and hours:minutes:00Z, with month, day, hour
        /// and minute padded to two digits. Seconds are always 00, and Z is appended without
        /// converting the value to UTC, so the caller's DateTime is sent as given.
        /// </summary>
        private string CreateDateTimeString(DateTime dateTime)
        {
            string result = "";
            if (dateTime.Year != 0)
            {
                result += dateTime.Year + "-";
            }
            if (dateTime.Month != 0)
            {
                if (dateTime.Month < 10)
                {
                    result += "0" + (dateTime.Month) + "-";
                }
                else
                {
                    result += dateTime.Month + "-";
                }
            }
            if (dateTime.Day != 0)
            {
                if (dateTime.Day < 10)
                {
                    result += "0" + dateTime.Day;
                }
                else
                {
                    result += dateTime.Day;
                }
            }
            result += "T";
            if (dateTime.Hour < 10)
            {
                result += "0" + dateTime.Hour + ":";
            }
            else
            {
                result += dateTime.Hour +":";
            }
            if (dateTime.Minute < 10)
            {
                result += "0" + dateTime.Minute + ":";
            }
            else
            {
                result += dateTime.Minute + ":";
            }
            result += "00Z";
            return result;
        }
        #endregion Private methods
        #endregion Implement IAmtAlarmClockExtension
    }
}
