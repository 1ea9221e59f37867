/*
 * Holds a numeric state paired with a text description, both set by the constructor.
 */
namespace HLAPI.Services
{
    public struct AgentPresenceMessage
    {
        public uint state;
        public string Description;
        public AgentPresenceMessage(uint instate, string indescription)
        {
            state = instate;
            Description = indescription;
        }
    }
}
