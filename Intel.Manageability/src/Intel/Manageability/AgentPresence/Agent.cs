using System.Collections.Generic;
using Intel.Manageability.Exceptions;

namespace Intel.Manageability.AgentPresence
{
    /// <summary>
    /// An agent the firmware watches: its name, the seconds it may take to start and between
    /// heartbeats, the actions on its transitions and, when read back, its watchdog's state.
    /// </summary>
    public class Agent
    {
        /// <summary>
        /// Application names are limited to 16 characters.
        /// </summary>
        private const int MaxApplicationNameLength = 16;

        public Agent(string applicationName, List<AgentAction> actions, ushort startupInterval, ushort timeoutInterval)
        {
            if (string.IsNullOrEmpty(applicationName) || applicationName.Length > MaxApplicationNameLength)
                throw new ManageabilityIllegalInputException("ApplicationName must have 1 to " + MaxApplicationNameLength + " characters.");
            ApplicationName = applicationName;
            Actions = actions ?? new List<AgentAction>();
            StartupInterval = startupInterval;
            TimeoutInterval = timeoutInterval;
            CurrentState = WatchdogState.NotStarted;
        }

        public string ApplicationName { get; private set; }

        public List<AgentAction> Actions { get; private set; }

        public ushort StartupInterval { get; private set; }

        public ushort TimeoutInterval { get; private set; }

        public WatchdogState CurrentState { get; internal set; }
    }
}
