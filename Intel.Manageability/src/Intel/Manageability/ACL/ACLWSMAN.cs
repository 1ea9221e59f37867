/*
 * Manages the user access-control list of an AMT device over WS-Management. Each operation builds
 * a reference to AMT_AuthorizationService (or to AMT_GeneralSettings for the realm), fills the
 * method's input properties, invokes it, and reads ReturnValue as a PT_STATUS. Non-success
 * statuses go to the ACLManager reached through amt.Config.ACL, which also maps a user name or SID
 * to the handle that update, delete and lookup need. Every entry read goes through GetUserEntry,
 * whose result counts as a digest user when a digest user name came back and as a Kerberos user
 * otherwise. Bulk reads first enumerate handles and then fetch each entry, and errors are rethrown
 * as ACLManageabilityException tagged with the calling method and the host.
 */
using System;
using System.Collections.Generic;
using Intel.Management.Wsman;
using Intel.Manageability.Config;
using Intel.Manageability.Exceptions;
using Intel.Manageability.ACL;
using Intel.Management.Wsman.XML;
using Intel.Manageability.CimFrameworkSPIImpl;
using Intel.Manageability.Impl;
using Intel.Manageability.ErrorCodes;


namespace Intel.Manageability.ACL
{
    /// <summary>
    /// This class represent a generic users object
    /// </summary>
    internal class ACLWSMAN : CimFrameworkBase, IACLInternal, IDisposable
    {
        /// <summary>
        /// Format string for a failed entry read: {0} is the verb, {1} the WS-Man method and {2}
        /// the status text, giving for example "Fail to get user information. GetUserAclEntryEx
        /// returned " followed by the text StatusCodes gives for the status.
        /// </summary>
        private readonly string GENERAL_FAILURE_MESSAGE = "Fail to {0} user information. {1} returned {2} ";
        /// <summary>
        /// Text searched for in exception messages by both CreateUser overloads; a message that
        /// contains it is reported as ACLFailures.UserEntryAlreadyExists instead of GeneralError.
        /// </summary>
        private const string ACCESS_DENIED_STR = "The sender was not authorized to access the resource.";

        /// <summary>
        /// Source of the WS-Man client and connection, the device version checked in CreateUser,
        /// and the ACLManager used for handle lookup and status parsing.
        /// </summary>
        private AMTInstanceManager amt;
        /// <summary>
        /// Host name taken from the connection info at construction and put into every exception
        /// this class raises.
        /// </summary>
        private string machineAddress;
        /// <summary>
        /// Created on the first read of the Kerberos property and disposed in Dispose only if it
        /// was created.
        /// </summary>
        private KerberosUser kerberos;
        /// <summary>
        /// Created on the first read of the Digest property and disposed in Dispose only if it was
        /// created.
        /// </summary>
        private DigestUser digest;

        /// <summary>
        /// Makes Dispose idempotent; once set, later Dispose calls return at once.
        /// </summary>
        private bool _disposed = false;

        /// <summary>
        /// Takes the client and connection from the instance manager into the inherited Client and
        /// Connection properties, so every query below runs on the manager's existing WS-Man
        /// session.
        /// </summary>
        public ACLWSMAN(AMTInstanceManager amtInstanceManager)
            : base()
        {
            amt = amtInstanceManager;
            Client = amt.WsManClient;
            Connection = amt.WsManConnection;
            machineAddress = amt.ConnectionInfoEX.Host;
        }

        /// <summary>
        /// Lazily builds the digest user accessor on first access and then keeps returning that
        /// same instance, which shares this object's AMT instance manager.
        /// </summary>
        public UserEntry<DigestEntry> Digest
        {
            get
            {
                if (digest == null)
                {
                    digest = new DigestUser(amt);
                }
                return digest;
            }
            set { }
        }

        /// <summary>
        /// Lazily builds the Kerberos user accessor on first access and then keeps returning that
        /// same instance.
        /// </summary>
        public UserEntry<KerberosEntry> Kerberos
        {
            get
            {
                if (kerberos == null)
                {
                    kerberos = new KerberosUser(amt);
                }
                return kerberos;
            }
            set { }
        }

