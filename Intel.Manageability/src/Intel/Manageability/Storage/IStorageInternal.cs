using System;

namespace Intel.Manageability.Storage
{
    /// <summary>
    /// Low-level storage calls. Every session-scoped call needs the sessionHandle returned by
    /// RegisterApplication.
    /// </summary>
    public interface IStorageInternal
    {
        /// <summary>
        /// Same value as IStorage.MTU, exposed as a method.
        /// </summary>
        uint GetMTU();
        /// <summary>
        /// Address of the managed machine these calls go to.
        /// </summary>
        string MachineAddress { get; }

        // Returns:
        //   Current Application Handle
        uint GetCurrentApplicationHandle(string sessionHandle);

        // Returns:
        // unused heap memory
        uint GetBytesAvailable(string sessionHandle);

        // Summary:
        // Call this first in order to execute any other methods and gets back your assigned appHandle
        // chances are you will not need this method at all --this is a startup method and like
        // Enterprise and Vendor is normally done by the Admin application.  In our case it is
        // built in the installer
        // 
        // Parameters:
        // uuid: application ID(MD5/SHA1)
        // vendorName: application vendor name
        // appName: application name
        // enterpriseName: application enterprise name
        //
        // Returns:
        // sessionHandle: unique session handle for this instance of your application
        // appHandle:     unique application handle for your application
        // bytesAvail:  bytes available for your application to allocate (subsequent calls to
        //              this will show decreased available bytes as user allocate blocks on the heap)
        void RegisterApplication(Guid uuid, string vendorName, string appName, string enterpriseName, out string sessionHandle, out uint appHandle, out uint bytesAvailable);

        // Summary:
        // 1. Assigns an application to a block permissions group. The Storage allows actions only if the
        //    application is permitted -this method assigns the apps to the permissions group
        // 2. If list size is 0 then an add applications to storage block assertion will check for App-to-Array-Index mapping
        //
        // Parameters:
        // sessionHandle: unique session handle for this instance of your application
        // blockHandle: block handle
        // permissionsHandle: permission handle
        // apphandles: applications to add
        void AddPermissionsGroupMembers(string sessionHandle, uint blockHandle, uint permissionsHandle, uint[] apphandles);
        //
        // Summary:
        // 1. Remove an application from a block permissions group.
        // 2. If list size is 0 then a remove applications from storage block assertion will check for App-to-Array-Index mapping
        //
        // Parameters:
        // sessionHandle: unique session handle for this instance of your application
        // blockHandle: block handle
        // permissionsHandle: The prohibited permission application/handle
        // apphandles: applications to remove
        void RemovePermissionsGroupMembers(string sessionHandle, uint blockHandle, uint permissionsHandle, uint[] apphandles);

        // Summary:
        // Reads defined number of bytes from a storage block
        //
        // Parameters:
        // sessionHandle: unique session handle for this instance of your application
        // BlockHandle:
        // offset: 0 - blockSize -1 (relative to the start of the specified block)
        // byteCount: number of bytes to read (size of return array)
        //
        // Returns:
        // dataToReturn: data for the caller (the data size will match byteCount)
        void ReadBlock(string sessionHandle, uint blockHandle, uint offset, uint count, out byte[] dataToReturn);

        // Summary:
        //  Writes the given data to the given block at the given offset.
        //
        // Parameters:
        // sessionHandle: unique session handle for this instance of your application
        // BlockHandle: the handle of the block whose data is to be overwritten by this method.
        // offset: 0 - blockSize -1 (relative to the start of the specified block). this is the
        //         starting byte to overwrite
        // data: the data to write to the block.
        //
        // Returns:
        // amountWritten: the amount actually written.
        void WriteBlock(string sessionHandle, uint blockHandle, uint offset, byte[] data, out uint amountWritten);

        // Summary:
        // These lock and unlock for synchronization purposes.
        //
        // Parameters:
        // sessionHandle: unique session handle for this instance of your application
        void LockBlock(string sessionHandle, uint blockHandle);
        /// <summary>
        /// Pair each LockBlock with this call. While a block is held, other sessions get
        /// BlockLockedByOther.
        /// </summary>
        void UnlockBlock(string sessionHandle, uint blockHandle);

