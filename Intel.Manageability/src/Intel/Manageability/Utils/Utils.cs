using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text.RegularExpressions;

namespace Intel.Manageability.Utils
{
    /// <summary>
    /// Helpers shared by the manageability classes: version comparison, address validation and
    /// enum/text conversion.
    /// </summary>
    internal static class Utils
    {
        /// <summary>
        /// Compares dotted versions part by part as numbers, so "10.0" is later than "9.5"; a
        /// missing part counts as 0.
        /// </summary>
        internal static int CompareVersions(string version1, string version2)
        {
            var a = version1.Split('.');
            var b = version2.Split('.');
            for (int i = 0; i < Math.Max(a.Length, b.Length); i++)
            {
                int x = i < a.Length ? int.Parse(a[i], CultureInfo.InvariantCulture) : 0;
                int y = i < b.Length ? int.Parse(b[i], CultureInfo.InvariantCulture) : 0;
                if (x != y)
                    return x.CompareTo(y);
            }
            return 0;
        }

        internal static bool ValidateIPv4(string address)
        {
            IPAddress ip;
            return address != null && Regex.IsMatch(address, @"^\d{1,3}(\.\d{1,3}){3}$") &&
                   IPAddress.TryParse(address, out ip) && ip.AddressFamily == AddressFamily.InterNetwork;
        }

        internal static bool ValidateIPv6(string address)
        {
            IPAddress ip;
            return address != null && address.Contains(":") &&
                   IPAddress.TryParse(address.Trim('[', ']'), out ip) && ip.AddressFamily == AddressFamily.InterNetworkV6;
        }

        internal static bool ValidateFQDN(string address)
        {
            return address != null && address.Length <= 255 &&
                   Regex.IsMatch(address, @"^(?=.{1,255}$)[A-Za-z0-9](?:[A-Za-z0-9-]{0,61}[A-Za-z0-9])?(?:\.[A-Za-z0-9](?:[A-Za-z0-9-]{0,61}[A-Za-z0-9])?)*\.?$");
        }

        /// <summary>
        /// Strong password: 8 to 32 characters with a lower case letter, an upper case letter, a
        /// digit and a character that is none of these.
        /// </summary>
        internal static bool ValidatePassword(string password)
        {
            return password != null && password.Length >= 8 && password.Length <= 32 &&
                   password.Any(char.IsLower) && password.Any(char.IsUpper) && password.Any(char.IsDigit) &&
                   password.Any(c => !char.IsLetterOrDigit(c));
        }

        internal static bool CheckIfSameSubnet(IPAddress address1, IPAddress address2, IPAddress subnetMask)
        {
            var a = address1.GetAddressBytes();
            var b = address2.GetAddressBytes();
            var m = subnetMask.GetAddressBytes();
            return a.Length == m.Length && b.Length == m.Length && Enumerable.Range(0, m.Length).All(i => (a[i] & m[i]) == (b[i] & m[i]));
        }

        internal static bool ByteArrayCompare(byte[] array1, byte[] array2)
        {
            return array1 != null && array2 != null && array1.SequenceEqual(array2);
        }

        /// <summary>
        /// True when the host is this machine: a loopback address, the machine name or one of its
        /// addresses.
        /// </summary>
        internal static bool IsLocalHost(string host)
        {
            IPAddress ip;
            if (string.Equals(host, "localhost", StringComparison.OrdinalIgnoreCase) ||
                string.Equals(host, Dns.GetHostName(), StringComparison.OrdinalIgnoreCase))
                return true;
            if (!IPAddress.TryParse(host.Trim('[', ']'), out ip))
                return false;
            return IPAddress.IsLoopback(ip) || NetworkInterface.GetAllNetworkInterfaces()
                .SelectMany(n => n.GetIPProperties().UnicastAddresses).Any(u => u.Address.Equals(ip));
        }

        /// <summary>
        /// The host of a WS-Management address such as http://host:16992/wsman.
        /// </summary>
        internal static string ExtractAddressFromWsmanConnection(string address)
        {
            return new Uri(address).Host.Trim('[', ']');
        }

        /// <summary>
        /// The Description of an enum value, or its name when it has none.
        /// </summary>
        internal static string ConvertEnumValueToString(Enum value)
        {
            var field = value.GetType().GetField(value.ToString());
            var description = field == null ? null : (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
            return description != null ? description.Description : value.ToString();
        }

        internal static object ConvertStringToEnumValue(string text, Type enumType)
        {
            foreach (Enum value in Enum.GetValues(enumType))
                if (ConvertEnumValueToString(value) == text)
                    return value;
            return Enum.Parse(enumType, text, true);
        }
    }
}
