/*
 * Holds a user name and a SecureString password for firmware calls; Ready is true only when the
 * name is non-empty and the password holds at least one character.
 */
using System.Security;

namespace SynoLor
{
    public class Credentials
    {
        public string User { get; set; }

        public SecureString Password { get; set; }

        public bool Ready {
            get
            {
                return !string.IsNullOrEmpty(User) && Password != null && Password.Length != 0;
            }
        }

        public Credentials(string user, SecureString password)
        {
            User = user;
            Password = password;
        }
    }
}
