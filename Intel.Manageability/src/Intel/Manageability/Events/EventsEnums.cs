namespace Intel.Manageability.Events
{
    /// <summary>
    /// Defines place for SenderID in an event. 
    /// </summary>
    public enum SenderIDPlacing
    {
        /// <summary>
        /// SenderID placed in HTTP
        /// </summary>
        HTTPHeader,
        /// <summary>
        /// SenderID placed in ReferenceParameter
        /// </summary>
        ReferenceParameter,
        /// <summary>
        /// No SenderID was found, so its place cannot be told
        /// </summary>
        Unknown
    }
    /// <summary>
    /// Defines SenderIDType value. I.E what type of information
    /// will be placed in SenderID.
    /// </summary>
    public enum SenderIDType
    {
        /// <summary>
        /// Sends FQDN
        /// </summary>
        FQDN,
        /// <summary>
        /// send UUID
        /// </summary>
        UUID,
        /// <summary>
        /// Sends Current growing address of the subscriber in the form of 
        /// an HTTP Header
        /// </summary>
        CurrentAddress,
        /// <summary>
        /// No preferred sender ID
        /// </summary>
        None
    }
}
