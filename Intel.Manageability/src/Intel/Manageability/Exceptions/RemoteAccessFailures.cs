/*
 * Lists remote-access failure kinds for triggers, MPS limits, certificates and parameters.
 */
namespace Intel.Manageability.Exceptions
{
    public enum RemoteAccessFailures
    {
        DuplicateTrigger,
        MPSMaxLimitReached,
        DoesNotExist,
        InvalidCertificate,
        InvalidParameters,
        GeneralError
    }
}
