/*
 * Describes a monitored helper program by name, two time limits and a current state, and lets
 * callers check it and compare agents by value. Valid checks only the name. Equality, the hash
 * code and both operators all use the name and the two timeouts, so agents that differ only in
 * State count as equal.
 */
using System;

namespace SynoLor
{
    public class Agent : IEquatable<Agent>
    {
        /// <summary>
        /// Valid rejects names longer than this, so a 16-character name passes and a 17-character
        /// one fails.
        /// </summary>
        public const Int32 MaxApplicationNameLength = 16;
        private string m_ApplicationName;
        private UInt16 m_StartupTimeout;
        private UInt16 m_HeartbeatTimeout;
        private AgentState m_State;

        public string ApplicationName { get { return m_ApplicationName; } set { m_ApplicationName = value; } }

        public UInt16 StartupTimeout { get { return m_StartupTimeout; } set { m_StartupTimeout = value; } }

        public UInt16 HeartbeatTimeout { get { return m_HeartbeatTimeout; } set { m_HeartbeatTimeout = value; } }

        public AgentState State { get { return m_State; } set { m_State = value; } }

        public bool Valid
        {
            get
            {
                // A null or empty name also fails, but timeouts and state are not checked, so zero
                // timeouts still pass.
                if (string.IsNullOrEmpty(ApplicationName) || (ApplicationName.Length > MaxApplicationNameLength)) return false;
                return true;
            }
        }

        public Agent(string applicationName, UInt16 startupTimeout, UInt16 heartbeatTimeout, AgentState state)
        {
            ApplicationName = applicationName;
            StartupTimeout = startupTimeout;
            HeartbeatTimeout = heartbeatTimeout;
            State = state;
        }

        public Agent(string applicationName, UInt16 startupTimeout, UInt16 heartbeatTimeout)
        {
            ApplicationName = applicationName;
            StartupTimeout = startupTimeout;
            HeartbeatTimeout = heartbeatTimeout;
            // Agents built without a state start as NotStarted.
            State = AgentState.NotStarted;
        }

        public bool Equals(Agent other)
        {
            if (ReferenceEquals(other, null)) return false;
            return (ApplicationName == other.ApplicationName) &&
                (HeartbeatTimeout == other.HeartbeatTimeout) && (StartupTimeout == other.StartupTimeout);
        }

        public override Int32 GetHashCode()
        {
            // Combines the same three fields that Equals compares, so equal agents always get
            // equal hashes, as dictionaries and sets require.
            return ApplicationName.GetHashCode() ^ HeartbeatTimeout.GetHashCode() ^ StartupTimeout.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            Agent a = obj as Agent;
            return (!ReferenceEquals(a, null)) && (Equals(a));
        }

        public static bool operator ==(Agent a1, Agent a2)
        {
            // The same reference, including both null, is equal; exactly one null is unequal, so
            // Equals is never called on null.
            if (ReferenceEquals(a1, a2)) return true;
            if ((ReferenceEquals(a1, null)) || (ReferenceEquals(a2, null))) return false;
            return a1.Equals(a2);
        }

        public static bool operator !=(Agent a1, Agent a2)
        {
            return !(a1 == a2);
        }
    }
}
