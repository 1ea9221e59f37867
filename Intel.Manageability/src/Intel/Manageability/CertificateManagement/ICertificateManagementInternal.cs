using System.Collections.Generic;
using System.Security;
using System.Security.Cryptography.X509Certificates;

namespace Intel.Manageability.CertificateManagement
{
    /// <summary>
    /// Certificate and key store of the firmware over one interface; certificates are passed as
    /// raw or base64 blobs and named by the handles the firmware gives them.
    /// </summary>
    internal interface ICertificateManagementInternal
    {
        List<string> GetAllCertificatesBlobs();
        List<string> GetAllNonTrustedRootBlobs();
        List<string> GetAllTrustedRootsBlobs();
        string GetCertificateHandle(byte[] certificate);
        string GetTrustedRootCertificateHandle(byte[] certificate);
        string AddTrustedRootCertificate(byte[] certificate, out bool exist);
        string AddPublicKeyCertificate(byte[] certificate, out bool exist);
        void AddPrivateKey(SecureString privateKey);
        string AddCertificatesChain(X509Certificate2[] certificates);
        void RemoveCertificate(string handle);
        void RemovePublicKeyCertificate(string handle);
        void RemoveTrustedRootCertificate(string handle);
        void RemoveAllCertificates(bool deleteMatchKeys);
        void RemoveNonTrustedRootCertificates(bool deleteMatchKeys);
        void RemoveTrustedRootCertificates();
        byte[] GetCertificateBlob(string handle);
        byte[] GetTrustedRootBlob(string handle);
        bool HasPrivateKey(string handle);
    }
}