        /// <summary>
        /// Replaces the admin ACL entry through SetAdminAclEntryEx, sending the new name together
        /// with the digest password bytes encoded as Base64.
        /// </summary>
        public void UpdateAdmin(string newUserName, byte[] digestPassword)
        {
            try
            {
                IManagedReference authorizationService = Connection.NewReference(
                        "SELECT * FROM AMT_AuthorizationService WHERE Name='Intel(r) AMT Authorization Service'");
                IManagedInstance inParams = authorizationService.CreateMethodInput("SetAdminAclEntryEx");
                inParams.SetProperty("Username", newUserName);
                // The password is sent as a Base64 string of the raw bytes the caller supplies;
                // this method does not hash or otherwise transform them.
                inParams.SetProperty("DigestPassword", Convert.ToBase64String(digestPassword));

                IManagedInstance outParams = authorizationService.InvokeMethod(inParams);
                // ReturnValue comes back as text; it is parsed as a uint and cast to PT_STATUS, so
                // a non-numeric value makes uint.Parse throw, and the catch below wraps that
                // failure.
                PT_STATUS status = (PT_STATUS)uint.Parse(outParams.GetProperty("ReturnValue").ToString());
                if (status != PT_STATUS.PT_STATUS_SUCCESS)
                {
                    ((ACLManager)amt.Config.ACL).ParseException(status, "update", "SetAdminAclEntryEx", "UpdateAdmin");
                }
            }
            catch (Exception e)
            {
                // The catch takes every exception, including any raised while the status is
                // handled above, and rethrows it with GeneralError and the inner exception of the
                // caught one.
                throw new ACLManageabilityException(e.Message, "UpdateAdmin", machineAddress, ACLFailures.GeneralError, "", e.InnerException);
            }
        }

        /// <summary>
        /// Reads the admin account's user name through GetAdminAclEntry. The user name is read only
        /// after the status has been handed to ParseException.
        /// </summary>
        public string GetAdmin()
        {
            try
            {
                IManagedReference authorizationService = Connection.NewReference(
                        "SELECT * FROM AMT_AuthorizationService WHERE Name='Intel(r) AMT Authorization Service'");
                IManagedInstance inParams = authorizationService.CreateMethodInput("GetAdminAclEntry");

                IManagedInstance outParams = authorizationService.InvokeMethod(inParams);
                PT_STATUS status = (PT_STATUS)uint.Parse(outParams.GetProperty("ReturnValue").ToString());
                if (status != PT_STATUS.PT_STATUS_SUCCESS)
                {
                    ((ACLManager)amt.Config.ACL).ParseException(status, "get", "GetAdminAclEntry", "GetAdmin");
                }
                // ToString on the WS-Man item yields the name text returned by the device.
                return outParams.GetProperty("Username").ToString();
            }
            catch (Exception e)
            {
                throw new ACLManageabilityException(e.Message, "GetAdmin", machineAddress, ACLFailures.GeneralError, "", e.InnerException);
            }
        }

        /// <summary>
        /// Reads the DigestRealm property straight from the general settings instance with a plain
        /// Get, so no method call or status check is involved.
        /// </summary>
        public string GetDigestRealm()
        {
            try
            {
                IManagedReference generalSettings = Connection.NewReference(
                    "SELECT * FROM AMT_GeneralSettings WHERE InstanceID='Intel(r) AMT: General Settings'");
                // Get fetches the whole settings instance, and only DigestRealm is taken from it.
                IManagedInstance outParams = generalSettings.Get();
                return outParams.GetProperty("DigestRealm").ToString();
            }
            catch (Exception e)
            {
                throw new ACLManageabilityException(e.Message, "GetDigestRealm", machineAddress, ACLFailures.GeneralError, String.Empty, e.InnerException);
            }
        }

        /// <summary>
        /// Public Kerberos lookup by handle. It returns the default KerberosEntry when the handle
        /// belongs to a digest user, meaning a non-empty digest name came back.
        /// </summary>
        public KerberosEntry GetKerberosUser(uint handle)
        {
            try
            {
                string userName;
                byte[] password, kerberosSid;
                uint access;
                uint[] realms;
                GetUserEntry(handle, out userName, out password, out kerberosSid, out access, out realms);

                // A non-empty digest name marks the entry as a digest user, so no Kerberos entry
                // is built from it.
                if (!String.IsNullOrEmpty(userName))
                {
                    // this is a digest user
                    return default(KerberosEntry);
                }

                AccessPermission ap = (AccessPermission)access;
                List<Realm> realmsList = new List<Realm>(Array.ConvertAll(realms, delegate(uint value) { return (Realm)value; }));
                // The raw SID bytes are turned back into the Base64 form that CreateUser and
                // UpdateUser send as KerberosUserSid.
                string sid = Convert.ToBase64String(kerberosSid);

                KerberosEntry KerberosEntry = new KerberosEntry(sid, realmsList, ap);
                return KerberosEntry;
            }
            catch (ACLManageabilityException e)
            {
                throw new ACLManageabilityException(e.Message, "GetKerberosUser", e.MachineOrigin, e.Failure, e.Tip, e.PT_STATUS, e.InnerException);
            }
        }

