// Stand-in for the Task Scheduler COM interop (taskschd, namespace TaskScheduler). The scheduler
// keeps its folders and registered tasks in memory, shared by every TaskSchedulerClass of the
// process: tasks are registered, listed, read back and deleted, and report their next run time from
// their daily and weekly triggers. A trigger never fires here: a task runs only when RunEx asks,
// which starts its exec actions and records the run time and the exit code as the last result.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace TaskScheduler
{
    /// <summary>
    /// Only three of the service's trigger types are declared, with the service's numbers; the
    /// others cannot be named here.
    /// </summary>
    public enum _TASK_TRIGGER_TYPE2
    {
        TASK_TRIGGER_DAILY = 2,
        TASK_TRIGGER_WEEKLY = 3,
        TASK_TRIGGER_MONTHLY = 4
    }

    public enum _TASK_ACTION_TYPE
    {
        TASK_ACTION_EXEC = 0
    }

    public enum _TASK_CREATION
    {
        TASK_CREATE_OR_UPDATE = 6
    }

    public enum _TASK_RUN_FLAGS
    {
        TASK_RUN_IGNORE_CONSTRAINTS = 2
    }

    public enum _TASK_LOGON_TYPE
    {
        TASK_LOGON_NONE = 0,
        TASK_LOGON_GROUP = 4,
        TASK_LOGON_SERVICE_ACCOUNT = 5
    }

    public enum _TASK_RUNLEVEL
    {
        TASK_RUNLEVEL_LUA = 0,
        TASK_RUNLEVEL_HIGHEST = 1
    }

    public enum _TASK_INSTANCES_POLICY
    {
        TASK_INSTANCES_PARALLEL = 0,
        TASK_INSTANCES_QUEUE = 1,
        TASK_INSTANCES_IGNORE_NEW = 2
    }

    public interface IRegistrationInfo
    {
        string Author { get; set; }
        string Description { get; set; }
    }

    public interface ITaskSettings
    {
        bool Enabled { get; set; }
        bool Hidden { get; set; }
        bool WakeToRun { get; set; }
        bool StartWhenAvailable { get; set; }
        bool DisallowStartIfOnBatteries { get; set; }
        bool StopIfGoingOnBatteries { get; set; }
        _TASK_INSTANCES_POLICY MultipleInstances { get; set; }
    }

    public interface IPrincipal
    {
        string UserId { get; set; }
        string GroupId { get; set; }
        _TASK_LOGON_TYPE LogonType { get; set; }
        _TASK_RUNLEVEL RunLevel { get; set; }
    }

    public interface ITrigger
    {
        _TASK_TRIGGER_TYPE2 Type { get; }
        string StartBoundary { get; set; }
        bool Enabled { get; set; }
    }

    public interface IDailyTrigger : ITrigger
    {
        short DaysInterval { get; set; }
    }

    /// <summary>
    /// DaysOfWeek holds one bit a day, Sunday first.
    /// </summary>
    public interface IWeeklyTrigger : ITrigger
    {
        short WeeksInterval { get; set; }
        short DaysOfWeek { get; set; }
    }

    /// <summary>
    /// Only the tasks Windows ships have one; Create makes none here, so none is ever registered.
    /// </summary>
    public interface IMonthlyTrigger : ITrigger
    {
        int DaysOfMonth { get; set; }
        bool RunOnLastDayOfMonth { get; set; }
    }

    public interface ITriggerCollection : IEnumerable
    {
        int Count { get; }
        ITrigger Create(_TASK_TRIGGER_TYPE2 type);
        void Clear();
    }

    public interface IAction
    {
        _TASK_ACTION_TYPE Type { get; }
    }

    public interface IExecAction : IAction
    {
        string Path { get; set; }
        string Arguments { get; set; }
    }

    public interface IActionCollection : IEnumerable
    {
        int Count { get; }
        IAction Create(_TASK_ACTION_TYPE type);
        void Clear();
    }

    public interface ITaskDefinition
    {
        IRegistrationInfo RegistrationInfo { get; }
        ITaskSettings Settings { get; }
        IPrincipal Principal { get; }
        ITriggerCollection Triggers { get; }
        IActionCollection Actions { get; }
    }

    public interface IRegisteredTask
    {
        string Name { get; }
        string Path { get; }
        ITaskDefinition Definition { get; }
        bool Enabled { get; set; }
        DateTime LastRunTime { get; }
        DateTime NextRunTime { get; }
        int LastTaskResult { get; }
        void RunEx(object parameters, int flags, int sessionId, string user);
    }

    public interface IRegisteredTaskCollection : IEnumerable
    {
        int Count { get; }
        IRegisteredTask this[int index] { get; }
    }

    public interface ITaskFolder
    {
        string Name { get; }
        string Path { get; }
        ITaskFolder CreateFolder(string subFolderName, object sddl);
        IRegisteredTask GetTask(string path);
        IRegisteredTaskCollection GetTasks(int flags);
        IRegisteredTask RegisterTaskDefinition(string path, ITaskDefinition definition, int flags, object userId, object password, _TASK_LOGON_TYPE logonType, object sddl = null);
        void DeleteTask(string name, int flags);
    }

    /// <summary>
    /// The scheduler service: folders are created under the root folder "\" and hold the tasks.
    /// </summary>
    public class TaskSchedulerClass
    {
        private static readonly object SyncRoot = new object();
        private static readonly Dictionary<string, Folder> Folders = new Dictionary<string, Folder>(StringComparer.OrdinalIgnoreCase) { { @"\", new Folder(@"\") } };

        public bool Connected { get; private set; }

        /// <summary>
        /// Every argument is ignored and the call always succeeds, so this stub never reaches
        /// another machine or checks credentials, unlike the service's Connect, which uses them.
        /// </summary>
        public void Connect(object serverName = null, object user = null, object domain = null, object password = null)
        {
            Connected = true;
        }

        /// <summary>
        /// The flags argument is ignored here, while the service accepts only zero.
        /// </summary>
        public ITaskDefinition NewTask(uint flags)
        {
            CheckConnected();
            return new TaskDefinition();
        }

        /// <summary>
        /// A folder that was never created throws FileNotFoundException, as the service does.
        /// </summary>
        public ITaskFolder GetFolder(string path)
        {
            CheckConnected();
            lock (SyncRoot)
            {
                Folder folder;
                if (!Folders.TryGetValue(Normalize(path), out folder))
                {
                    throw new FileNotFoundException("The folder does not exist.", path);
                }
                return folder;
            }
        }

        private void CheckConnected()
        {
            if (!Connected)
            {
                throw new InvalidOperationException("Connect was not called.");
            }
        }

        private static string Normalize(string path)
        {
            path = (path ?? string.Empty).Trim('\\');
            return @"\" + path;
        }

        private class Folder : ITaskFolder
        {
            private readonly Dictionary<string, RegisteredTask> _tasks = new Dictionary<string, RegisteredTask>(StringComparer.OrdinalIgnoreCase);

            public Folder(string path)
            {
                Path = path;
            }

            public string Path { get; private set; }

            public string Name
            {
                get { return Path == @"\" ? Path : Path.Substring(Path.LastIndexOf('\\') + 1); }
            }

            /// <summary>
            /// The sddl argument is ignored, so no security descriptor is set on the new folder as
            /// the service would set it.
            /// </summary>
            public ITaskFolder CreateFolder(string subFolderName, object sddl)
            {
                lock (SyncRoot)
                {
                    var path = Normalize(subFolderName.StartsWith(@"\") ? subFolderName : Path.TrimEnd('\\') + @"\" + subFolderName);
                    if (Folders.ContainsKey(path))
                    {
                        throw new IOException("The folder already exists: " + path);
                    }
                    var folder = new Folder(path);
                    Folders.Add(path, folder);
                    return folder;
                }
            }

            public IRegisteredTask GetTask(string path)
            {
                lock (SyncRoot)
                {
                    RegisteredTask task;
                    if (!_tasks.TryGetValue(path, out task))
                    {
                        throw new FileNotFoundException("The task does not exist.", path);
                    }
                    return task;
                }
            }

            /// <summary>
            /// The flags are ignored and hidden tasks are listed too, whereas the service leaves
            /// hidden tasks out unless TASK_ENUM_HIDDEN (1) is given.
            /// </summary>
            public IRegisteredTaskCollection GetTasks(int flags)
            {
                lock (SyncRoot)
                {
                    return new RegisteredTaskCollection(_tasks.Values.OrderBy(task => task.Name).ToList());
                }
            }

            /// <summary>
            /// Create-or-update replaces a task of the same name; the logon user and type given
            /// here go into the stored principal.
            /// </summary>
            public IRegisteredTask RegisterTaskDefinition(string path, ITaskDefinition definition, int flags, object userId, object password, _TASK_LOGON_TYPE logonType, object sddl = null)
            {
                // The flags are ignored, so every call acts as TASK_CREATE_OR_UPDATE, where the
                // service refuses TASK_CREATE for an existing task and TASK_UPDATE for a missing
                // one; the password and sddl are ignored as well.
                if (string.IsNullOrEmpty(path) || definition == null)
                {
                    throw new ArgumentException("A task needs a name and a definition.");
                }
                // This stub writes the principal into the caller's definition and then stores that
                // same object, so later changes the caller makes to it also change the registered
                // task; the service keeps its own registered copy.
                definition.Principal.UserId = userId as string;
                definition.Principal.LogonType = logonType;
                lock (SyncRoot)
                {
                    var task = new RegisteredTask(path, Path.TrimEnd('\\') + @"\" + path, definition);
                    _tasks[path] = task;
                    return task;
                }
            }

            public void DeleteTask(string name, int flags)
            {
                lock (SyncRoot)
                {
                    if (!_tasks.Remove(name))
                    {
                        throw new FileNotFoundException("The task does not exist.", name);
                    }
                }
            }
        }

        private class RegisteredTask : IRegisteredTask
        {
            /// <summary>
            /// The time and result the service reports for a task that never ran.
            /// </summary>
            private static readonly DateTime Never = new DateTime(1899, 12, 30);
            private const int HasNotRun = 0x00041303;
            private const int IsRunning = 0x00041301;
            private const int TaskDisabled = unchecked((int)0x80041326);

            public RegisteredTask(string name, string path, ITaskDefinition definition)
            {
                Name = name;
                Path = path;
                Definition = definition;
                LastRunTime = Never;
                LastTaskResult = HasNotRun;
            }

            public string Name { get; private set; }
            public string Path { get; private set; }
            public ITaskDefinition Definition { get; private set; }
            public DateTime LastRunTime { get; private set; }
            public int LastTaskResult { get; private set; }

            public bool Enabled
            {
                get { return Definition.Settings.Enabled; }
                set { Definition.Settings.Enabled = value; }
            }

            /// <summary>
            /// The earliest coming start of the enabled daily and weekly triggers, Never without one.
            /// </summary>
            public DateTime NextRunTime
            {
                // Only daily and weekly triggers count here, and a monthly trigger yields Never,
                // unlike the service, which also schedules monthly triggers.
                get
                {
                    var now = DateTime.Now;
                    var next = Definition.Triggers.Cast<ITrigger>().Where(trigger => trigger.Enabled)
                        .Select(trigger => NextStart(trigger, now)).Where(time => time > now).ToList();
                    return next.Count == 0 ? Never : next.Min();
                }
            }

            /// <summary>
            /// Starts every exec action at once; the last result is "running" until the action exits
            /// with its exit code, or the error of an action that does not start.
            /// </summary>
            public void RunEx(object parameters, int flags, int sessionId, string user)
            {
                // The parameters, flags, session and user are ignored: the actions start as
                // processes of the calling program under its own account, not under the task's
                // principal as the service runs them, and the MultipleInstances setting is not
                // applied.
                if (!Enabled)
                {
                    throw new COMException("The task is disabled.", TaskDisabled);
                }
                LastRunTime = DateTime.Now;
                foreach (IExecAction action in Definition.Actions)
                {
                    LastTaskResult = IsRunning;
                    try
                    {
                        var process = new Process
                        {
                            StartInfo = new ProcessStartInfo(Environment.ExpandEnvironmentVariables(action.Path.Trim('"')), action.Arguments ?? string.Empty)
                            {
                                UseShellExecute = false,
                                CreateNoWindow = true
                            },
                            EnableRaisingEvents = true
                        };
                        process.Exited += (sender, args) => LastTaskResult = process.ExitCode;
                        process.Start();
                    }
                    catch (Exception e)
                    {
                        LastTaskResult = e.HResult;
                    }
                }
            }

            private static DateTime NextStart(ITrigger trigger, DateTime now)
            {
                var start = DateTime.Parse(trigger.StartBoundary, CultureInfo.InvariantCulture);
                var daily = trigger as IDailyTrigger;
                if (daily != null)
                {
                    var interval = Math.Max((int)daily.DaysInterval, 1);
                    var passed = start < now ? (int)Math.Ceiling((now - start).TotalDays / interval) : 0;
                    return start.AddDays(passed * interval);
                }
                var weekly = trigger as IWeeklyTrigger;
                if (weekly != null)
                {
                    // Weeks count from the Sunday of the start week; every WeeksInterval-th week runs.
                    var firstSunday = start.Date.AddDays(-(int)start.DayOfWeek);
                    var interval = Math.Max((int)weekly.WeeksInterval, 1);
                    for (var day = (start > now ? start : now).Date; day <= now.Date.AddDays(7 * interval + 7); day = day.AddDays(1))
                    {
                        var time = day + start.TimeOfDay;
                        if (time >= start && time > now && ((day - firstSunday).Days / 7) % interval == 0 &&
                            (weekly.DaysOfWeek & (1 << (int)day.DayOfWeek)) != 0)
                        {
                            return time;
                        }
                    }
                }
                return Never;
            }
        }

        private class RegisteredTaskCollection : IRegisteredTaskCollection
        {
            private readonly List<RegisteredTask> _tasks;

            public RegisteredTaskCollection(List<RegisteredTask> tasks)
            {
                _tasks = tasks;
            }

            public int Count
            {
                get { return _tasks.Count; }
            }

            public IRegisteredTask this[int index]
            {
                get { return _tasks[index]; }
            }

            public IEnumerator GetEnumerator()
            {
                return _tasks.GetEnumerator();
            }
        }

        private class TaskDefinition : ITaskDefinition
        {
            public TaskDefinition()
            {
                RegistrationInfo = new RegistrationInfoData();
                Settings = new SettingsData();
                Principal = new PrincipalData();
                Triggers = new TriggerCollection();
                Actions = new ActionCollection();
            }

            public IRegistrationInfo RegistrationInfo { get; private set; }
            public ITaskSettings Settings { get; private set; }
            public IPrincipal Principal { get; private set; }
            public ITriggerCollection Triggers { get; private set; }
            public IActionCollection Actions { get; private set; }
        }

        private class RegistrationInfoData : IRegistrationInfo
        {
            public string Author { get; set; }
            public string Description { get; set; }
        }

        private class SettingsData : ITaskSettings
        {
            public SettingsData()
            {
                Enabled = true;
                DisallowStartIfOnBatteries = true;
                StopIfGoingOnBatteries = true;
                MultipleInstances = _TASK_INSTANCES_POLICY.TASK_INSTANCES_IGNORE_NEW;
            }

            public bool Enabled { get; set; }
            public bool Hidden { get; set; }
            public bool WakeToRun { get; set; }
            public bool StartWhenAvailable { get; set; }
            public bool DisallowStartIfOnBatteries { get; set; }
            public bool StopIfGoingOnBatteries { get; set; }
            public _TASK_INSTANCES_POLICY MultipleInstances { get; set; }
        }

        private class PrincipalData : IPrincipal
        {
            public string UserId { get; set; }
            public string GroupId { get; set; }
            public _TASK_LOGON_TYPE LogonType { get; set; }
            public _TASK_RUNLEVEL RunLevel { get; set; }
        }

        private class Trigger : ITrigger
        {
            public Trigger(_TASK_TRIGGER_TYPE2 type)
            {
                Type = type;
                Enabled = true;
            }

            public _TASK_TRIGGER_TYPE2 Type { get; private set; }
            public string StartBoundary { get; set; }
            public bool Enabled { get; set; }
        }

        private class DailyTrigger : Trigger, IDailyTrigger
        {
            public DailyTrigger() : base(_TASK_TRIGGER_TYPE2.TASK_TRIGGER_DAILY)
            {
                DaysInterval = 1;
            }

            public short DaysInterval { get; set; }
        }

        private class WeeklyTrigger : Trigger, IWeeklyTrigger
        {
            public WeeklyTrigger() : base(_TASK_TRIGGER_TYPE2.TASK_TRIGGER_WEEKLY)
            {
                WeeksInterval = 1;
            }

            public short WeeksInterval { get; set; }
            public short DaysOfWeek { get; set; }
        }

        private class TriggerCollection : List<ITrigger>, ITriggerCollection
        {
            public ITrigger Create(_TASK_TRIGGER_TYPE2 type)
            {
                // Types other than daily and weekly get a plain Trigger, so casting the result of
                // a monthly Create to IMonthlyTrigger throws InvalidCastException, whereas the
                // service returns a trigger of the requested type.
                var trigger = type == _TASK_TRIGGER_TYPE2.TASK_TRIGGER_DAILY ? new DailyTrigger()
                    : type == _TASK_TRIGGER_TYPE2.TASK_TRIGGER_WEEKLY ? new WeeklyTrigger() : new Trigger(type);
                Add(trigger);
                return trigger;
            }
        }

        private class ExecAction : IExecAction
        {
            public _TASK_ACTION_TYPE Type
            {
                get { return _TASK_ACTION_TYPE.TASK_ACTION_EXEC; }
            }

            public string Path { get; set; }
            public string Arguments { get; set; }
        }

        private class ActionCollection : List<IAction>, IActionCollection
        {
            public IAction Create(_TASK_ACTION_TYPE type)
            {
                // The type argument is ignored and an exec action is always made, where the
                // service also creates its other action kinds for their types.
                var action = new ExecAction();
                Add(action);
                return action;
            }
        }
    }
}
