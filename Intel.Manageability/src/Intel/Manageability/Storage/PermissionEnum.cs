namespace Intel.Manageability.Storage
{
    /// <summary>
    /// Values are sent to firmware as raw numbers, so do not renumber.
    /// </summary>
    public enum PermissionEnum
    {
        /// <summary>
        /// 0 is not a valid permission.
        /// </summary>
        ReadOnly = 1,
        ReadWrite = 2,
    }

    /// <summary>
    /// How a group member is matched against the calling application.
    /// </summary>
    public enum PermissionGroupMemberType
    {
        // remarks: Allows application if a user calls the ‘FilterMatchesApplication’ method.
        FilterMatchesApplication,
        // remarks: Allows application if user calls passed in method.
        FilterMatchesVendorAndEnterprise,
        // remarks: Only allows access when the calling application’s handle matches this handle.
        Application,
    }
}
