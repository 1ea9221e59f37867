/*
 * Manages the user access-control list of an AMT device through one SOAP
 * SecurityAdministrationService: the admin account, the digest realm, and digest and Kerberos user
 * entries. The constructor initializes that service with the connection info of the given instance
 * manager, and every later call uses it. The nested DigestUser and KerberosUser classes build
 * UserAclEntryExType requests and pass them to the outer class's private helpers. Those helpers
 * call the service and turn a non-success PT_STATUS into an ACLManageabilityException through
 * ParseException. A user is found by enumerating all handles and fetching each entry until its
 * user name or Base64 SID matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SecurityAdministrationInterface;
using System.Security;
using Manageability = Intel.Manageability;
using HLAPI.General;
using HLAPI.Implementation.CimFrameworkSPIImpl;
using ACL = Intel.Manageability.ACL;
using Intel.Manageability.ACL;
using Intel.Manageability.Exceptions;
using Intel.Manageability.ErrorCodes;

namespace HLAPI.Implementation.EOI_Implementation
{
	internal class EOIACLImpl : IACLImpl
    {
		/// <summary>
		/// Created on first access. The constructor makes that first access, so the service already
		/// exists and is initialized when any other member runs.
		/// </summary>
		public SecurityAdministrationService  SecurityAdministrationService
		{
			get 
			{
				if (_securityAdministrationService == null)
				{
					_securityAdministrationService = new SecurityAdministrationService();
				}
				return _securityAdministrationService;
			}
		}
		private SecurityAdministrationService _securityAdministrationService;

        private KerberosUser kerberos;

        private DigestUser digest;
        /// <summary>
        /// Format arguments, as filled in by ParseException: {0} is the action verb, {1} the
        /// service method name and {2} the status text.
        /// </summary>
        private readonly string GENERAL_FAILURE_MESSAGE = "Fail to {0} user information. {1} returned {2} ";
		public EOIACLImpl(Intel.Manageability.Impl.AMTInstanceManager context)
		{
			SOAPConnection.SOAPServiceInit(SecurityAdministrationService, context.ConnectionInfoEX);
		}
		/// <summary>
		/// Both user views are created lazily and keep a reference back to this instance, so they
		/// share its single service connection.
		/// </summary>
		public UserEntry<Intel.Manageability.ACL.KerberosEntry> Kerberos
		{
			get
			{
				if (kerberos == null)
					kerberos = new KerberosUser(this);
				return kerberos;
			}
			set
			{
        
			}
		}

		public UserEntry<Intel.Manageability.ACL.DigestEntry> Digest
		{
			get
			{
				if (digest == null)
					digest = new DigestUser(this);
				return digest;
			}
			set
			{
			}
		}

		/// <summary>
		/// Sends the new admin user name and digest password in one SetAdminAclEntryEx call.
		/// Exceptions from the call are wrapped in ManageabilityException. The status check sits
		/// outside the try, so a non-success status reaches the caller as an
		/// ACLManageabilityException with GeneralError, not rewrapped.
		/// </summary>
		public void UpdateAdmin(string newUserName, SecureString newPassword, byte[] digestPassword)
		{
            PT_STATUS status;
			try
			{
                AdminAclEntryExType newuser = new AdminAclEntryExType();
                newuser.Username = newUserName;
                newuser.DigestPassword = digestPassword;
				status = (PT_STATUS)SecurityAdministrationService.SetAdminAclEntryEx(newuser);
			}
			catch (Exception ex)
			{
                throw new ManageabilityException("Fail to update Admin user.", ex);
			}
            if (status != PT_STATUS.PT_STATUS_SUCCESS)
            {
                throw new ACLManageabilityException(string.Format("Fail to update Admin user, SetAdminAclEntryEx return {0}.",
                        Manageability.ErrorCodes.StatusCodes.ToString(status)),
                        Manageability.Exceptions.ACLFailures.GeneralError);
            }
		}

		/// <summary>
		/// Follows the same pattern as UpdateAdmin: exceptions from the call are wrapped, and a
		/// non-success status raises GeneralError. Otherwise the out value is returned.
		/// </summary>
		public string GetAdmin()
		{
			string adminUser;
			PT_STATUS status;
			try
			{
				status = (PT_STATUS)SecurityAdministrationService.GetAdminAclEntry(out adminUser);
			}
			catch (Exception ex)
			{
				throw new ManageabilityException("Fail to get Admin user information.", ex);
			}
            if (status != PT_STATUS.PT_STATUS_SUCCESS)
            {
                throw new ACLManageabilityException(string.Format("Fail to get Admin user information, GetAdminAclEntry return {0}.",
                        Manageability.ErrorCodes.StatusCodes.ToString(status)),
                        Manageability.Exceptions.ACLFailures.GeneralError);
            }
			return adminUser;
		}

		/// <summary>
		/// Returns the realm string from GetDigestRealm, with the same error handling as GetAdmin.
		/// </summary>
		public string GetDigestRealm()
		{
			string digestRealm;
            PT_STATUS status;
            try
            {
				status = (PT_STATUS)SecurityAdministrationService.GetDigestRealm(out digestRealm);
            }
            catch (Exception ex)
            {
                throw new ManageabilityException("Faild to get DigestRealm.", ex);
            }
            if (status != PT_STATUS.PT_STATUS_SUCCESS)
            {
                throw new ACLManageabilityException(string.Format("Fail to get DigestRealm. GetDigestRealm returned {0}",
                    Manageability.ErrorCodes.StatusCodes.ToString(status)), ACLFailures.GeneralError);
            }
            return digestRealm;
		}

		/// <summary>
		/// Returns the handles of all user ACL entries from one EnumerateUserAclEntries call; the
		/// two count values are discarded. Callers sort the handles by entry type, because digest
		/// and Kerberos entries both come back in this list.
		/// </summary>
		private uint[] GetHandlesUsers()
		{
			PT_STATUS ret;
			uint totalcount;
			uint notInUse;
			uint[] handles;
			try
			{
                ret = (PT_STATUS)(SecurityAdministrationService.EnumerateUserAclEntries(1u, out totalcount, out notInUse, out handles));
			}
			catch (Exception ex)
			{
				throw new ManageabilityException("Failed to get all ACL users.", ex);
			}
            if (ret != PT_STATUS.PT_STATUS_SUCCESS)
			{
                throw new ACLManageabilityException(string.Format("Failed to get all ACL users. EnumerateUserAclEntries returned {0}",
                    Manageability.ErrorCodes.StatusCodes.ToString(ret)), ACLFailures.GeneralError);
			}
			
			return handles;
		}

		/// <summary>
		/// On a non-success status ParseException always throws, so aclEntry is returned only after
		/// a successful call. That call sits outside the try, so its specific ACL failure reaches
		/// the caller without being wrapped.
		/// </summary>
		private UserAclEntryExType GetAclEntry(uint handle)
		{
			UserAclEntryExType aclEntry;
			PT_STATUS ret;
			try
			{
				ret = (PT_STATUS)SecurityAdministrationService.GetUserAclEntryEx(handle, out aclEntry);
			}
			catch (Exception ex)
			{
				throw new ManageabilityException("Failed to get user information.", ex);
			}
			if (ret != PT_STATUS.PT_STATUS_SUCCESS)
				ParseException(ret, "get", "GetUserAclEntryEx");
			return aclEntry;
		}

		/// <summary>
		/// This is a linear search. Each handle costs one GetUserAclEntryEx call until the first
		/// match, and digest names and Base64 SIDs are compared as the same kind of key. Array.Find
		/// returns 0 when nothing matches, which is reported as UserNameDoesNotExists. Example:
		/// with handles {5, 9} and "bob" stored at 9, GetHandle("bob") fetches 5, then 9, and
		/// returns 9.
		/// </summary>
		private uint GetHandle(string userNameOrSid)
		{
			uint[] handles = GetHandlesUsers();
			uint user = Array.Find(handles, e => userNameOrSid == GetUserNameOrSid(e));
			if (user == 0)
				throw new ACLManageabilityException("Cannot find an appropriate ACL entry for this user",
					ACLFailures.UserNameDoesNotExists);
			return user;
		}
		/// <summary>
		/// Maps a digest entry to the public type by casting each numeric realm to ACL.Realm and
		/// the permission to ACL.AccessPermission. For any other entry type it returns
		/// default(ACL.DigestEntry) instead of throwing.
		/// </summary>
		private ACL.DigestEntry GetDigestUser(uint handle)
		{
			UserAclEntryExType aclEntry=  GetAclEntry(handle);
			if (aclEntry.Item is SecurityAdministrationInterface.UserEntryDigestType)
			{
                List<ACL.Realm> realms = new List<ACL.Realm>(Array.ConvertAll<uint, ACL.Realm>(aclEntry.Realms, realm => (ACL.Realm)realm));
				ACL.DigestEntry entry = new ACL.DigestEntry
				{
					Access = (ACL.AccessPermission)aclEntry.AccessPermission,
					Realms = realms,
					UserName = (aclEntry.Item as UserEntryDigestType).Username
				};
				return entry;
			}
			else
				return default(ACL.DigestEntry);
		}
		/// <summary>
		/// Produces the key that GetHandle compares against: the user name of a digest entry, or
		/// otherwise the SID encoded as Base64.
		/// </summary>
		private string GetUserNameOrSid(uint handle)
		{
			UserAclEntryExType aclEntry = GetAclEntry(handle);
			if (aclEntry.Item is SecurityAdministrationInterface.UserEntryDigestType)
			{
				return ((UserEntryDigestType)aclEntry.Item).Username;
			}
			return Convert.ToBase64String(((UserEntryKerberosType)aclEntry.Item).Sid);
		}
		
		/// <summary>
		/// Kerberos counterpart of GetDigestUser. The SID is exposed as a Base64 string, which
		/// KerberosUser decodes again with Convert.FromBase64String.
		/// </summary>
		private ACL.KerberosEntry GetKerberosUser(uint handle)
		{
			UserAclEntryExType aclEntry = GetAclEntry(handle);
			if (aclEntry.Item is UserEntryKerberosType)
			{
				UserEntryKerberosType userKerr = (aclEntry.Item as UserEntryKerberosType);
				List<ACL.Realm> realms = new List<ACL.Realm>(Array.ConvertAll<uint, ACL.Realm>(aclEntry.Realms, realm => (ACL.Realm)realm));
				return new ACL.KerberosEntry(Convert.ToBase64String(userKerr.Sid), realms, (ACL.AccessPermission)aclEntry.AccessPermission);
			}
			else
				return default(ACL.KerberosEntry);
		}
        /// <summary>
        /// Always throws. Each listed status maps to a specific ACLFailures value, and any other
        /// status maps to GeneralError, so callers never continue past it. Example:
        /// PT_STATUS_DUPLICATE from AddUserAclEntryEx gives "Fail to create user information.
        /// AddUserAclEntryEx returned ..." with UserEntryAlreadyExists.
        /// </summary>
        private void ParseException(PT_STATUS returnValue, string actionName, string methodName)
        {
            if (returnValue == PT_STATUS.PT_STATUS_AUDIT_FAIL)
                throw new ACLManageabilityException(string.Format(GENERAL_FAILURE_MESSAGE, actionName, methodName, StatusCodes.ToString(returnValue)), ACLFailures.AuditLogUserAlreadyExists);
            if (returnValue == PT_STATUS.PT_STATUS_INVALID_REALM)
                throw new ACLManageabilityException(string.Format(GENERAL_FAILURE_MESSAGE, actionName, methodName, StatusCodes.ToString(returnValue)), ACLFailures.InvalidRealm);
            if (returnValue == PT_STATUS.PT_STATUS_DUPLICATE)
                throw new ACLManageabilityException(string.Format(GENERAL_FAILURE_MESSAGE, actionName, methodName, StatusCodes.ToString(returnValue)), ACLFailures.UserEntryAlreadyExists);
            if (returnValue == PT_STATUS.PT_STATUS_INVALID_NAME)
                throw new ACLManageabilityException(string.Format(GENERAL_FAILURE_MESSAGE, actionName, methodName, StatusCodes.ToString(returnValue)), ACLFailures.InvalidUserName);
            if (returnValue == PT_STATUS.PT_STATUS_MAX_LIMIT_REACHED)
                throw new ACLManageabilityException(string.Format(GENERAL_FAILURE_MESSAGE, actionName, methodName, StatusCodes.ToString(returnValue)), ACLFailures.MaxLimitReached);
            // The else pairs only with this last check; every earlier match has already thrown.
            if (returnValue == PT_STATUS.PT_STATUS_NOT_PERMITTED)
                throw new ACLManageabilityException(string.Format(GENERAL_FAILURE_MESSAGE, actionName, methodName, StatusCodes.ToString(returnValue)), ACLFailures.UserIsNotPermitted);
            else
                throw new ACLManageabilityException(string.Format(GENERAL_FAILURE_MESSAGE, actionName, methodName, StatusCodes.ToString(returnValue)), ACLFailures.GeneralError);
        }
		/// <summary>
		/// ParseException throws inside the try. The ACLManageabilityException catch rethrows that
		/// exception, so the general catch does not wrap it as a ManageabilityException.
		/// </summary>
		private void UpdateUserAclEntry(uint handle, UserAclEntryExType user)
		{
			try
			{
				PT_STATUS ret = (PT_STATUS)SecurityAdministrationService.UpdateUserAclEntryEx(handle, user);
				if (ret != PT_STATUS.PT_STATUS_SUCCESS)
				{
					ParseException(ret, "update", "UpdateUserAclEntryEx");
				}
			}
			catch (ACLManageabilityException ex)
			{
				throw ex;
			}
			catch (Exception ex)
			{
				throw new ManageabilityException("Fail to update user information.", ex);
			}
		}
		/// <summary>
		/// Uses the same catch layering as UpdateUserAclEntry. The handle of the new entry is
		/// discarded.
		/// </summary>
		private void CreateUserAclEntry(UserAclEntryExType userAclEntry)
		{
			try
			{
				uint userHandleOut;
				PT_STATUS ret = (PT_STATUS)SecurityAdministrationService.AddUserAclEntryEx(userAclEntry, out userHandleOut);
				if (ret != PT_STATUS.PT_STATUS_SUCCESS)
				{
                    ParseException(ret, "create", "AddUserAclEntryEx");
				}
			}
			catch (ACLManageabilityException ex)
			{
				throw ex;
			}
			catch (Exception ex)
			{
				// A service fault whose message contains this text is reported as an InvalidRealm
				// failure instead of a generic one.
				if (ex.Message.Contains("Failed to parse the request"))
				{
					throw new ACLManageabilityException("This realm is not accessible for the current AMT version", ACLFailures.InvalidRealm);
				}
				throw new ManageabilityException("Fail to create user information", ex);
			}
		}
		/// <summary>
		/// Uses the same status and exception handling as UpdateUserAclEntry, with the handle
		/// usually coming from GetHandle.
		/// </summary>
		private void DeleteUserAclEntry(uint handle)
		{
			try
			{
				PT_STATUS ret = (PT_STATUS)(SecurityAdministrationService.RemoveUserAclEntry(handle));
				if (ret != PT_STATUS.PT_STATUS_SUCCESS)
				{
					ParseException(ret, "delete", "RemoveUserAclEntry");
				}
			}
			catch (ACLManageabilityException ex)
			{
				throw ex;
			}
			catch (Exception ex)
			{
				throw new ManageabilityException("Fail to delete user information.", ex);
			}
		}
		/// <summary>
		/// Digest view of the ACL, where a user is addressed by user name. Create and update send
		/// the name, the caller's digest password, the access permission and the realms converted
		/// to uint.
		/// </summary>
		private class DigestUser : UserEntry<ACL.DigestEntry>
		{
			private EOIACLImpl Outer;
			public DigestUser(EOIACLImpl outer)
			{
				Outer = outer;
			}

			/// <summary>
			/// The entry must already exist under user.UserName, because its handle is found by
			/// that name. Otherwise GetHandle throws UserNameDoesNotExists before any update is
			/// sent.
			/// </summary>
			internal override void UpdateUser(ACL.DigestEntry user, byte[] digestPass)
			{
				UserEntryDigestType userDigest = new UserEntryDigestType();
				userDigest.Username = user.UserName;
				userDigest.DigestPassword = digestPass;

				UserAclEntryExType userAcl = new UserAclEntryExType();
				userAcl.AccessPermission = (AccessPermissionType)user.Access;
                userAcl.Item = userDigest;
                userAcl.Realms = Array.ConvertAll<ACL.Realm,uint>(user.Realms.ToArray(), value => (uint)value);

				uint userHandleOut = Outer.GetHandle(user.UserName);
				Outer.UpdateUserAclEntry(userHandleOut, userAcl);
			}

			/// <summary>
			/// No lookup is made first. If the service answers PT_STATUS_DUPLICATE, it surfaces as
			/// UserEntryAlreadyExists.
			/// </summary>
			internal override void CreateUser(ACL.DigestEntry user, byte[] digestPass)
			{
                UserEntryDigestType userDigest = new UserEntryDigestType();
                userDigest.Username = user.UserName;
                userDigest.DigestPassword = digestPass;
				UserAclEntryExType userAcl = new UserAclEntryExType();
				userAcl.AccessPermission = (AccessPermissionType)user.Access;
                userAcl.Item = userDigest;
                userAcl.Realms = Array.ConvertAll<ACL.Realm, uint>(user.Realms.ToArray(), value => (uint)value);
				Outer.CreateUserAclEntry(userAcl);
			}

			internal override void DeleteUser(string userName)
			{
				uint handle = Outer.GetHandle(userName);
				Outer.DeleteUserAclEntry(handle);
			}

			/// <summary>
			/// Makes one GetUserAclEntryEx call per handle and keeps only entries with a non-empty
			/// user name.
			/// </summary>
			internal override List<ACL.DigestEntry> GetAllUsers()
			{
				List<Intel.Manageability.ACL.DigestEntry> digestUsers = new List<Intel.Manageability.ACL.DigestEntry>();
				uint[] handles = Outer.GetHandlesUsers();
				foreach (uint handle in handles)
				{
					ACL.DigestEntry user = Outer.GetDigestUser(handle);
					if (!string.IsNullOrEmpty(user.UserName))
						digestUsers.Add(user);
				}
				return digestUsers;
			}

			/// <summary>
			/// Throws UserNameDoesNotExists when no entry carries this name.
			/// </summary>
			internal override ACL.DigestEntry GetUser(string userName)
			{
				uint handle = Outer.GetHandle(userName);
				return Outer.GetDigestUser(handle);
			}
		}

		/// <summary>
		/// Kerberos view of the ACL, where a user is addressed by the Base64 form of its SID. That
		/// string is decoded to bytes for requests.
		/// </summary>
		private class KerberosUser : UserEntry<ACL.KerberosEntry>
		{
			private EOIACLImpl Outer;
			public KerberosUser(EOIACLImpl acl)
			{
				Outer = acl;
			}

			/// <summary>
			/// user.UserNameOrSID must be valid Base64, or Convert.FromBase64String throws
			/// FormatException before any service call. The existing entry is then located by the
			/// same string.
			/// </summary>
			internal override void UpdateUser(ACL.KerberosEntry user, byte[] digestPass)
			{
				UserEntryKerberosType entry = new UserEntryKerberosType();
				entry.Sid = Convert.FromBase64String(user.UserNameOrSID);

				UserAclEntryExType acl = new UserAclEntryExType();
				acl.AccessPermission = (AccessPermissionType)user.Access;
                acl.Item = entry;
                acl.Realms = Array.ConvertAll<ACL.Realm, uint>(user.Realms.ToArray(), value => (uint)value);

				uint handle = Outer.GetHandle(user.UserNameOrSID);
				Outer.UpdateUserAclEntry(handle, acl);
			}


			/// <summary>
			/// Decodes the SID the same way as UpdateUser and adds a new entry without checking for
			/// an existing one.
			/// </summary>
			internal override void CreateUser(ACL.KerberosEntry user, byte[] digestPass)
			{
				UserEntryKerberosType entry = new UserEntryKerberosType();
                entry.Sid = Convert.FromBase64String(user.UserNameOrSID);

				UserAclEntryExType acl = new UserAclEntryExType();
				acl.AccessPermission = (AccessPermissionType)user.Access;
				acl.Realms = Array.ConvertAll<ACL.Realm, uint>(user.Realms.ToArray(), value => (uint)value);
                acl.Item = entry;

				Outer.CreateUserAclEntry(acl);
			}

			internal override void DeleteUser(string name)
			{
				uint handle = Outer.GetHandle(name);
				Outer.DeleteUserAclEntry(handle);
			}

			/// <summary>
			/// Filters the same way as DigestUser.GetAllUsers, using the Base64 SID instead of the
			/// user name.
			/// </summary>
			internal override List<ACL.KerberosEntry> GetAllUsers()
			{
				uint[] handles = Outer.GetHandlesUsers();
				List<Intel.Manageability.ACL.KerberosEntry> users = new List<Intel.Manageability.ACL.KerberosEntry>();
				foreach (uint handle in handles)
				{
					ACL.KerberosEntry user = Outer.GetKerberosUser(handle);
					if (!string.IsNullOrEmpty(user.UserNameOrSID))
						users.Add(user);
				}
				return users;
			}

			/// <summary>
			/// userName is compared as a Base64 SID string against each entry's key.
			/// </summary>
			internal override ACL.KerberosEntry GetUser(string userName)
			{
				uint handle = Outer.GetHandle(userName);
				return Outer.GetKerberosUser(handle);
			}

			
		}
    }


}
