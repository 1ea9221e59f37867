namespace Intel.Manageability.AgentPresence
{
    /// <summary>
    /// A transition of an agent's system state and whether the firmware logs an event for it.
    /// </summary>
    public class AgentAction
    {
        public AgentAction(AgentState oldState, AgentState newState, bool eventOnTransition)
        {
            OldState = oldState;
            NewState = newState;
            EventOnTransition = eventOnTransition;
        }

        public AgentState OldState { get; private set; }

        public AgentState NewState { get; private set; }

        public bool EventOnTransition { get; private set; }
    }
}
