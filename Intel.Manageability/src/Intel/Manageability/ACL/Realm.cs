namespace Intel.Manageability.ACL
{
    /// <summary>
    /// Firmware realms a user may be granted; the values are the firmware's realm numbers.
    /// </summary>
    public enum Realm : uint
    {
        AuditLog = 20,
        RestrictedPrimitivesKvm = 24,
        RestrictedPrimitivesOobOpenCloseTransitions = 25,
        RestrictedPrimitivesAlarmClock = 26,
        PowerManagementOobGoCs3AndCs5 = 27,
        PowerManagementOobGoCs0 = 28,
        GeneralReadPublicAndPrivateHeader = 29,
        AgentPresencePresenceManagement = 30
    }
}
