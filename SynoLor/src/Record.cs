/*
 * Wraps one firmware log entry. It classifies the entry as agent presence or another event and
 * stores its time converted to local time.
 */
using System;

namespace SynoLor
{
    public enum EventType
    {
        OtherEvent,
        AgentPresenceEvent,

        // Name the service features use
        AgentPresence = AgentPresenceEvent
    }
    
    public class Record
    {
        public string Message { get; private set; }
        public DateTime TimeStamp { get; private set; }
        public EventType EventType { get; private set; }
        public byte[] EventData { get; private set; }

        public Record(uint eventSensorType, uint eventType, byte[] eventData, string message, DateTime timeStamp)
        {
            // Only sensor type 18 together with event type 10 counts as agent presence. Any other
            // pair, for example 18 with 9, becomes OtherEvent.
            EventType = eventSensorType == 18u && eventType == 10u
                ? EventType.AgentPresenceEvent
                : EventType.OtherEvent;
            EventData = eventData;
            Message = message;
            // ToLocalTime treats an Unspecified-kind time as UTC and leaves a Local-kind time
            // unchanged.
            TimeStamp = timeStamp.ToLocalTime();
        }
    }
}
