namespace HLAPI.Wireless
{
    /// <summary>
    /// Which wireless profiles a call applies to.
    /// </summary>
    public enum ProfileTypes
    {
        UserProfiles,
        AdminProfiles,
        Admin1XProfiles,
        AllAdminProfiles,
        AllProfiles
    }
}
