using System.Security.Cryptography.X509Certificates;
using Intel.Manageability.Exceptions;
using Intel.Manageability.Heci;
using static Intel.Manageability.Heci.PTHICommand;
using Intel.Manageability.Utils;
using System;

namespace Intel.Manageability.RemoteAccess
{
    /// <summary>
    /// Handles the MPS info struct to access remote MPS through the remote agent.
    /// constructor with certificate will create client authentication certifiacte 
    /// constructor with username password uses these creds for authentication
    /// </summary>
    public struct MPS
    {
        /// <summary>
        /// These codes are the stored AddressFormat values. CommonName tells FQDN apart from the
        /// two IP formats.
        /// </summary>
        private const uint IPv4_FORMAT = 3;
        private const uint IPv6_FORMAT = 4;
        private const uint FQDN_FORMAT = 201;
        private string _userName;
        private string _password;
        private string _certificateName;

        /// <summary>
        /// holds the address format of the MPS address (IPv4, IPv6, FQDN)
        /// </summary>
        internal uint AddressFormat { get; set; }

        /// <summary>
        /// MPS address. Possible types: IPv4, IPv6, FQDN
        /// </summary>
        public string Address { get; set; }

        /// <summary>
        /// MPS Port (typically 4433)
        /// </summary>
        public ushort Port { get; set; }

        /// <summary>
        /// The authentication method used when connection to the MPS
        /// </summary>
        internal AuthenticationMethod AuthenticationMethod { get; set; }

        /// <summary>
        /// Client certificate used to access the MPS (MUTUALAuthMode)
        /// </summary>
        public X509Certificate2 Certificate
        {
            get
            {
                return InternalCertificate;
            }
            set
            {
                // A certificate whose subject equals its issuer is self-issued and is rejected.
                // Null is accepted here.
                if (value != null && value.Subject == value.Issuer)
                {
                    throw new ManageabilityIllegalInputException("Invalid certificate. A client certificate must be inserted ");
                }
  
                InternalCertificate = value;
            }
        }

        /// <summary>
        /// local copy of the certificate inserted by client
        /// </summary>
        internal X509Certificate2 InternalCertificate { get; set; }

        /// <summary>
        /// Username to authenticate with (MSPAuthMode)
        /// </summary>
        public string Username
        {
            get
            {
                return _userName;
            }
            set
            {
                if (value != null)
                {
                    foreach (char c in value)
                    {
                        // Only ASCII letters and digits pass. Any other character, including
                        // non-ASCII letters, is rejected before the length check.
                        if ((c.CompareTo('A') < 0) || (c.CompareTo('Z') > 0))
                        {
                            if ((c.CompareTo('a') < 0) || (c.CompareTo('z') > 0))
                            {
                                if ((c.CompareTo('0') < 0) || (c.CompareTo('9') > 0))
                                {
                                    throw new ManageabilityIllegalInputException("Invaild character. User name characters must be alphanumeric characters (A-Z, a-z, and 0-9)");
                                }
                            }
                        }
                    }

                    // The empty string passes the character loop but fails here. The allowed
                    // length runs from 1 to 16.
                    if ((value.Length > 0) && (value.Length <= 16))
                    {
                        _userName = value;
                    }
                    else
                    {
                        throw new ManageabilityIllegalInputException("User name length must be between 1 and 16 characters");
                    }
                }
                else
                {
                    throw new ManageabilityIllegalInputException("User name cannot be null");
                }
            }
        }

        /// <summary>
        /// Password to authenticate with (MPSAuthMode)
        /// </summary>
        public string Password
        {
            get
            {
                return _password;
            }
            set
            {
                if (value != null)
                {
                    // The length is checked before the content, so an out-of-range length gets the
                    // length message even if the characters are also invalid.
                    if ((value.Length >= 8) && (value.Length <= 16))
                    {
                        if (!Utils.Utils.ValidatePassword(value))
                        {
                            throw new ManageabilityIllegalInputException("Password characters must contain at least one digit, at least one non alpha-numeric character, and both lower-case latin and upper-case latin characters");
                        }
                        _password = value;
                    }
                    else
                    {
                        throw new ManageabilityIllegalInputException("Password length should be between 8 and 16 characters");
                    }
                }
                else
                {
                    throw new ManageabilityIllegalInputException("Password cannot be null");
                }
            }
        }


