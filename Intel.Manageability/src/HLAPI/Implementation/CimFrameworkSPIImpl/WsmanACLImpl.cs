/*
 * Manages the user access-control list of a remote management engine over WS-Management, through
 * an AMT_AuthorizationService object that is created on first use with the client taken from the
 * AMTInstanceManager. The nested KerberosUser and DigestUser classes provide create, read, update
 * and delete for SID-based and name-based entries, and both call back into the outer instance for
 * the shared service, the handle lookup and the error mapping. Reads go by handle: GelAllUsers
 * enumerates handles, GetUserEntry fetches one entry, and GetUserACLHandle searches the handles
 * for a name. Non-success status codes become ACLManageabilityException, and WSManException is
 * rethrown as ManageabilityException with the same message and inner exception.
 */
namespace HLAPI.Implementation.CimFrameworkSPIImpl
{
    using Intel.Manageability.Cim.Typed;
    using Intel.Manageability.CimFrameworkSPIImpl;
    using Intel.Manageability.Exceptions;
    using Intel.Manageability.Impl;
    using System;
    using System.Collections.Generic;    
    using Microsoft.Win32;
    using Intel.Manageability.ACL;
    using Intel.Manageability.ErrorCodes;
    using System.Security;
    using Intel.Manageability.WSManagement;

    internal class WsmanACLImpl : CimFrameworkBase, IACLImpl
    {
        /// <summary>
        /// Format with {0} as the action verb, {1} as the remote method name and {2} as the status
        /// text, e.g. "Fail to get user information. GetAdminAclEntry returned " followed by the
        /// status string.
        /// </summary>
        private readonly string GENERAL_FAILURE_MESSAGE = "Fail to {0} user information. {1} returned {2} ";
        private readonly string USER_NAME_DOES_NOT_EXIST_MESSAGE = "Cannot find an appropriate ACL entry for this user name";
        /// <summary>
        /// Substring looked for in a WSManException message during CreateUser; when present, the
        /// failure is reported as UserEntryAlreadyExists instead of a generic
        /// ManageabilityException.
        /// </summary>
        private const string ACCESS_DENIED_STR = "AccessDenied";
        
        
        private AMT_AuthorizationService authorizationService;
        private KerberosUser kerberos;
        private DigestUser digest;

        /// <summary>
        /// Built lazily on the first get and bound to Client, so Client must already be set; the
        /// empty setter ignores any assignment.
        /// </summary>
        private AMT_AuthorizationService AuthorizationService
        {
            get
            {
                if (authorizationService == null)
                {
                    authorizationService = new AMT_AuthorizationService(Client);
                    AMT_AuthorizationService.CimKeys cim_authorizationServiceKeys = new AMT_AuthorizationService.CimKeys();
                    cim_authorizationServiceKeys.Name = "Intel(r) AMT Authorization Service";
                }                
                return authorizationService;
            }
            set { }
        }

        /// <summary>
        /// Lazily creates a single KerberosUser per instance, holding a reference back to this
        /// object; assignments are discarded by the empty setter.
        /// </summary>
        public UserEntry<KerberosEntry> Kerberos
        {
            get
            {
                if (kerberos == null)
                {
                    kerberos = new KerberosUser(this);
                }
                return kerberos;
            }
            set { }
        }

        /// <summary>
        /// Same lazy pattern as Kerberos, with one DigestUser per instance.
        /// </summary>
        public UserEntry<DigestEntry> Digest
        {
            get
            {
                if (digest == null)
                {
                    digest = new DigestUser(this);
                }
                return digest;
            }
            set { }
        }

            
        /// <summary>
        /// Client is set here and read later by the lazy AuthorizationService getter, so
        /// construction must come before any ACL call.
        /// </summary>
        public WsmanACLImpl(AMTInstanceManager context)
        {
            Client = context.WsManClient;
        }
        
        /// <summary>
        /// Sends the user name and the digest password bytes to SetAdminAclEntryEx; any status
        /// other than success becomes GeneralError, with the status text in the message.
        /// </summary>
        public void UpdateAdmin(string userName, SecureString password, byte[] digestPassword)
        {
            try
            {
                PT_STATUS result = (PT_STATUS)AuthorizationService.SetAdminAclEntryEx(userName, digestPassword);
                if (result != PT_STATUS.PT_STATUS_SUCCESS)
                {
                    throw new ACLManageabilityException(String.Format(GENERAL_FAILURE_MESSAGE, "update", "SetAdminAclEntryEx", StatusCodes.ToString(result)), ACLFailures.GeneralError);
                }
            }
            catch (WSManException ex)
            {
                throw new ManageabilityException(ex.Message, ex.InnerException);   
            }
        }

