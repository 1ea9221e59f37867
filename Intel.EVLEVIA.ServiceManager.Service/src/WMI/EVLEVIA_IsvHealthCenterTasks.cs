/*
 * Lists the ISV health-center tasks reported by the IsvManager as WMI instances of
 * EVLEVIA_IsvHealthCenterTasks, keyed by task name. Enumerate fetches the tasks through the
 * NoAuthRequired helper and returns an empty list on a non-zero error code. Otherwise it maps each
 * task's command, arguments, GUID, frequency and compromise state into a new instance; exceptions
 * are logged and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Instrumentation;
using Intel.EVLEVIA.Common;
using Intel.EVLEVIA.Common.Contracts;
using sdk = Intel.EVLEVIA.IsvSdk.Common;


namespace Intel.EVLEVIA.ServiceManager.Service.WMI
{
    [ManagementEntity(Name = "EVLEVIA_IsvHealthCenterTasks", Singleton = false)]
    public class EVLEVIA_IsvHealthCenterTasks : WmiImportedBase<EnrollmentWmiImports>
    {
        [ManagementKey]
        public string Name { get; set; }

        [ManagementProbe]
        public string ExecutionCommand { get; set; }

        [ManagementProbe]
        public string Guid { get; set; }

        [ManagementProbe]
        public string ExecutionCommandArguments { get; set; }

        /// <summary>
        /// Holds the SDK task frequency cast to int.
        /// </summary>
        [ManagementProbe]
        public int TaskFrequency { get; set; }

        /// <summary>
        /// Set to Compromised when the task is flagged as compromised and to Active otherwise,
        /// stored as the int value of TaskStatusType; Enumerate produces no other status.
        /// </summary>
        [ManagementProbe]
        public int IsvTaskStatus { get; set; }

        [ManagementBind]
        public EVLEVIA_IsvHealthCenterTasks([ManagementName("Name")] string name)
        {
            Name = name;
        }

        [ManagementEnumerator]
        public static IEnumerable<EVLEVIA_IsvHealthCenterTasks> Enumerate()
        {
            try
            {
                IEnumerable<sdk.IsvTaskData> isvHealthCenterTasks;
                var errorCode = SafeRunWmiTaskNoAuthRequired(() => Imports.IsvManager.EnumerateIsvHealthTasks(), out isvHealthCenterTasks);
                if (errorCode != 0)
                    return new List<EVLEVIA_IsvHealthCenterTasks>();
                // ToList forces the mapping inside the try so errors from the SDK records reach
                // the catch; ExecutionCommand is taken from the record's ExecutionCommandPath.
                return isvHealthCenterTasks.Select(task => new EVLEVIA_IsvHealthCenterTasks(task.Name){
                                                                        ExecutionCommand = task.ExecutionCommandPath,
                                                                        TaskFrequency = (int)task.TaskFrequency,
                                                                        ExecutionCommandArguments = task.ExecutionCommandArguments,
                                                                        Guid = task.Guid,
                                                                        IsvTaskStatus = task.IsCompromised? (int) sdk.IsvTaskStatusData.TaskStatusType.Compromised : (int) sdk.IsvTaskStatusData.TaskStatusType.Active
                                                }).ToList();
            }
            catch (Exception ex)
            {
                // The exception is logged, then rethrown unchanged so WMI still sees the failure.
                Imports.Logger.Error(ex);
                throw;
            }

        }
    }
}