        /// <summary>
        /// Public digest lookup by handle. It returns the default DigestEntry for a Kerberos user,
        /// meaning a null or empty digest name.
        /// </summary>
        public DigestEntry GetDigestUser(uint handle)
        {
            try
            {
                string userName;
                byte[] password, kerberosSid;
                uint access;
                uint[] realms;
                GetUserEntry(handle, out userName, out password, out kerberosSid, out access, out realms);

                // Null or empty name means the device returned a Kerberos entry.
                if (String.IsNullOrEmpty(userName))
                {
                    // this is a kerberos user
                    return default(DigestEntry);
                }

                AccessPermission ap = (AccessPermission)access;
                List<Realm> realmsList = new List<Realm>(Array.ConvertAll(realms, delegate(uint value) { return (Realm)value; }));

                DigestEntry DigestEntry = new DigestEntry();
                DigestEntry.Access = ap;
                DigestEntry.Realms = realmsList;
                DigestEntry.UserName = userName;
                return DigestEntry;
            }
            catch (ACLManageabilityException e)
            {
                throw new ACLManageabilityException(e.Message, "GetKerberosUser", e.MachineOrigin, e.Failure, e.Tip, e.PT_STATUS, e.InnerException);
            }
        }

        /// <summary>
        /// Returns the digest user name, or for a Kerberos user the Base64 text of its SID, giving
        /// one string key per handle.
        /// </summary>
        public string GetUserNameOrSid(uint handle)
        {
            try
            {
                string userName, sid;
                byte[] password;
                byte[] kerberosSid;
                uint access;
                uint[] realms;
                GetUserEntry(handle, out userName, out password, out kerberosSid, out access, out realms);

                // For a Kerberos entry the SID bytes come from the KerberosUserSid property that
                // GetUserEntry decoded from Base64.
                if (String.IsNullOrEmpty(userName))
                {
                    // this is a kerberos user
                    sid = Convert.ToBase64String(kerberosSid);
                    return sid;
                }

                return userName;

            }
            catch (ACLManageabilityException e)
            {
                throw new ACLManageabilityException(e.Message, "GetUserNameOrSid", e.MachineOrigin, e.Failure, e.Tip, e.PT_STATUS, e.InnerException);
            }
        }

        /// <summary>
        /// Lists the user ACL handles from a single EnumerateUserAclEntries call, which is the
        /// starting point of both bulk reads below.
        /// </summary>
        public uint[] GetAllUsersHandles()
        {
            uint[] handles;
            try
            {
                IManagedReference authorizationService = Connection.NewReference(
                        "SELECT * FROM AMT_AuthorizationService WHERE Name='Intel(r) AMT Authorization Service'");
                IManagedInstance inParams = authorizationService.CreateMethodInput("EnumerateUserAclEntries");
                // Enumeration starts at index 1, and only the handles returned by this one call
                // are collected.
                inParams.SetProperty("StartIndex", "1");

                IManagedInstance outParams = authorizationService.InvokeMethod(inParams);


                PT_STATUS status = (PT_STATUS)uint.Parse(outParams.GetProperty("ReturnValue").ToString());
                if (status != PT_STATUS.PT_STATUS_SUCCESS)
                {
                    ((ACLManager)amt.Config.ACL).ParseException(status, "enumerate", "EnumerateUserAclEntries", "GetAllUsers");
                }

                IWsmanItem item = outParams.GetProperty("Handles");
                // The array is sized from the item count, and each child item is parsed as a uint
                // in order, so an empty Handles item gives an empty array.
                handles = new uint[item.Count];
                int index = 0;
                foreach (IWsmanItem h in item)
                {
                    handles[index++] = uint.Parse(h.ToString());
                }
            }
            catch (Exception e)
            {
                throw new ACLManageabilityException(e.Message, "GetAllUsers", machineAddress, ACLFailures.GeneralError, String.Empty, e.InnerException);
            }
            return handles;
        }