        /// <summary>
        /// Expected CN of MPS certificate. Optional when supplying an address using DNS-prefix, but mandatory when using IP address
        /// </summary>
        public string CommonName
        {
            get
            {
                return _certificateName;
            }
            set
            {
                // This check reads AddressFormat, so the constructors must set the address first.
                // An empty CN is allowed only for an FQDN.
                if (this.AddressFormat != FQDN_FORMAT && String.IsNullOrEmpty(value))
                {
                    throw new ManageabilityIllegalInputException("CN cannot be null or empty when using IP address");
                }
                _certificateName = value;
            }
        }

        /// <summary>
        /// Defines the access to the MPS server using mutual auth mode.
        /// </summary>
        /// <param name="address">String holding the address of the MPS server. support IPv4, IPv6, FQDN</param>
        /// <param name="port">The port to use when using remote access. dfault port is 4433.</param>
        /// <param name="certificate">Certfiicate to use when using the MPS server.</param>
        /// <param name="certificateCommonName">the CN in the certifiacte to expect from the MPS server.</param>
        public MPS(string address, ushort port, X509Certificate2 certificate, string certificateCommonName)
            : this()
        {
            Address = address;
            // The format must be set before CommonName is assigned, since the CommonName setter
            // depends on it.
            AddressFormat = GetAddressFormat(Address);
            Port = port;
            AuthenticationMethod = AuthenticationMethod.TLSMutual;
            // Null is rejected here because the Certificate setter itself accepts null.
            if (certificate == null)
            {
                throw new ManageabilityIllegalInputException("Certificate cannot be null or empty");
            }
            try
            {
                //This function will throw if the certificate is deleted.
                if (certificate.RawData.Length != 0)
                {
                    Certificate = certificate;
                }
            }
            catch (System.Security.Cryptography.CryptographicException)
            {
                throw new ManageabilityIllegalInputException("Certificate cannot be null or empty");
            }
            CommonName = certificateCommonName;
        }

        /// <summary>
        /// Defines the access to the MPS server using username and password authentication mode
        /// </summary>
        /// <param name="address">String holding the address of the MPS server. support IPv4, IPv6, FQDN</param>
        /// <param name="port">The port to use when using remote access. dfault port is 4433.</param>
        /// <param name="username">Is the username to be send to the MPS for authentication</param>
        /// <param name="password">Is a password to be send to the MPS for authentication</param>
        /// <param name="certificateCommonName">the CN in the certifiacte to expect from the MPS server.</param>
        public MPS(string address, ushort port, string username,
                   string password, string certificateCommonName)
            : this()
        {
            Address = address;
            AddressFormat = GetAddressFormat(Address);
            Port = port;
            AuthenticationMethod = AuthenticationMethod.UserName_Password;
            Username = username;
            Password = password;
            CommonName = certificateCommonName;
        }

        private static uint GetAddressFormat(string address)
        {
            // The checks run in order: IPv4, then IPv6, then FQDN. An address matching more than
            // one gets the earliest format.
            if (Utils.Utils.ValidateIPv4(address))
            {
                return IPv4_FORMAT;
            }

            if (Utils.Utils.ValidateIPv6(address))
            {
                return IPv6_FORMAT;
            }

            if (Utils.Utils.ValidateFQDN(address))
            {
                return FQDN_FORMAT;
            }

            throw new ManageabilityIllegalInputException("MPS address should be a valid IP address or FQDN");
        }

        /// <summary>
        /// equals , based on string comparison of MPS address
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool Equals(MPS other)
        {
            // Equality compares only the address, so entries that differ in port or credentials
            // still count as equal.
            return Equals(other.Address, Address);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
                return false;
            if (obj.GetType() != typeof(MPS))
                return false;
            return Equals((MPS)obj);
        }

        /// <summary>
        /// This hashes the same field as Equals, which keeps equal values hashing alike. A null
        /// address hashes to 0.
        /// </summary>
        public override int GetHashCode()
        {
            if (Address == null)
            {
                return 0;
            }
            
            return Address.GetHashCode();
        }

