using System.Collections.Generic;
using Intel.Manageability.Exceptions;
using Intel.Manageability.Impl;
using Intel.Manageability.NetworkAdmin;
using HLAPI.Wireless;

namespace HLAPI.Implementation
{
    /// <summary>
    /// Class for new configuration operations.
    /// </summary>
    internal class ConfigImpl : Intel.Manageability.Impl.BaseImpl
    {
        private ACLImpl acl;
        private Implementation.CimFrameworkSPIImpl.CimConfigImpl configImpl;
        private Intel.Manageability.Impl.NetworkAdminManager networkAdminManager;
        private HLAPI.Wireless.WirelessManager wirelessManager;

        /// <summary>
        /// Default constructor
        /// </summary>
        public ConfigImpl(Intel.Manageability.Impl.AMTInstanceManager context)  
            :  base(context)
        {
            configImpl = new Implementation.CimFrameworkSPIImpl.CimConfigImpl(context);
        }

        /// <returns>An instance of <see cref="Intel.Manageability.ACL.IACL"/> describes Access Control List operations on AMT device</returns>
        public Intel.Manageability.ACL.IACL ACL
        {
            get
            {
                if (acl == null)
                {
                    acl = new ACLImpl(AMTInstance);
                    
                }
                return acl;
            }
        }

        /// <returns>An instance of <see cref="INetworkAdmin"/> describes  networking subsystem of an AMT device</returns>
        public INetworkAdmin NetworkAdmin
        {
            get { return NetworkAdminManager; }
        }

        internal Intel.Manageability.Impl.NetworkAdminManager NetworkAdminManager
        {
            get
            {
                if (networkAdminManager == null)
                {
                    networkAdminManager = new Intel.Manageability.Impl.NetworkAdminManager(AMTInstance);
                }
                return networkAdminManager;
            }
        }

        public IWireless Wireless
        {
            get { return WirelessManager; }
        }

        /// <summary>
        /// Accessor for the Wireless object
        /// </summary>
        internal HLAPI.Wireless.WirelessManager WirelessManager
        {
            get
            {
                if (wirelessManager == null)
                {
                    wirelessManager = new HLAPI.Wireless.WirelessManager(AMTInstance);
                }
                return wirelessManager;
            }
        }
        
        /// <summary>
        /// Changes the Admin password and turns manageability on by making CIRA available. 
        /// If any new security policies have been defined, they take effect immediately after Setup has completed.
        /// It applies to small business mode(when challenging digest realm) and ACM (admin control mode)(when challenging basic realm).
        /// </summary>
        /// <param name="newAdminPassword">New admin password to be set for the AMT device</param>
        public void Setup(string newAdminPassword)
        {
            configImpl.Setup(newAdminPassword);
        }

        /// <summary>
        /// Disables most manageability features; leaves KVM, ASF, etc. 
        /// features enabled but blocks manageability and security features; 
        /// deletes manageability and security sessions in progress
        /// </summary>
        /// <param name="mode">Specifies the unprovision mode</param>
        public void Unprovision(HLAPI.Interface.UnprovisionMode mode)
        {
            configImpl.Unprovision(mode);
        }

    }
}
