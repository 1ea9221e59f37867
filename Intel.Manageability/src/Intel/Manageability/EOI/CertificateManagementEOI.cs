/*
 * Captures the firmware version once at construction and otherwise holds no state. Each interface
 * member throws the exception built by NotSupported, whose message names that version. No member
 * returns a value, fills an out parameter or reaches the device.
 */
using System;
using System.Collections.Generic;
using Intel.Manageability.Exceptions;
using Intel.Manageability.Impl;
using System.Security;
using System.Security.Cryptography.X509Certificates;
using Intel.Manageability.CertificateManagement;

namespace Intel.Manageability.EOI
{
    /// <summary>
    /// Certificate management of firmware before 3.2. This library does not implement it over the SOAP certificate store, so every operation reports the feature as not supported.
    /// </summary>
    internal class CertificateManagementEOI : ICertificateManagementInternal, IDisposable
    {
        /// <summary>
        /// Built once so every exception reports the same version; for example MajorVersion 2 and
        /// MinorVersion 6 give "2.6".
        /// </summary>
        private readonly string version;

        public CertificateManagementEOI(AMTInstanceManager amtInstance)
        {
            version = amtInstance.MajorVersion + "." + amtInstance.MinorVersion;
        }

        public List<string> GetAllCertificatesBlobs() { throw NotSupported(); }
        public List<string> GetAllNonTrustedRootBlobs() { throw NotSupported(); }
        public List<string> GetAllTrustedRootsBlobs() { throw NotSupported(); }
        public string GetCertificateHandle(byte[] certificate) { throw NotSupported(); }
        public string GetTrustedRootCertificateHandle(byte[] certificate) { throw NotSupported(); }
        /// <summary>
        /// The out parameter is never assigned, which C# accepts because the body always throws
        /// before returning.
        /// </summary>
        public string AddTrustedRootCertificate(byte[] certificate, out bool exist) { throw NotSupported(); }
        public string AddPublicKeyCertificate(byte[] certificate, out bool exist) { throw NotSupported(); }
        public void AddPrivateKey(SecureString privateKey) { throw NotSupported(); }
        public string AddCertificatesChain(X509Certificate2[] certificates) { throw NotSupported(); }
        public void RemoveCertificate(string handle) { throw NotSupported(); }
        public void RemovePublicKeyCertificate(string handle) { throw NotSupported(); }
        public void RemoveTrustedRootCertificate(string handle) { throw NotSupported(); }
        public void RemoveAllCertificates(bool deleteMatchKeys) { throw NotSupported(); }
        public void RemoveNonTrustedRootCertificates(bool deleteMatchKeys) { throw NotSupported(); }
        public void RemoveTrustedRootCertificates() { throw NotSupported(); }
        public byte[] GetCertificateBlob(string handle) { throw NotSupported(); }
        public byte[] GetTrustedRootBlob(string handle) { throw NotSupported(); }
        public bool HasPrivateKey(string handle) { throw NotSupported(); }

        /// <summary>
        /// Empty because the class holds no connection or unmanaged resource to release.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Returns the exception instead of throwing it, so each member can write throw
        /// NotSupported() and the compiler sees that no value needs returning.
        /// </summary>
        private ManageabilityFeatureNotSupportedException NotSupported()
        {
            return new ManageabilityFeatureNotSupportedException("Certificate management is not supported by this library for Intel AMT " + version + ".");
        }
    }
}
