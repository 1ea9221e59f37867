/*
 * Client of the service's EVLEVIA_BackupRecover WMI class (root\SynoLor): the File History
 * backup state and schedule, its configuration and the last File History run of a user.
 */
using System;
using System.Management;
using Intel.EVLEVIA.ServiceManager.Common.WMI;

namespace Intel.EVLEVIA.BackupRecover.Common.WMI
{
    public class BackupRecover : WmiClassBase
    {
        private const string CreatedClassName = "EVLEVIA_BackupRecover";

        public BackupRecover(ManagementBaseObject lateBoundObject) : base(lateBoundObject)
        {
        }

        /// <summary>
        /// Shared by all three static calls below, so it must be assigned before any of them runs;
        /// the UI's BackupRecover constructor sets it to root\SynoLor.
        /// </summary>
        public static ManagementScope StaticScope { get; set; }

        public string ExternalBackupTarget
        {
            // A plain cast, so a missing value comes back as null rather than throwing;
            // WindowsBackupTarget reads the same way.
            get { return (string)this["ExternalBackupTarget"]; }
        }

        public DateTime LastTimeTaskRun
        {
            get { return ToDateTime(this["LastTimeTaskRun"]); }
        }

        public DateTime NextTimeScheduled
        {
            get { return ToDateTime(this["NextTimeScheduled"]); }
        }

        public int ScheduledDayOfMonth
        {
            // Convert.ToInt32 turns a null property into 0, so an unset schedule field reads as 0
            // instead of throwing; the other int properties behave the same.
            get { return Convert.ToInt32(this["ScheduledDayOfMonth"]); }
        }

        public int ScheduledDayOfWeek
        {
            get { return Convert.ToInt32(this["ScheduledDayOfWeek"]); }
        }

        public int ScheduledInterval
        {
            get { return Convert.ToInt32(this["ScheduledInterval"]); }
        }

        public int ScheduledTimeOfDay
        {
            get { return Convert.ToInt32(this["ScheduledTimeOfDay"]); }
        }

        public int State
        {
            get { return Convert.ToInt32(this["State"]); }
        }

        public int Status
        {
            get { return Convert.ToInt32(this["Status"]); }
        }

        public string WindowsBackupTarget
        {
            get { return (string)this["WindowsBackupTarget"]; }
        }

        public static BackupRecoverCollection GetInstances()
        {
            // Queries the class in StaticScope and wraps each returned management object as a
            // BackupRecover through BackupRecoverCollection.
            return new BackupRecoverCollection(GetInstances(StaticScope, CreatedClassName, null));
        }

        public static int Configure()
        {
            // The UI's ConfigureState counts only a result of 0 as success.
            return ReturnValue(InvokeStaticMethod(StaticScope, CreatedClassName, "Configure"));
        }

        public static DateTime GetLastTimeFileHistoryRun(string sid)
        {
            // The sid goes in as the WMI method's "sid" parameter, and the method's "ReturnValue"
            // is converted to the DateTime returned.
            return ToDateTime(InvokeStaticMethod(StaticScope, CreatedClassName, "GetLastTimeFileHistoryRun", "sid", sid)["ReturnValue"]);
        }

        public class BackupRecoverCollection : WmiClassCollection<BackupRecover>
        {
            /// <summary>
            /// The lambda is the factory that turns each raw management object into a typed
            /// BackupRecover.
            /// </summary>
            public BackupRecoverCollection(ManagementObjectCollection objCollection)
                : base(objCollection, obj => new BackupRecover(obj))
            {
            }
        }
    }
}
