/*
 * Declares the back end that ACLImpl delegates to: settable digest and Kerberos user stores, admin
 * update and read, and the digest realm that ACLImpl hashes passwords with.
 */
using System;

using Intel.Manageability.ACL;
using Intel.Manageability.Exceptions;
using Intel.Manageability;

namespace HLAPI.Implementation.CimFrameworkSPIImpl
{
    internal interface IACLImpl
    {
        #region Public Changeble

        UserEntry<DigestEntry> Digest { get; set; }

        UserEntry<KerberosEntry> Kerberos { get; set; }

        #endregion

        #region Public methods

        void UpdateAdmin(string newUserName, System.Security.SecureString newPassword, Byte[] digestPassword);

        string GetAdmin();

        string GetDigestRealm();

        #endregion
    }
}
