namespace Intel.Manageability.ACL
{
    /// <summary>
    /// From where a user may reach the device.
    /// </summary>
    public enum AccessPermission
    {
        EVLEVIA
    }
}