        /// <summary>
        /// Updates an existing Kerberos entry: it resolves the SID to a handle through ACLManager
        /// and sends UpdateUserAclEntryEx with the SID, access and realms. The digestPass argument
        /// is not sent.
        /// </summary>
        public void UpdateUser(KerberosEntry user, byte[] digestPass)
        {
            // Realm enum values are converted to their numeric codes before any remote call, so a
            // null Realms list throws here, outside the try block.
            uint[] realms = Array.ConvertAll(user.Realms.ToArray(), delegate(Realm value) { return (uint)value; });

            try
            {
                // The handle lookup uses the Base64 SID string, the same form GetUserNameOrSid
                // returns for Kerberos users.
                uint handle = ((ACLManager)amt.Config.ACL).GetUserHandle(user.UserNameOrSID);

                IManagedReference authorizationService = Connection.NewReference(
                        "SELECT * FROM AMT_AuthorizationService WHERE Name='Intel(r) AMT Authorization Service'");
                IManagedInstance inParams = authorizationService.CreateMethodInput("UpdateUserAclEntryEx");
                inParams.SetProperty("Handle", handle.ToString());
                // UserNameOrSID is expected to be the Base64 SID text.
                inParams.SetProperty("KerberosUserSid", user.UserNameOrSID);
                inParams.SetProperty("AccessPermission", ((uint)user.Access).ToString());
                foreach (uint r in realms)
                {
                    // Realms is a multi-valued property, so AddProperty appends one value per
                    // realm; for example, realms [2, 5] send two Realms elements, "2" and "5".
                    inParams.AddProperty("Realms", r.ToString());
                }

                IManagedInstance outParams = authorizationService.InvokeMethod(inParams);
                PT_STATUS status = (PT_STATUS)uint.Parse(outParams.GetProperty("ReturnValue").ToString());
                if (status != PT_STATUS.PT_STATUS_SUCCESS)
                {
                    ((ACLManager)amt.Config.ACL).ParseException(status, "update", "UpdateUserAclEntryEx", "UpdateUser");
                }
            }
            catch (ACLManageabilityException e)
            {
                // ACL failures keep their Failure, Tip and PT status and are re-tagged with this
                // method; any other exception becomes GeneralError.
                throw new ACLManageabilityException(e.Message, "UpdateUser", machineAddress, e.Failure, e.Tip, e.PT_STATUS, e.InnerException);
            }
            catch (Exception e)
            {
                throw new ACLManageabilityException(e.Message, "UpdateUser", machineAddress, ACLFailures.GeneralError, String.Empty, e.InnerException);
            }
        }

        /// <summary>
        /// Adds a Kerberos entry with AddUserAclEntryEx. On some failure statuses it falls back to
        /// UpdateUser, so calling it for an existing SID can update that entry instead.
        /// </summary>
        public void CreateUser(KerberosEntry user, byte[] digestPass)
        {
            uint[] realms = Array.ConvertAll(user.Realms.ToArray(), delegate(Realm value) { return (uint)value; });
            try
            {
                IManagedReference authorizationService = Connection.NewReference(
                        "SELECT * FROM AMT_AuthorizationService WHERE Name='Intel(r) AMT Authorization Service'");
                IManagedInstance inParams = authorizationService.CreateMethodInput("AddUserAclEntryEx");
                inParams.SetProperty("KerberosUserSid", user.UserNameOrSID);
                inParams.SetProperty("AccessPermission", ((uint)user.Access).ToString());
                foreach (uint r in realms)
                {
                    inParams.AddProperty("Realms", r.ToString());
                }

                IManagedInstance outParams = authorizationService.InvokeMethod(inParams);
                PT_STATUS status = (PT_STATUS)uint.Parse(outParams.GetProperty("ReturnValue").ToString());
                // SUCCESS needs nothing. INVALID_NAME falls back to UpdateUser on every version.
                // NOT_PERMITTED falls back only when MajorVersion is below 6: NOT_PERMITTED on
                // version 5 calls UpdateUser, while on version 7 it goes to ParseException.
                switch (status)
                {
                    case PT_STATUS.PT_STATUS_SUCCESS:
                        // all went well.
                        break;
                    case PT_STATUS.PT_STATUS_INVALID_NAME:
                        // fall through
                    case PT_STATUS.PT_STATUS_NOT_PERMITTED:
                        // Only NOT_PERMITTED on major version 6 or later reaches ParseException
                        // here; INVALID_NAME never does.
                        if(status == PT_STATUS.PT_STATUS_NOT_PERMITTED && amt.MajorVersion >= 6)
                        {
                            ((ACLManager)amt.Config.ACL).ParseException(status, "create", "AddUserAclEntryEx", "CreateUser");
                            break;
                        }
                        // the AMT spec specifies that we should call UpdateUser() in this case.
                        UpdateUser(user, digestPass);
                        break;
                    default:
                        ((ACLManager)amt.Config.ACL).ParseException(status, "create", "AddUserAclEntryEx", "CreateUser");
                        break;
                }
            }
            catch (ACLManageabilityException e)
            {
                throw new ACLManageabilityException(e.Message, "CreateUser", machineAddress, e.Failure, e.Tip, e.PT_STATUS, e.InnerException);
            }
            catch (Exception e)
            {
                // A non-ACL exception whose message contains the access-denied text is reported as
                // UserEntryAlreadyExists, with that failure name prefixed to the message.
                if (e.Message.Contains(ACCESS_DENIED_STR))
                {
                    throw new ACLManageabilityException(
                        ACLFailures.UserEntryAlreadyExists + ": " + e.Message,
                        "CreateUser", machineAddress, ACLFailures.UserEntryAlreadyExists, String.Empty, e.InnerException);
                }
                throw new ACLManageabilityException(e.Message, "CreateUser", machineAddress, ACLFailures.GeneralError, String.Empty, e.InnerException);
            }
        }