        /// <summary>
        /// userName is assigned by the remote call; on a non-success status the method throws
        /// before returning it.
        /// </summary>
        public string GetAdmin()
        {
            String userName;
            try
            {
                PT_STATUS result = (PT_STATUS)AuthorizationService.GetAdminAclEntry(out userName);
                if (result != PT_STATUS.PT_STATUS_SUCCESS)
                {
                    throw new ACLManageabilityException(String.Format(GENERAL_FAILURE_MESSAGE, "get", "GetAdminAclEntry", StatusCodes.ToString(result)), ACLFailures.GeneralError);
                }
            }
            catch (WSManException ex)
            {
                throw new ManageabilityException(ex.Message, ex.InnerException);
            }
            return userName;
        }

        /// <summary>
        /// Reads the general-settings instance selected by a fixed InstanceID key and returns its
        /// digest realm; unlike the other calls, no status check or exception rewrapping happens
        /// here.
        /// </summary>
        public string GetDigestRealm()
        {
            AMT_GeneralSettings amt_generalSettings = new AMT_GeneralSettings(Client);
            AMT_GeneralSettings.CimKeys amt_generalSettingsKeys = new AMT_GeneralSettings.CimKeys();
            amt_generalSettingsKeys.InstanceID = "Intel(r) AMT: General Settings";
            amt_generalSettings.Get(amt_generalSettingsKeys);

            return amt_generalSettings.DigestRealm;
        }

        /// <summary>
        /// Always throws. Callers invoke it only after a non-success status, and it maps known
        /// statuses to specific ACLFailures values, e.g. PT_STATUS_DUPLICATE becomes
        /// UserEntryAlreadyExists; any other status falls through to GeneralError.
        /// </summary>
        private void ParseException(PT_STATUS returnValue, String actionName, String methodName) 
        {
            if (returnValue == PT_STATUS.PT_STATUS_AUDIT_FAIL)
            {
                throw new ACLManageabilityException(String.Format(GENERAL_FAILURE_MESSAGE, actionName, methodName, StatusCodes.ToString(returnValue)), ACLFailures.AuditLogUserAlreadyExists);
            }
            if (returnValue == PT_STATUS.PT_STATUS_INVALID_REALM)
            {
                throw new ACLManageabilityException(String.Format(GENERAL_FAILURE_MESSAGE, actionName, methodName, StatusCodes.ToString(returnValue)), ACLFailures.InvalidRealm);
            }
            if (returnValue == PT_STATUS.PT_STATUS_DUPLICATE)
            {
                throw new ACLManageabilityException(String.Format(GENERAL_FAILURE_MESSAGE, actionName, methodName, StatusCodes.ToString(returnValue)), ACLFailures.UserEntryAlreadyExists);
            }
            if (returnValue == PT_STATUS.PT_STATUS_INVALID_NAME)
            {
                throw new ACLManageabilityException(String.Format(GENERAL_FAILURE_MESSAGE, actionName, methodName, StatusCodes.ToString(returnValue)), ACLFailures.InvalidUserName);
            }
            if (returnValue == PT_STATUS.PT_STATUS_MAX_LIMIT_REACHED)
            {
                throw new ACLManageabilityException(String.Format(GENERAL_FAILURE_MESSAGE, actionName, methodName, StatusCodes.ToString(returnValue)), ACLFailures.MaxLimitReached);
            }
            if (returnValue == PT_STATUS.PT_STATUS_NOT_PERMITTED)
            {
                throw new ACLManageabilityException(String.Format(GENERAL_FAILURE_MESSAGE, actionName, methodName, StatusCodes.ToString(returnValue)), ACLFailures.UserIsNotPermitted); 
            }
            throw new ACLManageabilityException(String.Format(GENERAL_FAILURE_MESSAGE, actionName, methodName, StatusCodes.ToString(returnValue)), ACLFailures.GeneralError); 
        }

