/*
 * Lists policy failure kinds, from missing, unchanged or repeated policies to enabled-state,
 * network interface and platform limits.
 */
namespace Intel.Manageability.Exceptions
{
    public enum SDFailures
    {
        PolicyNotFound,
        PolicyNotChanged,
        PolicyAppearesMoreThanOnce,
        PolicyIsAlreadyEnabled,
        NoPolicyIsEnabled,
        NoPolicyIsActive,
        NotEnabledNetworkInterface,
        AMTCapabilitiesLimitation,
        AMTFailure,
        NotSupported,
        InternalError


    }
}
