/*
 * Publishes the service's PC health center as the EVLEVIA_HealthCenter WMI class. Enumeration
 * builds one instance whose ConfigurationStatus is read from the imported IHealthCenter. Each
 * static task method maps its WMI arguments onto that IHealthCenter and runs the call through
 * SafeRunWmiTask, whose int result is what the method returns.
 */
using System;
using System.Collections.Generic;
using System.Management.Instrumentation;
using Intel.EVLEVIA.Common.Contracts;
using Intel.EVLEVIA.PCHealthCenter.Common;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.PCHealthCenter.Service.WMI
{
	/// <summary>
	/// The PC health center: its configuration status (TaskStatus flags), scheduling a task and
	/// repairing the settings. Each method returns its status code.
	/// </summary>
	[ManagementEntity(Name = "EVLEVIA_HealthCenter", Singleton = false)]
	public class EVLEVIA_HealthCenter : WmiImportedBase<HealthCenterWmiImports>
	{
		private const string ComponentVersion = "1.0.0";
		private readonly string _version;

		[ManagementKey]
		public string Version
		{
			get { return StringUtils.IsTrimmedStringNullOrEmpty(_version) ? ComponentVersion : _version; }
		}

		[ManagementProbe]
		public int ConfigurationStatus { get; set; }

		[ManagementBind]
		public EVLEVIA_HealthCenter([ManagementName("Version")] string version)
		{
			// A version for which IsTrimmedStringNullOrEmpty holds is replaced by
			// ComponentVersion.
			_version = StringUtils.IsTrimmedStringNullOrEmpty(version) ? ComponentVersion : version;
		}

		[ManagementEnumerator]
		public static IEnumerable<EVLEVIA_HealthCenter> Enumerate()
		{
			// Built inside the try and yielded after it, because C# allows no yield return in a
			// try block that has a catch; on failure the error is logged and the enumeration is
			// empty.
			EVLEVIA_HealthCenter result = null;
			try
			{
				// The service holds NotConfigured after Unconfigure, TaskReady when configured
				// with no tasks, Ok after a task is scheduled, and Broken when a check finds a
				// misconfigured task.
				result = new EVLEVIA_HealthCenter(ComponentVersion)
				{
					ConfigurationStatus = (int)Imports.HealthCenter.ConfigurationStatus
				};
			}
			catch (Exception ex)
			{
				Logger.Error(ex);
			}
			if (result != null)
				yield return result;
		}

		/// <summary>
		/// Schedules a PC health task; a task frequency of 0 (None) takes it out of the health center.
		/// </summary>
		[ManagementTask]
		public static int ScheduleTask(int dayOfWeek, string executionCommand, string executionCommandArguments, string guid, string name,
		                               char[] servicePassword, int taskFrequency, int taskType, int timeMinutes, int timeHours)
		{
			// IsPcHealthTask is set on each task scheduled here, which counts it in export and in
			// the export status; the service turns an IsvTask type into WindowsScheduledTask.
			return SafeRunWmiTask(() => Imports.HealthCenter.ScheduelTask(new TaskData
				{
					Name = name,
					TaskType = (TaskType)taskType,
					TaskFrequency = (TaskFrequency)taskFrequency,
					ExecutionCommand = executionCommand,
					ExecutionCommandArguments = executionCommandArguments,
					DayOfWeek = (DayOfWeek)dayOfWeek,
					TimeOfDay = new TimeSpan(timeHours, timeMinutes, 0),
					Guid = guid,
					IsPcHealthTask = true
				}),
				SecurityUtils.ConvertToSecureString(ref servicePassword), true, true, true);
		}

		[ManagementTask]
		public static int IsTaskEnabled(string name, int taskType, out bool isEnabled)
		{
			return SafeRunWmiTask(() => Imports.HealthCenter.IsTaskEnabled(name, (TaskType)taskType), out isEnabled);
		}

		[ManagementTask]
		public static int RepairHealthCenterSettings()
		{
			return SafeRunWmiTask(() => Imports.HealthCenter.RepairHealthCenterSettings(), null, false, true);
		}
	}
}