        /// <summary>
        /// Removes an entry by digest name or Base64 SID: it resolves the handle first, then calls
        /// RemoveUserAclEntry with it.
        /// </summary>
        public void DeleteUser(string name)
        {
            try
            {
                // Handle resolution happens before the removal request, so a name with no entry
                // fails in the lookup and not in RemoveUserAclEntry.
                uint handle = ((ACLManager)amt.Config.ACL).GetUserHandle(name);

                IManagedReference authorizationService = Connection.NewReference(
                        "SELECT * FROM AMT_AuthorizationService WHERE Name='Intel(r) AMT Authorization Service'");
                IManagedInstance inParams = authorizationService.CreateMethodInput("RemoveUserAclEntry");
                inParams.SetProperty("Handle", handle.ToString());

                IManagedInstance outParams = authorizationService.InvokeMethod(inParams);
                PT_STATUS status = (PT_STATUS)uint.Parse(outParams.GetProperty("ReturnValue").ToString());
                if (status != PT_STATUS.PT_STATUS_SUCCESS)
                {
                    ((ACLManager)amt.Config.ACL).ParseException(status, "delete", "RemoveUserAclEntry", "DeleteUser");
                }
            }
            catch (ACLManageabilityException e)
            {
                throw new ACLManageabilityException(e.Message, "DeleteUser", machineAddress, e.Failure, e.Tip, e.PT_STATUS, e.InnerException);
            }
            catch (Exception e)
            {
                throw new ACLManageabilityException(e.Message, "DeleteUser", machineAddress, ACLFailures.GeneralError, String.Empty, e.InnerException);
            }
        }

        /// <summary>
        /// Builds the Kerberos user list in two steps: it enumerates all handles, then fetches
        /// every entry one call at a time.
        /// </summary>
        public List<KerberosEntry> GetAllKerbUsers()
        {
            uint[] handles;
            KerberosEntry[] arr;
            List<KerberosEntry> list;

            try
            {
                handles = GetAllUsersHandles();
                // Each handle costs one GetUserAclEntryEx round trip; digest handles come back as
                // default entries.
                arr = Array.ConvertAll(handles, delegate(uint value) { return GetKerberosUserEntry(value); });
                list = new List<KerberosEntry>(arr);
                // Digest users came back as default entries with no SID string, so the
                // null-or-empty check drops them and keeps only real Kerberos users.
                list.RemoveAll(delegate(KerberosEntry val) { return (String.IsNullOrEmpty(val.UserNameOrSID)); });
                return list;
            }
            catch (ACLManageabilityException e)
            {
                throw new ACLManageabilityException(e.Message, "GetAllKerbUsers", machineAddress, e.Failure, e.Tip, e.PT_STATUS, e.InnerException);
            }
            catch (Exception e)
            {
                throw new ACLManageabilityException(e.Message, "GetAllKerbUsers", machineAddress, ACLFailures.GeneralError, String.Empty, e.InnerException);
            }
        }

        /// <summary>
        /// Looks up a Kerberos user by name or Base64 SID through the ACLManager handle lookup. A
        /// digest user found this way yields the default entry.
        /// </summary>
        public KerberosEntry GetKerberosUser(string userName)
        {
            try
            {
                uint handle = ((ACLManager)amt.Config.ACL).GetUserHandle(userName);
                return GetKerberosUserEntry(handle);
            }
            catch (ACLManageabilityException e)
            {
                throw new ACLManageabilityException(e.Message, "GetKerbUser", machineAddress, e.Failure, e.Tip, e.PT_STATUS, e.InnerException);
            }
            catch (Exception e)
            {
                throw new ACLManageabilityException(e.Message, "GetKerbUser", machineAddress, ACLFailures.GeneralError, String.Empty, e.InnerException);
            }

        }