        // Summary:
        // These are enumeration commands. Each of these gathers sizes and names for all applications,
        // blocks, and groups
        //
        // Parameters:
        // sessionHandle: unique session handle for this instance of your application
        void GetAllocatedBlocks(string sessionHandle, uint Handle, out uint[] blockHandles);
        /// <summary>
        /// Size is in bytes. Hidden blocks still report their name here.
        /// </summary>
        void GetBlockAttributes(string sessionHandle, uint blockHandle, out uint size, out bool hidden, out string name);
        /// <summary>
        /// Flash write/erase limit. When it is exceeded, writes fail with FlashWriteLimitExceeded.
        /// </summary>
        void GetWriteEraseLimit(out uint writeEraseLimit);
        /// <summary>
        /// Handles of the permission groups on the block. Pass them to
        /// GetPermissionsGroupAttributes.
        /// </summary>
        void GetPermissionsGroups(string sessionHandle, uint blockHandle, out uint[] groupHandles);
        /// <summary>
        /// rawPerm is a numeric permission value; PermissionEnum defines 1 for ReadOnly and 2 for
        /// ReadWrite.
        /// </summary>
        void GetPermissionsGroupAttributes(string sessionHandle, uint blockHandle, uint groupHandle, out string permName, out uint rawPerm);

        // Parameters:
        // sessionHandle: unique session handle for this instance of your application
        void AllocateBlock(string sessionHandle, uint size, bool hidden, string blockName, out uint blockHandle);
        // Summary:
        // 1. This method deallocates an owned block
        // 2. This method deallocates an owned block, which removes the block from heap management.
        //    You cannot call this function for blocks that you didn't allocate unless you have administrator
        //    privileges.
        //
        // Parameters:
        // sessionHandle: unique session handle for this instance of your application
        // BlockHandle:
        void DeallocateBlock(string sessionHandle, uint blockHandle);

        // Summary:
        // Call to release/free your session and app.
        //
        // Parameters:
        // sessionHandle: must match registered handle
        //
        // Remarks:
        // This method doesn't erase the application data, as some other applications may still
        // be running.
        void UnregisterApplication(string sessionHandle);

