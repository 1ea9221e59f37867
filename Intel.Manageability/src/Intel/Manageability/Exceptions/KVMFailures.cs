/*
 * Lists KVM failure kinds, covering disabled interfaces, failed state changes, an unset password
 * and illegal input.
 */
namespace Intel.Manageability.Exceptions
{
    public enum KVMFailures
    {
        KVMDisabledInMEBx,
        KVMInterfaceIsDisable,
        KVMRequestStateChangeFailed,
        RFBPasswordWasNotSet,
        KVMError,
        ScreenNotAvailable,
        Notsupported,
        IllegalInput
    }
}
