// Stand-in for the CIM framework's connection and WS-Management client
// (Intel.Manageability.ConnectionInfo, ManagedSystem, Intel.Manageability.WSManagement): the typed
// CIM classes send their requests through a client to the in-memory device of the connection's host.
using System;
using System.Net;
using AmtDevice;
using Intel.Manageability.WSManagement;

namespace Intel.Manageability
{
    /// <summary>
    /// Host, credentials and transport options of one managed device.
    /// </summary>
    public class ConnectionInfo
    {
        public enum AuthMethod
        {
            Digest,
            Kerberos
        }

        public class SocksProxy
        {
            public string Host { get; set; }
            public int Port { get; set; }
            public string UserName { get; set; }
            public string Password { get; set; }
        }

        public class TcpForwarder
        {
            public string Host { get; set; }
            public int Port { get; set; }
            public int RedirectPort { get; set; }
            public int RFBPort { get; set; }
        }

        public ConnectionInfo(string host, string userName, string password, bool secure, string certificate, AuthMethod auth, IWebProxy proxy, SocksProxy soxProxy)
        {
            Host = host;
            UserName = userName;
            Password = password;
            Secure = secure;
            Certificate = certificate;
            Auth = auth;
            Proxy = proxy;
            SoxProxy = soxProxy;
        }

        public string Host { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public bool Secure { get; set; }
        public string Certificate { get; set; }
        public AuthMethod Auth { get; set; }
        public IWebProxy Proxy { get; set; }
        public SocksProxy SoxProxy { get; set; }
        public TcpForwarder Forwarder { get; set; }

        public Uri HostUri
        {
            get { return new UriBuilder(Secure ? "https" : "http", Host, Secure ? 16993 : 16992, "wsman").Uri; }
        }
    }

    /// <summary>
    /// A managed device reached over one transport.
    /// </summary>
    public class ManagedSystem
    {
        public ManagedSystem(ConnectionInfo info, string transport)
        {
            if (!string.Equals(transport, "ws-man", StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException("Unsupported transport: " + transport);
            ConnectionInfo = info;
        }

        public ConnectionInfo ConnectionInfo { get; private set; }
    }
}

namespace Intel.Manageability.WSManagement
{
    public interface IWSManClient
    {
        ConnectionInfo Connection { get; }
        void Close();
    }

    public class WSManException : Exception
    {
        public WSManException(string message) : base(message) { }

        public WSManException(string message, Exception inner) : base(message, inner) { }
    }

    public class DotNetWSManClient : IWSManClient
    {
        public DotNetWSManClient(ConnectionInfo connection)
        {
            Connection = connection;
        }

        public ConnectionInfo Connection { get; private set; }

        public void Close()
        {
        }

        /// <summary>
        /// The device of this client's host, after the digest check of its credentials.
        /// </summary>
        internal Device Device
        {
            get
            {
                // In this stub only Host, UserName and Password are used; Secure, Certificate,
                // Auth, the proxies and the forwarder are stored but never read, and no request
                // leaves the process, whereas the real client uses them to reach the device over
                // HTTP or HTTPS.
                var device = AmtDevice.Device.At(Connection.Host);
                try
                {
                    device.Authenticate(Connection.UserName, Connection.Password);
                }
                catch (DeviceFault fault)
                {
                    throw new WSManException(fault.Message);
                }
                return device;
            }
        }
    }
}
