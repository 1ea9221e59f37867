/*
 * Lists the two failure kinds for general information queries.
 */
namespace Intel.Manageability.Exceptions
{
    public enum GeneralInfoFailure
    {
        GeneralError,
        Unsupported
    }
}
