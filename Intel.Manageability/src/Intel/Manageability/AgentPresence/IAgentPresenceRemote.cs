using System.Collections.Generic;

namespace Intel.Manageability.AgentPresence
{
    /// <summary>
    /// Definition of the agents the firmware watches.
    /// </summary>
    public interface IAgentPresenceRemote
    {
        void CreateOrUpdateAgent(Agent agent);

        void DeleteAgent(string applicationName);

        void DeleteAllAgents();

        List<Agent> GetAllAgents();
    }
}
