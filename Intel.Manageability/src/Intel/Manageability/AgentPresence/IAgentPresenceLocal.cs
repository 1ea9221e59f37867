namespace Intel.Manageability.AgentPresence
{
    /// <summary>
    /// The host side of agent presence: an agent registers, sends heartbeats and shuts down.
    /// </summary>
    public interface IAgentPresenceLocal
    {
        void StartPresence(string applicationName);

        void ShutdownPresence(string applicationName);
    }
}
