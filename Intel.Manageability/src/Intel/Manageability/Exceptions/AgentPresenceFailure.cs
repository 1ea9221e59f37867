/*
 * Lists agent-presence failure kinds: missing agents or policies, duplicate agents and reached
 * limits.
 */
namespace Intel.Manageability.Exceptions
{
    public enum AgentPresenceFailure
    {
        GeneralError,        
        MaxLimitReached,
        NotSupported,
        AgentDoesNotExist,
        PolicyDoesNotExist,
        DuplicateAgent
    }
}
