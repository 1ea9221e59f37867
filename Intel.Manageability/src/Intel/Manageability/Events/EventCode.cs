namespace Intel.Manageability.Events
{
    /// <summary>
    /// A sensor type or event type number of an event.
    /// </summary>
    public class EventCode
    {
        internal EventCode(uint id)
        {
            Id = id;
        }

        public uint Id { get; private set; }
    }
}
