/*
 * Lists the reasons a storage call can fail. No member has an explicit value, so each number is
 * its position, starting at 0 for GeneralError.
 */
namespace Intel.Manageability.Storage
{
    public enum StorageFailure
    {
        GeneralError,
        EnterpriseDoesNotExist,
        ApplicationDoesNotExist,
        InvalidParameter,
        MaxLimitReached,
        InvalidOwner,
        InvalidHandle,
        BlockNotExist,
        InvalidByteCount,
        UnregisteredApplication,
        NonPartnerApplication,
        NotSupported,
        FileDoesNotExist,
        InvalidFileName,
        NotEnoughStorage,
        MemberDoesNotExist,
        BlockLockedByOther,
        MaxFilesLimitReached,
        InvalidName,
        GroupDoesNotExist,
        InvalidByteOffset,
        InvalidRegistrationData,
        InvalidGroupPermissions,
        InvalidMemberCount,
        /// <summary>
        /// New members belong after this one, because inserting earlier shifts every later value.
        /// </summary>
        FlashWriteLimitExceeded
    }
}
