/*
 * Holds an IWSManClient and an IWsmanConnection as settable internal properties; nothing here sets
 * or checks them.
 */
using Intel.Manageability.WSManagement;
using Intel.Management.Wsman;

namespace Intel.Manageability.CimFrameworkSPIImpl
{
    internal class CimFrameworkBase
    {
        internal IWSManClient Client { get; set; }
        internal IWsmanConnection Connection { get; set; }
    }
}