        public static bool operator ==(MPS left, MPS right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(MPS left, MPS right)
        {
            return !left.Equals(right);
        }
    }

    /// <summary>
    /// A periodic trigger based on daily interval
    /// </summary>
    public struct DailyInterval
    {
        private uint _minutes;
        private uint _hours;

        /// <summary>
        /// Minutes expected number value will be between 0 and 59 minutes
        /// </summary>
        public uint Minutes
        {
            get { return _minutes; }
            set
            {
                // The value is unsigned, so only the upper limit matters. The valid range is 0 to
                // 59.
                if ((value >= 0) && (value <= 59))
                {
                    _minutes = value;
                }
                else
                {
                    throw new ManageabilityIllegalInputException("Minutes value must be between 0 and 59");
                }
            }
        }

        /// <summary>
        /// Hours expected number value will be between 0 and 23 hours
        /// </summary>
        public uint Hour
        {
            get { return _hours; }
            set
            {
                if ((value >= 0) && (value <= 23))
                {
                    _hours = value;
                }
                else
                {
                    throw new ManageabilityIllegalInputException("Hours value must be between 0 and 23");
                }
            }
        }

        public DailyInterval(uint hours, uint minutes)
            : this()
        {
            // The constructor goes through the setters, so out-of-range values throw here too.
            Hour = hours;
            Minutes = minutes;
        }

        public bool Equals(DailyInterval other)
        {
            return other._minutes == _minutes && other._hours == _hours;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
                return false;
            if (obj.GetType() != typeof(DailyInterval))
                return false;
            return Equals((DailyInterval)obj);
        }

        public static bool operator ==(DailyInterval left, DailyInterval right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(DailyInterval left, DailyInterval right)
        {
            return !left.Equals(right);
        }

        public override int GetHashCode()
        {
            // The unsigned hash values are combined in an int. Overflow is not checked unless the
            // build enables it.
            return (_minutes.GetHashCode() * 397) ^ _hours.GetHashCode();
        }
    }

    /// <summary>
    /// The Network connection setting of the AMT managed machine
    /// </summary>
    public struct ConnectionSettings
    {
        public ConnectionSettings(NetworkConnectionType networkConnectionType,
                                  ConnectionStatus connectionStatus,
                                  ConnectionTrigger connectionTrigger,
                                  string mpsHostName)
            : this()
        {
            NetworkConnectionType = networkConnectionType;
            ConnectionStatus = connectionStatus;
            ConnectionTrigger = connectionTrigger;
            MPSHostName = mpsHostName;
        }

        /// <summary>
        /// Wired / Wireless
        /// </summary>
        public NetworkConnectionType NetworkConnectionType { get; internal set; }
        /// <summary>
        /// Ok, Invalid MPS
        /// </summary>
        public ConnectionStatus ConnectionStatus { get; internal set; }
        /// <summary>
        /// user initiated periodic and Alert based
        /// </summary>
        public ConnectionTrigger ConnectionTrigger { get; internal set; }
        /// <summary>
        /// The MPS name
        /// </summary>
        public string MPSHostName { get; internal set; }

        public bool Equals(ConnectionSettings other)
        {
            return Equals(other.NetworkConnectionType, NetworkConnectionType) && Equals(other.ConnectionStatus, ConnectionStatus) && Equals(other.ConnectionTrigger, ConnectionTrigger) && Equals(other.MPSHostName, MPSHostName);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
                return false;
            if (obj.GetType() != typeof(ConnectionSettings))
                return false;
            return Equals((ConnectionSettings)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Inside unchecked, the multiply by 397 wraps without throwing. A null host name
                // adds 0.
                int result = NetworkConnectionType.GetHashCode();
                result = (result * 397) ^ ConnectionStatus.GetHashCode();
                result = (result * 397) ^ ConnectionTrigger.GetHashCode();
                result = (result * 397) ^ (MPSHostName != null ? MPSHostName.GetHashCode() : 0);
                return result;
            }
        }

        public static bool operator ==(ConnectionSettings left, ConnectionSettings right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(ConnectionSettings left, ConnectionSettings right)
        {
            return !left.Equals(right);
        }
    }
}
