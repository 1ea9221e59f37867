namespace Intel.Manageability.AgentPresence
{
    /// <summary>
    /// System states between which an agent action is taken.
    /// </summary>
    public enum AgentState
    {
        Cs0Active,
        Cs0Idle,
        Sx
    }
}
