namespace Intel.Manageability.AgentPresence
{
    /// <summary>
    /// Agent presence: watchdogs the firmware keeps for host agents, defined remotely and fed
    /// locally.
    /// </summary>
    public interface IAgentPresence
    {
        IAgentPresenceRemote Remote { get; }

        IAgentPresenceLocal Local { get; }
    }
}
