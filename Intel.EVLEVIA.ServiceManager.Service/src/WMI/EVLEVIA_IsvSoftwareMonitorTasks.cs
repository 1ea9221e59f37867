/*
 * Lists the monitored executables of registered applications as WMI instances keyed by executable
 * name. Enumerate fetches the data without an authentication check and maps each IsvSoftwareData
 * record to one instance. A nonzero status from the fetch yields an empty list, and any exception
 * is logged and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Instrumentation;
using Intel.EVLEVIA.Common.Contracts;
using Intel.EVLEVIA.IsvSdk.Common;

namespace Intel.EVLEVIA.ServiceManager.Service.WMI
{
    [ManagementEntity(Name = "EVLEVIA_IsvSoftwareMonitorTasks", Singleton = false)]
    public class EVLEVIA_IsvSoftwareMonitorTasks : WmiImportedBase<EnrollmentWmiImports>
    {
        [ManagementKey]
        public string ExecutableName { get; set; }

        /// <summary>
        /// Backing field for Type. It is only written through Type's setter.
        /// </summary>
        private ExcecutableType _type;

        [ManagementProbe]
        public int Type
        {
            get { return (int)_type; }
            set
            {
                // Rejects values outside ExcecutableType with ArgumentException. Enumerate's
                // mapping runs through this setter, so one bad source record makes the whole
                // enumeration throw.
                if(!Enum.IsDefined(typeof(ExcecutableType), value))
                    throw new ArgumentException();

                _type = (ExcecutableType)value;
            }
        }

        [ManagementProbe]
        public string ApplicationName { get; set; }

        [ManagementProbe]
        public string Guid { get; set; }


        [ManagementEnumerator]
        public static IEnumerable<EVLEVIA_IsvSoftwareMonitorTasks> Enumerate()
        {
            try
            {
                IEnumerable<IsvSoftwareData> items;
                // A nonzero status is reported to WMI as no instances rather than as an error.
                if(SafeRunWmiTaskNoAuthRequired(() => Imports.IsvManager.EnumerateIsvSwApplications(), out items) != 0)
                    return new List<EVLEVIA_IsvSoftwareMonitorTasks>();

                // ToList runs the mapping inside the try block, so mapping failures are logged
                // here rather than surfacing later while WMI iterates.
                return items.Select(task => new EVLEVIA_IsvSoftwareMonitorTasks(task.ExecutableName) { Type = (int)task.ExcecutableType, ApplicationName = task.ApplicationName, Guid = task.Guid }).ToList();
                
            }
            catch(Exception ex)
            {
                Imports.Logger.Error(ex);
                throw;
            }
        }

        [ManagementBind]
        public EVLEVIA_IsvSoftwareMonitorTasks([ManagementName("ExecutableName")] string executableName)
        {
            try
            {
                this.ExecutableName = executableName;
            }
            catch(Exception ex)
            {
                Logger.Error(ex);
            }
        }
    }
}
