/*
 * Contract used by the service piece and the WMI provider: start and stop, power events that
 * default to ResumeAutomatic, reading and writing the schedule, and the current configuration
 * status.
 */
using System.Collections.Generic;
using System.ServiceProcess;
using Intel.EVLEVIA.EnergySaver.Common;

namespace Intel.EVLEVIA.EnergySaver.Service
{
    public interface IEnergySaver
    {
        ConfigurationStatus ConfigurationStatus { get; }

        void ServiceStop();
        void ServiceStart();
        List<EnergySaverDataItem> EnumerateTasks();
        bool OnPowerEvent(PowerBroadcastStatus powerStatus = PowerBroadcastStatus.ResumeAutomatic);
        void ScheduleTasks(List<TaskData> tasks);
    }
}