        /// <summary>
        /// Enumerates all handles, then fetches entries in order until GetUserName matches, so each
        /// handle checked costs one remote call. Array.Find returns 0 when nothing matches, and 0
        /// is reported as UserNameDoesNotExists. Because GetUserName yields the Base64 SID for
        /// entries without a name, Kerberos callers must pass the SID in Base64 form.
        /// </summary>
        private uint GetUserACLHandle(string userName)
        {
            uint[] entries = GelAllUsers();

            uint handle = Array.Find<uint>(entries, e => GetUserName(e) == userName);
            if (handle == 0)
            {
                throw new ACLManageabilityException(USER_NAME_DOES_NOT_EXIST_MESSAGE, ACLFailures.UserNameDoesNotExists);
            }

            return handle;
        }

        /// <summary>
        /// Thin wrapper over GetUserAclEntryEx that fills all five out values; a non-success status
        /// becomes GeneralError.
        /// </summary>
        private void GetUserEntry(uint handle, out string userName, out byte[] password, out byte[] kerberosSid, out uint access, out uint[] realms)
        {
            try
            {
                PT_STATUS returnValue = (PT_STATUS)AuthorizationService.GetUserAclEntryEx(handle, out userName, out password, out kerberosSid, out access, out realms);
                if (returnValue != PT_STATUS.PT_STATUS_SUCCESS)
                {
                    throw new ACLManageabilityException(String.Format(GENERAL_FAILURE_MESSAGE, "get", "GetUserAclEntryEx", StatusCodes.ToString(returnValue)), ACLFailures.GeneralError);
                }
            }
            catch (WSManException e)
            {
                throw new ManageabilityException(e.Message, e.InnerException);
            }
        }

        /// <summary>
        /// An entry without a user name, such as a SID-only entry, comes back as an empty
        /// DigestEntry, which DigestUser.GetAllUsers later drops.
        /// </summary>
        private DigestEntry GetDigestUserEntry(uint handle)
        {
            string name;
            byte[] password;
            byte[] sid;
            uint access;
            uint[] realms;

            GetUserEntry(handle, out name, out password, out sid, out access, out realms);

            if (string.IsNullOrEmpty(name))
            {
                return new DigestEntry();
            }
            
            // The raw access value goes through int to AccessPermission, and each realm number is
            // cast to Realm without range checks.
            AccessPermission perm = (AccessPermission)(int)access;
            
            List<Realm> converted = new List<Realm>(Array.ConvertAll<uint, Realm>(realms, delegate(uint value) { return (Realm)value; }));

            return new DigestEntry
            {
                Access = perm,
                Realms = converted,
                UserName = name
            };
        }

        /// <summary>
        /// Returns an empty KerberosEntry whenever the fetched entry has a user name, so only
        /// nameless entries are converted, with their SID bytes encoded as Base64 for the entry.
        /// </summary>
        private KerberosEntry GetKerberosUserEntry(uint handle)
        {
            string name;
            byte[] password;
            byte[] sid;
            uint access;
            uint[] realms;

            GetUserEntry(handle, out name, out password, out sid, out access, out realms);

            if (!string.IsNullOrEmpty(name))
            {
                return new KerberosEntry();
            }

            AccessPermission perm = (AccessPermission)(int)access;

            List<Realm> converted = new List<Realm>(Array.ConvertAll<uint, Realm>(realms, delegate(uint value) { return (Realm)value; }));

            string sidString = Convert.ToBase64String(sid);
            return new KerberosEntry(sidString, converted, perm);
        }

        /// <summary>
        /// Yields the entry's name if it has one, otherwise the Base64 text of its SID;
        /// GetUserACLHandle compares against this value.
        /// </summary>
        private string GetUserName(uint handle)
        {
            string name;
            byte[] password;
            byte[] sid;
            uint access;
            uint[] realms;

            GetUserEntry(handle, out name, out password, out sid, out access, out realms);

            if (!string.IsNullOrEmpty(name))
            {
                return name;
            }

            return Convert.ToBase64String(sid);
        }

        /// <summary>
        /// Passes 1 as the first argument to EnumerateUserAclEntries and returns only the handle
        /// array; the two counts it reports are not used.
        /// </summary>
        private uint[] GelAllUsers()
        {
            uint numericalHandleCount;
            uint unicodeHandleCount;
            uint[] allUsers;
            try
            {
                PT_STATUS result = (PT_STATUS)AuthorizationService.EnumerateUserAclEntries(1, out numericalHandleCount, out unicodeHandleCount, out allUsers);
                if (result != PT_STATUS.PT_STATUS_SUCCESS)
                {
                    throw new ACLManageabilityException(String.Format(GENERAL_FAILURE_MESSAGE, "enumerate", "EnumerateUserAclEntries", StatusCodes.ToString(result)), ACLFailures.GeneralError);
                }
            }
            catch (WSManException ex)
            {
                throw new ManageabilityException(ex.Message, ex.InnerException);
            }
            return allUsers;
        }

