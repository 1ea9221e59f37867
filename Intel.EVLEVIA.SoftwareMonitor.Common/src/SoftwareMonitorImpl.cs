/*
 * Reads and writes software monitor settings held by a service through WMI classes in the
 * root\SynoLor namespace, and is exported through MEF as ISoftwareMonitor. Setters build a
 * ManagementClass, fill the method parameters, including the service password as a char array, and
 * invoke the method inside a delegate handed to EvleviaServiceController.ServiceRestarter. Getters
 * fetch instances through ServiceGetInstancesRestarter. The Status-returning members map a
 * ManagementException to INTERNAL_ERROR_EVLEVIA_SERVICE_RO and any other exception to
 * INTERNAL_ERROR_ACCESS_TO_CONFIG_DENIED, while a null WMI result becomes INTERNAL_ERROR_SENS.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Management;
using System.Security;
using System.ServiceProcess;
using Intel.EVLEVIA.Common;
using Intel.EVLEVIA.Common.Configuration;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.ServiceManager.Common.WMI;
using Intel.EVLEVIA.SoftwareMonitor.Common.WMI;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.SoftwareMonitor.Common
{
    /// <summary>
    /// Implementation of the ISoftwareMonitor interface
    /// </summary>
    [Export(typeof(ISoftwareMonitor))]
    public class SoftwareMonitorImpl : ISoftwareMonitor
    {
        public static readonly System.Guid ApplicationId = GlobalApplicationInfo.SwMonitorGuid;
        public static readonly System.Guid BackupGuid = GlobalApplicationInfo.BackupRecoverGuid;

        /// <summary>
        /// Converts a collection of Software to arrays provided as arguments to the WMI method
        /// </summary>
        /// <returns></returns>
        public Status SetMonitoredSoftwares(SecureString servicePassword, IEnumerable<Software> softwaresToMonitor)
        {
            // Captured by the delegate below and overwritten with the WMI return code; if the
            // delegate never assigns it, EXECUTION_SUCCESSFUL is returned.
            Status returnValue = Status.EXECUTION_SUCCESSFUL;
            try
            {
                EvleviaServiceController.ServiceRestarter(
                 () =>
                 {
                     ManagementClass wmiClass = new ManagementClass("root\\SynoLor:EVLEVIA_SoftwareMonitorManager");
                     // The four arrays are parallel, with index i in each holding one field of the
                     // i-th software, so they all share this length.
                     int length = softwaresToMonitor.Count();
                     string[] executableNames = new string[length];
                     int[] softwareTypes = new int[length];
                     string[] applicationNames = new string[length];
                     string[] guids = new string[length];
                     string fullString;
                     int last;

                     for (int i = 0; i < length; i++)
                     {
                         // Joins the executable names with "|" and no trailing separator. For
                         // ["a.exe","b.exe"] the counter is 1 on the first name, below the count
                         // of 2, giving "a.exe|"; it is then 2 on the second name, giving
                         // "a.exe|b.exe". An empty list yields "".
                         fullString = "";
                         last = 1;
                         foreach (var str in softwaresToMonitor.ElementAt(i).ExecutableName)
                         {
                             if (last >= softwaresToMonitor.ElementAt(i).ExecutableName.Count())
                             {
                                 fullString += str;
                             }
                             else
                             {
                                 fullString = fullString + str + "|";
                             }
                             last++;
                         }

                         executableNames[i] = fullString;
                         // The enum is sent over WMI as its integer value, and the GUID as its
                         // default string form.
                         softwareTypes[i] = (int)(softwaresToMonitor.ElementAt(i).Type);
                         applicationNames[i] = softwaresToMonitor.ElementAt(i).ApplicationName;
                         guids[i] = softwaresToMonitor.ElementAt(i).Guid.ToString();

                     }
                     // Parameter names set on this object must match the WMI method's parameters;
                     // setting a name the method lacks throws a ManagementException.
                     var inParametersSetMon = wmiClass.GetMethodParameters("SetMonitoredSoftwares");
                     inParametersSetMon["servicePassword"] = SecurityUtils.ToCharArray(servicePassword);
                     inParametersSetMon["executableNames"] = executableNames;
                     inParametersSetMon["softwareTypes"] = softwareTypes;
                     inParametersSetMon["applicationNames"] = applicationNames;
                     inParametersSetMon["guids"] = guids;
                     var outParametersSetMon = wmiClass.InvokeMethod("SetMonitoredSoftwares", inParametersSetMon, null);
                     returnValue = outParametersSetMon != null ? (Status)outParametersSetMon["returnValue"] : Status.INTERNAL_ERROR_SENS;
                 });
            }
            catch (ManagementException)
            {
                return Status.INTERNAL_ERROR_EVLEVIA_SERVICE_RO; //Failed to access WMI
            }
            catch (System.Exception)
            {
                return Status.INTERNAL_ERROR_ACCESS_TO_CONFIG_DENIED;
            }
            return returnValue;
        }

        /// <summary>
        /// Checks if the user has modified the Software Monitor Configuration in SynoLor manually.
        /// </summary>
        public bool UserConfiguredSoftwareMonitor
        {
            // Returns the flag from the first SoftwareMonitorManager instance only; no instances
            // or a null collection give false, and exceptions are not caught here.
            get
            {
                var swInfo = EvleviaServiceController.ServiceGetInstancesRestarter(SoftwareMonitorManager.GetInstances);
                if (swInfo != null)
                {
                    foreach (SoftwareMonitorManager mon in swInfo)
                    {
                        return mon.UserConfiguredSoftwareMonitor;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Gets software data stored in the service
        /// </summary>
        /// <returns></returns>
        public IEnumerable<SoftwareData> GetSwMonitorData()
        {
            // Merges two WMI sources: ISV task instances come first and are marked IsIntelApp
            // false, followed by service software instances marked true.
            try
            {
                var isvSwInfo = EvleviaServiceController.ServiceGetInstancesRestarter(IsvSoftwareMonitorTasks.GetInstances);
                // The queries are deferred, so they run at ToList and AddRange, inside this try; a
                // malformed GUID string or a failed cast there is caught too.
                IEnumerable<SoftwareData> isvSoftwareData =
                    from IsvSoftwareMonitorTasks sw in isvSwInfo
                    select new SoftwareData
                    {
                        // This is a collection initializer on the lazily created list: it adds the
                        // single ISV executable name rather than replacing the list.
                        ExecutableName = { (sw.ExecutableName) },
                        ExecutableType = (SoftwareType)sw.Type,
                        ApplicationName = sw.ApplicationName,
                        IsIntelApp = false,
                        Guid = new System.Guid(sw.Guid)
                    };

                // Add Backup and Recover
                var swInfo = EvleviaServiceController.ServiceGetInstancesRestarter(ServiceSoftware.GetInstances);
                var intelSoftwareData = from ServiceSoftware sw in swInfo
                                        select new SoftwareData
                                        {
                                            ExecutableName = new List<string>(sw.ExecutableName),
                                            ExecutableType = (SoftwareType)sw.Type,
                                            ApplicationName = sw.ApplicationName,
                                            IsIntelApp = true,
                                            Guid = new System.Guid(sw.Guid)
                                        };
                var allSoftwareData = isvSoftwareData.ToList();
                allSoftwareData.AddRange(intelSoftwareData);
                return allSoftwareData;
            }
            catch (System.Exception)
            {
                // Any failure discards both sources, logs the error and yields an empty list
                // rather than a partial one.
                EvleviaLogger.Instance.Error("Unable to Load Isv Software Data from Service");
                return new List<SoftwareData>();
            }
        }


        /// <summary>
        /// Sets the app timeout value saved in the service
        /// </summary>
        /// <returns></returns>
        public Status SetTimeout(SecureString servicePassword, int timeout)
        {
            // Same pattern as SetMonitoredSoftwares, sending only the password and the timeout.
            Status returnValue = Status.EXECUTION_SUCCESSFUL;
            try
            {
                EvleviaServiceController.ServiceRestarter(
                 () =>
                 {
                     ManagementClass wmiClass = new ManagementClass("root\\SynoLor:EVLEVIA_SoftwareMonitorManager");
                     var inParametersSetMon = wmiClass.GetMethodParameters("SetTimeout");
                     inParametersSetMon["servicePassword"] = SecurityUtils.ToCharArray(servicePassword);
                     inParametersSetMon["timeout"] = timeout;
                     var outParametersSetMon = wmiClass.InvokeMethod("SetTimeout", inParametersSetMon, null);
                     returnValue = outParametersSetMon != null ? (Status)outParametersSetMon["returnValue"] : Status.INTERNAL_ERROR_SENS;
                 });
            }
            catch (ManagementException)
            {
                return Status.INTERNAL_ERROR_EVLEVIA_SERVICE_RO; //Failed to access WMI
            }
            catch (System.Exception)
            {
                return Status.INTERNAL_ERROR_ACCESS_TO_CONFIG_DENIED;
            }
            return returnValue;
        }

        /// <summary>
        /// Gets the iteration timeout 
        /// </summary>
        public Status GetTimeout(out int timeout)
        {
            // timeout is set to 0 before the try so every return path leaves it assigned; on an
            // error it stays 0.
            int returnValue = 0;
            timeout = returnValue;
            try
            {
                // Reads Timeout as a property of the manager class instances instead of calling a
                // WMI method.
                ManagementClass wmiClass = new ManagementClass("root\\SynoLor:EVLEVIA_SoftwareMonitorManager");
                ManagementObjectCollection instances = EvleviaServiceController.ServiceGetInstancesRestarter(wmiClass.GetInstances);
                // Keeps the Timeout of the last instance; with no instances, timeout stays 0. The
                // unboxing cast needs the property to hold an int, otherwise an
                // InvalidCastException reaches the generic catch.
                foreach (ManagementBaseObject swObject in instances)
                {
                    returnValue = (int)swObject["Timeout"];
                }
                timeout = returnValue;
            }
            catch (ManagementException)
            {
                return Status.INTERNAL_ERROR_EVLEVIA_SERVICE_RO; //Failed to access WMI
            }
            catch (System.Exception)
            {
                return Status.INTERNAL_ERROR_ACCESS_TO_CONFIG_DENIED;
            }
            return Status.EXECUTION_SUCCESSFUL;
        }

        /// <summary>
        /// Returns a collection of all monitored software
        /// </summary>
        public Status GetMonitoredSoftwares(out IEnumerable<Software> monitoredSWs)
        {
            // Assigned to the out parameter before the try, so callers get a list even when an
            // error status comes back.
            List<Software> SWList = new List<Software>();
            monitoredSWs = SWList;
            try
            {
                // Instances come from EVLEVIA_MonitoredSoftware, not from the manager class the
                // setters invoke methods on.
                ManagementClass monClass = new ManagementClass("root\\SynoLor:EVLEVIA_MonitoredSoftware");
                ManagementObjectCollection monManClass = EvleviaServiceController.ServiceGetInstancesRestarter(monClass.GetInstances);
                // Each WMI instance becomes a Software marked IsSelected true. ExecutableName is
                // copied from the instance's string array, and the GUID is parsed from its string,
                // which throws a FormatException into the generic catch on a malformed value.
                SWList.AddRange(monManClass.Cast<ManagementBaseObject>().Select(o => new Software
                    {
                        ExecutableName = new List<string>((string[])o["ExecutableName"]),
                        Type = (SoftwareType)o["Type"],
                        State = (SoftwareState)o["State"],
                        ApplicationName = (string)o["ApplicationName"],
                        IsSelected = true,
                        Ignore = (bool)o["Ignore"],
                        Guid = new System.Guid((string)o["Guid"])
                    }));
            }
            catch (ManagementException)
            {
                return Status.INTERNAL_ERROR_EVLEVIA_SERVICE_RO; //Failed to access WMI
            }
            catch (System.Exception)
            {
                return Status.INTERNAL_ERROR_ACCESS_TO_CONFIG_DENIED;
            }
            return Status.EXECUTION_SUCCESSFUL;
        }
    }
}
