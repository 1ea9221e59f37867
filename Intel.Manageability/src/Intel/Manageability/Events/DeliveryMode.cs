namespace Intel.Manageability.Events
{
    /// <summary>
    /// How the firmware delivers WS-Management events.
    /// </summary>
    public enum DeliveryMode
    {
        Push,
        PushWithAck
    }
}
