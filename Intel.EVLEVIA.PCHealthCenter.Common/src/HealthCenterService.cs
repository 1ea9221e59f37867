/*
 * Builds the task-scheduling configuration shown to the user and turns the user's edits back into
 * scheduled tasks. Load merges three sources: tasks currently scheduled through HealthCenterImpl,
 * the default definitions cached in the static _intelTasks and _nonIntelTasks lists filled by the
 * constructor, and vendor definitions from IsvTasks. It then settles each item's status and
 * selection and the shared run time. Save compares the submitted items with the scheduled tasks,
 * schedules the ones that differ, and repairs the scheduler state if it reports Broken. The nested
 * comparers supply the Guid, name and full-field matching these merges and differences depend on.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Intel.EVLEVIA.Common;
using Intel.EVLEVIA.Common.Configuration;
using Intel.EVLEVIA.Common.Contracts;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.Utils;
using Intel.EVLEVIA.Security.Authenticode;
using System.Security;
using System.Security.AccessControl;
using System.IO;
using System.Reflection;

namespace Intel.EVLEVIA.PCHealthCenter.Common
{
    /// <summary>
    /// Exported through MEF composition under the IHealthCenterService contract.
    /// </summary>
    [Export(typeof(IHealthCenterService))]
    internal class HealthCenterService : IHealthCenterService
    {
        /// <summary>
        /// Serializes every Load call, because Load changes properties on the task objects it
        /// gathers, including items of the shared static caches.
        /// </summary>
        private static readonly object SynchRoot = new object();

        /// <summary>
        /// Fallback run hour: Load turns it into TimeSpan.FromHours(2), i.e. 02:00, paired with
        /// Sunday while the configuration is unconfigured or has no selected item.
        /// </summary>
        private const int DefaultTimeOfDay = 2;
        private const DayOfWeek DefaultDayOfWeek = DayOfWeek.Sunday;

        private readonly IApplicationModel _application;

        /// <summary>
        /// Static, so every instance shares these caches; each constructor call replaces them, and
        /// Load reads whichever set was assigned last.
        /// </summary>
        private static HealthCenterUiData _intelTasks = new HealthCenterUiData();
        private static HealthCenterUiData _nonIntelTasks = new HealthCenterUiData();

        public HealthCenterService()
        {
            // If any of the three steps throws, both caches are reset to empty lists so Load still
            // runs with no default tasks; _application stays null when the ApplicationModel
            // constructor was the step that failed.
            try
            {
                _application = new ApplicationModel();
                _intelTasks = IntelHealthCenterUiData.Load();
                _nonIntelTasks = NonIntelHealthCenterUiData.Load();
            }
            catch (Exception ex)
            {
                _intelTasks = new HealthCenterUiData();
                _nonIntelTasks = new HealthCenterUiData();
                EvleviaLogger.Instance.Error(ex);
            }
        }

        public IApplicationModel Application
        {
            get { return _application; }
        }

        /// <summary>
        /// Keeps the stored selections; LoadDefaults rebuilds the selection from default
        /// recommendations instead.
        /// </summary>
        public HealthCenterConfiguration Load()
        {
            return Load(false);
        }

        public HealthCenterConfiguration LoadDefaults()
        {
            return Load(true);
        }

        private static HealthCenterConfiguration Load(bool onlyDefaults)
        {
            lock (SynchRoot)
            {
                var healthCenterImpl = new HealthCenterImpl();

                // Find yields null when no scheduled task has TaskType.Drs, and each later use of
                // this variable checks for that.
                var refreshTheBatteryHealth = healthCenterImpl.Tasks().ToList().Find(
                                              task => task.TaskType == TaskType.Drs);
                List<HealthCenterConfigurationItem> taskList;

                if (onlyDefaults)
                {
                    // In defaults mode the stored tasks shrink to the Drs task alone, with its
                    // selection cleared, so only that task carries stored schedule data into the
                    // merges below.
                    taskList = new List<HealthCenterConfigurationItem>();
                    if (refreshTheBatteryHealth != null)
                    {
                        refreshTheBatteryHealth.IsSelected = false;
                        taskList.Add(refreshTheBatteryHealth);
                    }
                }
                else
                {
                    taskList = healthCenterImpl.Tasks().ToList();
                }

                // True when taskList has exactly one entry, a Drs task was found and its
                // IsSelected is false or null; in defaults mode this holds whenever Drs was found.
                // It feeds originalConfiguration, so a setup holding only an unselected Drs task
                // is handled like an unconfigured one.
                var isOnlyRefreshBatteryHealthTaskSelected = taskList.Count() == 1 && refreshTheBatteryHealth != null &&
                                                    refreshTheBatteryHealth.IsSelected != true;

                // Any stored task whose interval is neither Immediate nor Daily gets Daily as both
                // run and recommended interval, so every stored task reaches the merge with one of
                // those two values.
                foreach (var task in taskList.Where(t =>
                    t.RunInterval != TaskFrequency.Immediate && t.RunInterval != TaskFrequency.Daily))
                {
                    task.RecommendedRunInterval = TaskFrequency.Daily;
                    task.RunInterval = TaskFrequency.Daily;
                }

                // The copy keeps the Remove and AddRange below from changing the cached list, but
                // the items are the same objects, so later changes to sort order, status and
                // selection also land on the cached defaults.
                var intelTaskList = new List<HealthCenterConfigurationItem>(_intelTasks.HealthCenterTasks);

                // At most one of two defaults is dropped depending on the OS version: above
                // Windows 7 the DellDriverUpdates entry, otherwise the DellPcHealthCheck entry.
                intelTaskList.Remove(WindowsVersion.Version > OperatingSystemVersion.Windows7 
                                         ? intelTaskList.Find(task => task.TaskType == TaskType.DellDriverUpdates)
                                         : intelTaskList.Find(task => task.TaskType == TaskType.DellPcHealthCheck));

                // Temporary workaround to suppress file system redirection (and returning of non-3PL tasks list in case of WoW64)
                IntPtr ptrOldValue = IntPtr.Zero;
                // Redirection must stay disabled until the ToList below, since the File.Exists
                // checks run only when the query is materialized; ptrOldValue carries the previous
                // state to the revert call.
                WindowsRedirectionHelper.Wow64DisableWow64FsRedirection(ref ptrOldValue);

                // Registry-type extra tasks survive only if their expanded command path exists on
                // disk, e.g. %SystemRoot%\x.exe is expanded before the check; tasks of every other
                // type are kept unconditionally.
                var installedNonIntelTaskList = _nonIntelTasks.HealthCenterTasks.Where(
                    task => task.TaskType != TaskType.Registry || File.Exists(Environment.ExpandEnvironmentVariables(task.ExecutionCommandPath))).ToList();

                // Revert file system redirection settings
                WindowsRedirectionHelper.Wow64RevertWow64FsRedirection(ptrOldValue);

                // Extra tasks are appended after the filtered defaults, so on a Guid clash in the
                // unions below the earlier default entry wins.
                intelTaskList.AddRange(installedNonIntelTaskList);

                // Sort order and recommendation flags are set by Guid here, before any query below
                // reads them.
                LoadSortOrderAndIsRecommendedToTasks(ref intelTaskList);

                // Joining on constant true keys forms the full cross product, e.g. 3 stored tasks
                // × 12 defaults = 36 pairs, and the Where keeps pairs with a matching non-empty
                // Guid or an identical, case-sensitive name. Each match becomes a new item taking
                // identity, help, sort order and recommendation from the default and schedule,
                // status and paths from the stored task; it is always selected and drops
                // LastTimeTaskRun when the run failed or the task is ignored. The query is
                // deferred and runs only when Items is built.
                var taskTempData = taskList.Join(intelTaskList, task => true, defaultTask => true,
                                                (task, defaultTask) => new { task, defaultTask })
                                            .Where(e => (e.task.Guid != Guid.Empty && e.task.Guid == e.defaultTask.Guid) 
                                                || e.task.Name.Equals(e.defaultTask.Name))
                                            .Select(e => new HealthCenterConfigurationItem
                                                            {
                                                                Name = e.defaultTask.Name,
                                                                TaskType = e.task.TaskType,
                                                                LastTimeTaskRun =
                                                                    e.task.Status != TaskStatus.TaskRanWithError && !e.task.Ignore
                                                                        ? (DateTime?)e.task.LastTimeTaskRun
                                                                        : null,
                                                                NextTimeScheduled = e.task.NextTimeScheduled,
                                                                ExecutionCommandPath = e.task.ExecutionCommandPath,
                                                                ExecutionCommandArguments = e.task.ExecutionCommandArguments,
                                                                IsSelected = true,
                                                                RunInterval = e.task.RunInterval,
                                                                Status = e.task.Status,
                                                                RecommendedRunInterval = e.defaultTask.RecommendedRunInterval,
                                                                IsTaskRecommended = e.defaultTask.IsTaskRecommended,
                                                                SortOrder = e.defaultTask.SortOrder,
                                                                Help = e.defaultTask.Help,
                                                                DayOfWeek = e.task.DayOfWeek,
                                                                TimeOfDay = e.task.TimeOfDay,
                                                                Ignore = e.task.Ignore,
                                                                Guid = e.defaultTask.Guid
                                                            }
                                            );

                var vendorSpecificTasks = healthCenterImpl.IsvTasks().ToList();

                // An inner join on exact name, so stored tasks without a same-named vendor
                // definition produce nothing here; unlike the merge above, Name comes from the
                // stored task.
                var vendorSpecificTasksTempData = taskList.Join(vendorSpecificTasks, task => task.Name,
                                                                defaultTask =>
                                                                    defaultTask.Name,
                                                                (task, defaultTask) => new { task, defaultTask })
                                                        .Select(e => new HealthCenterConfigurationItem
                                                                        {
                                                                            Name = e.task.Name,
                                                                            TaskType = e.task.TaskType,
                                                                            LastTimeTaskRun =
                                                                                e.task.Status != TaskStatus.TaskRanWithError &&
                                                                                !e.task.Ignore
                                                                                    ? (DateTime?)e.task.LastTimeTaskRun
                                                                                    : null,
                                                                            NextTimeScheduled = e.task.NextTimeScheduled,
                                                                            ExecutionCommandPath = e.task.ExecutionCommandPath,
                                                                            ExecutionCommandArguments = e.task.ExecutionCommandArguments,
                                                                            IsSelected = true,
                                                                            RunInterval = e.task.RunInterval,
                                                                            Status = e.task.Status,
                                                                            RecommendedRunInterval =
                                                                                e.defaultTask.RecommendedRunInterval,
                                                                            IsTaskRecommended =
                                                                                e.defaultTask.IsTaskRecommended,
                                                                            SortOrder = e.defaultTask.SortOrder,
                                                                            Help = e.defaultTask.Help,
                                                                            DayOfWeek = e.task.DayOfWeek,
                                                                            TimeOfDay = e.task.TimeOfDay,
                                                                            Ignore = e.task.Ignore,
                                                                            Guid = e.defaultTask.Guid
                                                                        }
                                                        );

                var configurationStatus = healthCenterImpl.GetConfigurationStatus();

                // True when the scheduler reports TaskReady, defaults were requested, or only an
                // unselected Drs task is stored; it makes SetDefaultTaskData preselect recommended
                // defaults and keeps IsConfigured false with the 02:00 Sunday time.
                var originalConfiguration = (configurationStatus == TaskStatus.TaskReady || onlyDefaults ||
                                             isOnlyRefreshBatteryHealthTaskSelected);
                // These calls change the default items in place before the deferred unions below
                // enumerate them, so the result already carries their recomputed Status,
                // IsSelected and RunInterval.
                SetDefaultTaskData(intelTaskList, originalConfiguration);
                SetDefaultTaskData(vendorSpecificTasks, originalConfiguration);

                var taskListCompare = new HealthCenterConfigurationItemGuidComparer();
                // Union keeps the first item of each equal group: an item whose Guid is already
                // present is dropped, so merged items take precedence over raw stored tasks and
                // those over defaults, and all Guid.Empty items count as one. The two vendor
                // unions compare every item by case-insensitive name, including those already
                // gathered, so a vendor item whose name is present is dropped.
                var vendorSpecificTaskListCompare = new HealthCenterConfigurationItemNameComparer();

                // Fill the tasks data with intelTasksData, also with data originating from file storage 
                var tasksData = taskTempData
                                .Union(taskList, taskListCompare)
                                .Union(intelTaskList, taskListCompare)
                                .Union(vendorSpecificTasksTempData, vendorSpecificTaskListCompare)
                                .Union(vendorSpecificTasks, vendorSpecificTaskListCompare);


                // Starts with the 02:00 Sunday defaults; only the configured branch below can
                // override them.
                var healthCenterConfiguration = new HealthCenterConfiguration
                {
                    Items = tasksData.ToList(),
                    TimeOfDay = TimeSpan.FromHours(DefaultTimeOfDay),
                    DayOfWeek = DefaultDayOfWeek,
                    ConfigurationStatus = configurationStatus,
                };

                // Unconfigured keeps the defaults; otherwise the first selected item in union
                // order supplies the shared time and day, and with no selected item the defaults
                // remain.
                if (originalConfiguration)
                {
                    healthCenterConfiguration.IsConfigured = false;
                }
                else
                {
                    healthCenterConfiguration.IsConfigured = true;
                    var firstSelectedTask = healthCenterConfiguration.Items.FirstOrDefault(task => task.IsSelected == true);
                    if (firstSelectedTask != null)
                    {
                        healthCenterConfiguration.TimeOfDay = firstSelectedTask.TimeOfDay;
                        healthCenterConfiguration.DayOfWeek = firstSelectedTask.DayOfWeek;
                    }
                }

                // Runs only when every item is exactly TaskNotExist or TaskIgnored, e.g. nothing
                // scheduled yet; then missing items are preselected by their recommendation. This
                // test is exact equality, unlike the flag test below, and an empty list makes Any
                // false so the loop does nothing.
                if (!healthCenterConfiguration.Items.Any(tmpItem => tmpItem != null && tmpItem.Status != TaskStatus.TaskNotExist && tmpItem.Status != TaskStatus.TaskIgnored))
                {
                    foreach (var task in healthCenterConfiguration.Items.Where(task => task != null && task.Status == TaskStatus.TaskNotExist))
                    {
                        task.IsSelected = task.IsTaskRecommended;
                    }
                }

                // Suppress selecting ignored tasks
                foreach (var task in healthCenterConfiguration.Items.Where(task => task != null && TaskStatusExtensions.HasFlag(task.Status, TaskStatus.TaskIgnored)))
                {
                    // Runs last, so an item carrying the TaskIgnored flag ends unselected even if
                    // the merge or the step above selected it.
                    task.IsSelected = false;
                }

                return healthCenterConfiguration;
            }
        }

        /// <summary>
        /// Recomputes each default item's status, selection and run interval in place. Exact
        /// TaskIgnored and ForceOn are kept; otherwise a task IsTaskEnabled rejects becomes
        /// TaskIgnored, an enabled task flagged by CheckIsTaskComproised while TaskNotExist or
        /// TaskReady becomes ForceOn, and anything else becomes TaskNotExist. Example: an enabled,
        /// unflagged TaskReady task ends as TaskNotExist and, with showDefaultSettings and
        /// IsTaskRecommended both true, selected.
        /// </summary>
        private static void SetDefaultTaskData(IEnumerable<HealthCenterConfigurationItem> TaskList, bool showDefaultSettings)
        {
            foreach (var task in TaskList)
            {
                // Both checks run for every item, including those whose status the switch keeps
                // unchanged.
                bool isTaskDisabled = !HealthCenterImpl.IsTaskEnabled(task.Name, task.TaskType);
                bool isComproised = CheckIsTaskComproised(task);

                switch (task.Status)
                {
                    case TaskStatus.TaskIgnored:
                        task.Status = TaskStatus.TaskIgnored;
                        break;

                    case TaskStatus.ForceOn:
                        task.Status = TaskStatus.ForceOn;
                        break;

                    default:
                        if (isTaskDisabled)
                        {
                            task.Status = TaskStatus.TaskIgnored;
                        }
                        else
                        {
                            if (isComproised)
                            {
                                if (task.Status == TaskStatus.TaskNotExist || task.Status == TaskStatus.TaskReady)
                                {
                                    task.Status = TaskStatus.ForceOn;
                                    // The break leaves the switch here, so the ForceOn result is
                                    // not overwritten by the TaskNotExist assignment below.
                                    break;
                                }
                            }

                            // Reached by enabled unflagged tasks and by flagged ones in any status
                            // other than TaskNotExist or TaskReady.
                            task.Status = TaskStatus.TaskNotExist;
                        }
                        break;
                }

                // Selection needs default mode, a status other than TaskIgnored and a
                // recommendation, so in configured mode every default item starts unselected; the
                // run interval is reset to the recommended one either way.
                task.IsSelected = showDefaultSettings && task.Status != TaskStatus.TaskIgnored && task.IsTaskRecommended;
                task.RunInterval = task.RecommendedRunInterval;
            }
        }

        /// <summary>
        /// Returns true when a task's executable fails its signature checks. VendorRegistry paths
        /// resolve against a Service folder in the parent of this assembly's directory
        /// (App\Bin\x.dll gives App\Service\&lt;path&gt;) and must pass both VerifyFileTrust and
        /// VerifyFileSignatureRootHash against Authenticode.IntelHash. Other tasks are checked only
        /// when stored certificate data exists with IsSign set; tasks without it return false.
        /// </summary>
        private static bool CheckIsTaskComproised(HealthCenterConfigurationItem task)
        {
            var exePath = task.ExecutionCommandPath;

            if (task.TaskType == TaskType.VendorRegistry)
            {
                var pcspRootFolder = Directory.GetParent(Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName)).FullName;
                var pathTaskdDispatcher = Path.Combine(pcspRootFolder, "Service");
                exePath = Path.Combine(pathTaskdDispatcher, exePath);

                return !Authenticode.VerifyFileTrust(exePath) || !Authenticode.VerifyFileSignatureRootHash(exePath, Authenticode.IntelHash);
            } 
            
            if (task.FileCertInfoObject != null && task.FileCertInfoObject.IsSign)
            {
                var fileHashInfo = Authenticode.GetFileSignature(exePath);

                // The signature read from the file now is compared with the stored
                // FileCertInfoObject; any mismatch reported counts as compromised.
                var isComproised = !fileHashInfo.IsSignaturePartiallyEqualAndUpdate(task.FileCertInfoObject);

                return isComproised;
            }
            // Fail safe return false
            return false;
        }

        /// <summary>
        /// For each priority entry, every task with the same Guid takes its IsRecommended and its
        /// Priority as SortOrder; when entries share a Guid the last one wins, and unmatched tasks
        /// keep their values.
        /// </summary>
        private static void LoadSortOrderAndIsRecommendedToTasks(ref List<HealthCenterConfigurationItem> defaultTasksData)
        {
            // In case the items were not loaded properly then no need to go and try load extra properties for them
            if (defaultTasksData == null || defaultTasksData.Count == 0)
            {
                return;
            }

            // Loading sort and is recommended information
            try
            {
                HealthCenterOrderAndDefaultData healthCenterTempTasksData = HealthCenterOrderAndDefaultData.Load();
                if (healthCenterTempTasksData.TaskPrioritiesAndIsRecommended != null && healthCenterTempTasksData.TaskPrioritiesAndIsRecommended.Count > 0)
                {
                    foreach (HealthCenterTaskPriorityAndIsRecommended prioty in healthCenterTempTasksData.TaskPrioritiesAndIsRecommended)
                    {
                        foreach (HealthCenterConfigurationItem taskData in defaultTasksData)
                        {
                            if (taskData.Guid == prioty.TaskGuid)
                            {
                                taskData.IsTaskRecommended = prioty.IsRecommended;
                                taskData.SortOrder = prioty.Priority;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A load failure is only logged as a warning; tasks updated before the exception
                // keep the new values and the rest keep theirs.
                EvleviaLogger.Instance.Warning(ex);
            }
        }

        /// <summary>
        /// Schedules each item that differs from the existing healthy tasks through
        /// HealthCenterImpl.ScheduleTask with the given password, and only after that checks the
        /// configuration status and repairs it if Broken.
        /// </summary>
        public void Save(HealthCenterConfiguration configuration, System.Security.SecureString password)
        {
            var healthCenterImpl = new HealthCenterImpl();

            var tasksThatNeedToBeScheduled = GetTasksThatNeedToBeScheduled(configuration, healthCenterImpl);

            foreach (var item in tasksThatNeedToBeScheduled)
            {
                HealthCenterImpl.ScheduleTask(password, item);
            }

            RepairHealthCenterSettings(healthCenterImpl);
        }

        /// <summary>
        /// Example: a submitted A identical to a healthy stored A is equal under the full comparer
        /// and skipped; a submitted B with an unknown Guid and left unselected is removed by name
        /// and skipped; a selected unknown C, or A with a changed interval, is scheduled.
        /// </summary>
        private static IEnumerable<HealthCenterConfigurationItem> GetTasksThatNeedToBeScheduled(HealthCenterConfiguration configuration, HealthCenterImpl healthCenterImpl)
        {
            var currentTasks = healthCenterImpl.Tasks();
            // Check if some tasks in the current configuration are broken tasks.
            var brokenTasks = currentTasks.Where(item =>
                (
                    item.Status != TaskStatus.TaskNotExist && 
                    !TaskStatusExtensions.HasFlag(item.Status, TaskStatus.ForceOn) &&
                    !TaskStatusExtensions.HasFlag(item.Status, TaskStatus.Broken)
                )
            );

            var currentTaskList = brokenTasks.ToList();

            // Items left here match no healthy stored task; an unselected submitted item matching
            // an unselected stored task by case-insensitive name counts as equal whatever its
            // other fields, so it is not rescheduled.
            var tasksThatAreDisabled = configuration.Items.Except(currentTaskList, new HealthCenterConfigurationItemFullComparer());

            // Items whose Guid is absent from every task Tasks() returns, whatever that task's
            // status.
            var tasksThatAreEnabled  = configuration.Items.Except(currentTasks, new HealthCenterConfigurationItemGuidComparer());

            var tasksThatAreUnselected = tasksThatAreEnabled.Where(task => task.IsSelected != true);

            // Unselected items with an unknown Guid are removed by case-insensitive name, so a new
            // task left unchecked is not scheduled.
            tasksThatAreDisabled = tasksThatAreDisabled.Except(tasksThatAreUnselected, new HealthCenterConfigurationItemNameComparer());

            var tasksThatNeedToBeScheduled = tasksThatAreDisabled.ToList();
            return tasksThatNeedToBeScheduled;
        }

        /// <summary>
        /// Exceptions from the status check or the repair are discarded, so Save completes once
        /// scheduling is done.
        /// </summary>
        private static void RepairHealthCenterSettings(HealthCenterImpl healthCenterImpl)
        {
            try
            {
                var status = healthCenterImpl.GetConfigurationStatus();
                if (status == TaskStatus.Broken)
                {
                    healthCenterImpl.RepairHealthCenter();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Two items with the same case-insensitive name are equal when both IsSelected are false,
        /// regardless of other fields; otherwise they must also agree on selection, run interval,
        /// type, day, time of day, and the command path and arguments compared case-sensitively.
        /// Hashing the lowercased name puts every equal pair in one bucket.
        /// </summary>
        internal class HealthCenterConfigurationItemFullComparer : IEqualityComparer<HealthCenterConfigurationItem>
        {
            public bool Equals(HealthCenterConfigurationItem x, HealthCenterConfigurationItem y)
            {
                bool result;
                if (x != null && y != null && x.IsSelected == false && y.IsSelected == false && (x.Name == null && y.Name == null || x.Name != null && x.Name.ToLower().Equals(y.Name.ToLower())))
                {
                    result = true;
                }
                else if (!ReferenceEquals(x, y))
                {
                    // The selection test compares x.IsSelected with y.IsSelected == true, so a
                    // null on the y side counts as false: x false with y null passes, x null with
                    // y false does not.
                    if (x != null && y != null && (x.Name == null && y.Name == null || x.Name != null && x.Name.ToLower().Equals(y.Name.ToLower()))
                            && ((x.IsSelected == null && y.IsSelected == null) || ((x.IsSelected != null) && x.IsSelected.Equals(y.IsSelected == true)))
                            && x.RunInterval.Equals(y.RunInterval) && x.TaskType.Equals(y.TaskType) && x.DayOfWeek.Equals(y.DayOfWeek) && x.TimeOfDay.Equals(y.TimeOfDay)
                            && (x.ExecutionCommandPath == null && y.ExecutionCommandPath == null || x.ExecutionCommandPath != null && x.ExecutionCommandPath.Equals(y.ExecutionCommandPath))
                            && (x.ExecutionCommandArguments == null && y.ExecutionCommandArguments == null ||
                            x.ExecutionCommandArguments != null && x.ExecutionCommandArguments.Equals(y.ExecutionCommandArguments))
                        )
                    {
                        result = true;
                    }
                    else
                    {
                        result = false;
                    }
                }
                else
                {
                    result = true;
                }

                return result;
            }

            public int GetHashCode(HealthCenterConfigurationItem obj)
            {
                return obj.Name.ToLower().GetHashCode();
            }
        }

        /// <summary>
        /// Equality by lowercased name; the hash uses the same lowercased name so equal items share
        /// a bucket.
        /// </summary>
        internal class HealthCenterConfigurationItemNameComparer : IEqualityComparer<HealthCenterConfigurationItem>
        {
            public bool Equals(HealthCenterConfigurationItem x, HealthCenterConfigurationItem y)
            {
                return ReferenceEquals(x, y) || (x != null && (x.Name.ToLower().Equals(y.Name.ToLower())));
            }

            public int GetHashCode(HealthCenterConfigurationItem obj)
            {
                return obj.Name.ToLower().GetHashCode();
            }
        }

        /// <summary>
        /// Equality by Guid alone, so every item whose Guid is Guid.Empty matches every other such
        /// item.
        /// </summary>
        internal class HealthCenterConfigurationItemGuidComparer : IEqualityComparer<HealthCenterConfigurationItem>
        {
            public bool Equals(HealthCenterConfigurationItem x, HealthCenterConfigurationItem y)
            {
                return ReferenceEquals(x, y) || (x != null && x.Guid.Equals(y.Guid));
            }

            public int GetHashCode(HealthCenterConfigurationItem obj)
            {
                return obj.Guid.GetHashCode();
            }
        }
    }
}
