using System;
using Intel.Manageability;

namespace Intel.Manageability.Impl
{
    /// <summary>
    /// Base Implementator class
    /// </summary>
    internal class BaseImpl
    {
        AMTInstanceManager amtInstance;
        string version;
        string machineAddress;

        /// <summary>
        /// Create an instance of a CIM object
        /// </summary>
        /// <param name="amtInstance">The AMT instance that will be used to call methods and enumerate the CIM object</param>
        internal BaseImpl(AMTInstanceManager amtInstance)
        {
            this.amtInstance = amtInstance;

            // Version text is "major.minor", for example "9.0".
            version = amtInstance.MajorVersion + "." + amtInstance.MinorVersion;
            machineAddress = amtInstance.WsManConnection.Address;

            machineAddress = machineAddress.StartsWith("https://") ? machineAddress.Substring(8, machineAddress.Length - 8) : machineAddress.Substring(7, machineAddress.Length - 7);
            machineAddress = machineAddress.Substring(0, machineAddress.LastIndexOf(":"));
        }

        /// <summary>
        /// Gets the AMT instance
        /// </summary>
        protected AMTInstanceManager AMTInstance
        {
            get { return amtInstance; }
        }

        /// <summary>
        /// Gets the version of the AMT instance
        /// </summary>
        protected String Version
        {
            get { return version; }
        }

        /// <summary>
        /// Gets the machine address of the AMT instance
        /// </summary>
        protected String MachineAddress
        {
            get { return machineAddress; }
        }
    }
}
