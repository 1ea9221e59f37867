/*
 * Client of the service's EVLEVIA_IsvHealthCenterTasks WMI class (root\SynoLor): the PC health
 * tasks that third-party applications registered.
 */
using System;
using System.Management;

namespace Intel.EVLEVIA.ServiceManager.Common.WMI
{
    /// <summary>
    /// Wraps one registered task. The string properties use direct casts, while IsvTaskStatus and
    /// TaskFrequency go through Convert.ToInt32.
    /// </summary>
    public class IsvHealthCenterTasks : WmiClassBase
    {
        private const string CreatedClassName = "EVLEVIA_IsvHealthCenterTasks";

        public IsvHealthCenterTasks(ManagementBaseObject lateBoundObject) : base(lateBoundObject)
        {
        }

        public static ManagementScope StaticScope { get; set; }

        public string ExecutionCommand
        {
            // ExecutionCommand and ExecutionCommandArguments are separate values; nothing here
            // combines them.
            get { return (string)this["ExecutionCommand"]; }
        }

        public string ExecutionCommandArguments
        {
            get { return (string)this["ExecutionCommandArguments"]; }
        }

        public string Guid
        {
            get { return (string)this["Guid"]; }
        }

        public int IsvTaskStatus
        {
            // A null status reads as 0, which looks the same as a stored 0.
            get { return Convert.ToInt32(this["IsvTaskStatus"]); }
        }

        public string Name
        {
            get { return (string)this["Name"]; }
        }

        public int TaskFrequency
        {
            // Convert.ToInt32 also turns other numeric WMI types, such as uint32, into int. A
            // value above int.MaxValue throws OverflowException.
            get { return Convert.ToInt32(this["TaskFrequency"]); }
        }

        public static IsvHealthCenterTasksCollection GetInstances()
        {
            // Returns the query result with no way to filter.
            return new IsvHealthCenterTasksCollection(GetInstances(StaticScope, CreatedClassName, null));
        }

        public class IsvHealthCenterTasksCollection : WmiClassCollection<IsvHealthCenterTasks>
        {
            public IsvHealthCenterTasksCollection(ManagementObjectCollection objCollection)
                : base(objCollection, obj => new IsvHealthCenterTasks(obj))
            {
            }
        }
    }
}
