using System.Collections.Generic;

namespace Intel.Manageability.Events
{
    /// <summary>
    /// The firmware's event log.
    /// </summary>
    public interface IEventLog
    {
        List<EventLogRecord> GetAllRecords();
    }
}
