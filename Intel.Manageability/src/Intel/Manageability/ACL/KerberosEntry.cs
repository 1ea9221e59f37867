using System;
using System.Collections.Generic;
using Intel.Manageability.Exceptions;

namespace Intel.Manageability.ACL
{
    public struct KerberosEntry : ICloneable, IComparable<KerberosEntry>
    {
        #region constants members

        /// <summary>
        /// The SID limits count decoded bytes, not base64 characters. MIN_SID_LENGTH of 1 together
        /// with the multiple-of-4 rule makes 4 bytes the shortest length accepted.
        /// </summary>
        private const UInt32 MAX_SID_LENGTH = 28;
        private const UInt32 MIN_SID_LENGTH = 1;
        private const UInt32 VALID_SID_DIVISION_LENGTH = 4;

        private const string INVALID_REALM_EXCEPTION = @"{0}: Cannot create a kerberos user without any realm, please provide user permission.";
        private const string INVALID_USERNAME_EXCEPTION = @"{0}: Kerberos user name must be in domain\user format or SID string (base 64 format)";

        #endregion


        #region private members

        private string userNameOrSID;
        private List<Realm> realms;

        #endregion


        #region public members

        /// <summary>
        /// Gets or sets the user SID.
        /// <remarks>
        /// Login name as in Windows domain format Domain\User.
        /// ex. "DOMAIN\User"
        /// or SID. ex. "WnSFSWKnbkCTuYsOeKjVQw=="
        /// </remarks>
        /// </summary>
        public string UserNameOrSID
        {
            get
            {
                return userNameOrSID;
            }

            internal set
            {
                // Null, empty and malformed names all throw here, so a stored name has always
                // passed the check.
                if (!ValidateKerberosUserName(value))
                    throw new ACLManageabilityException(string.Format(INVALID_USERNAME_EXCEPTION, ACLFailures.InvalidUserName), "Set UserNameOrSID", string.Empty, ACLFailures.InvalidUserName, string.Empty);  //Not localized

                userNameOrSID = value;
            }
        }

        /// <summary>
        /// Gets the realms container.
        /// </summary>
        public List<Realm> Realms
        {
            get
            {
                return realms;
            }

            internal set
            {
                // Null and empty lists throw, so every entry carries at least one realm.
                if (value == null || value.Count == 0)
                    throw new ACLManageabilityException(string.Format(INVALID_REALM_EXCEPTION, ACLFailures.InvalidRealm), "Set Realms", string.Empty, ACLFailures.InvalidRealm, string.Empty);  //Not localized

                realms = value;
            }
        }

        /// <summary>
        /// Gets the access permission type.
        /// </summary>
        public AccessPermission Access { get; internal set; }

        #endregion


        /// <summary>
        /// Constructs a new kerberos entry.
        /// </summary>
        /// <param name="userNameOrSID">Its Login SID.</param>
        /// <param name="realms">All realms (groups) that user belongs.</param>
        /// <param name="access">User's permission.</param>
        public KerberosEntry(string userNameOrSID, List<Realm> realms, AccessPermission access)
            : this()
        {
            UserNameOrSID = userNameOrSID;
            Realms = realms;
            Access = access;
        }

        // IClonable implementation
        #region ICloneable Members

        public object Clone()
        {
            // A new list is built from the realms, so the clone's list can change without touching
            // the original's. The Realm items inside are still shared.
            List<Realm> realms = new List<Realm>(Realms);
            return new KerberosEntry(UserNameOrSID, realms, Access);
        }
        #endregion


        // IComparable<KerberosEntry> Members
        #region IComparable<KerberosEntry> Members

        public int CompareTo(KerberosEntry other)
        {
            int result = string.Compare(UserNameOrSID, other.UserNameOrSID);
            if (result != 0)
                return result;

            return Access.CompareTo(other.Access);
        }

        #endregion


        // IEquatable<KerberosEntry> Members
        #region IEquatable<KerberosEntry> Members

        public bool Equals(KerberosEntry other)
        {
            return string.Compare(UserNameOrSID, other.UserNameOrSID) == 0 &&
                   Access.CompareTo(other.Access) == 0;
        }

        #endregion


        // Overriden members
        #region Overriden members

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
                return false;

            // This is an exact type test, so only a boxed KerberosEntry can be equal, and null
            // returns false first.
            if (obj.GetType() != typeof(KerberosEntry))
                return false;

            return Equals((KerberosEntry)obj);
        }

        public static bool operator ==(KerberosEntry left, KerberosEntry right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(KerberosEntry left, KerberosEntry right)
        {
            return !left.Equals(right);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // unchecked lets the multiply wrap on overflow. A null name adds 0, which leaves
                // only the access hash.
                return ((userNameOrSID != null ? userNameOrSID.GetHashCode() : 0) * 397) ^ Access.GetHashCode();
            }
        }

        #endregion


        #region Private methods

        private static bool ValidateKerberosUserName(string value)
        {
            // Null or empty fails at once.
            if (string.IsNullOrEmpty(value))
                return false;

            if (value.Contains(@"\")) //userNameOrSID is in domain\user format
                return true;

            //userNameOrSID is in SID string (base 64 format)
            try
            {
                // Anything else must decode as base64, and a FormatException becomes false. The
                // byte count must be 1 to 28 and a multiple of 4. Example: a 24-character string
                // ending in "==" decodes to 16 bytes and passes, while 18 bytes would fail the
                // multiple-of-4 test.
                byte[] SID = Convert.FromBase64String(value);
                if (SID.Length < MIN_SID_LENGTH || SID.Length > MAX_SID_LENGTH ||
                    SID.Length % VALID_SID_DIVISION_LENGTH != 0)
                    return false;

                return true;
            }
            catch (FormatException)
            {
                return false;
            }
        }

        #endregion
    }
}
