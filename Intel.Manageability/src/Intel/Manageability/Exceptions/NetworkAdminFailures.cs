/*
 * The members take numbers from their order of declaration, starting with GeneralError at 0, so
 * reordering them changes every stored or compared value.
 */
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
        Invalid,
        WIRED_NETWORK_IS_NOT_DISABLED,
        WIRELESS_NETWORK_IS_NOT_DISABLED,
        WIRED_AND_WIRELESS_NETWORKS_ARE_NOT_DISABLED
    }
}
