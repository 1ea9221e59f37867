/*
 * Lists power-package failure kinds, including a failed timeout setting.
 */
namespace Intel.Manageability.Exceptions
{
    public enum PowerPackagesFailures
    {
        GeneralError,
        TimeOutSetError
    }
}
