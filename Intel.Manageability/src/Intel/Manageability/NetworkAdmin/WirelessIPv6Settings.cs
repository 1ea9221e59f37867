/*
 * Holds the wireless IPv6 interface-ID choice and checks a manual interface ID in its setter,
 * throwing ManageabilityIllegalInputException on bad input. Only the type and the ID are writable;
 * the Current* members have internal setters, so only code in the library fills them.
 */
using System.Collections.Generic;
using Intel.Manageability.Exceptions;


namespace Intel.Manageability.NetworkAdmin
{
    /// <summary>
    /// IFv6 Wireless settings
    /// </summary>
    public struct WirelessIPv6Settings
    {
        #region private members

        private string manualInterfaceID;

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
                // Requires exactly 16 characters. A null value throws NullReferenceException on
                // Length before any check is made.
                if (value.Length != 16)
                    throw new ManageabilityIllegalInputException("ManualInterfaceID length must be 16 characters");

                // An all-zero ID is refused; any other 16-character string is stored as given.
                if (0 == value.CompareTo("0000000000000000"))
                    throw new ManageabilityIllegalInputException("ManualInterfaceID can't be equal to '0000000000000000'");

                manualInterfaceID = value;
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
        public WirelessIPv6Settings(InterfaceIDType interfaceIDType)
            : this(interfaceIDType, string.Empty)
        {
        }

        /// <summary>
        /// this() zeroes the fields so that the struct constructor may use its own setters. A
        /// Manual type with a null or empty ID throws before anything is stored.
        /// </summary>
        public WirelessIPv6Settings(InterfaceIDType interfaceIDType, string manualInterfaceID)
            : this()
        {
            if (interfaceIDType == InterfaceIDType.Manual)
            {
                if (string.IsNullOrEmpty(manualInterfaceID))
                    throw new ManageabilityIllegalInputException("If the InterfaceIDType is equal to Manual, the ManualInterfaceID must be set with a valid value");
            }

            InterfaceIDType = interfaceIDType;    

            // The setter is skipped for a blank ID, which is what the one-argument constructor
            // passes. A non-empty ID is checked and kept whatever the type is.
            if (!string.IsNullOrEmpty(manualInterfaceID))
                ManualInterfaceID = manualInterfaceID;
        }

        #endregion
    }
}