        // Summary:
        // This kills (permanently, non-resurseciatable) the application. This is not a self destruct
        // because this is another app that has admin permissions killing this app. The data in
        // this app is set to zero and the application can not start again. The next reboot
        // will remove all the data
        // (can be called by an admin or independently killed)
        //
        // Parameters:
        // sessionHandle: unique session handle for this instance of your application
        void RemoveApplication(string sessionHandle);
        /// <summary>
        /// Handles of the applications currently registered.
        /// </summary>
        void GetRegisteredApplications(string sessionHandle, out uint[] appHandles);
        /// <summary>
        /// The parameter named blockHandle is passed here where application attributes are
        /// returned.
        /// </summary>
        void GetApplicationAttributes(string sessionHandle, uint blockHandle, out string vendorName, out string appName);
        /// <summary>
        /// Member count is capped per group, with the owner excluded from the cap.
        /// </summary>
        void GetPermissionsGroupMembers(string sessionHandle, uint blockHandle, uint groupHandle, out uint[] memberHandles);
        /// <summary>
        /// Renames a permission group. Access is not changed.
        /// </summary>
        void SetPermissionsGroupName(string sessionHandle, uint blockHandle, uint permissionsHandle, string name);
        /// <summary>
        /// Renames a block.
        /// </summary>
        void SetBlockName(string sessionHandle, uint blockHandle, string name);
        /// <summary>
        /// Changes only whether the block is hidden.
        /// </summary>
        void SetBlockVisibility(string sessionHandle, uint blockHandle, bool hidden);
        /// <summary>
        /// perm takes the numeric PermissionEnum value. The new group counts toward the per-block
        /// group limit.
        /// </summary>
        void AddPermissionsGroup(string sessionHandle, uint blockHandle, uint perm, string name, out uint groupHandle);
        /// <summary>
        /// The group is identified by the value in perm.
        /// </summary>
        void RemovePermissionsGroup(string sessionHandle, uint blockHandle, uint perm);
        /// <summary>
        /// Enterprise ACL entries. Each handle is passed to GetStorageEaclEntry.
        /// </summary>
        void EnumerateStorageEaclEntries(out uint[] handles);
        // Summary:
        // ret: enterprise name
        void GetStorageEaclEntry(uint handle, out string ret);
        /// <summary>
        /// Admin-only listing of all registered applications, not just this session's.
        /// </summary>
        void AdminGetRegisteredApplications(out uint[] handles);
        // Parameters:
        // attrType: 0x0 = Disabled, 0x6 = Enabled
        // appUuid: arbitrary value
        // applicationName: UTF-8 name associated with the client
        // vendorName: Not Server Side Stored For Client
        // enterpriseName: UTF-8 Enterprise name associated with the client
        // bytesAllocated: number of bytes storage space in use in the application
        // hasActiveSession: if true, a session between a client and the platform is active
        // isPartner: if true, the client is a partner
        void AdminGetApplicationAttributes(uint handle, out uint attrType, out byte[] appUuid, out string applicationName, out string vendorName, out string enterpriseName, out uint bytesAllocated, out bool hasActiveSession, out bool isPartner);
        // Parameters:
        // fpacl_handles: index
        void EnumerateStorageAllocEntries(out uint[] fpacl_handles);
        /// <summary>
        /// Reads one allocation entry. allocationSize is in bytes.
        /// </summary>
        void GetStorageAllocEntry(uint fpaclHandle, out uint attrType, out string appName, out string vendorName, out bool isPartner, out uint allocationSize);
        // Summary:
        // This gets various system policy, essentially global storage attributes
        //
        // Parameters:
        // bytesCapacity: Max memory available to all storage applications, fixed in IBV firmware build.
        // bytesInUse: Total memory actively used by storage applications! This is calculated by adding
        //             all heaps for all applications on the platform.
        // partnerBytesInUse: Currently not implemented
        // nonPartnerBytesCapacity: Currently not implemented, defaults to 1 byte
        //
        // maxApps: Fixed max number of applications that can register at any given time (currently fixed at 64)
        // maxEnterprises: This is an unlimited count maintained in a table.
        // maxPermissionGroupsPerBlock: Fixed max permission groups per block on the platform (currently fixed at 16)
        // maxMembersPerPermissionGroup: Fixed max members per permission group on the platform, not including the owner (currently fixed at 10)
        // nonPartnerMaxByteLimit: Max amount of memory currently allowed for all applications that are non partner applications
        void GetGlobalStorageAttributes(out uint bytesCapacity, out uint bytesInUse, out uint partnerBytesCapacity, out uint partnerBytesInUse, out uint nonPartnerBytesCapacity, out ushort maxApps, out ushort maxActiveStorageSessions, out ushort maxEnterprises, out ushort maxPermissionGroupsPerBlock, out ushort maxMembersPerPermissionGroup, out uint nonPartnerMaxByteLimit);
        // Parameters:
        // handle: index
        void AddStorageEaclEntry(string enterpriseName, out uint handle, out bool isDuplicate);
        /// <summary>
        /// Removes an enterprise entry by the handle from EnumerateStorageEaclEntries.
        /// </summary>
        void RemoveStorageEaclEntry(uint handle);
        // Parameters:
        // handle: index
        // newSize: application allocation adjustment size
        void UpdateStorageFpaclEntry(uint handle, uint newSize);
        /// <summary>
        /// Both limits are in bytes and apply to the whole platform.
        /// </summary>
        void SetGlobalStorageAttributes(uint maxPartnerBytesCapacity, uint maxNonParterByteLimit);
        // Parameters:
        // type: Allocation Type
        // appName: Application Name
        // vedorName: Vendor Name
        // isPartner: Partner Application Type
        // bytesToAllocate: storage space allocate to application (in bytes)
        // fpaclHandle: index
        // isExist: true if entry exist already; false if entry doesn't exist and has been added
        void AddStorageFpaclEntry(string type, string appName, string vendorName, string isPartner, uint bytesToAllocate, out uint fpaclHandle, out bool isExist);
        /// <summary>
        /// Admin removal by handle, so no session of the target application is needed.
        /// </summary>
        void AdminRemoveApplication(uint handle);
        /// <summary>
        /// Removes an allocation entry by the handle from EnumerateStorageAllocEntries.
        /// </summary>
        void RemoveStorageFpaclEntry(uint fpaclHandle);
    }
}
