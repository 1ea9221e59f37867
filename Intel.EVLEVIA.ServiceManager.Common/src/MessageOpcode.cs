namespace Intel.EVLEVIA.ServiceManager.Common
{
    /// <summary>
    /// Event ids of the service's message events that carry a notice to the clients rather than an
    /// alert; they lie above the MessagesId range so that no alert is taken for one.
    /// </summary>
    public enum MessageOpcode
    {
        CCF_CHANGED = 0x10000
    }
}