        /// <summary>
        /// Updates a digest entry found by user name. Unlike the Kerberos overload, it sends the
        /// user name and the Base64-encoded password along with access and realms.
        /// </summary>
        public void UpdateUser(DigestEntry user, byte[] digestPass)
        {
            uint[] realms = Array.ConvertAll(user.Realms.ToArray(), delegate(Realm value) { return (uint)value; });
            try
            {
                uint handle = ((ACLManager)amt.Config.ACL).GetUserHandle(user.UserName);

                IManagedReference authorizationService = Connection.NewReference(
                        "SELECT * FROM AMT_AuthorizationService WHERE Name='Intel(r) AMT Authorization Service'");
                IManagedInstance inParams = authorizationService.CreateMethodInput("UpdateUserAclEntryEx");
                inParams.SetProperty("Handle", handle.ToString());
                inParams.SetProperty("DigestUsername", user.UserName);
                // digestPass must not be null, because Convert.ToBase64String throws on null and
                // the catch below reports that as GeneralError.
                inParams.SetProperty("DigestPassword", Convert.ToBase64String(digestPass));
                inParams.SetProperty("AccessPermission", ((uint)user.Access).ToString());
                foreach (uint r in realms)
                {
                    inParams.AddProperty("Realms", r.ToString());
                }

                IManagedInstance outParams = authorizationService.InvokeMethod(inParams);
                PT_STATUS status = (PT_STATUS)uint.Parse(outParams.GetProperty("ReturnValue").ToString());
                if (status != PT_STATUS.PT_STATUS_SUCCESS)
                {
                    ((ACLManager)amt.Config.ACL).ParseException(status, "update", "UpdateUserAclEntryEx", "UpdateUser");
                }
            }
            catch (ACLManageabilityException e)
            {
                throw new ACLManageabilityException(e.Message, "UpdateUser", machineAddress, e.Failure, e.Tip, e.PT_STATUS, e.InnerException);
            }
            catch (Exception e)
            {
                throw new ACLManageabilityException(e.Message, "UpdateUser", machineAddress, ACLFailures.GeneralError, String.Empty, e.InnerException);
            }
        }

        /// <summary>
        /// Adds a digest entry with AddUserAclEntryEx. It uses the same fallback to UpdateUser as
        /// the Kerberos overload, but also checks the update's failure.
        /// </summary>
        public void CreateUser(DigestEntry user, byte[] digestPass)
        {
            uint[] realms = Array.ConvertAll(user.Realms.ToArray(), delegate(Realm value) { return (uint)value; });
            try
            {
                IManagedReference authorizationService = Connection.NewReference(
                        "SELECT * FROM AMT_AuthorizationService WHERE Name='Intel(r) AMT Authorization Service'");
                IManagedInstance inParams = authorizationService.CreateMethodInput("AddUserAclEntryEx");
                inParams.SetProperty("DigestUsername", user.UserName);
                inParams.SetProperty("DigestPassword", Convert.ToBase64String(digestPass));
                inParams.SetProperty("AccessPermission", ((uint)user.Access).ToString());
                foreach (uint r in realms)
                {
                    inParams.AddProperty("Realms", r.ToString());
                }

                IManagedInstance outParams = authorizationService.InvokeMethod(inParams);
                PT_STATUS status = (PT_STATUS)uint.Parse(outParams.GetProperty("ReturnValue").ToString());
                switch(status)
                {
                    case PT_STATUS.PT_STATUS_SUCCESS:
                        // all went well.
                        break;
                    // Same version rule as the Kerberos overload: NOT_PERMITTED on major version 6
                    // or later goes to ParseException, and the other cases try UpdateUser.
                    case PT_STATUS.PT_STATUS_INVALID_NAME:
                        // fall through
                    case PT_STATUS.PT_STATUS_NOT_PERMITTED:
                        if (status == PT_STATUS.PT_STATUS_NOT_PERMITTED && amt.MajorVersion >= 6)
                        {
                            ((ACLManager)amt.Config.ACL).ParseException(status, "create", "AddUserAclEntryEx", "CreateUser");
                            break;
                        }
                        // the AMT spec specifies that we should call UpdateUser() in this case.
                        try
                        {
                            // The update runs in its own try block, so an update failure can be
                            // mapped back to the original create status.
                            UpdateUser(user, digestPass);
                        }
                        catch (ACLManageabilityException e)
                        {
                            // If the update fails because the user name does not exist, the create
                            // status is reported through ParseException instead of the update
                            // error.
                            if (e.Failure == ACLFailures.UserNameDoesNotExists)
                            {
                                ((ACLManager)amt.Config.ACL).ParseException(status, "create", "AddUserAclEntryEx", "CreateUser");
                            }
                            else
                            {
                                // Other update failures are rethrown tagged with AddUserAclEntryEx
                                // and without a PT status, then re-tagged as CreateUser by the
                                // outer catch.
                                throw new ACLManageabilityException(e.Message, "AddUserAclEntryEx", machineAddress, e.Failure, e.Tip, e.InnerException);
                            }
                        }
                        break;
                    default:
                        ((ACLManager)amt.Config.ACL).ParseException(status, "create", "AddUserAclEntryEx", "CreateUser");
                        break;
                }
            }
            catch (ACLManageabilityException e)
            {
                throw new ACLManageabilityException(e.Message, "CreateUser", machineAddress, e.Failure, e.Tip, e.PT_STATUS, e.InnerException);
            }
            catch (Exception e)
            {
                // Only exceptions other than ACLManageabilityException reach this access-denied
                // check.
                if (e.Message.Contains(ACCESS_DENIED_STR))
                {
                    throw new ACLManageabilityException(
                        ACLFailures.UserEntryAlreadyExists + ": " + e.Message,
                        "CreateUser", machineAddress, ACLFailures.UserEntryAlreadyExists, String.Empty, e.InnerException);
                }
                throw new ACLManageabilityException(e.Message, "CreateUser", machineAddress, ACLFailures.GeneralError, String.Empty, e.InnerException);
            }
        }

