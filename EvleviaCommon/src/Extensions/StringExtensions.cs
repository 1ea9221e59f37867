using System.Security;

namespace EvleviaCommon.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Copies the characters of a string into a SecureString.
        /// </summary>
        /// <param name="source">The string to copy.</param>
        /// <param name="makeReadOnly">Whether the SecureString is made read-only once filled.</param>
        /// <returns>The SecureString holding the characters of the source.</returns>
        public static SecureString ToSecureString(this string source, bool makeReadOnly)
        {
            var secureString = new SecureString();
            foreach (var c in source)
            {
                secureString.AppendChar(c);
            }

            if (makeReadOnly)
            {
                secureString.MakeReadOnly();
            }

            return secureString;
        }
    }
}
