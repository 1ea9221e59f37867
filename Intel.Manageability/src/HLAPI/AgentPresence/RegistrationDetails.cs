namespace HLAPI.AgentPresence
{
    /// <summary>
    /// Data structure holding the Local Registration Details
    /// </summary>
    internal class RegistrationDetails
    {
        /// <summary>
        /// Holds the values of one local registration. The class has no logic of its own.
        /// </summary>
        internal uint SessionNumber { set; get; }
        internal ushort HeartbeatTime { set; get; }
        internal string deviceId { set; get; }

        public RegistrationDetails()
        {
        }
    }
}
