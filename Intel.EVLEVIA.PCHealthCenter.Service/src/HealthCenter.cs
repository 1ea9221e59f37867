/*
 * The PC health center of the service. It keeps the health tasks of HealthCenterData, builds a task
 * object for each through TasksFactory, watches each for updates from the Task Scheduler and checks
 * them every hour, and posts each task's problem (compromised, misconfigured or missed) as a message
 * under the task's name. The application severity is the worst problem that is not ignored.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Security;
using System.Timers;
using Intel.EVLEVIA.Common;
using Intel.EVLEVIA.Common.Configuration;
using Intel.EVLEVIA.Common.Contracts;
using Intel.EVLEVIA.ConfigurationData;
using Intel.EVLEVIA.IsvSdk.Common;
using Intel.EVLEVIA.PCHealthCenter.Common;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.ServiceManager.Common.Contracts;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.PCHealthCenter.Service
{
	[Export(typeof(IWmiProvider))]
	[Export(typeof(IApplication))]
	[Export(typeof(IUnconfigure))]
	[Export(typeof(IExporterImporter))]
	[Export(typeof(IIsvApplication))]
	[Export(typeof(IHealthCenter))]
	class HealthCenter : WmiProviderBase, IApplication, IUnconfigure, IExporterImporter, IIsvApplication, IHealthCenter
	{
		/// <summary>
		/// A missed schedule raises no event, so the tasks are also checked once an hour.
		/// </summary>
		private static readonly TimeSpan CheckInterval = TimeSpan.FromHours(1);

		/// <summary>
		/// The problems reported, with the message of each.
		/// </summary>
		private static readonly Dictionary<TaskStatus, Tuple<MessagesId, MessagesId, SeverityLevel>> Problems = new Dictionary<TaskStatus, Tuple<MessagesId, MessagesId, SeverityLevel>>
		{
			{ TaskStatus.Compromised, Tuple.Create(MessagesId.HealthCenterTaskCorrupted, MessagesId.None, SeverityLevel.Error) },
			{ TaskStatus.Misconfigured, Tuple.Create(MessagesId.HealthCenterTaskSettingsError, MessagesId.HealthCenterTaskSettingsErrorFormattedMessage, SeverityLevel.Warning) },
			{ TaskStatus.Incomplete, Tuple.Create(MessagesId.HealthCenterTaskScheduleError, MessagesId.HealthCenterTaskScheduleErrorFormattedMessage, SeverityLevel.Warning) }
		};

		private static readonly TaskStatus[] ProblemsWorstFirst = { TaskStatus.Compromised, TaskStatus.Misconfigured, TaskStatus.Incomplete };

		private readonly object _syncRoot = new object();
		private readonly HealthCenterData _data;
		private readonly IsvHealthCenterData _isvData;
		private readonly IMessages _messages;
		private readonly ILogger _logger;
		private readonly IServiceCredentials _serviceCredentials;
		private readonly IServiceData _serviceData;
		private readonly SeverityStateBookkeeper<string> _severityStateBookkeeper = new SeverityStateBookkeeper<string>();
		private readonly Timer _timer;
		private List<HealthCenterTaskBase> _tasks;

		[ImportingConstructor]
		public HealthCenter(HealthCenterData data, IsvHealthCenterData isvData, IMessages messages, ILogger logger, IServiceCredentials serviceCredentials, IServiceData serviceData)
		{
			_data = data;
			_isvData = isvData;
			_messages = messages;
			_logger = logger;
			_serviceCredentials = serviceCredentials;
			_serviceData = serviceData;
			_timer = new Timer(CheckInterval.TotalMilliseconds);
			_timer.Elapsed += (sender, args) =>
				{
					// A tick may still come after the stop.
					lock (_syncRoot)
					{
						if (_timer.Enabled)
						{
							CheckTasks();
						}
					}
				};
		}

		#region IHealthCenter

		public TaskStatus ConfigurationStatus
		{
			get { return _data.ConfigurationStatus; }
		}

		/// <summary>
		/// Loads the tasks anew, reports their state and starts the hourly check; nothing runs until
		/// the service is configured.
		/// </summary>
		public void HealthCenterStart()
		{
			if (!_serviceCredentials.ServiceConfigured)
			{
				return;
			}
			lock (_syncRoot)
			{
				UnloadTasks();
				CheckTasks();
				_timer.Enabled = true;
			}
		}

		public void HealthCenterStop()
		{
			_logger.Verbose("HealthCenterService Stopping");
			lock (_syncRoot)
			{
				_timer.Enabled = false;
				UnloadTasks();
			}
			_logger.Verbose("HealthCenterService Stopped");
		}

		/// <summary>
		/// The task replaces the one of the same name; its settings date starts now, so it counts as
		/// configured until its first run is due. A task that fails to schedule changes nothing.
		/// </summary>
		public void ScheduelTask(TaskData taskData)
		{
			lock (_syncRoot)
			{
				// Vendor tasks run their command through the Task Scheduler.
				if (taskData.TaskType == TaskType.IsvTask)
				{
					taskData.TaskType = TaskType.WindowsScheduledTask;
				}
				var task = TasksFactory.GetTask(taskData, _logger);
				task.TaskSchedulingSettingDate = DateTime.Now;
				task.ScheduleTask();

				var tasks = Tasks;
				foreach (var oldTask in tasks.Where(oldTask => IsNamed(oldTask.TaskData, taskData.Name)).ToList())
				{
					task.ReportedState = oldTask.ReportedState;
					Unload(oldTask);
					tasks.Remove(oldTask);
				}
				_data.TasksData.RemoveAll(oldTaskData => IsNamed(oldTaskData, taskData.Name));
				if (taskData.TaskFrequency == TaskFrequency.None)
				{
					Report(task, TaskStatus.Ok);
					task.Dispose();
					_severityStateBookkeeper.Clear(taskData.Name);
				}
				else
				{
					task.SaveTaskSignDetails();
					_data.TasksData.Add(taskData);
					tasks.Add(Watch(task));
					CheckTask(task);
				}
				_data.ConfigurationStatus = TaskStatus.Ok;
				_serviceData.Save();
			}
		}

		public List<HealthCenterTaskBase> EnumerateTasks()
		{
			lock (_syncRoot)
			{
				return new List<HealthCenterTaskBase>(Tasks);
			}
		}

		/// <summary>
		/// A scheduled task answers for itself; for another, the task kind tells whether Windows lets
		/// it run (a kind the factory doesn't know always may).
		/// </summary>
		public bool IsTaskEnabled(string name, TaskType taskType)
		{
			var task = EnumerateTasks().Find(scheduled => IsNamed(scheduled.TaskData, name) && scheduled.TaskType == taskType);
			if (task != null)
			{
				return task.Enabled;
			}
			try
			{
				using (var unscheduled = TasksFactory.GetTask(new TaskData { Name = name, TaskType = taskType }, _logger))
				{
					return unscheduled.Enabled;
				}
			}
			catch (ArgumentException)
			{
				return true;
			}
		}

		/// <summary>
		/// Schedules again every task whose schedule no longer matches its settings.
		/// </summary>
		public void RepairHealthCenterSettings()
		{
			foreach (var task in EnumerateTasks().Where(task => !task.IsConfigurationConsistent))
			{
				ScheduelTask(task.TaskData);
			}
			_data.ConfigurationStatus = TaskStatus.Ok;
			_serviceData.Save();
		}

		#endregion

		#region Tasks

		/// <summary>
		/// The task objects of the stored tasks, built on first use: the backup service may list them
		/// before this piece starts.
		/// </summary>
		private List<HealthCenterTaskBase> Tasks
		{
			get { return _tasks ?? (_tasks = _data.TasksData.Select(taskData => Watch(TasksFactory.GetTask(taskData, _logger))).ToList()); }
		}

		private HealthCenterTaskBase Watch(HealthCenterTaskBase task)
		{
			task.TaskUpdateEvent += TaskUpdated;
			try
			{
				task.StartWatchingForUpdates();
			}
			catch (Exception ex)
			{
				// Watching needs the Windows event log; the file-system watcher and the hourly check
				// still cover the task.
				_logger.Warning(ex, "Could not watch the task " + task.Name);
			}
			task.StartFileSystemWatcher();
			return task;
		}

		private void Unload(HealthCenterTaskBase task)
		{
			task.TaskUpdateEvent -= TaskUpdated;
			task.Dispose();
		}

		private void UnloadTasks()
		{
			if (_tasks != null)
			{
				_tasks.ForEach(Unload);
				_tasks = null;
			}
		}

		private static bool IsNamed(BaseTaskData taskData, string name)
		{
			return string.Equals(taskData.Name, name, StringComparison.OrdinalIgnoreCase);
		}

		private void TaskUpdated(string name)
		{
			lock (_syncRoot)
			{
				var task = Tasks.Find(updated => updated.Name == name);
				if (task != null)
				{
					CheckTask(task);
					PostApplicationState();
				}
			}
		}

		private void CheckTasks()
		{
			lock (_syncRoot)
			{
				try
				{
					Tasks.ForEach(CheckTask);
					// A task whose schedule was changed outside breaks the settings until they are repaired.
					if (_data.ConfigurationStatus == TaskStatus.Ok || _data.ConfigurationStatus == TaskStatus.Broken)
					{
						_data.ConfigurationStatus = Tasks.Any(task => task.ReportedState == TaskStatus.Misconfigured) ? TaskStatus.Broken : TaskStatus.Ok;
					}
					PostApplicationState();
				}
				catch (Exception ex)
				{
					_logger.Error(ex);
				}
			}
		}

		private void CheckTask(HealthCenterTaskBase task)
		{
			task.CheckTaskSignature();
			Report(task, Problem(task.State));
		}

		/// <summary>
		/// Reports the task's problem when it changes: the message of the problem it had is removed,
		/// and a new problem is posted under the task's name.
		/// </summary>
		private void Report(HealthCenterTaskBase task, TaskStatus problem)
		{
			if (problem == task.ReportedState)
			{
				return;
			}
			if (Problems.ContainsKey(task.ReportedState))
			{
				_messages.DeleteMessage(ApplicationId, Problems[task.ReportedState].Item1, task.Name);
			}
			task.ReportedState = problem;
			if (!Problems.ContainsKey(problem))
			{
				_severityStateBookkeeper.Set(task.Name, SeverityLevel.Normal);
				return;
			}
			var report = Problems[problem];
			_severityStateBookkeeper.Set(task.Name, report.Item3, task.Ignore);
			_messages.AddMessageWithSubEvent(ApplicationId, MessagesId.PC_HEALTH_APP_NAME, report.Item1, report.Item2, report.Item3, _severityStateBookkeeper.State, task.Name, task.Name);
		}

		/// <summary>
		/// The worst problem of the state: a disabled task counts as misconfigured, a missed run
		/// leaves the task incomplete.
		/// </summary>
		private static TaskStatus Problem(TaskStatus state)
		{
			if (TaskStatusExtensions.HasFlag(state, TaskStatus.Disabled))
			{
				state |= TaskStatus.Misconfigured;
			}
			var problem = ProblemsWorstFirst.FirstOrDefault(reported => TaskStatusExtensions.HasFlag(state, reported));
			return problem == TaskStatus.None ? TaskStatus.Ok : problem;
		}

		private void PostApplicationState()
		{
			_messages.AddMessage(ApplicationId, MessagesId.PC_HEALTH_APP_NAME, MessagesId.None, SeverityLevel.Unknown, _severityStateBookkeeper.State);
		}

		#endregion

		#region IApplication

		public override string Name
		{
			get { return LocalizedMessages.GetMessage(MessagesId.PC_HEALTH_APP_NAME); }
		}

		public Guid ApplicationId
		{
			get { return HealthCenterImpl.ApplicationId; }
		}

		public SeverityLevel SeverityLevel
		{
			get { return _severityStateBookkeeper.State; }
		}

		/// <summary>
		/// Called when the service is configured: the health center waits for the user's tasks.
		/// </summary>
		public void Configure()
		{
			if (_data.TasksData.Count == 0)
			{
				_data.ConfigurationStatus = TaskStatus.TaskReady;
			}
			HealthCenterStart();
		}

		/// <summary>
		/// Takes every task out of the Task Scheduler; a task that can't be removed is left there.
		/// </summary>
		public void Unconfigure()
		{
			HealthCenterStop();
			foreach (var taskData in _data.TasksData)
			{
				try
				{
					taskData.TaskFrequency = TaskFrequency.None;
					using (var task = TasksFactory.GetTask(taskData, _logger))
					{
						task.ScheduleTask();
					}
				}
				catch (Exception ex)
				{
					_logger.Error(ex);
				}
			}
			_data.TasksData.Clear();
			_data.ConfigurationStatus = TaskStatus.NotConfigured;
			_severityStateBookkeeper.ClearAll();
			_serviceData.Save();
		}

		public void Recover()
		{
			HealthCenterStart();
		}

		/// <summary>
		/// Ignoring a task's message ignores that problem of the task until it recurs.
		/// </summary>
		public void IgnoreMessage(string applicationId, string applicationName, int applicationSeverityLevel, int eventId, int eventSeverityLevel, string eventTitle, string message, string eventSubId, bool ignore)
		{
			if (new Guid(applicationId) != ApplicationId)
			{
				return;
			}
			lock (_syncRoot)
			{
				var task = Tasks.Find(ignored => ignored.Name == eventSubId);
				if (task == null)
				{
					return;
				}
				switch ((MessagesId)eventId)
				{
					case MessagesId.HealthCenterTaskScheduleError:
						task.IgnoreIncomplete = ignore;
						break;
					case MessagesId.HealthCenterTaskSettingsError:
						task.TaskData.IgnoreMisconfiguration = ignore;
						break;
					default:
						return;
				}
				_serviceData.Save();
				if (_severityStateBookkeeper.Contains(task.Name))
				{
					_severityStateBookkeeper.Ignore(task.Name, ignore);
				}
				PostApplicationState();
			}
		}

		/// <summary>
		/// A misconfigured task is scheduled again; a missed one runs now.
		/// </summary>
		public void Repair(MessagesId eventid, string eventSubId)
		{
			var task = EnumerateTasks().Find(repaired => repaired.Name == eventSubId);
			if (task == null)
			{
				return;
			}
			if (eventid == MessagesId.HealthCenterTaskSettingsError)
			{
				ScheduelTask(task.TaskData);
			}
			else if (eventid == MessagesId.HealthCenterTaskScheduleError)
			{
				task.Run();
			}
		}

		#endregion

		#region IExporterImporter

		public ExpImpAppStatus StatusDetails
		{
			get { return new ExpImpAppStatus { Name = Name, IsConfigured = _data.TasksData.Any(task => task.IsPcHealthTask) }; }
		}

		/// <summary>
		/// The tasks the user scheduled in the health center, without their run history.
		/// </summary>
		public object ExportData()
		{
			return _data.TasksData.Where(task => task.IsPcHealthTask).Select(Copy<BaseTaskData>).ToList();
		}

		public string ImportData(object data, SecureString key, string[] currentData)
		{
			var tasks = data as List<BaseTaskData>;
			if (tasks == null)
			{
				return string.Empty;
			}
			try
			{
				tasks.Select(Copy<TaskData>).ToList().ForEach(ScheduelTask);
			}
			catch (Exception ex)
			{
				_logger.Error(ex);
				return string.Format(LocalizedMessages.GetMessage(MessagesId.PcHealthSttingsFails), GlobalApplicationInfo.ProductName);
			}
			return string.Empty;
		}

		public string CanImportData(object data)
		{
			return string.Empty;
		}

		public ExpImpProfileStatus CheckData(object data)
		{
			var tasks = data as List<BaseTaskData>;
			return tasks != null && tasks.Count > 0 ? ExpImpProfileStatus.isPcHealthChanged : ExpImpProfileStatus.None;
		}

		private static T Copy<T>(BaseTaskData source) where T : BaseTaskData, new()
		{
			return new T
			{
				Name = source.Name,
				TaskType = source.TaskType,
				TaskFrequency = source.TaskFrequency,
				ExecutionCommand = source.ExecutionCommand,
				ExecutionCommandArguments = source.ExecutionCommandArguments,
				TimeOfDay = source.TimeOfDay,
				DayOfWeek = source.DayOfWeek,
				DayOfMonth = source.DayOfMonth,
				Guid = source.Guid,
				IsPcHealthTask = source.IsPcHealthTask
			};
		}

		#endregion

		#region IIsvApplication

		/// <summary>
		/// A vendor's tasks are offered to the user, who schedules those wanted.
		/// </summary>
		public void RegisterIsvApplication(Guid guid)
		{
		}

		public void UnregisterIsvApplication(string appGuidPass)
		{
			UnscheduleIsvTasks(appGuidPass, taskData => true);
		}

		/// <summary>
		/// Tasks the vendor no longer lists are taken out of the health center.
		/// </summary>
		public void UpdateIsvRegistration(string appGuid)
		{
			UnscheduleIsvTasks(appGuid, taskData => !_isvData.TasksData.Any(isvTask => isvTask.Guid == appGuid && IsNamed(taskData, isvTask.Name)));
		}

		private void UnscheduleIsvTasks(string appGuid, Func<TaskData, bool> unschedule)
		{
			lock (_syncRoot)
			{
				foreach (var taskData in _data.TasksData.Where(taskData => taskData.Guid == appGuid && unschedule(taskData)).ToList())
				{
					taskData.TaskFrequency = TaskFrequency.None;
					ScheduelTask(taskData);
				}
			}
		}

		#endregion
	}
}
