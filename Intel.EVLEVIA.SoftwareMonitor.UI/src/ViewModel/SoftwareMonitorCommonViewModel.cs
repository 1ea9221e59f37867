/*
 * Builds the list of software entries offered for monitoring by merging the caller's monitored
 * list with two XML catalogs and the isvSw list, then orders the result. GetAllSoftwares walks the
 * first catalog itself. It updates matching monitored entries in place and queues new ones. It
 * then passes the second catalog and isvSw to AddSoftwaresToList, which shares the same queue.
 * Only after all three sources are processed is the queue appended and the whole list passed to
 * RearrangeOrderOfApps.
 */
using System;
using System.Collections.Generic;
using Intel.EVLEVIA.SoftwareMonitor.Common;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.SoftwareMonitor.UI.ViewModel
{
    internal class SoftwareMonitorCommonViewModel
    {
        #region Constants

        /// <summary>
        /// Upper bound on entries in the result, counting monitored plus queued entries across all
        /// sources; with 120 monitored and 5 queued from the first catalog, the later sources can
        /// add at most 3.
        /// </summary>
        private const ushort MaxSupportedSwToShow = 128;

        #endregion

        #region Methods

        /// <summary>
        /// Entries already in monitoredSw are changed in place (Guid, name, sometimes executable
        /// names and state), so the caller's objects are mutated. xmlSucceeded is false only when
        /// loading a catalog throws; a later failure is logged and still reports true.
        /// </summary>
        public static List<Software> GetAllSoftwares(List<Software> monitoredSw, List<SoftwareData> isvSw,
                                                     bool userConfiguredSwMonitor, out bool xmlSucceeded)
        {
            xmlSucceeded = true;
            // A null input becomes an empty list so Count and Find below work.
            List<Software> monitoredSoftwares = monitoredSw ?? new List<Software>();
            var newSoftwareToMonitor = new List<Software>();

            // At the cap, the list is returned as given, with no catalog loaded, no sorting, and
            // xmlSucceeded still true.
            if (monitoredSoftwares.Count >= MaxSupportedSwToShow)
                return monitoredSoftwares;

            SoftwareMonitorXmlData dataIntel;
            SoftwareMonitorXmlData dataNonIntel;
            try
            {
                dataIntel = IntelSoftwareMonitorData.Load();
                dataNonIntel = NonIntelSoftwareMonitorData.Load();
            }
            catch (Exception ex)
            {
                EvleviaLogger.Instance.Error(ex);
                xmlSucceeded = false;
                return monitoredSoftwares;
            }

            // An exception here is logged and monitoredSoftwares is returned as it stands; if it
            // happens before AddRange, queued entries are dropped and no sorting is applied.
            try
            {
                foreach (SoftwareData applicationData in dataIntel.SoftwareData)
                {
                    // Overlong names are logged and skipped, not truncated.
                    if (
                        applicationData.ApplicationName.Length >
                        ValidationUtils.GetMaxLengthOfField(FieldType.ApplicationName))
                    {
                        EvleviaLogger.Instance.SupportInfo(string.Format(LocalizedMessages.GetUnlocalizedMessage(MessagesId.SWM_NAME_EXCEED_SUPPORTED_LENGTH),
                            applicationData.ApplicationName));
                        continue;
                    }

                    // The cap counts both monitoredSoftwares and the entries queued in
                    // newSoftwareToMonitor, which are only appended by AddRange below.
                    if (monitoredSoftwares.Count + newSoftwareToMonitor.Count >= MaxSupportedSwToShow)
                    {
                        EvleviaLogger.Instance.SupportInfo(MessagesId.SWM_MAX_SW_REACHED);
                        break;
                    }

                    // The candidate is only queued, never selected by default, and starts as
                    // NotActivated.
                    var sw = new Software
                        {
                            ExecutableName = applicationData.ExecutableName,
                            ApplicationName = applicationData.ApplicationName,
                            Guid = applicationData.Guid,
                            Type = applicationData.ExecutableType,
                            State = ServiceManager.Common.SoftwareState.NotActivated,
                            IsSelected = false
                        };

                    // ExecutableName is a collection (see the initializer in FileHistory), so this
                    // tests for an element equal to "fhsvc". Such entries are handled only on
                    // Windows 8 or later and are dropped otherwise, never reaching the registry
                    // check.
                    if (sw.ExecutableName.Contains("fhsvc"))
                    {
                        if (WindowsVersion.Version >= OperatingSystemVersion.Windows8)
                        {
                            Software s = monitoredSoftwares.Find(software => software.ExecutableName.Contains("fhsvc"));

                            if (s != null)
                            {
                                s.Guid = sw.Guid;
                                s.ApplicationName = sw.ApplicationName;
                            }
                            else
                                newSoftwareToMonitor.Add(sw);
                        }
                    }
                    else if (sw.ExecutableName.Contains("WinDefend") && WindowsVersion.Version >= OperatingSystemVersion.Windows8)
                    {
                        // The entry is used only when the service lookup finds the service;
                        // otherwise it is neither queued nor merged.
                        if (SoftwareMonitorUtils.GetServiceState(sw.ExecutableName) !=
                            ServiceManager.Common.SoftwareState.NotFound)
                        {
                            Software s =
                                monitoredSoftwares.Find(software => software.ExecutableName.ContainsAny(sw.ExecutableName));
                            if (s != null)
                            {
                                s.Guid = sw.Guid;
                                s.ApplicationName = sw.ApplicationName;
                            }
                            else
                                newSoftwareToMonitor.Add(sw);
                        }
                    }
                    else if(Conditions.FindServiceRegistry(applicationData.InstallationRegistryKey, applicationData.InstallationRegistryValue))
                    {
                        Software s =
                                    monitoredSoftwares.Find(
                                        tmpSw =>
                                        tmpSw != null && tmpSw.ExecutableName.ContainsAny(sw.ExecutableName));
                        if (s != null)
                        {
                            s.Guid = sw.Guid;
                            s.ApplicationName = sw.ApplicationName;
                            s.ExecutableName = sw.ExecutableName;
                        }
                        else
                            newSoftwareToMonitor.Add(sw);
                    }
                    else
                    {
                        Software swFromList =
                             monitoredSoftwares.Find(
                                 tmpSw =>
                                 tmpSw != null && tmpSw.ApplicationName == sw.ApplicationName);
                        if (swFromList != null)
                        {
                            swFromList.State = ServiceManager.Common.SoftwareState.ExtensionNotFoundOrDisabled;
                            swFromList.Guid = sw.Guid;
                            swFromList.ApplicationName = sw.ApplicationName;
                            swFromList.ExecutableName = sw.ExecutableName;
                        }
                    }
                }

                var nonIntelApps = new List<SoftwareData>(dataNonIntel.SoftwareData);
                AddSoftwaresToList(newSoftwareToMonitor, nonIntelApps, monitoredSoftwares, false, false);
                // Entries from isvSw are preselected when the caller passed no monitored software
                // or the user has not configured monitoring. Count is read before AddRange, so it
                // reflects only the caller's entries.
                AddSoftwaresToList(newSoftwareToMonitor, isvSw, monitoredSoftwares,
                                   monitoredSoftwares.Count == 0 || !userConfiguredSwMonitor, true);

                // Queued entries join the list only here, so no lookup above can match a candidate
                // queued in the same call.
                monitoredSoftwares.AddRange(newSoftwareToMonitor);
                monitoredSoftwares = RearrangeOrderOfApps(monitoredSoftwares);
            }
            catch (Exception ex)
            {
                EvleviaLogger.Instance.Error(ex);
            }
            return monitoredSoftwares;
        }

        /// <summary>
        /// Merges one list of catalog entries into the monitored list or the shared queue. Existing
        /// matches receive the catalog Guid and name. An unmatched entry is queued only if its
        /// process or service reports HealthyAndEnabled; it then starts NotActivated with
        /// IsSelected set to defaultToMonitor. Types other than Process and Service are never
        /// queued.
        /// </summary>
        private static void AddSoftwaresToList(List<Software> newSoftwareToMonitor, List<SoftwareData> nonIntelApps,
                                               List<Software> monitoredSoftware, bool defaultToMonitor, bool isIsvApp)
        {
            foreach (SoftwareData applicationData in nonIntelApps)
            {
                if (applicationData.ApplicationName.Length > ValidationUtils.GetMaxLengthOfField(FieldType.ApplicationName))
                {
                    EvleviaLogger.Instance.SupportInfo(string.Format(LocalizedMessages.GetUnlocalizedMessage(MessagesId.SWM_NAME_EXCEED_SUPPORTED_LENGTH),
                        applicationData.ApplicationName));
                    continue;
                }

                // The queue carries over from earlier sources, so this cap is shared with
                // GetAllSoftwares.
                if (monitoredSoftware.Count + newSoftwareToMonitor.Count >= MaxSupportedSwToShow)
                {
                    EvleviaLogger.Instance.SupportInfo(MessagesId.SWM_MAX_SW_REACHED);
                    break;
                }

                // Because && binds tighter than ?:, the test reads (not null and (isIsvApp or
                // empty Guid)) ? name match : Guid match. Entries from isvSw, and monitored
                // entries with an empty Guid such as FileHistory, are therefore matched by
                // application name; all others are matched by Guid.
                Software findSw =
                                    monitoredSoftware.Find(
                                        tmpSw =>
                                        tmpSw != null && (isIsvApp || tmpSw.Guid.Equals(Guid.Empty)) ?
                                            tmpSw.ApplicationName == applicationData.ApplicationName:tmpSw.Guid.Equals(applicationData.Guid));

                if (findSw == null)
                {
                    ServiceManager.Common.SoftwareState state = ServiceManager.Common.SoftwareState.NotActivated;
                    if (applicationData.ExecutableType == ServiceManager.Common.SoftwareType.Process)
                    {
                        state = SoftwareMonitorUtils.GetProcessState(applicationData.ExecutableName);
                    }
                    else if (applicationData.ExecutableType == ServiceManager.Common.SoftwareType.Service)
                    {
                        state = SoftwareMonitorUtils.GetServiceState(applicationData.ExecutableName);
                    }

                    if (state != ServiceManager.Common.SoftwareState.HealthyAndEnabled)
                        continue;

                    var addSw = new Software
                        {
                            ExecutableName = applicationData.ExecutableName,
                            ApplicationName = applicationData.ApplicationName,
                            Guid = applicationData.Guid,
                            Type = applicationData.ExecutableType,
                            State = ServiceManager.Common.SoftwareState.NotActivated,
                            IsSelected = defaultToMonitor
                        };
                    newSoftwareToMonitor.Add(addSw);
                }
                else
                {
                    findSw.Guid = applicationData.Guid;
                    findSw.ApplicationName = applicationData.ApplicationName;
                }
            }
        }

        /// <summary>
        /// Orders entries by the priority list in the order-and-default data. For each priority
        /// item in turn, the first entry with that Guid is placed, once. The remaining entries
        /// follow in their current order unless an entry with the same application name is already
        /// placed, so of two entries named alike only the first survives. Example: priorities [B,
        /// A] over [A, C, B] give [B, A, C].
        /// </summary>
        private static List<Software> RearrangeOrderOfApps(List<Software> software)
        {
            var sortedSoftware = new List<Software>();
            try
            {
                SoftwareMonitorOrderAndDefaultData obj = SoftwareMonitorOrderAndDefaultData.Load();
                if (obj.SoftwarePriorityAndDefaultToMonitor != null && obj.SoftwarePriorityAndDefaultToMonitor.Count > 0)
                {
                    foreach (SoftwarePriorityAndDefaultToMonitor softwarePriority in obj.SoftwarePriorityAndDefaultToMonitor)
                    {
                        Software sw = software.Find(tmpSw => tmpSw != null && tmpSw.Guid == softwarePriority.ApplicationGUID);
                        if (sw != null && !sortedSoftware.Exists(tmpSw => tmpSw != null && tmpSw.Guid == sw.Guid))
                            sortedSoftware.Add(sw);
                    }
                }

                foreach (var sw in software)
                {
                    if (!sortedSoftware.Exists(tmpSw => tmpSw != null && tmpSw.ApplicationName == sw.ApplicationName))
                        sortedSoftware.Add(sw);
                }
            }
            catch (Exception ex)
            {
                // If loading or sorting throws, the input list is returned in its original order
                // and any partial result is discarded.
                sortedSoftware = software;
                EvleviaLogger.Instance.Error(ex);
            }
            return sortedSoftware;
        }

        #endregion

        /// <summary>
        /// Returns a new instance on every read; new Guid() is Guid.Empty, which makes
        /// AddSoftwaresToList match it by application name.
        /// </summary>
        public static Software FileHistory
        {
            get
            {
                 return new Software
                    {
                        ApplicationName = "MS File History",
                        ExecutableName = { "fhsvc" },
                        IsSelected = true,
                        Guid = new Guid(),
                        IsTaskRecommended = true,
                        Type = ServiceManager.Common.SoftwareType.Service
                    };
            }
        }
    }
}
