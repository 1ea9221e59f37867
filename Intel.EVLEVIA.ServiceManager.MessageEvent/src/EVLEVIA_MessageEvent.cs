/*
 * Wraps an EvleviaMessage as a WMI event object and publishes it through Instrumentation.Fire. The
 * static Fire method builds a new instance for each publish attempt through the private
 * constructor. That constructor copies each field and stores the enum values as ints for WMI. If
 * publishing fails because a file or directory is missing, the error is logged, the event assembly
 * is reinstalled and one more publish is tried. A NotImplementedException is only logged at
 * verbose level, and any other exception goes back to the caller.
 */
using System;
using Intel.EVLEVIA.ServiceManager.Common;
using System.Management.Instrumentation;

namespace Intel.EVLEVIA.ServiceManager.MessageEvent
{
    /// <summary>
    /// The Event instrumentation type makes instances passed to Instrumentation.Fire be raised as
    /// WMI events rather than published as instances.
    /// </summary>
    [InstrumentationClass(InstrumentationType.Event)]
    public class EVLEVIA_MessageEvent
    {
        /// <summary>
        /// ApplicationName
        /// </summary>
        public string ApplicationName { get; private set; }

        /// <summary>
        /// ApplicationId
        /// </summary>
        public string ApplicationId { get; private set; }

        /// <summary>
        /// EventId
        /// </summary>
        public int EventId { get; private set; }

        /// <summary>
        /// EventTitle
        /// </summary>
        public string EventTitle { get; private set; }
        /// <summary>
        /// Message
        /// </summary>
        public string Message { get; private set; }
        /// <summary>
        /// Timestamp
        /// </summary>
        public DateTime Timestamp { get; set; }

        private AlertDestination _alertDestination;
        /// <summary>
        /// The value is held as the enum but exposed as an int, and this setter casts without the
        /// range check the severity setters apply.
        /// </summary>
        public int AlertDestination
        {
            get { return (int) _alertDestination; }
            private set { _alertDestination =(AlertDestination) value; } 
        }

        private SeverityLevel _eventSeverityLevel;
        public int EventSeverityLevel
        {
            get { return (int)_eventSeverityLevel; }
            private set 
            {
                // An int with no matching SeverityLevel member makes the constructor throw
                // ArgumentException, which Fire rethrows to its caller.
                if(!Enum.IsDefined(typeof(SeverityLevel),value))
                    throw new ArgumentException();
                _eventSeverityLevel = (SeverityLevel)value;
            }
        }

        private SeverityLevel _applicationSeverityLevel;
        public int ApplicationSeverityLevel
        {
            get { return (int)_applicationSeverityLevel; }
            private set 
            {
                if(!Enum.IsDefined(typeof(SeverityLevel), value))
                    throw new ArgumentException();
                _applicationSeverityLevel = (SeverityLevel)value; 
            }
        }

        private EVLEVIA_MessageEvent(EvleviaMessage alert)
        {
            ApplicationName = alert.ApplicationName;
            // ToString makes the WMI property a string whatever the source type of ApplicationId
            // is.
            ApplicationId = alert.ApplicationId.ToString();
            EventId = alert.EventId;
            EventTitle = alert.EventTitle;
            Message = alert.Message;
            EventSeverityLevel = (int)alert.EventSeverityLevel;
            ApplicationSeverityLevel = (int)alert.ApplicationSeverityLevel;
            Timestamp = alert.Timestamp;
            AlertDestination = (int)alert.AlertDestination;
        }

        /// <summary>
        /// With a value of 1 the loop in Fire runs its body once. The extra publish after a
        /// reinstall happens inside the catch, not as a further iteration.
        /// </summary>
        private const int NumberOfRetries = 1;

        public static void Fire(EvleviaMessage alert)
        {
            for(var i=0; i < NumberOfRetries ;i++)
            {
                try
                {
                    Instrumentation.Fire(new EVLEVIA_MessageEvent(alert));
                }
                catch(Exception e)
                {
                    // A missing file or directory is handled by logging, reinstalling and
                    // publishing once more. Errors from that second attempt are only logged, not
                    // rethrown.
                    if(e is System.IO.DirectoryNotFoundException || e is System.IO.FileNotFoundException)
                    {
                        Utils.EvleviaLogger.Instance.Error(e);

                        ReinstallMessageEvent();
                        try
                        {
                            Instrumentation.Fire(new EVLEVIA_MessageEvent(alert));
                        } catch(Exception ex)
                        {
                            Utils.EvleviaLogger.Instance.Error(ex);
                        }
                    }
                    else if (e is NotImplementedException)
                    {
                        // Without a WMI provider runtime (Mono) the event has no consumer to reach.
                        Utils.EvleviaLogger.Instance.Verbose(e);
                    }
                    else
                    {
                        // Rethrows with the original stack trace, which ends the loop and leaves
                        // the exception to the caller.
                        throw;
                    }
                }
            }
        }


        private static void ReinstallMessageEvent()
        {
            // Runs the installer helper on this one assembly name to register the event class
            // again, with the name passed exactly as written.
            Utils.EVLEVIA_InstallerHelper.InstallUtils(new []{ @"Intel.SmallBusinessAdvantage.General.MessageEvent.dll"});
        }
    }
}