        /// <summary>
        /// Kerberos entries are keyed by SID: UserNameOrSID holds the SID as Base64, and the name
        /// and password arguments of the remote calls are passed as null.
        /// </summary>
        public class KerberosUser : UserEntry<KerberosEntry> 
        {
            private WsmanACLImpl Outer;

            public KerberosUser(WsmanACLImpl outer) 
            {
                Outer = outer;
            }
            /// <summary>
            /// The SID is decoded from Base64 before the lookup, so a non-Base64 UserNameOrSID
            /// fails in Convert before any remote call. The handle lookup runs outside the try, so
            /// its own exceptions pass through unchanged. digestPass is not sent for Kerberos
            /// entries.
            /// </summary>
            internal override void UpdateUser(KerberosEntry user, byte[] digestPass)
            {
                uint[] realms = Array.ConvertAll(user.Realms.ToArray(), delegate(Realm value) { return (uint)value; });
                byte[] sid = Convert.FromBase64String(user.UserNameOrSID);

                uint handle = Outer.GetUserACLHandle(user.UserNameOrSID);
                try
                {
                    PT_STATUS result = (PT_STATUS)Outer.AuthorizationService.UpdateUserAclEntryEx(handle, null, null, sid, (uint)user.Access, realms);
                    if (result != PT_STATUS.PT_STATUS_SUCCESS)
                    {
                        Outer.ParseException(result, "update", "UpdateUserAclEntryEx");
                    }
                }
                catch (WSManException ex)
                {
                    throw new ManageabilityException(ex.Message, ex.InnerException);
                }
            }

            /// <summary>
            /// The new handle returned by AddUserAclEntryEx is not kept; a non-success status is
            /// turned into an exception by ParseException.
            /// </summary>
            internal override void CreateUser(KerberosEntry user, byte[] digestPass)
            {
                uint[] realms = Array.ConvertAll(user.Realms.ToArray(), delegate(Realm value) { return (uint)value; });

                byte[] sid = Convert.FromBase64String(user.UserNameOrSID);

                try
                {
                    uint handle;
                    PT_STATUS result = (PT_STATUS)Outer.AuthorizationService.AddUserAclEntryEx(null, null, sid, (uint)user.Access, realms, out handle);
                    if (result != PT_STATUS.PT_STATUS_SUCCESS)
                    {
                        Outer.ParseException(result, "create", "AddUserAclEntryEx");                        
                    }
                }
                catch (WSManException ex)
                {
                    if (ex.Message.Contains(ACCESS_DENIED_STR))
                    {
                        throw new ACLManageabilityException(ex.Message, ACLFailures.UserEntryAlreadyExists);
                    }
                    else
                    {
                        throw new ManageabilityException(ex.Message, ex.InnerException);
                    }
                }
            }

            /// <summary>
            /// name must be the value GetUserName produces, i.e. the Base64 SID for a nameless
            /// entry.
            /// </summary>
            internal override void DeleteUser(string name)
            {
                uint handle = Outer.GetUserACLHandle(name);

                try
                {
                    PT_STATUS result = (PT_STATUS)Outer.AuthorizationService.RemoveUserAclEntry(handle);
                    if (result != PT_STATUS.PT_STATUS_SUCCESS)
                    {
                        Outer.ParseException(result, "delete", "RemoveUserAclEntry");
                    }
                }
                catch (WSManException ex)
                {
                    throw new ManageabilityException(ex.Message, ex.InnerException);
                }
            }
            
            /// <summary>
            /// Fetches every entry, one remote call per handle; entries that have a user name
            /// become empty and are removed by the RemoveAll filter.
            /// </summary>
            internal override List<KerberosEntry> GetAllUsers()
            {
                uint[] allUsers = Outer.GelAllUsers();
                KerberosEntry[] entries = Array.ConvertAll<uint, KerberosEntry>(allUsers, delegate(uint value) { return Outer.GetKerberosUserEntry(value); });
                List<KerberosEntry> rv = new List<KerberosEntry>(entries);
                rv.RemoveAll(val => string.IsNullOrEmpty(val.UserNameOrSID));
                return rv;
            }
            
