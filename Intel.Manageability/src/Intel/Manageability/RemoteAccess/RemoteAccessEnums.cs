namespace Intel.Manageability.RemoteAccess
{
    /// <summary>
    /// Represents the trigger type.
    /// </summary>
    public enum TriggerType
    {
        /// <summary>
        /// User initiated.
        /// </summary>
        UserInitiated,
        /// <summary>
        /// Alert.
        /// </summary>
        Alert,
        /// <summary>
        /// Periodic.
        /// </summary>
        Periodic
    }

    /// <summary>
    /// Represents the permission of the user initiated trigger.
    /// </summary>
    public enum UserInitiatedPermission
    {
        /// <summary>
        /// Disable any user initiated connection to CIRA.
        /// </summary>
        DisableAll = 0x8000,
        
        /// <summary>
        /// Enable user initiated from the BIOS only.
        /// </summary>
        EnableFromBiosOnly = 0x8001,
        
        /// <summary>
        /// Enable user initiated from the OS only.
        /// </summary>
        EnableFromOperationSystemOnly = 0x8002,
        
        /// <summary>
        /// Enable any user initiated connection to CIRA.
        /// </summary>
        EnableAll = 0x8003
    }
    internal enum AuthenticationMethod
    {
        /// <summary>
        /// TLSMutualWithUserNameAndPassword
        /// </summary>
        UserName_Password = 2,
        /// <summary>
        /// TLSMutual
        /// </summary>
        TLSMutual = 1
    }
}
