/*
 * Lists host-based setup failures: unsupported setup or failed unprovisioning.
 */
namespace Intel.Manageability.Exceptions
{
    public enum HBPFailures
    {
        HostBasedSetupNotSupported,
        UnprovisionFailed 
    }
}
