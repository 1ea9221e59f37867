/*
 * Represents one digest-authenticated user entry and enforces its rules in internal setters: a
 * pattern for user names with a reserved "$$" prefix, a password policy that predefined users
 * skip, and a realm list that may not be empty. The constructor sets the user name before the
 * password, because the password check looks up the stored name. Equality, CompareTo and the hash
 * code all use the user name, the password text and the access permission, and ignore realms.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using Intel.Manageability.Exceptions;

namespace Intel.Manageability.ACL
{
    /// <summary>
    /// Digest entry internal representation.
    /// </summary>
    public struct DigestEntry : ICloneable, IComparable<DigestEntry>
    {
        #region const members

        /// <summary>
        /// The whole name must match. The group repeats 1 to 16 times, and the bracketed class
        /// excludes angle brackets, colon, comma, ampersand and the \x22 character.
        /// </summary>
        private const string USER_NAME_EXPRESSION = @"^(\x21-\x7E|[^<>:,&\x22]){1,16}$";
        /// <summary>
        /// The lookaheads need at least one lowercase letter, one digit and one non-word character,
        /// and the negative lookahead forbids whitespace. Total length must be 7 to 30. For
        /// example, "abc1!xyz" passes, while "abcdefg1" fails because it has no symbol.
        /// </summary>
        private const string PASSWORD_EXPRESSION = @"^(?=(.*[a-z]){1,})(?=(.*[\d]){1,})(?=(.*[\W]){1,})(?!.*\s).{7,30}$";
        private const string INVALID_EXCEPTION = @"{0} is invalid, please check the documentation for further information";
        private const string INVALID_REALM_EXCEPTION = @"{0}: Cannot create a digest user without any realm, please provide user permission.";

        #endregion


        #region private members

        private string userName;
        private System.Security.SecureString password;
        private List<Realm> realms;

        private static string SecureStringToPlain(System.Security.SecureString secure)
        {
            IntPtr bstr = Marshal.SecureStringToBSTR(secure);
            try
            {
                return Marshal.PtrToStringBSTR(bstr);
            }
            finally
            {
                Marshal.ZeroFreeBSTR(bstr);
            }
        }

        #endregion


        #region public members

        /// <summary>
        /// Gets the predefined list of users.
        /// </summary>
        private static List<string> PredefinedUsers
        {
            get
            {
                // A new list is built on every access, so changing the returned list never changes
                // the reserved set.
                return new List<string>() { "$$OsAdmin", "$$uns", "$$eac", "$$3PDS" }; //Not localized
            }
        }

        /// <summary>
        /// User name.
        /// </summary>
        public string UserName
        {
            get
            {
                return userName;
            }

            internal set
            {
                // A name starting with "$$" is allowed only if it is in the predefined list; for
                // example, "$$uns" passes this test and "$$foo" fails it. Every name, reserved or
                // not, must also match the pattern. A null value throws NullReferenceException
                // from StartsWith.
                if ((value.StartsWith("$$") &&
                     !PredefinedUsers.Contains(value)) ||
                    !System.Text.RegularExpressions.Regex.IsMatch(value, USER_NAME_EXPRESSION))
                    throw new ACLManageabilityException(ACLFailures.InvalidUserName + ": " + String.Format(INVALID_EXCEPTION, "User Name"), "Set UserName", string.Empty, ACLFailures.InvalidUserName, string.Empty);  //Not localized

                userName = value;
            }
        }

        /// <summary>
        /// Gets or sets the password.
        /// </summary>
        internal System.Security.SecureString Password
        {
            get
            {
                return password;
            }

            set
            {
                // Predefined users skip the policy, so this check relies on userName already being
                // set. If the password were set before the name, the lookup would see null, which
                // is not in the list, and the policy would apply. The SecureString is turned into
                // a managed string only to run the regex.
                if (!PredefinedUsers.Contains(userName) &&
                    !System.Text.RegularExpressions.Regex.IsMatch(SecureStringToPlain(value), PASSWORD_EXPRESSION))
                    throw new ACLManageabilityException(ACLFailures.InvalidPassword + ": " + String.Format(INVALID_EXCEPTION, "Password"), "Set Password", string.Empty, ACLFailures.InvalidPassword, string.Empty);  //Not localized

                password = value;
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
                // Null and empty lists both throw, so every entry carries at least one realm.
                if (value == null || value.Count == 0)
                    throw new ACLManageabilityException(String.Format(INVALID_REALM_EXCEPTION, ACLFailures.InvalidRealm), "Set Realms", string.Empty, ACLFailures.InvalidRealm, string.Empty);  //Not localized

                realms = value;
            }
        }

        /// <summary>
        /// Gets the access permission type.
        /// </summary>
        public AccessPermission Access { get; internal set; }

        #endregion


        /// <summary>
        /// Constructs a new digest entry.
        /// </summary>
        /// <param name="username">Its Login name.</param>
        /// <param name="password">The user's password.</param>
        /// <param name="realms">All realms (groups) that user belongs.</param>
        /// <param name="access">User's permission.</param>
        public DigestEntry(string username, System.Security.SecureString password, List<Realm> realms, AccessPermission access)
            : this()
        {
            UserName = username;
            Password = password;
            Realms = realms;
            Access = access;
        }

        // IClonable implementation
        #region ICloneable Members

        public object Clone()
        {
            // The clone passes the same Realms list and the same password object to the new entry,
            // and every setter runs again on the way in.
            return new DigestEntry(UserName, Password, Realms, Access);
        }

        #endregion

        #region IComparable<DigestEntry> Members

        /// <summary>
        /// Returns 0 when the name, the password text and the access all match; otherwise orders by
        /// name, then password text, then access. Realms are not compared.
        /// </summary>
        public int CompareTo(DigestEntry other)
        {
            int result = string.Compare(UserName, other.UserName);
            if (result != 0)
                return result;

            result = string.Compare(SecureStringToPlain(Password), SecureStringToPlain(other.Password));
            if (result != 0)
                return result;

            return Access.CompareTo(other.Access);
        }

        #endregion


        // IEquatable<DigestEntry> Members
        #region IEquatable<DigestEntry> Members

        public bool Equals(DigestEntry other)
        {
            return string.Compare(UserName, other.UserName) == 0 &&
                   string.Compare(SecureStringToPlain(Password),
                                   SecureStringToPlain(other.Password)) == 0 &&
                   Access.CompareTo(other.Access) == 0;
        }

        #endregion


        // Overriden members
        #region Overriden members

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
                return false;

            // This is an exact type test, so only a boxed DigestEntry can compare equal. A null
            // argument returns false before GetType is called.
            if (obj.GetType() != typeof(DigestEntry))
                return false;

            return Equals((DigestEntry)obj);
        }

        public static bool operator ==(DigestEntry left, DigestEntry right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(DigestEntry left, DigestEntry right)
        {
            return !left.Equals(right);
        }

        public override int GetHashCode()
        {
            // unchecked lets the multiply-and-xor wrap on overflow instead of throwing. Example:
            // with a name hash of 1 and no password, the result is 1, then 397, then 397 * 397 =
            // 157609 xored with the access hash.
            unchecked
            {
                int result = (userName != null ? userName.GetHashCode() : 0);
                result = (result * 397) ^ (password != null ? SecureStringToPlain(password).GetHashCode() : 0);
                result = (result * 397) ^ Access.GetHashCode();
                return result;
            }
        }

        #endregion
    }
}
