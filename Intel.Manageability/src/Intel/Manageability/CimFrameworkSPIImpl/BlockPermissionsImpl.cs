/*
 * Keeps a local copy of one permission group inside a storage block and mirrors each change to the
 * AMT third-party data storage service, using the session, block and permissions handles it was
 * built with. Writes go to the service only when this instance owns the group and has a session.
 * Local fields change only after the service reports success, so a failed call leaves the object
 * as it was. Members are held in a fixed array of eight slots. Filter members are sent to the
 * service as sentinel handle values, and StorageHelper decodes them when it reads a group back.
 */
using System;
using Intel.Manageability.Storage;
using Intel.Manageability.Cim.Typed;
using Intel.Manageability.ErrorCodes;
using Intel.Manageability.Exceptions;

namespace Intel.Manageability.CimFrameworkSPIImpl
{
    internal class BlockPermissionsImpl : IBlockPermissions
    {
        /// <summary>
        /// When StorageHelper.MakePermGroup reads a group back, a handle equal to either value
        /// becomes a filter member, not an application.
        /// </summary>
        internal const uint ISVS_APPLICATION_NAME_FILTER = 0xFFFFFFF0;
        internal const uint ISVS_VENDOR_NAME_FILTER = 0xFFFFFFF1;

        private string _name;
        private PermissionEnum _permission;
        /// <summary>
        /// This is a fixed array of MAXMEMBERS slots. Only the first _memberCount entries are
        /// filled, and the rest stay null.
        /// </summary>
        private PermissionGroupMember[] _members;
        private const int MAXMEMBERS = 8;
        private int _memberCount;
        private UInt32 _permissionsHandle;
        private UInt32 _blockHandle;
        private AMT_ThirdPartyDataStorageService _dataStorageService;
        private string _sessionHandle;
        /// <summary>
        /// This flag, together with a non-null _sessionHandle, decides whether writes reach the
        /// storage service.
        /// </summary>
        private bool _amOwner;

        internal UInt32 PermissionsHandle
        {
            get
            {
                return _permissionsHandle;
            }
        }

        /// <summary>
        /// Validates the member, encodes it as a single handle, optionally pushes it to the
        /// service, and only then appends it locally. With sendToAMT false, or when this instance
        /// is not the owner or has no session, the member is only recorded locally.
        /// StorageHelper.MakePermGroup passes false to load members that are already stored. Any
        /// exception leaves the list unchanged.
        /// </summary>
        internal void AddNewMember(PermissionGroupMember newMember, bool sendToAMT)
        {
            if (newMember == null)
            {
                throw new ManageabilityException("AddMember: newMember parameter is null");
            }
            // The ninth add fails here because the array holds MAXMEMBERS (8) entries. This check
            // also keeps the indexed write at the end of the method in bounds.
            if (_memberCount >= MAXMEMBERS)
            {
                throw new ManageabilityException("AddMember: Member list for group " + Name + " is already full: " + StatusCodes.ToString(PT_STATUS.PT_STATUS_MAX_LIMIT_REACHED));
            }

            UInt32[] tmp = new UInt32[1];
            if (newMember.MemberType == PermissionGroupMemberType.Application)
            {
                if (newMember.Application.HandleValid == false)
                {
                    throw new ManageabilityException("AddMember: application handle is not marked as valid");
                }
                tmp[0] = newMember.Application.Handle;
            }
            else
            {
                // Any member that is neither an application nor an application-name filter is
                // encoded as the vendor-name filter.
                if (newMember.MemberType == PermissionGroupMemberType.FilterMatchesApplication)
                {

                    tmp[0] = ISVS_APPLICATION_NAME_FILTER;
                }
                else
                {
                    tmp[0] = ISVS_VENDOR_NAME_FILTER;
                }
            }

            // Without ownership or a session, the service call is skipped instead of throwing,
            // unlike RemoveMember.
            if (_amOwner && (_sessionHandle != null))
            {
                if (sendToAMT)
                {
                    PT_STATUS retValue = (PT_STATUS)_dataStorageService.AddPermissionsGroupMembers(_sessionHandle, _blockHandle, _permissionsHandle, tmp);
                    if (retValue != PT_STATUS.PT_STATUS_SUCCESS)
                    {
                        throw new ManageabilityException("AddPermissionsGroupMembers failed: " + StatusCodes.ToString(retValue));
                    }
                }
            }

            // The member is appended only after the service accepts it, so a rejected member is
            // never stored locally.
            _members[_memberCount++] = newMember;
        }

