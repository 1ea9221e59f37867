/*
 * Exposes the software monitor to WMI as three entity classes and routes WMI requests to the
 * ISoftwareMonitor held in Imports.Monitor. EVLEVIA_MonitoredSoftware and EVLEVIA_ServiceSoftware
 * are row types: their static Enumerate methods return the monitor's lists, and each converts
 * implicitly to SoftwareData. EVLEVIA_SoftwareMonitorManager is the single configuration instance.
 * Its SetMonitoredSoftwares and SetTimeout tasks validate their arguments and return a status code
 * on rejection. Otherwise they hand the write, with the caller's password, to SafeRunWmiTask. When
 * Imports.Monitor is null, both row enumerations return null and both tasks return
 * UnexpectedError.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Instrumentation;
using System.Reflection;

using Intel.EVLEVIA.Common;
using Intel.EVLEVIA.Common.Contracts;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.SoftwareMonitor.Common;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.SoftwareMonitor.Service.WMI
{
    /// <summary>
    /// Wmi object for service configuration data
    /// </summary>
    [ManagementEntity(Name = "EVLEVIA_MonitoredSoftware", Singleton = false)]
    public class EVLEVIA_MonitoredSoftware : WmiImportedBase<SoftwareMonitorImports>
    {
        /// <summary>
        /// WMI uses this key-bound constructor to rebuild an instance from its Guid. State goes
        /// through the validating setter, and any exception is logged and swallowed, so the object
        /// is still created with whatever fields were already set.
        /// </summary>
        [ManagementBind]
        public EVLEVIA_MonitoredSoftware([ManagementName("Guid")] string guid)
        {
            try
            {
                Guid = guid;
                State = (int)default(SoftwareState);
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
        }

        [ManagementProbe]
        public string ExistedProcessName { get; set; }

        /// <summary>
        /// Get\Set List of executables names.
        /// </summary>
        [ManagementProbe]
        public string[] ExecutableName { get; set; }

        private SoftwareType _type;

        [ManagementProbe]
        public int Type
        {
            get { return (int)_type; }
            set
            {
                // Enum.IsDefined accepts only integers that equal a named SoftwareType member. An
                // out-of-range value written through WMI therefore throws ArgumentException
                // instead of being stored.
                if (!Enum.IsDefined(typeof(SoftwareType), value))
                {
                    throw new ArgumentException();
                }

                _type = (SoftwareType)value;
            }
        }

        [ManagementProbe]
        public string ApplicationName { get; set; }

        /// <summary>
        /// Builds the SoftwareData the monitor works with. ExecutableName is copied into a new
        /// list, Type is cast back to the enum and Guid is parsed from its string form. State,
        /// Ignore, Pid and FileCertInfoObject are not carried over.
        /// </summary>
        public static implicit operator SoftwareData(EVLEVIA_MonitoredSoftware monitoredSoftware)
        {
            var softwareData = new SoftwareData
                {
                    ApplicationName = monitoredSoftware.ApplicationName,
                    ExecutableName = new List<string>(monitoredSoftware.ExecutableName),
                    ExecutableType = (SoftwareType)monitoredSoftware.Type,
                    Guid = new Guid(monitoredSoftware.Guid)
                };

            return softwareData;
        }

        private SoftwareState _state;

        [ManagementProbe]
        public int State
        {
            get { return (int)_state; }
            set
            {
                // Same guard as Type: only named SoftwareState values are stored, so the
                // constructor's default assignment also passes through this check.
                if (!Enum.IsDefined(typeof(SoftwareState), value))
                {
                    throw new ArgumentException();
                }

                _state = (SoftwareState)value;
            }
        }

        [ManagementKey]
        public string Guid { get; set; }

        [ManagementEnumerator]
        public static IEnumerable<EVLEVIA_MonitoredSoftware> Enumerate()
        {
            try
            {
                // With no monitor imported, the enumeration returns null rather than an empty
                // sequence. Exceptions from the monitor are logged and rethrown to the WMI caller.
                return Imports.Monitor == null ? null : Imports.Monitor.EnumerateSoftwaresToMonitor();
            }
            catch (Exception e)
            {
                Logger.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Get/Set the flag to mark this software to be ignored by the service.
        /// In general, the CSME Service can automatically detect if a software wants to be ignored or monitored/collected.
        /// This property exposes it for debugging purpose.
        /// </summary>
        [ManagementProbe]
        public bool Ignore { get; set; }
        /// <summary>
        /// FileCertInfoObject and Pid carry no management attribute, so in-process code can set and
        /// read them, but they are not published as WMI properties.
        /// </summary>
        public Security.Authenticode.FileCertInfo FileCertInfoObject { get; set; }
        public Int32 Pid { get; set; }
    }

    [ManagementEntity(Name = "EVLEVIA_ServiceSoftware", Singleton = false)]
    public class EVLEVIA_ServiceSoftware : WmiImportedBase<SoftwareMonitorImports>
    {
        [ManagementBind]
        public EVLEVIA_ServiceSoftware([ManagementName("Guid")] string guid)
        {
            try
            {
                Guid = guid;
                State = (int)default(SoftwareState);
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
        }

        /// <summary>
        /// Get\Set List of executables names.
        /// </summary>
        [ManagementProbe]
        public string[] ExecutableName { get; set; }

        private SoftwareType _type;

        [ManagementProbe]
        public int Type
        {
            get { return (int)_type; }
            set
            {
                if (!Enum.IsDefined(typeof(SoftwareType), value))
                {
                    throw new ArgumentException();
                }

                _type = (SoftwareType)value;
            }
        }

        [ManagementProbe]
        public string ApplicationName { get; set; }

        /// <summary>
        /// Same conversion as for EVLEVIA_MonitoredSoftware: a null ExecutableName or an invalid Guid
        /// string throws here.
        /// </summary>
        public static implicit operator SoftwareData(EVLEVIA_ServiceSoftware monitoredSoftware)
        {
            var softwareData = new SoftwareData
                {
                    ApplicationName = monitoredSoftware.ApplicationName,
                    ExecutableName = new List<string>(monitoredSoftware.ExecutableName),
                    ExecutableType = (SoftwareType)monitoredSoftware.Type,
                    Guid = new Guid(monitoredSoftware.Guid)
                };

            return softwareData;
        }

        private SoftwareState _state;

        [ManagementProbe]
        public int State
        {
            get { return (int)_state; }
            set
            {
                if (!Enum.IsDefined(typeof(SoftwareState), value))
                {
                    throw new ArgumentException();
                }

                _state = (SoftwareState)value;
            }
        }

        [ManagementKey]
        public string Guid { get; set; }

        [ManagementEnumerator]
        public static IEnumerable<EVLEVIA_ServiceSoftware> Enumerate()
        {
            try
            {
                // Lists what the service has stored, as opposed to the configured list that
                // EVLEVIA_MonitoredSoftware.Enumerate returns.
                return Imports.Monitor == null ? null : Imports.Monitor.EnumerateSoftwaresSavedInTheService();
            }
            catch (Exception e)
            {
                Logger.Error(e);
                throw;
            }
        }
    }

    /// <summary>
    /// Wmi object (singleton) for service configuration
    /// </summary>
    [ManagementEntity(Name = "EVLEVIA_SoftwareMonitorManager", Singleton = false)]
    public class EVLEVIA_SoftwareMonitorManager : WmiImportedBase<SoftwareMonitorImports>
    {
        #region Private Constants
        
        /// <summary>
        /// Lower bound for SetTimeout. The upper bound is ushort.MaxValue because
        /// ISoftwareMonitor.Timeout is a ushort.
        /// </summary>
        private const ushort MinTimeoutValue = 11; // 11 seconds
        /// <summary>
        /// Upper limit on entries per SetMonitoredSoftwares call; more entries return
        /// MaximumExceeded.
        /// </summary>
        private const ushort MaxSupportedSwToMonitor = 15;

        /// <summary>
        /// The limits apply to each string as passed in. An executable string holding several
        /// '|'-separated names is measured as a whole, before it is split.
        /// </summary>
        private const ushort MaxNameLength = 255;
        private const ushort MaxExecutableNameLength = 128;

        /// <summary>
        /// Status codes that the WMI tasks return when they reject a call before running it.
        /// </summary>
        private const int UnexpectedError = -2146893820;
        private const int InvalidParameter = -2146893822;
        private const int MaximumExceeded = 2146893813;

        #endregion


        /// <summary>
        /// Timeout is a snapshot of the monitor's value taken at construction. It has a private
        /// setter, so WMI clients change it only through SetTimeout.
        /// </summary>
        [ManagementBind]
        public EVLEVIA_SoftwareMonitorManager([ManagementName("Version")] int version)
        {
            Version = version;
            if (Imports.Monitor != null)
            {
                Timeout = Imports.Monitor.Timeout;
            }
        }

        [ManagementKey]
        public Int32 Version { get; private set; }

        [ManagementProbe]
        public Int32 Timeout { get; private set; }

        [ManagementProbe]
        public bool UserConfiguredSoftwareMonitor { get; set; }

        [ManagementEnumerator]
        public static IEnumerable<EVLEVIA_SoftwareMonitorManager> Enumerate()
        {
            EVLEVIA_SoftwareMonitorManager monitor = null;
            try
            {
                // Only version 1 is ever produced. Without an imported monitor,
                // UserConfiguredSoftwareMonitor stays false.
                monitor = new EVLEVIA_SoftwareMonitorManager(1) // only one entity is supported
                    { UserConfiguredSoftwareMonitor = Imports != null && Imports.Monitor != null && Imports.Monitor.UserConfiguredSoftwareMonitor };
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }

            // If construction threw, the error was logged and null is yielded as the only element.
            yield return monitor;
        }
        
        [ManagementTask]
        public static Int32 SetMonitoredSoftwares(char[] servicePassword, string[] executableNames, int[] softwareTypes, string[] applicationNames, string[] guids)
        {
            // This check runs before any argument validation, so a missing monitor yields
            // UnexpectedError even for malformed input.
            if (Imports.Monitor == null)
            {
                return UnexpectedError;
            }

            //
            // Verify in advance that data has the right format
            //

            if (executableNames != null)
            {
                // The four arrays are parallel and must have equal lengths. A null executable or
                // application name is rejected in the checks below.
                if (softwareTypes == null ||
                    executableNames.Length != softwareTypes.Length || 
                    applicationNames == null ||
                    executableNames.Length != applicationNames.Length ||
                    guids == null ||
                    executableNames.Length != guids.Length)
                {
                    return InvalidParameter;
                }

                if (executableNames.Any(executableName => executableName == null || executableName.Length > MaxExecutableNameLength))
                {
                    return InvalidParameter;
                }

                if (applicationNames.Any(applicationName => applicationName == null || applicationName.Length > MaxNameLength))
                {
                    return InvalidParameter;
                }

                // The order of the checks decides the code. Sixteen well-formed entries return
                // MaximumExceeded, but sixteen entries with one null name return InvalidParameter,
                // because the name checks run first.
                if (executableNames.Length > MaxSupportedSwToMonitor)
                {
                    return MaximumExceeded;
                }
            }

            return SafeRunWmiTask(
                () =>
                {
                    // A null executableNames skips all validation and passes an empty list to
                    // SetObjectsToMonitor. Guid strings and type values are not checked in
                    // advance: an invalid type throws from the Type setter inside this delegate.
                    // Each executable string is split on '|', so "a.exe|b.exe" becomes two
                    // executable names for one entry.
                    var swList = new List<EVLEVIA_MonitoredSoftware>();
                    if (executableNames != null)
                    {
                        // Create the list.
                        swList.AddRange(guids.Select((t, i) => new EVLEVIA_MonitoredSoftware(t)
                            {
                                Type = softwareTypes[i], 
                                ApplicationName = applicationNames[i], 
                                ExecutableName = executableNames[i].Split('|')
                            }));
                    }
                    Imports.Monitor.SetObjectsToMonitor(swList);
                },  
                SecurityUtils.ConvertToSecureString(ref servicePassword),
                true,
                true, // avoid configsys read transaction to be previously started before the write transaction (pkid's are used to link the data)
                true); // still seems a risk to restart the service and thus kill its own callback (a log is made to remind the situation)
        }

        [ManagementTask]
        public static Int32 SetTimeout(char[] servicePassword, int timeout)
        {
            if (Imports.Monitor == null)
            {
                return UnexpectedError;
            }

            // reject invalid timeout value early
            if (timeout < MinTimeoutValue || timeout > ushort.MaxValue)
            {
                return InvalidParameter;
            }

            return SafeRunWmiTask(
                () => { Imports.Monitor.Timeout = (ushort)timeout; },
                SecurityUtils.ConvertToSecureString(ref servicePassword),
                true,
                true,
                true); // still a risk to restart the service and thus kill its own callback (a log is made to remind the situation)
        }

    }

}
