/*
 * Reads the firmware log and keeps only agent-presence records whose agent state is Expired. It
 * either returns those records or reports the latest timestamp among them.
 */
namespace Intel.EVLEVIA.SoftwareMonitor.Service
{
    using SynoLor;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    class MonitoredEvents 
    {
        public static DateTime? GetLastErrorDate(Credentials fwCred)
        {
            var agentPresenceErrorLogs = GetAgentPresenceErrorLogs(fwCred);
            // With no expired records the result is DateTime.MinValue rather than null.
            var lastEventDate = agentPresenceErrorLogs.Count == 0 ? DateTime.MinValue : agentPresenceErrorLogs.Max(record => record.TimeStamp);
            return lastEventDate;
        }

        public static List<Record> GetAgentPresenceErrorLogs(Credentials fwCred)
        {

            List<Record> logs;
            // A failed log fetch throws instead of yielding an empty list, so GetLastErrorDate
            // throws as well.
            if (EvleviaFwManagerFactory.Instance.GetFwLogs(fwCred, out logs) != Status.Success)
            {
                throw new Exception("Failed to retrieve records from the log");
            }

            var filtedOutLogs = logs.Where(record => record.EventType == EventType.AgentPresence);
            var expiredAgentEvents = GetExpiredAgentEvents(filtedOutLogs);
            return expiredAgentEvents;
        }

        private static List<Record> GetExpiredAgentEvents(IEnumerable<Record> agentPresenceLogs)
        {
            // Slot 7 of EventData holds the agent state; only records whose state is Expired
            // count. A record with fewer than eight entries throws.
            return agentPresenceLogs.Where(record => record.EventData[7] == (uint)AgentState.Expired ).ToList();
        }
    }
}