        #region IBlockPermissions Members

        ///// <summary>
        ///// Return a group of access group members.
        ///// </summary>
        public PermissionGroupMember[] GroupMembers
        {
            get
            {
                // Returns the internal array itself, trailing null slots included. Use MemberCount
                // for the number of valid entries.
                return _members;
            }
        }

        ///// <summary>
        ///// Get how many members in this access group.
        ///// </summary>
        public int MemberCount
        {
            get
            {
                return _memberCount;
            }

        }

        /// <summary>
        /// Add a new member to a access group. The service will set the new
        /// group of members on a permission block.
        /// </summary>
        /// <param name="newMember">A new permission group member object</param>
        /// <remarks>If services has already reaches the member binding limit, the error code will be PT_STATUS_FILE_FULL.
        /// In this case the function return error code will be PT_STATUS_MAX_LIMIT_REACHED.
        /// If the new access group member is a client application, the application must be registered with the AMT service before
        /// add to this access group</remarks>
        public void AddMember(PermissionGroupMember newMember)
        {
            // Pushes the change to the service whenever this instance owns the group and has a
            // session.
            AddNewMember(newMember, true);
        }

        /// <summary>
        /// Remove a member from this permission group
        /// </summary>
        /// <param name="oldMember">member to remove.</param>
        /// <remarks>If removing the member whom you own it, the PT_STATUS_NO_ACCESS error code will be returned. If 
        /// the member is not found and removed, the PT_STATUS_NOT_FOUND error code will be returned.
        /// </remarks>
        public void RemoveMember(PermissionGroupMember oldMember)
        {
            // Unlike AddNewMember, removal refuses outright without ownership and a session.
            if (_amOwner == false || _sessionHandle == null)
            {
                throw new ManageabilityException("RemoveMember: am not block owner");
            }

            UInt32[] tmp = new UInt32[1];
            if (oldMember.MemberType == PermissionGroupMemberType.Application)
            {
                if (oldMember.Application.HandleValid == false)
                {
                    throw new ManageabilityException("RemoveMember: application handle is not marked as valid");
                }
                tmp[0] = oldMember.Application.Handle;
            }
            else
            {
                if (oldMember.MemberType == PermissionGroupMemberType.FilterMatchesApplication)
                {
                    tmp[0] = ISVS_APPLICATION_NAME_FILTER;
                }
                else
                {
                    tmp[0] = ISVS_VENDOR_NAME_FILTER;
                }
            }

            // Test streams...
            PermissionGroupMember[] newMembers = new PermissionGroupMember[MAXMEMBERS];

            // i walks the old entries and j is the next free slot in the copy. On a match, j--
            // followed by j++ leaves j where it was, so that entry is dropped. Every matching
            // entry is dropped, duplicates included. Filter members built by
            // StorageHelper.MakePermGroup have a null Application, so removing such a filter drops
            // every filter member of that type. Example: removing F from [A, F, B] leaves [A, B]
            // with j = 2.
            int i = 0;
            int j = 0;
            while (i < _memberCount)
            {
                if (_members[i].Application == oldMember.Application && _members[i].MemberType == oldMember.MemberType)
                {
                    j--;
                }
                else
                {
                    newMembers[j] = _members[i];
                }
                i++; j++;
            }

            // The filtered copy is built before this call but installed only after it, so a failed
            // call leaves _members and _memberCount untouched.
            PT_STATUS retValue = (PT_STATUS)_dataStorageService.RemovePermissionsGroupMembers(_sessionHandle, _blockHandle, _permissionsHandle, tmp);
            if (retValue != PT_STATUS.PT_STATUS_SUCCESS)
            {
                throw new ManageabilityException("RemovePermissionsGroupMembers failed: " + StatusCodes.ToString(retValue));
            }

            _members = newMembers;
            _memberCount = j;
        }
        #endregion

