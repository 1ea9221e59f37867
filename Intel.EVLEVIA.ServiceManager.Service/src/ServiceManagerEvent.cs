namespace Intel.EVLEVIA.ServiceManager.Service
{
    /// <summary>
    /// Event ids of the service's notifications that only fire the message event and are not kept
    /// in the messages list. They lie past the ids of MessagesId, which double as event ids.
    /// </summary>
    internal enum ServiceManagerEvent
    {
        ConfigurationChanged = 10000,
        PauseModeActiveDuringBoot
    }
}
