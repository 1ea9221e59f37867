/*
 * The form checks of the e-mail settings: an address is a dot-atom local part, "@" and a host name
 * with at least one dot; a host name is one or more labels of letters, digits and inner hyphens
 * (at most 63 characters each, 253 in all) joined by dots, so a dotted IPv4 address passes too.
 */
using System.Text.RegularExpressions;

namespace Intel.EVLEVIA.UI
{
    internal static class MailValidation
    {
        private static readonly Regex LocalPart = new Regex(@"^[A-Za-z0-9!#$%&'*+/=?^_`{|}~-]+(\.[A-Za-z0-9!#$%&'*+/=?^_`{|}~-]+)*$");

        private static readonly Regex HostName = new Regex(@"^(?=.{1,253}$)[A-Za-z0-9]([A-Za-z0-9-]{0,61}[A-Za-z0-9])?(\.[A-Za-z0-9]([A-Za-z0-9-]{0,61}[A-Za-z0-9])?)*$");

        public static bool IsValidEmail(string email)
        {
            if (string.IsNullOrEmpty(email))
            {
                return false;
            }
            int at = email.LastIndexOf('@');
            if (at <= 0)
            {
                return false;
            }
            string domain = email.Substring(at + 1);
            return LocalPart.IsMatch(email.Substring(0, at)) && domain.Contains(".") && IsValidHostName(domain);
        }

        public static bool IsValidHostName(string hostName)
        {
            return !string.IsNullOrEmpty(hostName) && HostName.IsMatch(hostName);
        }
    }
}
