/*
 * Publishes each task of the PC health center as an EVLEVIA_HealthCenterTasks WMI instance keyed
 * by its name. Enumerate takes a snapshot list from IHealthCenter.EnumerateTasks and copies each
 * task's schedule, run times and state into the probe properties, turning enums into ints and the
 * time of day into hours and minutes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Instrumentation;
using Intel.EVLEVIA.Common.Contracts;
using Frequency = Intel.EVLEVIA.ServiceManager.Common.TaskFrequency;

namespace Intel.EVLEVIA.PCHealthCenter.Service.WMI
{
	/// <summary>
	/// One instance a task of the PC health center, with its schedule, its last and next run and its
	/// state (TaskStatus flags).
	/// </summary>
	[ManagementEntity(Name = "EVLEVIA_HealthCenterTasks", Singleton = false)]
	public class EVLEVIA_HealthCenterTasks : WmiImportedBase<HealthCenterWmiImports>
	{
		/// <summary>
		/// Scheduling a task replaces any task of the same name, ignoring case, so the key picks
		/// out one task.
		/// </summary>
		[ManagementKey]
		public string Name { get; set; }

		[ManagementProbe]
		public int DayOfWeek { get; set; }

		[ManagementProbe]
		public string ExecutionCommand { get; set; }

		[ManagementProbe]
		public string ExecutionCommandArguments { get; set; }

		[ManagementProbe]
		public string Guid { get; set; }

		[ManagementProbe]
		public bool Ignore { get; set; }

		[ManagementProbe]
		public bool IsSelected { get; set; }

		[ManagementProbe]
		public DateTime LastTimeTaskRun { get; set; }

		[ManagementProbe]
		public DateTime NextTimeScheduled { get; set; }

		[ManagementProbe]
		public int State { get; set; }

		[ManagementProbe]
		public int TaskFrequency { get; set; }

		/// <summary>
		/// The type as the service stored it, so a vendor task scheduled through ScheduleTask shows
		/// as WindowsScheduledTask.
		/// </summary>
		[ManagementProbe]
		public int TaskType { get; set; }

		[ManagementProbe]
		public int TimeHours { get; set; }

		[ManagementProbe]
		public int TimeMinutes { get; set; }

		[ManagementBind]
		public EVLEVIA_HealthCenterTasks([ManagementName("Name")] string name)
		{
			Name = name;
		}

		/// <summary>
		/// On failure the error is logged and passed on to the caller.
		/// </summary>
		[ManagementEnumerator]
		public static IEnumerable<EVLEVIA_HealthCenterTasks> Enumerate()
		{
			try
			{
				// ToList runs the copy here, inside the try, so a failure in any task's getters is
				// logged before it reaches WMI.
				return Imports.HealthCenter.EnumerateTasks().Select(task => new EVLEVIA_HealthCenterTasks(task.Name)
					{
						DayOfWeek = (int)task.DayOfWeek,
						ExecutionCommand = task.TaskData.ExecutionCommand,
						ExecutionCommandArguments = task.TaskData.ExecutionCommandArguments,
						Guid = task.TaskData.Guid,
						Ignore = task.Ignore,
						IsSelected = task.TaskFrequency != Frequency.None,
						LastTimeTaskRun = task.LastTimeTaskRun,
						NextTimeScheduled = task.NextTimeScheduled,
						State = (int)task.State,
						TaskFrequency = (int)task.TaskFrequency,
						TaskType = (int)task.TaskType,
						TimeHours = task.TimeOfDay.Hours,
						TimeMinutes = task.TimeOfDay.Minutes
					}).ToList();
			}
			catch (Exception ex)
			{
				Logger.Error(ex);
				// A bare throw keeps the original stack trace.
				throw;
			}
		}
	}
}
