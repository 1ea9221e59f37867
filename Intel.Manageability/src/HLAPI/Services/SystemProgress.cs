/*
 * Pairs a numeric event data value with a text description, both set by the constructor.
 */
using System.Timers;

namespace HLAPI.Services
{
    public struct SystemProgress
    {
        public uint EventData;
        public string Description;

        public SystemProgress(uint inEventData, string inDescription)
        {
            this.EventData = inEventData;
            this.Description = inDescription;
        }

    }

}
