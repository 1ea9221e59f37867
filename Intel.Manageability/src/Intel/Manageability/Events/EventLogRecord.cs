using System;

namespace Intel.Manageability.Events
{
    /// <summary>
    /// One record of the firmware's event log.
    /// </summary>
    public class EventLogRecord
    {
        internal EventLogRecord(DateTime timeStamp, EventCode sensorType, EventCode eventType, byte[] eventData, string message)
        {
            TimeStamp = timeStamp;
            SensorType = sensorType;
            EventType = eventType;
            EventData = eventData;
            Message = message;
        }

        /// <summary>
        /// When the firmware logged the event, in UTC.
        /// </summary>
        public DateTime TimeStamp { get; private set; }

        public EventCode SensorType { get; private set; }

        public EventCode EventType { get; private set; }

        public byte[] EventData { get; private set; }

        public string Message { get; private set; }
    }
}