        /// <summary>
        /// Enumerates all handles, fetches each entry, and keeps only the digest users.
        /// </summary>
        public List<DigestEntry> GetAllDigestUsers()
        {
            uint[] handles;
            DigestEntry[] arr;
            List<DigestEntry> list;
            try
            {
                handles = GetAllUsersHandles();
                arr = Array.ConvertAll(handles, delegate(uint value) { return GetDigestUserEntry(value); });
                list = new List<DigestEntry>(arr);
                // Kerberos entries come back as default DigestEntry values with no user name and
                // are removed here.
                list.RemoveAll(delegate(DigestEntry e) { return (String.IsNullOrEmpty(e.UserName)); });
                return list;
            }
            catch (ACLManageabilityException e)
            {
                throw new ACLManageabilityException(e.Message, "GetAllUsers", machineAddress, e.Failure, e.Tip, e.PT_STATUS, e.InnerException);
            }
            catch (Exception e)
            {
                throw new ACLManageabilityException(e.Message, "GetAllUsers", machineAddress, ACLFailures.GeneralError, String.Empty, e.InnerException);
            }
        }

        /// <summary>
        /// Resolves the user name to a handle and fetches that entry; a Kerberos entry found this
        /// way yields the default DigestEntry.
        /// </summary>
        public DigestEntry GetDigestUser(string userName)
        {
            try
            {
                uint handle = ((ACLManager)amt.Config.ACL).GetUserHandle(userName);
                return GetDigestUserEntry(handle);
            }
            catch (ACLManageabilityException e)
            {
                throw new ACLManageabilityException(e.Message, "GetUser", machineAddress, e.Failure, e.Tip, e.PT_STATUS, e.InnerException);
            }
            catch (Exception e)
            {
                throw new ACLManageabilityException(e.Message, "GetUser", machineAddress, ACLFailures.GeneralError, String.Empty, e.InnerException);
            }
        }

