/*
 * Carries a sensor type, event type, event offset and text description as one value; the
 * constructor copies each argument into its matching field.
 */
using System.Timers;

namespace HLAPI.Services
{
    public struct EnvirMessage
    {
        public uint SensorType;
        public uint EventType;
        public uint EventOffset;
        public string Description;

        public EnvirMessage(uint inSensorType,
                                uint inEventType,
                                uint inEventOffset,
                                string inDescription)
        {
            this.SensorType = inSensorType;
            this.EventType = inEventType;
            this.EventOffset = inEventOffset;
            this.Description = inDescription;
        }
    }
}