        public PermissionEnum Permission
        {
            get
            {
                return _permission;
            }
            set
            {
                // Ownership is checked first, then the session. The stored value changes only
                // after the service reports success.
                if (_amOwner == false)
                {
                    throw new ManageabilityException("Cannot set permission value on permissions group: not owner");
                }

                if (_sessionHandle != null)
                {
                    PT_STATUS retValue = (PT_STATUS)_dataStorageService.SetPermissionsGroupPermissions(_sessionHandle, _blockHandle, _permissionsHandle, (UInt32)value);
                    if (retValue != PT_STATUS.PT_STATUS_SUCCESS)
                    {
                        throw new ManageabilityException("SetPermissionsGroupPermissions failed: " + StatusCodes.ToString(retValue));
                    }
                    _permission = value;
                }
                else
                {
                    throw new ManageabilityException("Cannot change permission value of permission that you don't own");
                }
            }
        }
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                // The name is validated before ownership is checked, so a name that is empty or
                // longer than 16 chars raises the validation error even for a non-owner.
                StorageHelper.CheckStringValue("permission group name", value, StorageHelper.CheckString.EmptyNotAllowed, StorageHelper.MAX_PERMISSION_NAME);
                if (_amOwner == false)
                {
                    throw new ManageabilityException("Cannot set the name on permissions group: not owner");
                }
                if (_sessionHandle != null)
                {
                    PT_STATUS retValue = (PT_STATUS)_dataStorageService.SetPermissionsGroupName(_sessionHandle, _blockHandle, _permissionsHandle, value);
                    if (retValue != PT_STATUS.PT_STATUS_SUCCESS)
                    {
                        throw new ManageabilityException("SetPermissionsGroupName failed: " + StatusCodes.ToString(retValue));
                    }
                    _name = value;
                }
                else
                {
                    throw new ManageabilityException("Cannot change name of permission group that you don't own");
                }
            }
        }

        /// <summary>
        /// Creates a new blank BlockPermissionGroup object with a name and a permission enum value.
        /// </summary>
        /// <param name="name">the permission group name.</param>
        /// <param name="perm">Parameter to give the information if the access
        /// group has to be restrict permissions or give permissions</param>
        internal BlockPermissionsImpl(string name, PermissionEnum perm, string sessionHandle, AMT_ThirdPartyDataStorageService dataStorageService, UInt32 blockHandle, UInt32 permissionsHandle, bool amOwner)
        {
            // Only the name is validated here, and no service call is made. The group starts with
            // no members, which StorageHelper.MakePermGroup then fills in.
            StorageHelper.CheckStringValue("name", name, StorageHelper.CheckString.EmptyNotAllowed, StorageHelper.MAX_PERMISSION_NAME);
            _dataStorageService = dataStorageService;
            _sessionHandle = sessionHandle;
            _blockHandle = blockHandle;
            _permissionsHandle = permissionsHandle;
            _members = new PermissionGroupMember[MAXMEMBERS];
            _memberCount = 0;
            _permission = perm;
            _name = name;
            _amOwner = amOwner;
        }

        /// <summary>
        /// Identity rests on the permissions handle alone, so hashing and equality ignore name,
        /// permission and members.
        /// </summary>
        public override int GetHashCode()
        {
            return _permissionsHandle.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            BlockPermissionsImpl right = obj as BlockPermissionsImpl;

            if ((object)right == null)
            {
                return false;
            }

            return _permissionsHandle == right._permissionsHandle;;
        }

        public static bool operator ==(BlockPermissionsImpl left, BlockPermissionsImpl right)
        {
            // The object casts make these plain reference null checks. Written as left == null,
            // they would call this operator again and recurse without end. Two nulls compare
            // equal, while null and non-null do not.
            if ((object)left == null)
            {
                return (object)right == null;
            }
            return left.Equals(right);
        }

        public static bool operator !=(BlockPermissionsImpl left, BlockPermissionsImpl right)
        {
            if ((object)left == null)
            {
                return (object)right != null;
            }
            return !left.Equals(right);
        }
    }
}