        /// <summary>
        /// Shared reader behind every lookup. It calls GetUserAclEntryEx for one handle and splits
        /// the reply into name, SID, access bits and realm codes, and callers tell digest from
        /// Kerberos by whether userName is null or empty.
        /// </summary>
        private void GetUserEntry(uint handle, out string userName, out byte[] password, out byte[] kerberosSid, out uint access, out uint[] realms)
        {
            // The password is never read from the device; callers always get an empty array.
            // kerberosSid stays null unless the reply carries a SID.
            password = new byte[0];
            kerberosSid = null;
            try
            {
                IManagedReference authorizationService = Connection.NewReference(
                            "SELECT * FROM AMT_AuthorizationService WHERE Name='Intel(r) AMT Authorization Service'");
                IManagedInstance inParams = authorizationService.CreateMethodInput("GetUserAclEntryEx");
                inParams.SetProperty("Handle", handle.ToString());

                IManagedInstance outParams = authorizationService.InvokeMethod(inParams);
                PT_STATUS status = (PT_STATUS)uint.Parse(outParams.GetProperty("ReturnValue").ToString());
                if (status != PT_STATUS.PT_STATUS_SUCCESS)
                {
                    string message = String.Format(GENERAL_FAILURE_MESSAGE, "get", "GetUserAclEntryEx", StatusCodes.ToString(status));
                    throw new ACLManageabilityException(message, "GetUserEntry", machineAddress, ACLFailures.GeneralError, "", (uint)status);
                }

                // A null DigestUsername becomes a null userName, which the callers' IsNullOrEmpty
                // checks take to mean a Kerberos user.
                userName = outParams.GetProperty("DigestUsername").IsNull ? null : outParams.GetProperty("DigestUsername").ToString();
                access = uint.Parse(outParams.GetProperty("AccessPermission").ToString());
                int index = 0;
                IWsmanItem item = outParams.GetProperty("KerberosUserSid");
                // The SID arrives as Base64 text and is stored as raw bytes; callers re-encode it
                // to Base64 for display and lookup.
                if (!item.IsNull)
                {
                    kerberosSid = Convert.FromBase64String(item.ToString());
                }
                item = outParams.GetProperty("Realms");
                // The realms array has one slot per returned value, in reply order, so an empty
                // Realms item gives an empty array.
                realms = new uint[item.Count];
                foreach (IWsmanItem realm in item)
                {
                    realms[index++] = uint.Parse(realm.ToString());
                }
            }
            catch (ACLManageabilityException e)
            {
                throw new ACLManageabilityException(e.Message, "GetUserEntry", machineAddress, e.Failure, e.Tip, e.PT_STATUS, e.InnerException);
            }
            catch (Exception e)
            {
                throw new ACLManageabilityException(e.Message, "GetUserEntry", machineAddress, ACLFailures.GeneralError, String.Empty, e.InnerException);
            }
        }

        /// <summary>
        /// Private counterpart of GetDigestUser(uint) with no exception re-tagging, so errors keep
        /// GetUserEntry as their source. The bulk and by-name digest reads use it.
        /// </summary>
        private DigestEntry GetDigestUserEntry(uint handle)
        {
            string userName;
            byte[] password, kerberosSid;
            uint access;
            uint[] realms;
            GetUserEntry(handle, out userName, out password, out kerberosSid, out access, out realms);

            // A null or empty digest name means the handle holds a Kerberos user, so the default
            // entry is returned.
            if (String.IsNullOrEmpty(userName))
            {
                // this is a kerberos user
                return default(DigestEntry);
            }

            AccessPermission ap = (AccessPermission)access;
            List<Realm> realmsList = new List<Realm>(Array.ConvertAll(realms, delegate(uint value) { return (Realm)value; }));

            DigestEntry DigestEntry = new DigestEntry();
            DigestEntry.Access = ap;
            DigestEntry.Realms = realmsList;
            DigestEntry.UserName = userName;
            return DigestEntry;
        }

        /// <summary>
        /// Private counterpart of GetKerberosUser(uint) without re-tagging, used by GetAllKerbUsers
        /// and the name-based Kerberos lookup.
        /// </summary>
        private KerberosEntry GetKerberosUserEntry(uint handle)
        {
            string userName;
            byte[] password, kerberosSid;
            uint access;
            uint[] realms;
            GetUserEntry(handle, out userName, out password, out kerberosSid, out access, out realms);

            // A present digest name means this handle holds a digest user, so the default entry is
            // returned for later filtering.
            if (!String.IsNullOrEmpty(userName))
            {
                // this is a digest user
                return default(KerberosEntry);
            }

            AccessPermission ap = (AccessPermission)access;
            List<Realm> realmsList = new List<Realm>(Array.ConvertAll(realms, delegate(uint value) { return (Realm)value; }));
            // The SID bytes are encoded to Base64 so that the entry's UserNameOrSID matches what
            // GetUserHandle and UpdateUser expect.
            string sid = Convert.ToBase64String(kerberosSid);

            KerberosEntry KerberosEntry = new KerberosEntry(sid, realmsList, ap);
            return KerberosEntry;
        }

        #region IDisposable Members

        /// <summary>
        /// Standard dispose pattern. The flag is set before any cleanup runs, so a second call does
        /// nothing, and the lazily created accessors are released only when disposing is true.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;
            _disposed = true;

            if (disposing)
            {
                // Either accessor may never have been created if its property was never read,
                // hence the null checks.
                if (kerberos != null)
                {
                    kerberos.Dispose();
                }
                if (digest != null)
                {
                    digest.Dispose();
                }
            }
        }

        /// <summary>
        /// Public entry point that disposes the managed accessors.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Tells the GC that no finalization is needed for this object.
            GC.SuppressFinalize(this);
        }
        #endregion

    }
}
