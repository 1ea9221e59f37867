/*
 * Manages Agent Presence watchdog definitions on a remote AMT device over WS-Management, one
 * watchdog instance per agent. DeviceId turns an application name into the watchdog key, and Find,
 * CreateOrUpdateAgent and DeleteAgent all select the watchdog by that key through WATCHDOG_SQL.
 * CreateOrUpdateAgent first creates or updates the watchdog and only then rewrites its actions,
 * because the action methods are invoked on that watchdog's reference. Failures are wrapped in
 * AgentPresenceManageabilityException, tagged with the connection address captured at
 * construction.
 */
namespace HLAPI.Implementation.CimFrameworkSPIImpl
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using HLAPI.AgentPresence;
    using Intel.Management.Wsman;
    using Intel.Manageability.AgentPresence;
    using Intel.Manageability.CimFrameworkSPIImpl;
    using Intel.Manageability.Exceptions;
    using Intel.Manageability.Impl;

    /// <summary>
    /// Agent definitions as AMT_AgentPresenceWatchdog instances; the watchdog's DeviceID is the
    /// base64 of the application name's bytes.
    /// </summary>
    internal class AgentPresenceRemoteWSMAN : CimFrameworkBase, IAgentPresenceRemote
    {
        private const string WATCHDOG = "AMT_AgentPresenceWatchdog";
        private const string WATCHDOG_SQL = "SELECT * FROM AMT_AgentPresenceWatchdog WHERE DeviceID='{0}'";
        private const string SERVICE_SQL = "SELECT * FROM AMT_AgentPresenceService WHERE Name='Intel(r) AMT Agent Presence Service'";

        /// <summary>
        /// Captured once from the connection address and passed as the origin of every exception
        /// this class throws.
        /// </summary>
        private readonly string machineOrigin;

        public AgentPresenceRemoteWSMAN(AMTInstanceManager context)
        {
            Client = context.WsManClient;
            Connection = context.WsManConnection;
            machineOrigin = context.WsManConnection.Address;
        }

        public List<Agent> GetAllAgents()
        {
            List<Agent> agents = new List<Agent>();
            try
            {
                foreach (IWsmanItem item in Connection.NewReference(WATCHDOG).Enumerate(null, null))
                {
                    IManagedInstance watchdog = item.Object;
                    // Reads the name by decoding the base64 DeviceID and interpreting the
                    // resulting bytes as UTF-8.
                    string name = Encoding.UTF8.GetString(Convert.FromBase64String(watchdog.GetProperty("DeviceID").ToString()));
                    // ushort.Parse throws when an interval is outside 0 to 65535. The catch below
                    // wraps that as GeneralError.
                    Agent agent = new Agent(name, null, ushort.Parse(watchdog.GetProperty("StartupInterval").ToString()),
                        ushort.Parse(watchdog.GetProperty("TimeoutInterval").ToString()));
                    // The firmware numbers the states 0 to 4; WatchdogState has one bit per state.
                    agent.CurrentState = (WatchdogState)(1 << int.Parse(watchdog.GetProperty("CurrentState").ToString()));
                    agents.Add(agent);
                }
            }
            catch (Exception e)
            {
                // Any failure, even on one watchdog, discards the agents already collected. The
                // caller gets an exception, never a partial list.
                throw new AgentPresenceManageabilityException("Failed to get the agents.", "GetAllAgents", machineOrigin, AgentPresenceFailure.GeneralError, string.Empty, e);
            }
            return agents;
        }

        /// <summary>
        /// An existing watchdog gets the new intervals; a new one is created while the firmware
        /// has room. Either way its actions are replaced by the agent's.
        /// </summary>
        public void CreateOrUpdateAgent(Agent agent)
        {
            string deviceId = DeviceId(agent.ApplicationName);
            // The reference is a query by DeviceID, not a handle to a fetched object. After Create
            // it therefore also addresses the newly made watchdog for the action calls below.
            IManagedReference reference = Connection.NewReference(string.Format(WATCHDOG_SQL, deviceId));
            IManagedInstance watchdog;
            try
            {
                watchdog = Find(deviceId);
                if (watchdog == null)
                {
                    // MaxTotalAgents is read and the limit checked only on the create path.
                    // Updating an existing agent never hits the limit.
                    uint max = uint.Parse(Connection.NewReference(SERVICE_SQL).Get().GetProperty("MaxTotalAgents").ToString());
                    // For example, with MaxTotalAgents 4 and four watchdogs present, a fifth agent
                    // is refused with MaxLimitReached.
                    if (GetAllAgents().Count >= max)
                        throw new AgentPresenceManageabilityException("The maximum number of agents is defined.", "CreateOrUpdateAgent", machineOrigin, AgentPresenceFailure.MaxLimitReached, "Delete an agent first.");
                    watchdog = Connection.NewInstance(WATCHDOG);
                    watchdog.SetProperty("DeviceID", deviceId);
                    // A newly created watchdog always starts in state 0.
                    watchdog.SetProperty("CurrentState", "0");
                    SetIntervals(watchdog, agent);
                    Connection.NewReference(WATCHDOG).Create(watchdog);
                }
                else
                {
                    SetIntervals(watchdog, agent);
                    reference.Put(watchdog);
                }

                // All current actions are removed before the agent's actions are added, so the
                // final set equals agent.Actions. An empty Actions list leaves the watchdog with
                // none. If an AddAction call fails partway, only the actions added before it
                // remain.
                reference.InvokeMethod(reference.CreateMethodInput("DeleteAllActions"));
                foreach (AgentAction action in agent.Actions)
                {
                    IManagedInstance input = reference.CreateMethodInput("AddAction");
                    input.SetProperty("OldState", ((int)action.OldState).ToString());
                    input.SetProperty("NewState", ((int)action.NewState).ToString());
                    input.SetProperty("EventOnTransition", action.EventOnTransition ? "true" : "false");
                    reference.InvokeMethod(input);
                }
            }
            catch (AgentPresenceManageabilityException)
            {
                // Rethrown unchanged so that MaxLimitReached is not rewrapped as GeneralError by
                // the handler below.
                throw;
            }
            catch (Exception e)
            {
                throw new AgentPresenceManageabilityException("Failed to create or update the agent " + agent.ApplicationName, "CreateOrUpdateAgent", machineOrigin, AgentPresenceFailure.GeneralError, string.Empty, e);
            }
        }

        public void DeleteAgent(string applicationName)
        {
            string deviceId = DeviceId(applicationName);
            // Find runs before the try, so a query failure here reaches the caller unwrapped. A
            // missing agent is reported as AgentDoesNotExist.
            if (Find(deviceId) == null)
                throw new AgentPresenceManageabilityException("The agent " + applicationName + " does not exist.", "DeleteAgent", machineOrigin, AgentPresenceFailure.AgentDoesNotExist, string.Empty);
            try
            {
                Connection.NewReference(string.Format(WATCHDOG_SQL, deviceId)).Delete();
            }
            catch (Exception e)
            {
                throw new AgentPresenceManageabilityException("Failed to delete the agent " + applicationName, "DeleteAgent", machineOrigin, AgentPresenceFailure.GeneralError, string.Empty, e);
            }
        }

        public void DeleteAllAgents()
        {
            foreach (Agent agent in GetAllAgents())
            {
                // Each listed name is turned back into a key by DeleteAgent. The first failure
                // ends the loop and leaves the remaining agents in place.
                DeleteAgent(agent.ApplicationName);
            }
        }

        private IManagedInstance Find(string deviceId)
        {
            // Returns the first enumerated match, or null when the query yields nothing.
            foreach (IWsmanItem item in Connection.NewReference(string.Format(WATCHDOG_SQL, deviceId)).Enumerate(null, null))
            {
                return item.Object;
            }
            return null;
        }

        private static void SetIntervals(IManagedInstance watchdog, Agent agent)
        {
            watchdog.SetProperty("StartupInterval", agent.StartupInterval.ToString());
            watchdog.SetProperty("TimeoutInterval", agent.TimeoutInterval.ToString());
        }

        private static string DeviceId(string applicationName)
        {
            // The same key is used for queries, creation and deletion, so a name must always
            // convert to the same bytes.
            return Convert.ToBase64String(new NameBytes().Of(applicationName));
        }

        /// <summary>
        /// Gives access to the name conversion the local implementation uses.
        /// </summary>
        private class NameBytes : SharedFunctions
        {
            public byte[] Of(string applicationName)
            {
                return ConvertApplicationNameToByteArray(applicationName);
            }
        }
    }
}
