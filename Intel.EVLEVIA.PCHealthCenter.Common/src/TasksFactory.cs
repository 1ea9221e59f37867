/*
 * Turns a TaskData into the concrete Health Center task object that matches its TaskType. Each
 * supported type is matched to one task class, and the same task data and logger are passed to
 * that class's constructor. Any other type throws, so callers get either a ready task object or an
 * exception.
 */
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.Common.Configuration;
using Intel.EVLEVIA.Utils;
using Intel.EVLEVIA.Common;

namespace Intel.EVLEVIA.PCHealthCenter.Common
{
    /// <summary>
    /// Factory class that create instance of object from type HealthCenterTaskBase
    /// </summary>
    class TasksFactory
    {
        /// <summary>
        /// The caller supplies the data and the logger, and each new task object takes both.
        /// </summary>
        internal static HealthCenterTaskBase GetTask(TaskData taskData, ILogger logger)
        {
            HealthCenterTaskBase pcHealthCenterTaskBase;
            switch (taskData.TaskType)
            {
                case TaskType.WindowsUpdate:
                    pcHealthCenterTaskBase = new WindowsUpdateTask(taskData, logger);
                    break;
                // MMT is the type that creates the maintenance task.
                case TaskType.MMT:
                    pcHealthCenterTaskBase = new WindowsMaintenaceTask(taskData, logger);
                    break;
                case TaskType.WindowsScheduledTask:
                    pcHealthCenterTaskBase = new WindowsTaskSchedulerTask(taskData, logger);
                    break;
                case TaskType.PCHealthServiceTools:
                    pcHealthCenterTaskBase = new ServiceToolsTask(taskData, logger);
                    break;
                case TaskType.DiskDefrag:
                    pcHealthCenterTaskBase = new DiskDefragTask(taskData, logger);
                    break;
                case TaskType.BackupRestore:
                    pcHealthCenterTaskBase = new WindowsBackupRestoreTask(taskData, logger);
                    break;
              
                // Any type with no case above, including a new enum value, ends here.
                default:
                    string baseMessage = LocalizedMessages.GetMessage(MessagesId.TasksInvalidTaskType);
                    // The localized template is filled with the application name first and the
                    // rejected type second.
                    string errorMessage = string.Format(baseMessage,
                                                        GlobalApplicationInfo.PcHealthAppName,
                                                        taskData.TaskType);
                    throw new System.ArgumentException(errorMessage);
            }
            // Never null here, because every path that does not assign a task throws first.
            return pcHealthCenterTaskBase;
        }
    }
}
