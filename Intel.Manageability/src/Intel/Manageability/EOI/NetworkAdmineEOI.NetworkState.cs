using Intel.Manageability.Exceptions;
using Intel.Manageability.NetworkAdmin;

namespace Intel.Manageability.EOI
{
    internal partial class NetworkAdmineEOI
    {
        /// <summary>
        /// The SOAP network administration interface cannot switch the network off.
        /// </summary>
        public void SetNetworkState(NetworkState networkState)
        {
            throw new NetworkAdminManageabilityException("Changing the network state is not supported by this Intel AMT version.",
                "SetNetworkState", this.machineAddress, NetworkAdminFailures.NotSupported, string.Empty);
        }
    }
}
