/*
 * Holds IPv4 settings whose setters check each address with ValidateIPv4 and throw
 * ManageabilityIllegalInputException when it fails. The two-argument constructor sets the address
 * and the mask. The five-argument one chains to it, then sets the gateway and DNS servers, turning
 * blank ones into null. Last, when a gateway is given, it checks that the gateway and the address
 * share a subnet. A null gateway or DNS value skips the check and stands for DHCP, as the inline
 * comments note.
 */
using System.Net;
using Intel.Manageability.Exceptions;
using Intel.Manageability.Utils;

namespace Intel.Manageability.NetworkAdmin
{
    /// <summary>
    /// IPv4 Settings
    /// </summary>
    public struct IPv4Settings
    {
        #region private members

        /// <summary>
        /// ipAddress and subnetMask are internal rather than private, so other code in the assembly
        /// can write them directly and bypass the setter checks.
        /// </summary>
        internal string ipAddress;
        internal string subnetMask;
        private string primaryDNS;
        private string secondaryDNS;
        private string defaultGateway;

        #endregion


        #region public members

        /// <summary>
        /// Gets/Sets the type of IP mode
        /// </summary>
        public IPv4ConfigMode? IPv4ConfigMode { get; internal set; }

        /// <summary>
        /// Gets/Sets the IP address
        /// </summary>
        public string IPAddress
        {
            get
            {
                return ipAddress;
            }
            set
            {
                // No null guard here or in SubnetMask, so a null value goes to ValidateIPv4 as is.
                if (!Utils.Utils.ValidateIPv4(value))
                    throw new ManageabilityIllegalInputException("IPAddress");

                ipAddress = value;
            }
        }

        /// <summary>
        /// Gets/Sets the subnet mask
        /// </summary>
        public string SubnetMask
        {
            get
            {
                return subnetMask;
            }
            set
            {
                if (!Utils.Utils.ValidateIPv4(value))
                    throw new ManageabilityIllegalInputException("The subnet mask is not valid");

                subnetMask = value;
            }
        }

        /// <summary>
        /// Gets/Sets the primary DNS
        /// </summary>
        public string PrimaryDNS
        {
            get
            {
                return primaryDNS;
            }
            set
            {
                // Only null skips the check. An empty string must still pass ValidateIPv4, which
                // is why the constructor turns blank input into null first.
                if (null != value && !Utils.Utils.ValidateIPv4(value))
                    throw new ManageabilityIllegalInputException("The primary DNS is not valid");

                primaryDNS = value;
            }
        }

        /// <summary>
        /// Gets/Sets the secondary DNS
        /// </summary>
        public string SecondaryDNS
        {
            get
            {
                return secondaryDNS;
            }
            set
            {
                if (null != value && !Utils.Utils.ValidateIPv4(value))
                    throw new ManageabilityIllegalInputException("The secondary DNS is not valid");

                secondaryDNS = value;
            }
        }

        /// <summary>
        /// Gets/Sets the default gateway
        /// </summary>
        public string DefaultGateway
        {
            get
            {
                return defaultGateway;
            }
            set
            {
                if (null != value && !Utils.Utils.ValidateIPv4(value))
                    throw new ManageabilityIllegalInputException("The default gateway is not valid");

                defaultGateway = value;
            }
        }

        #endregion


        #region Constructor

        /// <summary>
        /// Constructs an new instance of the IPv4Settings class
        /// </summary>
        /// <param name="ipAddress">IP address</param>
        /// <param name="subnetMask">Subnet mask</param>
        /// <param name="defaultGeteway">Default gateway</param>
        /// <param name="primaryDNS">Primary DNS</param>
        /// <param name="secondaryDNS">Secondary DNS</param>
        public IPv4Settings(string ipAddress, string subnetMask, string defaultGeteway, string primaryDNS, string secondaryDNS)
            : this(ipAddress, subnetMask)
        {
            // Empty input becomes null because the setter lets only null through unchecked.
            if (string.IsNullOrEmpty(defaultGeteway))
                DefaultGateway = null; //1.	The field is blank – this is a valid configuration meaning DHCP is used
            else
                DefaultGateway = defaultGeteway;//3.	The field [defaultRouter] is set to an IP address – valid

            if (string.IsNullOrEmpty(primaryDNS))
                PrimaryDNS = null;//1.	The field is blank – this is a valid configuration meaning DHCP is used
            else
                PrimaryDNS = primaryDNS;

            if (string.IsNullOrEmpty(secondaryDNS))
                SecondaryDNS = null; //1.	The field is blank – this is a valid configuration meaning DHCP is used
            else
                SecondaryDNS = secondaryDNS;

            // This runs after every setter, so the address, mask and gateway have all passed
            // ValidateIPv4 before they are parsed here; the chained constructor checked the first
            // two before this body began. The three strings are parsed into System.Net.IPAddress
            // values, and Utils.CheckIfSameSubnet gives the verdict. With no gateway, the subnet
            // check is skipped.
            if (!string.IsNullOrEmpty(defaultGeteway))
            {
                bool isSameSubnet = Utils.Utils.CheckIfSameSubnet(System.Net.IPAddress.Parse(ipAddress), System.Net.IPAddress.Parse(defaultGeteway), System.Net.IPAddress.Parse(subnetMask));
                if (!isSameSubnet)
                    throw new ManageabilityIllegalInputException("the IPAddress and the defaultGeteway is not in the same subnet");
            }
        }

        /// <summary>
        /// Constructs an new instance of the IPv4Settings class
        /// </summary>
        /// <param name="ipAddress">IP address</param>
        /// <param name="subnetMask">Subnet mask</param>
        public IPv4Settings(string ipAddress, string subnetMask)
            : this()
        {
            // this() zeroes all fields first, as a struct constructor must before calling its own
            // setters. The address is checked before the mask, so a bad address throws first. The
            // gateway, DNS and IPv4ConfigMode stay null.
            IPAddress = ipAddress;

            SubnetMask = subnetMask;
        }
        #endregion
    }
}
