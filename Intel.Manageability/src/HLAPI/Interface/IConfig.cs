using Intel.Manageability.ACL;
using Intel.Manageability.CertificateManagement;
using Intel.Manageability.NetworkAdmin;

namespace HLAPI.Interface
{
    /// <summary>
    /// Configuration operations of an Intel AMT device: users, network settings and setup.
    /// </summary>
    public interface IConfig
    {
        IACL ACL { get; }

        INetworkAdmin NetworkAdmin { get; }

        ICertificateManagement CertificateManagement { get; }

        void Setup(string newAdminPassword);
    }
}
