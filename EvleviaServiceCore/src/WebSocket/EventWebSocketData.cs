using System.Runtime.Serialization;

namespace EvleviaServiceCore.WebSocket
{
    /// <summary>
    /// One event pushed to the web socket clients: the event type by name and its data.
    /// </summary>
    [DataContract]
    public class EventWebSocketData
    {
        public enum EventType
        {
            DEVICE_PLATFORM_TYPE,
            LoginExpired
        }

        [DataMember]
        public string Type { get; set; }

        [DataMember]
        public string Data { get; set; }

        public EventWebSocketData(EventType eventType, string data)
        {
            Type = eventType.ToString();
            Data = data;
        }
    }
}
