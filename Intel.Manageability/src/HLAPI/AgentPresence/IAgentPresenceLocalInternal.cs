namespace HLAPI.AgentPresence
{
    /// <summary>
    /// Local agent presence over one firmware interface: register, heartbeat, shut down.
    /// </summary>
    internal interface IAgentPresenceLocalInternal
    {
        RegistrationDetails StartPresence(string applicationName);

        void ShutdownPresence(string applicationName, string deviceId, uint sessionNumber);

        bool SendHeartbeat(uint sessionNumber, string applicationName, string deviceId);
    }
}