            /// <summary>
            /// Throws UserNameDoesNotExists when no entry matches; otherwise the entry is fetched a
            /// second time for conversion.
            /// </summary>
            internal override KerberosEntry GetUser(string userName)
            {
                uint handle = Outer.GetUserACLHandle(userName);
                return Outer.GetKerberosUserEntry(handle);
            }
        }

        /// <summary>
        /// Digest entries are keyed by user name; the SID argument of the remote calls is passed as
        /// null.
        /// </summary>
        public class DigestUser : UserEntry<DigestEntry> 
        {
            private WsmanACLImpl Outer;
            public DigestUser(WsmanACLImpl outer) 
            {
                Outer = outer;
            }

            /// <summary>
            /// The handle is found by the same UserName that is sent with the new digest password,
            /// so this call cannot rename an entry.
            /// </summary>
            internal override void UpdateUser(DigestEntry user, byte[] digestPass)
            {
                uint[] realms = Array.ConvertAll(user.Realms.ToArray(), delegate(Realm value) { return (uint)value; });                
                
                uint handle = Outer.GetUserACLHandle(user.UserName);
                
                try
                {
                    PT_STATUS result = (PT_STATUS)Outer.AuthorizationService.UpdateUserAclEntryEx(handle, user.UserName, digestPass, null, (uint)user.Access, realms);
                    if (result != PT_STATUS.PT_STATUS_SUCCESS)
                    {
                        Outer.ParseException(result, "update", "UpdateUserAclEntryEx");                        
                    }
                }
                catch (WSManException ex)
                {
                    throw new ManageabilityException(ex.Message, ex.InnerException);
                }                
            }

            /// <summary>
            /// An "AccessDenied" WSManException is reported as UserEntryAlreadyExists; any other
            /// WSManException is rethrown as ManageabilityException.
            /// </summary>
            internal override void CreateUser(DigestEntry user, byte[] digestPass)
            {
                uint[] realms = Array.ConvertAll(user.Realms.ToArray(), delegate(Realm value) { return (uint)value; });
                
                try
                {
                    uint handle;
                    PT_STATUS result = (PT_STATUS)Outer.AuthorizationService.AddUserAclEntryEx(user.UserName, digestPass, null, (uint)user.Access, realms, out handle);
                    if (result != PT_STATUS.PT_STATUS_SUCCESS)
                    {
                        Outer.ParseException(result, "create", "AddUserAclEntryEx");
                    }
                }
                catch (WSManException ex)
                {
                    if (ex.Message.Contains(ACCESS_DENIED_STR))
                    {
                        throw new ACLManageabilityException(ex.Message, ACLFailures.UserEntryAlreadyExists);
                    }
                    else
                    {
                        throw new ManageabilityException(ex.Message, ex.InnerException);
                    }
                }                
            }

            /// <summary>
            /// Same flow as the Kerberos delete, but the lookup key is a plain user name.
            /// </summary>
            internal override void DeleteUser(string user)
            {
                uint handle = Outer.GetUserACLHandle(user);

                try
                {
                    PT_STATUS result = (PT_STATUS)Outer.AuthorizationService.RemoveUserAclEntry(handle);
                    if (result != PT_STATUS.PT_STATUS_SUCCESS)
                    {
                        Outer.ParseException(result, "delete", "RemoveUserAclEntry");                        
                    }
                }
                catch (WSManException ex)
                {
                    throw new ManageabilityException(ex.Message, ex.InnerException);
                }
            }

            /// <summary>
            /// One remote fetch per handle; SID-only entries come back empty and are removed by the
            /// RemoveAll filter.
            /// </summary>
            internal override List<DigestEntry> GetAllUsers()
            {
                uint[] allUsers = Outer.GelAllUsers();
                DigestEntry[] entries = Array.ConvertAll<uint, DigestEntry>(allUsers, delegate(uint value) { return Outer.GetDigestUserEntry(value); });
                List<DigestEntry> rv = new List<DigestEntry>(entries);
                rv.RemoveAll(e => string.IsNullOrEmpty(e.UserName));                
                return rv;
            }

            /// <summary>
            /// A matching name always has a handle, so the entry returned here is not the empty
            /// placeholder.
            /// </summary>
            internal override DigestEntry GetUser(string userName)
            {
                uint handle = Outer.GetUserACLHandle(userName);
                return Outer.GetDigestUserEntry(handle);
            }
        }
    }
}
