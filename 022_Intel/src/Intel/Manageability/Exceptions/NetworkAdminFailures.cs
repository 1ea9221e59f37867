namespace Intel.Manageability.Exceptions
{
    /// <summary>
    /// Failures for Network Admin operations.
    /// </summary>
    public enum NetworkAdminFailures
    {
        GeneralError,
        NotSupported,
        WirelessNotSupported,
        IPv6NotSupported,
        Invalid
    }
}
