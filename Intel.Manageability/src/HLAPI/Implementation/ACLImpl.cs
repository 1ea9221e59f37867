/*
 * Manages AMT user access entries (digest users, Kerberos users and the admin account) by
 * delegating to one of two back ends. The back end is chosen in the constructor from the
 * firmware's major.minor version. Public methods validate or convert their input, call the back
 * end, and rethrow ACL and manageability failures tagged with the public method's name. Digest
 * users and the admin are sent an MD5 hash of user:realm:password, where the realm comes from the
 * back end. Kerberos names containing a backslash are replaced by their Base64 binary SID. Create
 * calls fall back to update when the back end reports that the user already exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Intel.Manageability.ACL;
using Intel.Manageability.Impl;
using Intel.Manageability.Exceptions;
using System.Security.Principal;
using System.Security.Cryptography;
using System.Runtime.InteropServices;

using HLAPI.Implementation.CimFrameworkSPIImpl;
using HLAPI.Implementation.EOI_Implementation;


namespace HLAPI.Implementation
{
    class ACLImpl : BaseImpl, IACL
    {

        #region constatnts

        /// <summary>
        /// Reserved names that ValidateUserName rejects, compared case-insensitively:
        /// ADMINISTRATOR_STR on firmware 3.2 exactly, and ADMIN_STR on any newer firmware.
        /// </summary>
        private const string ADMINISTRATOR_STR = "Administrator";
        private const string ADMIN_STR = "Admin";
        private const string FW_VERSION_ADMINISTRATOR_UNSUPPORTED_STR = "3.2";
        /// <summary>
        /// Firmware below this version may not be given the AuditLog realm; ValidateRealms enforces
        /// this.
        /// </summary>
        private const string FW_VERSION_AUDIT_LOG_SUPPORT_STR = "4.1";
        private const string FW_VERSION_LOCAL_SYSTEM_REALM_UNSUPPORTED_STR = "6.1";
        /// <summary>
        /// This one threshold drives both the back-end choice in the constructor and the
        /// reserved-name check in ValidateUserName.
        /// </summary>
        private const string AMT_VERSION_3_2 = "3.2";

        #endregion

        /// <summary>
        /// Picked in the constructor and never reassigned afterwards; every IACL call goes through
        /// it.
        /// </summary>
        private IACLImpl aclImpl;
        /// <summary>
        /// Holds "major.minor" built from the context. For example, major 4 and minor 0 give "4.0",
        /// which ValidateRealms finds below 4.1.
        /// </summary>
        private String FWVersion = String.Empty;
        private readonly String INVALID_USER_MESSAGE = "User Name is invalid, please check the documentation for further information"; 
        private readonly String INVALID_REALM_MESSAGE = "This realm is not accessible for the current AMT version"; 

        internal ACLImpl(AMTInstanceManager context)
            : base(context)
        {
            // Version 3.2 or newer uses WsmanACLImpl, and anything older uses EOIACLImpl. For
            // example, "3.2" compares equal to AMT_VERSION_3_2 (result 0), so 3.2 itself already
            // takes the Wsman path.
            if (global::Intel.Manageability.Utils.Utils.CompareVersions(String.Concat(context.MajorVersion, ".", context.MinorVersion), AMT_VERSION_3_2) >= 0)
            {
                aclImpl = new WsmanACLImpl(context);
            }
            else
            {
                aclImpl = new EOIACLImpl(context);
            }
            // Stored for the later version checks; it is the same string the back-end choice was
            // made from.
            this.FWVersion = String.Concat(context.MajorVersion, ".", context.MinorVersion);
        }
        

        #region IACL Members

        /// <summary>
        /// Computes the digest hash and validates before trying CreateUser. If the back end reports
        /// UserEntryAlreadyExists, the same entry and hash go to UpdateUser instead, so one call
        /// covers both creating and updating.
        /// </summary>
        public void CreateOrUpdateDigestUser(DigestEntry user)
        {
            // The realm is read from the back end. This call sits outside the try, so an error
            // while hashing is not rewrapped.
            byte[] digestPassodByteArr = ComputeDigestPasswordByteArr(user.UserName, user.Password, aclImpl.GetDigestRealm());
            try
            {
                // Validation throws ACLManageabilityException with InvalidUserName or
                // InvalidRealm. That reaches the catch below and, not being
                // UserEntryAlreadyExists, is rethrown under this method's name.
                ValidateUserName(user.UserName);
                ValidateRealms(user.Realms);
                aclImpl.Digest.CreateUser(user, digestPassodByteArr);
            }
            catch (ACLManageabilityException ex)
            {
                if (ex.Failure == ACLFailures.UserEntryAlreadyExists)
                {
                    // UpdateUser runs inside the catch handler, so its own exceptions propagate
                    // without being wrapped.
                    aclImpl.Digest.UpdateUser(user, digestPassodByteArr);
                }
                else
                    throw new ACLManageabilityException(ex.Message, ex.Failure,
                                                            System.Reflection.MethodBase.
                                                                GetCurrentMethod().Name);
            }
            catch (ManageabilityException exc)
            {

                // Rethrown with the original message and inner exception, recording
                // CreateOrUpdateDigestUser as the method name.
                throw new ManageabilityException(exc.Message, exc.InnerException,
                                                 System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Like the other getters and deletes below, this passes straight to the back end and only
        /// rethrows failures under this method's name; the name itself is not validated.
        /// </summary>
        public DigestEntry GetDigestUser(string userName)
        {

            try
            {
                return aclImpl.Digest.GetUser(userName);
            }
            catch (Intel.Manageability.Exceptions.ACLManageabilityException ex)
            {
                throw new ACLManageabilityException(ex.Message, ex.Failure,
                                                        System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            catch (ManageabilityException exc)
            {
                throw new ManageabilityException(exc.Message, exc.InnerException,
                                                        System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        public void DeleteDigestUser(string userName)
        {
            try
            {
                aclImpl.Digest.DeleteUser(userName);
            }
            catch (Intel.Manageability.Exceptions.ACLManageabilityException ex)
            {
                throw new ACLManageabilityException(ex.Message, ex.Failure,
                                                        System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            catch (ManageabilityException exc)
            {
                throw new ManageabilityException(exc.Message, exc.InnerException,
                                                    System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        public List<DigestEntry> GetAllDigestUsers()
        {
            try
            {
                return aclImpl.Digest.GetAllUsers();
            }
            catch (ACLManageabilityException ex)
            {
                throw new ACLManageabilityException(ex.Message, ex.Failure,
                                                        System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            catch (ManageabilityException exc)
            {
                throw new ManageabilityException(exc.Message, exc.InnerException,
                                        System.Reflection.MethodBase.GetCurrentMethod().Name);
            }

        }

        /// <summary>
        /// Unlike the digest path, there is no reserved-name check and no password hash. Only the
        /// realms are validated, and null is passed where the hash would go.
        /// </summary>
        public void CreateOrUpdateKerberosUser(KerberosEntry user)
        {
            // A name containing a backslash is treated as an account name and replaced by its
            // Base64 SID; anything else is passed on as given. This rewrites the caller's entry
            // object. The translation runs outside the try, so its failures escape unwrapped.
            user.UserNameOrSID = user.UserNameOrSID.Contains("\\") ? GetUserNameSID(user.UserNameOrSID) : user.UserNameOrSID;

            try
            {
                ValidateRealms(user.Realms);
                aclImpl.Kerberos.CreateUser(user, null);
            }
            catch (ACLManageabilityException ex)
            {
                if (ex.Failure == ACLFailures.UserEntryAlreadyExists)
                {
                    aclImpl.Kerberos.UpdateUser(user, null);
                }
                else
                    throw new ACLManageabilityException(ex.Message, ex.Failure,
                                                            System.Reflection.MethodBase.
                                                                GetCurrentMethod().Name);
            }
            catch (ManageabilityException exc)
            {

                throw new ManageabilityException(exc.Message, exc.InnerException,
                                                    System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        public KerberosEntry GetKerberosUser(string userNameOrSID)
        {
            // Same backslash rule as CreateOrUpdateKerberosUser, so callers can pass either an
            // account name or the Base64 SID. Here the caller's string itself is left unchanged.
            string userNameSID = userNameOrSID.Contains("\\") ? GetUserNameSID(userNameOrSID) : userNameOrSID;
            try
            {
                return aclImpl.Kerberos.GetUser(userNameSID);
            }
            catch (Intel.Manageability.Exceptions.ACLManageabilityException ex)
            {
                throw new ACLManageabilityException(ex.Message, ex.Failure,
                                                        System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            catch (ManageabilityException exc)
            {
                throw new ManageabilityException(exc.Message, exc.InnerException,
                                                        System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        public void DeleteKerberosUser(string userNameOrSID)
        {
            string userNameSID = userNameOrSID.Contains("\\") ? GetUserNameSID(userNameOrSID) : userNameOrSID;
            try
            {
                aclImpl.Kerberos.DeleteUser(userNameSID);
            }
            catch (Intel.Manageability.Exceptions.ACLManageabilityException ex)
            {
                throw new ACLManageabilityException(ex.Message, ex.Failure,
                                                        System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            catch (ManageabilityException exc)
            {
                throw new ManageabilityException(exc.Message, exc.InnerException,
                                                    System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        public List<KerberosEntry> GetAllKerberosUsers()
        {
            try
            {
                return aclImpl.Kerberos.GetAllUsers();
            }
            catch (ACLManageabilityException ex)
            {
                throw new ACLManageabilityException(ex.Message, ex.Failure,
                                                        System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            catch (ManageabilityException exc)
            {
                throw new ManageabilityException(exc.Message, exc.InnerException,
                                        System.Reflection.MethodBase.GetCurrentMethod().Name);
            }

        }

        /// <summary>
        /// Sends both the plain password and its digest hash to the back end. Unlike
        /// CreateOrUpdateDigestUser, neither the name nor any realm is validated here.
        /// </summary>
        public void UpdateAdmin(string userName, System.Security.SecureString password)
        {
            byte[] digestPassodByteArr;
            digestPassodByteArr = ComputeDigestPasswordByteArr(userName, password, aclImpl.GetDigestRealm());
            try
            {
                aclImpl.UpdateAdmin(userName, password, digestPassodByteArr);
            }
            catch (ACLManageabilityException ex)
            {
                throw new ACLManageabilityException(ex.Message, ex.Failure,
                                                        System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            catch (ManageabilityException exc)        
            {
                throw new ManageabilityException(exc.Message, exc.InnerException,
                                                    System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        public string GetAdminUser()
        {
            try
            {
                return aclImpl.GetAdmin();
            }
            catch (ACLManageabilityException ex)
            {
                throw new ACLManageabilityException(ex.Message, ex.Failure,
                                                        System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            catch (ManageabilityException exc)
            {
                throw new ManageabilityException(exc.Message, exc.InnerException,
                                        System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }
		
        #endregion

        #region Internal Content

        /// <summary>
        /// Only firmware older than 4.1 restricts realms: there, a list containing AuditLog is
        /// rejected with InvalidRealm. On 4.1 or newer the list is never read, so even null passes;
        /// below 4.1, a null list throws at Contains.
        /// </summary>
        private void ValidateRealms(List<Realm> realms) 
        {
            if (global::Intel.Manageability.Utils.Utils.CompareVersions(FWVersion, FW_VERSION_AUDIT_LOG_SUPPORT_STR) < 0)
            {
                if (realms.Contains(Realm.AuditLog))
                {
                    throw new ACLManageabilityException(INVALID_REALM_MESSAGE,
                                                                    ACLFailures.InvalidRealm);
                }
            }
        }

        /// <summary>
        /// Which name is reserved depends on the version. On "3.2", "administrator" is rejected but
        /// "Admin" passes. On "6.0", "ADMIN" is rejected but "Administrator" passes. Below 3.2,
        /// every name passes.
        /// </summary>
        private void ValidateUserName(String userName)
        {
            if ((global::Intel.Manageability.Utils.Utils.CompareVersions(FWVersion, AMT_VERSION_3_2) == 0 && String.Compare(userName, ADMINISTRATOR_STR, true) == 0) ||
                    (global::Intel.Manageability.Utils.Utils.CompareVersions(FWVersion, AMT_VERSION_3_2) > 0 && String.Compare(userName, ADMIN_STR, true) == 0))
            {
                throw new ACLManageabilityException(INVALID_USER_MESSAGE,
                                                                   ACLFailures.InvalidUserName);
            }
        }

        #region Digest PassWord

        /// <summary>
        /// Returns the raw MD5 digest. ComputeDigestPassword encodes the 16 hash bytes as Base64,
        /// and this method decodes them straight back, so the result is 16 bytes.
        /// </summary>
        private byte[] ComputeDigestPasswordByteArr(String userName, System.Security.SecureString password, string digRealm)
        {
            // Create Digest password string
            string DigestPassStr = ComputeDigestPassword(userName, password, digRealm);

            // Convert Digest password string to byte array
            byte[] DigestPassArr = Convert.FromBase64String(DigestPassStr);

            return DigestPassArr;     
        }

        /// <summary>
        /// Joins user, realm and password with colons and hashes the UTF-8 bytes with MD5. For
        /// example, user "bob", realm "R" and password "pw" hash the text "bob:R:pw".
        /// </summary>
        private string ComputeDigestPassword(string username, System.Security.SecureString pass, string digestRealm)
        {
            // Compute Digest pass string
            IntPtr bstr = Marshal.SecureStringToBSTR(pass);
            String firstCombo;
            try
            {
                firstCombo = username + ":" + digestRealm + ":" + Marshal.PtrToStringBSTR(bstr);
            }
            finally
            {
                // The unmanaged BSTR copy of the password is zeroed and freed even if building the
                // combined string throws.
                Marshal.ZeroFreeBSTR(bstr);
            }

            // Convert 1st string of chars to a byte Array
            byte[] data = StringToByteArr(firstCombo);

            MD5CryptoServiceProvider x = new MD5CryptoServiceProvider();

            // Apply MD5 computation on the byte array
            byte[] firstComboHashed = x.ComputeHash(data);

            // Convert to Base64 string
            return  Convert.ToBase64String(firstComboHashed);
        }

        /// <summary>
        /// Uses UTF-8, so any non-ASCII characters in the name, realm or password become multi-byte
        /// sequences before hashing.
        /// </summary>
        private byte[] StringToByteArr(string str)
        {
            //converts a string to byte array
            System.Text.UTF8Encoding ue = new System.Text.UTF8Encoding();

            return ue.GetBytes(str);
        }

        #endregion

        #region Kerberos 

        /// <summary>
        /// Resolves the account name through Windows to a SecurityIdentifier and returns its binary
        /// form as Base64. A name that cannot be mapped makes Translate throw.
        /// </summary>
        private string GetUserNameSID(string userName)
        {
            NTAccount acc = new NTAccount(userName);
            SecurityIdentifier sid = (SecurityIdentifier)acc.Translate(typeof(SecurityIdentifier));
            // Sized exactly to the SID's binary length, so GetBinaryForm, writing from offset 0,
            // fills the whole array.
            Byte[] arr = new Byte[(uint)sid.BinaryLength];
            sid.GetBinaryForm(arr, 0);

            return Convert.ToBase64String(arr);
        }
        #endregion
        #endregion
    }
}
