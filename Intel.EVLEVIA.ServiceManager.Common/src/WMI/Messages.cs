/*
 * Client of the service's EVLEVIA_Messages WMI class (root\SynoLor): the messages (alerts) the
 * service keeps.
 */
using System;
using System.Management;

namespace Intel.EVLEVIA.ServiceManager.Common.WMI
{
    /// <summary>
    /// Read-only view of one EVLEVIA_Messages instance; each property converts the raw WMI value on
    /// every read.
    /// </summary>
    public class Messages : WmiClassBase
    {
        private const string CreatedClassName = "EVLEVIA_Messages";

        public Messages(ManagementBaseObject lateBoundObject) : base(lateBoundObject)
        {
        }

        public static ManagementScope StaticScope { get; set; }

        public string ApplicationId
        {
            get { return (string)this["ApplicationId"]; }
        }

        public string ApplicationName
        {
            get { return (string)this["ApplicationName"]; }
        }

        public int ApplicationSeverityLevel
        {
            // Integer fields read 0 when the WMI property is null, as Convert.ToInt32 maps null to
            // 0.
            get { return Convert.ToInt32(this["ApplicationSeverityLevel"]); }
        }

        public int EventId
        {
            get { return Convert.ToInt32(this["EventId"]); }
        }

        public int EventSeverityLevel
        {
            get { return Convert.ToInt32(this["EventSeverityLevel"]); }
        }

        public string EventSubId
        {
            get { return (string)this["EventSubId"]; }
        }

        public string EventTitle
        {
            get { return (string)this["EventTitle"]; }
        }

        public bool Ignore
        {
            // Ignore and NeedRepair read false when unset.
            get { return Convert.ToBoolean(this["Ignore"]); }
        }

        public string Message
        {
            get { return (string)this["Message"]; }
        }

        public bool NeedRepair
        {
            get { return Convert.ToBoolean(this["NeedRepair"]); }
        }

        public string RepairAction
        {
            get { return (string)this["RepairAction"]; }
        }

        public DateTime Timestamp
        {
            // The timestamp arrives as a DMTF date string; ToDateTime turns an empty or missing
            // value into DateTime.MinValue instead of converting it, so MinValue means no time was
            // set.
            get { return ToDateTime(this["Timestamp"]); }
        }

        public static MessagesCollection GetInstances()
        {
            // Queries every stored message with no filter; nothing is fetched until the collection
            // is read.
            return new MessagesCollection(GetInstances(StaticScope, CreatedClassName, null));
        }

        public class MessagesCollection : WmiClassCollection<Messages>
        {
            /// <summary>
            /// Each WMI object becomes a Messages wrapper only as enumeration reaches it.
            /// </summary>
            public MessagesCollection(ManagementObjectCollection objCollection)
                : base(objCollection, obj => new Messages(obj))
            {
            }
        }
    }
}
