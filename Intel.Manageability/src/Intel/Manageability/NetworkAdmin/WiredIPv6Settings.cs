/*
 * Holds the IPv6 settings for the wired interface and rejects bad values as they are assigned:
 * every writable property checks its value in its setter and throws
 * ManageabilityIllegalInputException. Both constructors pass each argument through those setters,
 * so a value they build has met the same checks as one filled in property by property. A blank DNS
 * or router argument is replaced with "::" before it is checked, and the manual interface ID is
 * checked only when one is given. The Current* members have internal setters, so only code in the
 * library can fill them.
 */
using System.Collections.Generic;
using Intel.Manageability.Exceptions;
using Intel.Manageability.Utils;

namespace Intel.Manageability.NetworkAdmin
{
    /// <summary>
    /// IPv6 settings
    /// </summary>
    public struct WiredIPv6Settings
    {
        #region private members

        /// <summary>
        /// Backing fields for the checked properties. Code inside the struct that writes them
        /// directly skips the setter checks.
        /// </summary>
        private string manualInterfaceID;
        private string ipAddress;
        private string primaryDNS;
        private string secondaryDNS;
        private string defaultRouter;

        #endregion

        #region public members

        /// <summary>
        /// Gets/Sets the IPv6 interface type
        /// </summary>
        public InterfaceIDType InterfaceIDType { get; set; }

        /// <summary>
        /// Gets/Sets the manual interface ID
        /// </summary>
        public string ManualInterfaceID
        {
            get
            {
                return manualInterfaceID;
            }
            set
            {
                // A null value throws NullReferenceException on Length before any check, and the
                // constructors guard with IsNullOrEmpty so they never reach here with null.
                // Exactly 16 characters are needed, e.g. "0123456789abcdef" passes this test.
                if (value.Length != 16)
                    throw new ManageabilityIllegalInputException("ManualInterfaceID length must be 16 characters");

                // An ID of sixteen zeros is refused even though its length is right. CompareTo
                // returns 0 only on a match, so any other 16-character value, such as
                // "0000000000000001", is stored.
                if (0 == value.CompareTo("0000000000000000"))
                    throw new ManageabilityIllegalInputException("ManualInterfaceID can't be equal to '0000000000000000'");

                manualInterfaceID = value;
            }
        }

        /// <summary>
        /// Gets/Sets the IP
        /// </summary>
        public string IPAddress
        {
            get
            {
                return ipAddress;              
            }
            set
            {
                // Unlike the DNS and router setters, there is no null guard here, so null goes
                // straight to ValidateIPv6 and its result decides.
                if (!Utils.Utils.ValidateIPv6(value))
                    throw new ManageabilityIllegalInputException("The IP address is not valid");

                ipAddress = value;         
            }
        }

        /// <summary>
        /// Gets/Sets the PrimaryDNS
        /// </summary>
        public string PrimaryDNS
        {
            get
            {
                return primaryDNS;
            }
            set
            {
                // Null skips the check and is stored as is. Any non-null string, an empty one
                // included, must pass ValidateIPv6.
                if (null != value && !Utils.Utils.ValidateIPv6(value))
                    throw new ManageabilityIllegalInputException("The primaryDNS is not valid");

                primaryDNS = value;         
            }
        }

        /// <summary>
        /// Gets/Sets the SecondaryDNS
        /// </summary>
        public string SecondaryDNS
        {
            get
            {
                return secondaryDNS;
            }
            set
            {
                // Same null rule as PrimaryDNS.
                if (null != value && !Utils.Utils.ValidateIPv6(value))
                    throw new ManageabilityIllegalInputException("The secondaryDNS is not valid");

                secondaryDNS = value;
            }
        }

        /// <summary>
        /// Gets/sets the DefaultRouter
        /// </summary>
        public string DefaultRouter
        {
            get
            {
                return defaultRouter;
            }
            set
            {
                // Same null rule as PrimaryDNS.
                if (null != value && !Utils.Utils.ValidateIPv6(value))
                    throw new ManageabilityIllegalInputException("The defaultRouter is not valid");

                defaultRouter = value;
            }
        }

        /// <summary>
        /// Gets the current primary DNS
        /// </summary>
        public string CurrentPrimaryDNS { get; internal set; }

        /// <summary>
        /// Gets the current secondary DNS
        /// </summary>
        public string CurrentSecondaryDNS { get; internal set; }

        /// <summary>
        /// Gets the current default router
        /// </summary>
        public string CurrentDefaultRouter { get; internal set; }

        /// <summary>
        /// Gets the current address info
        /// </summary>
        public List<AddressInfo> CurrentAddressInfo { get; internal set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor when InterfaceIDType is random
        /// </summary>
        /// <param name="interfaceIDType">Interface type</param>
        /// <param name="ipv6Address">IPv6 Address</param>
        /// <param name="primaryNDS">Primary DNS</param>
        /// <param name="secondaryDNS">Secondary DNS</param>
        /// <param name="defaultRouter">Default router</param>
        public WiredIPv6Settings(InterfaceIDType interfaceIDType, string ipv6Address, string primaryNDS, string secondaryDNS, string defaultRouter)
            : this(interfaceIDType, string.Empty, ipv6Address, primaryNDS, secondaryDNS, defaultRouter)
        {
        }

        /// <summary>
        /// Main constructor; the other one forwards here with string.Empty as the manual ID. this()
        /// zeroes every field first, which a struct constructor must do before it may call its own
        /// setters. Each argument then goes through its property, so the first bad one throws and
        /// the half-built value is thrown away.
        /// </summary>
        public WiredIPv6Settings(InterfaceIDType interfaceIDType, string manualInterfaceID, string ipv6Address, string primaryNDS, string secondaryDNS, string defaultRouter)
            : this()
        {
            // A Manual type needs an ID up front. For any other type an empty ID is fine, and the
            // ID setter is then never called.
            if ( interfaceIDType == InterfaceIDType.Manual)
            {
                if (string.IsNullOrEmpty(manualInterfaceID))
                    throw new ManageabilityIllegalInputException("If the InterfaceIDType is equal to Manual, the ManualInterfaceID must be set with a valid value");
            }

            // The address is checked before anything else is stored, so a bad address fails first
            // whatever the other arguments are.
            IPAddress = ipv6Address;

            InterfaceIDType = interfaceIDType;
            // Blank means null or empty; both become "::" and go through the setter like any other
            // value. As a result, this constructor never leaves DefaultRouter, PrimaryDNS or
            // SecondaryDNS null.
            if (string.IsNullOrEmpty(defaultRouter))
                DefaultRouter = "::"; //2.	The field is blank – set to “::”
            else
                DefaultRouter = defaultRouter;

            if (string.IsNullOrEmpty(primaryNDS))
                PrimaryDNS = "::"; //2.	The field is blank – set to “::”
            else
                PrimaryDNS = primaryNDS;

            if (string.IsNullOrEmpty(secondaryDNS))
                SecondaryDNS = "::"; //2.	The field is blank – set to “::”
            else
                SecondaryDNS = secondaryDNS;

            // This runs last, so a non-empty ID is checked for length and zeros even when the type
            // is not Manual, and is then stored. For example, a non-Manual type given sixteen
            // zeros still throws.
            if (!string.IsNullOrEmpty(manualInterfaceID))
                ManualInterfaceID = manualInterfaceID;
        }

        #endregion
    }
}
