/*
 * Holds the settings needed to reach one device: host, credentials, TLS choice and certificate,
 * authentication method, optional SOCKS proxies and an optional TCP forwarder. The constructors
 * chain from the most specific to the parameterless one. The six-argument constructor turns the
 * SecureString password into text through ToText and passes it to the three-argument constructor.
 * That constructor then calls the parameterless one, which sets Digest before the callers' own
 * assignments run. All settings stay writable afterwards, so callers may also fill an instance
 * property by property.
 */
using System;
using System.Net.Security;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography.X509Certificates;

namespace Intel.Manageability
{
    /// <summary>
    /// Host, credentials and transport options used to reach one Intel AMT device.
    /// </summary>
    public class ConnectionInfoEX
    {
        public enum AuthMethod
        {
            Digest,
            Kerberos
        }

        public struct SocksProxy
        {
            /// <summary>
            /// Chaining to this() sets every auto-property to its default first, which C# requires
            /// in a struct before the body may assign them.
            /// </summary>
            public SocksProxy(string host, int port, string userName, string password)
                : this()
            {
                Host = host;
                Port = port;
                UserName = userName;
                Password = password;
            }

            public string Host { get; set; }
            public int Port { get; set; }
            public string UserName { get; set; }
            public string Password { get; set; }
        }

        /// <summary>
        /// Has no constructor, so a default instance has a null Host and all three ports at zero
        /// until set.
        /// </summary>
        public struct TcpForwarder
        {
            public string Host { get; set; }
            public int MainPort { get; set; }
            public int RedirectPort { get; set; }
            public int RFBPort { get; set; }
        }

        public ConnectionInfoEX()
        {
            // Every other constructor runs this first, so Auth stays Digest unless the
            // six-argument constructor overrides it afterwards.
            Auth = AuthMethod.Digest;
        }

        public ConnectionInfoEX(string host, string userName, string password)
            : this()
        {
            Host = host;
            UserName = userName;
            Password = password;
        }

        /// <summary>
        /// The password is read out of the SecureString once, since the transports take it as text.
        /// </summary>
        public ConnectionInfoEX(string host, string userName, SecureString password, bool secure, string certificate, AuthMethod auth)
            : this(host, userName, ToText(password))
        {
            Secure = secure;
            Certificate = certificate;
            Auth = auth;
        }

        public string Host { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public bool Secure { get; set; }
        public string Certificate { get; set; }
        public AuthMethod Auth { get; set; }
        /// <summary>
        /// Nullable, so leaving these unset is distinct from a proxy whose fields are empty.
        /// </summary>
        public SocksProxy? Proxy { get; set; }
        public SocksProxy? RedirectionProxy { get; set; }
        public TcpForwarder? Forwarder { get; set; }
        public bool UseDigestMasterPassword { get; set; }

        /// <summary>
        /// Decides whether a TLS server certificate with errors is accepted; null keeps the default checks.
        /// </summary>
        public Func<X509Certificate, X509Chain, SslPolicyErrors, bool> CertificateValidationCallback { get; set; }

        /// <summary>
        /// A null SecureString gives a null password rather than an exception.
        /// </summary>
        private static string ToText(SecureString password)
        {
            if (password == null)
                return null;
            // Copies the secret into an unmanaged BSTR; the finally block zeroes and frees that
            // buffer even if the string conversion throws, but the returned managed string keeps
            // the text.
            IntPtr bstr = Marshal.SecureStringToBSTR(password);
            try
            {
                return Marshal.PtrToStringBSTR(bstr);
            }
            finally
            {
                Marshal.ZeroFreeBSTR(bstr);
            }
        }
    }
}
