/*
 * Lists the status codes Intel AMT firmware methods return, as unsigned 32-bit values where 0 is
 * success and each of 1 to 12 names one kind of failure.
 */
namespace Intel.Manageability.ErrorCodes
{
    /// <summary>
    /// Status codes that Intel AMT firmware methods return.
    /// </summary>
    public enum PT_STATUS : uint
    {
        PT_STATUS_SUCCESS = 0,
        PT_STATUS_INTERNAL_ERROR = 1,
        PT_STATUS_INVALID_PARAMETER = 2,
        PT_STATUS_NOT_PERMITTED = 3,
        PT_STATUS_INVALID_NAME = 4,
        PT_STATUS_DUPLICATE = 5,
        PT_STATUS_MAX_LIMIT_REACHED = 6,
        PT_STATUS_NOT_FOUND = 7,
        PT_STATUS_INVALID_REALM = 8,
        PT_STATUS_AUDIT_FAIL = 9,
        PT_STATUS_INVALID_CERT = 10,
        PT_STATUS_APPLICATION_NOT_REGISTERED = 11,
        PT_STATUS_APPLICATION_DOES_NOT_EXIST = 12
    }
}
