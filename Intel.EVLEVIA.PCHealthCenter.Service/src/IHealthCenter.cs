using System.Collections.Generic;
using Intel.EVLEVIA.PCHealthCenter.Common;
using Intel.EVLEVIA.ServiceManager.Common;

namespace Intel.EVLEVIA.PCHealthCenter.Service
{
	/// <summary>
	/// The PC health center of the service: the WMI classes, the backup service and the service piece
	/// reach the scheduled health tasks through this contract.
	/// </summary>
	public interface IHealthCenter
	{
		TaskStatus ConfigurationStatus { get; }

		void HealthCenterStart();

		void HealthCenterStop();

		/// <summary>
		/// Schedules the task, or takes it out of the health center when its frequency is None.
		/// </summary>
		void ScheduelTask(TaskData taskData);

		List<HealthCenterTaskBase> EnumerateTasks();

		bool IsTaskEnabled(string name, TaskType taskType);

		void RepairHealthCenterSettings();
	}
}
