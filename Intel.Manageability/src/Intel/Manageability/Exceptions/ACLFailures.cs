/*
 * Lists failure kinds for access-control user entries: permission, name, password, realm,
 * duplicate and limit errors.
 */
namespace Intel.Manageability.Exceptions
{
    public enum ACLFailures
    {
        UserIsNotPermitted,
        UserNameDoesNotExists,
        InvalidUserName,
        InvalidPassword,
        UserEntryAlreadyExists,
        MaxLimitReached,
        InvalidRealm,
        AuditLogUserAlreadyExists,
        GeneralError
    }
}
