/*
 * Manages the certificates and trusted roots stored in an AMT machine's firmware, turning
 * X509Certificate2 and X509Chain objects into the raw-byte and handle calls of one of two back
 * ends. The constructor picks CertificateManagementWSMAN for firmware version 3.2 or later and
 * CertificateManagementEOI below it, and every operation then goes through that
 * certificateManagementInternal object. A certificate whose Subject equals its Issuer is treated
 * as a trusted root throughout. Any other certificate is added as a public key certificate, with
 * its private key sent after it when present, which needs version 2.5. Chain adds, chain building
 * and non-root removals are refused below 2.5, and a chain add removes the certificates it
 * inserted when one of them fails.
 */
using HLAPI.General;
using Intel.Manageability.CertificateManagement;
using Intel.Manageability.Exceptions;
using Intel.Manageability.Utils;
using System;
using System.Collections.Generic;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace Intel.Manageability.Impl
{
    /// <summary>
    /// Most methods wrap back-end CertificateManagementManageabilityException failures in a new
    /// exception carrying the public operation name, with the caught exception as inner exception.
    /// GetChain also wraps other exception types, and the three bulk removal methods pass every
    /// exception through unchanged.
    /// </summary>
    internal class CertificateManagementManager : BaseImpl, ICertificateManagement, IDisposable
    {
        /// <summary>
        /// Assigned only in the constructor; its concrete type decides both the protocol used and
        /// whether Dispose has anything to release.
        /// </summary>
        private ICertificateManagementInternal certificateManagementInternal;

        /// <summary>
        /// Check is the certificates will be generate manually or using Intel AMT default certificates
        /// </summary>
        public bool ManageCertificateManually { get; set; }

        public CertificateManagementManager(AMTInstanceManager amtInstanceMng)
            : base(amtInstanceMng)
        {
            // A CompareVersions result of 0 or more against 3.2 selects WSMAN; any negative result
            // selects EOI.
            if (global::Intel.Manageability.Utils.Utils.CompareVersions(Version, "3.2") >= 0)
            {
                certificateManagementInternal = new Intel.Manageability.CimFrameworkSPIImpl.CertificateManagementWSMAN(amtInstanceMng);
            }
            else
            {
                certificateManagementInternal = new Intel.Manageability.EOI.CertificateManagementEOI(amtInstanceMng);
            }
        }

        /// <summary>
        /// Add the required certificate to Intel AMT firmware
        /// </summary>
        /// <param name="certificate">the certificate to add to Intel AMT, it can be CA certificate or leaf certificate</param>
        public void AddCertificate(X509Certificate2 certificate)
        {
            try
            {
                // Uses the overload that discards the exist flag and the returned handle, so
                // adding a certificate already stored looks the same to the caller as a new add.
                AddCertificateWithRetHandle(certificate);
            }
            catch (CertificateManagementManageabilityException e)
            {
                // Keeps MachineOrigin from the inner failure rather than using MachineAddress.
                throw new CertificateManagementManageabilityException("Failed to add the inserted certificate", "AddCertificate", e.MachineOrigin, e.Failure, e.Tip, e);
            }
        }

        /// <summary>
        /// Add the required certificates chain to Intel AMT firmware, starting from the root CA up to the leaf certificate
        /// </summary>
        /// <param name="certificateChain">the certificates chain to add</param>
        public void AddCertificate(X509Chain certificateChain)
        {
            // IsEmpty rejects a null chain or one with no elements, which falls to the
            // InvalidCertificateOrChain branch below.
            if (!IsEmpty(certificateChain))
            {
                try
                {
                    // The NotSupported exception is thrown inside the outer try, so below 2.5 the
                    // caller receives it wrapped in "Failed to add the certificate chain".
                    if (global::Intel.Manageability.Utils.Utils.CompareVersions(Version, "2.5") < 0)
                    {
                        //Intel AMT is not supporting add certificates chain in version below 2.5, supportin only add a regular certificate
                        throw new CertificateManagementManageabilityException("Add a certificate chain is not supported in Intel AMT version " + Version, "AddCertificate", MachineAddress, CertificateManagementFailures.NotSupported, string.Empty);
                    }

                    //Convert the chain to an array of X509Certificate2
                    X509Certificate2[] certificateArr = ConvertChainToCertificateArray(certificateChain);
                    // existArr[i] records whether certificate i was already stored before this
                    // call, so the rollback removes only what this call inserted.
                    bool[] existArr = new bool[certificateArr.Length];

                    //Add each X509Certificate2
                    int i = 0;
                    try
                    {
                        // Certificates are added in array order, which follows ChainElements from
                        // the end-entity certificate toward the root, with the first self-signed
                        // certificate already removed.
                        for (; i < certificateArr.Length; i++)
                        {
                            AddCertificateWithRetHandle(certificateArr[i], out existArr[i]);
                        }
                    }
                    catch (CertificateManagementManageabilityException)
                    {
                        // Any failure rolls back the certificates added by this call, and the
                        // exception is then rethrown so the caller sees that the chain was not added.
                        //Remove the certificates of this chain that were added before the failure
                        for (i--; i >= 0; i--)
                        {
                            // i still holds the failing index, whose certificate was never added,
                            // so the loop decrements before its first removal. A failure on the
                            // third of three certificates (i = 2) removes indices 1 and 0 when
                            // their existArr entries are false. If a removal here throws, that
                            // exception replaces the original one.
                            if (!existArr[i])
                            {
                                RemoveCertificate(certificateArr[i]);
                            }
                        }
                        throw;
                    }
                }
                catch (CertificateManagementManageabilityException e)
                {
                    throw new CertificateManagementManageabilityException("Failed to add the certificate chain", "AddCertificate", e.MachineOrigin, e.Failure, e.Tip, e);
                }
            }
            else
            {
                throw new CertificateManagementManageabilityException("Failed to add the certificate chain due to a null object.", "AddCertificate", MachineAddress, CertificateManagementFailures.InvalidCertificateOrChain, "The chain must be initialized before adding it to the Intel AMT.");
            }
        }

        /// <summary>
        /// Each back-end blob is a Base64 string decoded into one X509Certificate2, and an empty
        /// blob list gives an empty result. Base64 or certificate parsing errors are not of the
        /// caught type and propagate unwrapped.
        /// </summary>
        public List<X509Certificate2> GetAllCertificates()
        {
            List<X509Certificate2> x509Certificates;
            List<string> certs_blob;
            
            try
            {
                x509Certificates = new List<X509Certificate2>();
                certs_blob = certificateManagementInternal.GetAllCertificatesBlobs();
                foreach (string cert_blob in certs_blob)
                {
                    x509Certificates.Add(new X509Certificate2(Convert.FromBase64String(cert_blob)));
                }
                return x509Certificates;
            }
            catch (CertificateManagementManageabilityException e)
            {
                throw new CertificateManagementManageabilityException("Failed to get all certificates.", "GetAllCertificates", MachineAddress, e.Failure, e.Tip, e);
            }
        }

        /// <summary>
        /// Same decode path as GetAllCertificates, over the non-trusted-root blobs. GetChain uses
        /// this list both as its membership test and as the chain's extra store.
        /// </summary>
        public List<X509Certificate2> GetNonTrustedRootCertificates()
        {
            List<X509Certificate2> x509Certificates;
            List<string> certs_blob;

            try
            {
                x509Certificates = new List<X509Certificate2>();
                certs_blob = certificateManagementInternal.GetAllNonTrustedRootBlobs();
                foreach (string cert_blob in certs_blob)
                {
                    x509Certificates.Add(new X509Certificate2(Convert.FromBase64String(cert_blob)));
                }
                return x509Certificates;
            }
            catch (CertificateManagementManageabilityException e)
            {
                throw new CertificateManagementManageabilityException("Failed to get all none trusted root certificates.", "GetNonTrustedRootCertificates", MachineAddress, e.Failure, e.Tip, e);
            }
        }

        /// <summary>
        /// Same decode path as GetAllCertificates, over the trusted root blobs.
        /// </summary>
        public List<X509Certificate2> GetTrustedRootCertificates()
        {
            List<X509Certificate2> x509Certificates;
            List<string> rootCerts_blob;

            try
            {
                x509Certificates = new List<X509Certificate2>();
                rootCerts_blob = certificateManagementInternal.GetAllTrustedRootsBlobs();
                foreach (string rootCert_blob in rootCerts_blob)
                {
                    x509Certificates.Add(new X509Certificate2(Convert.FromBase64String(rootCert_blob)));
                }
                return x509Certificates;
            }
            catch (CertificateManagementManageabilityException e)
            {
                throw new CertificateManagementManageabilityException("Failed to get trusted root certificates.", "GetTrustedRootCertificates", MachineAddress, e.Failure, e.Tip, e);
            }
        }

        /// <summary>
        /// The handle is looked up from the certificate's raw bytes before removal, so the
        /// certificate must match one already stored. The Subject-equals-Issuer test picks the
        /// trusted-root store or the public key store, and the latter needs version 2.5 or later.
        /// The chain rollback in AddCertificate relies on this method.
        /// </summary>
        public void RemoveCertificate(X509Certificate2 certificate)
        {
            if (!IsEmpty(certificate))
            {
                try
                {
                    string certificateHandle;
                    if (certificate.Subject == certificate.Issuer)
                    {
                        //A Trusted Root Certificate
                        certificateHandle = certificateManagementInternal.GetTrustedRootCertificateHandle(certificate.GetRawCertData());
                        certificateManagementInternal.RemoveTrustedRootCertificate(certificateHandle);
                    }
                    else
                    {
                        if (global::Intel.Manageability.Utils.Utils.CompareVersions(Version, "2.5") >= 0)
                        {
                            //A Certificate
                            certificateHandle = certificateManagementInternal.GetCertificateHandle(certificate.GetRawCertData());
                            certificateManagementInternal.RemoveCertificate(certificateHandle);
                        }
                        else
                        {
                            throw new CertificateManagementManageabilityException("Failed to remove the requested certificate. Remove a none trusted root certificate is not supported in Intel AMT version " + Version, "RemoveCertificate", MachineAddress, CertificateManagementFailures.NotSupported, string.Empty);
                        }
                    }
                }
                catch (CertificateManagementManageabilityException e)
                {
                    throw new CertificateManagementManageabilityException("Failed to remove the requested certificate.", "RemoveCertificate", MachineAddress, e.Failure, e.Tip, e);
                }
            }
            else
            {
                // Unlike the add paths, a null or empty certificate is reported here as
                // GeneralError.
                throw new CertificateManagementManageabilityException("Failed to remove the certificate due to a null object.", "RemoveCertificate", MachineAddress, CertificateManagementFailures.GeneralError, "The certificate must be initialized before removing it from the Intel AMT.");
            }
        }

        /// <summary>
        /// The three bulk removals call the back end directly, with no version check and no
        /// exception wrapping; deleteMatchKeys is passed through as given.
        /// </summary>
        public void RemoveAllCertificates(bool deleteMatchKeys)
        {
            certificateManagementInternal.RemoveAllCertificates(deleteMatchKeys);
        }

        public void RemoveNonTrustedRootCertificates(bool deleteMatchKeys)
        {
            certificateManagementInternal.RemoveNonTrustedRootCertificates(deleteMatchKeys);
        }

        public void RemoveTrustedRootCertificates()
        {
            certificateManagementInternal.RemoveTrustedRootCertificates();
        }


        /// <summary>
        /// Return the chain which is built of CA certificate/s and the input certificate
        /// Use private key as a leaf of chain.
        /// </summary>
        /// <param name="certificate">the certificate to be a leaf of chain</param>
        /// <returns>X509Chain with certificate leaf</returns>
        public X509Chain GetChain(X509Certificate2 certificate)
        {
            // Requires version 2.5, a certificate holding a private key, and that same certificate
            // being present, by byte comparison, among the firmware's non-trusted-root
            // certificates. The chain is then built locally from those stored certificates.
            if (global::Intel.Manageability.Utils.Utils.CompareVersions(Version, "2.5") >= 0)
            {
                if (!IsEmpty(certificate) && certificate.HasPrivateKey)
                {
                    X509Chain x509Chain = new X509Chain();
                    List<X509Certificate2> nonTrustedRootCertificates;

                    try
                    {
                        nonTrustedRootCertificates = GetNonTrustedRootCertificates();

                        // Count > 0 skips the byte comparison when the firmware holds no
                        // non-trusted-root certificates.
                        if (nonTrustedRootCertificates.Count > 0 && IsExist(certificate, nonTrustedRootCertificates))
                        {
                            foreach (X509Certificate2 cert in nonTrustedRootCertificates)
                            {
                                // Adding every stored certificate to ExtraStore lets Build find
                                // intermediates held in the firmware that are absent from the
                                // local certificate stores.
                                x509Chain.ChainPolicy.ExtraStore.Add(cert);
                            }

                            //Ignore Valid time and revokation errors.
                            x509Chain.ChainPolicy.VerificationFlags = X509VerificationFlags.AllFlags;

                            // Build's boolean result is not checked, so the returned chain is
                            // whatever Build produced, whether it reported true or false.
                            x509Chain.Build(certificate);
                            return x509Chain;
                        }
                        else
                        {
                            throw new CertificateManagementManageabilityException("Failed to return a chain for the inserted certificate.", "GetChain", MachineAddress, CertificateManagementFailures.GeneralError, "Check if the inserted certificate exists in the certificate store.");
                        }
                    }
                    catch (CertificateManagementManageabilityException)
                    {
                        // This library's own exceptions, including the not-found one just thrown,
                        // pass through unchanged. Anything else, for example a decoding failure
                        // while reading the stored certificates, becomes
                        // InvalidCertificateOrChain.
                        throw;
                    }
                    catch (Exception e)
                    {
                        throw new CertificateManagementManageabilityException("Failed to return a chain for the inserted certificate.", "GetChain", MachineAddress, CertificateManagementFailures.InvalidCertificateOrChain, string.Empty, e);
                    }
                }
                else
                {
                    throw new CertificateManagementManageabilityException("Failed to return a chain due to an invalid object.", "GetChain", MachineAddress, CertificateManagementFailures.InvalidCertificateOrChain, "The certificate must be initialized with a private key as a leaf of chain.");
                }
            }
            else
            {
                throw new CertificateManagementManageabilityException("Retrieve a certificate chain is not supported in Intel AMT version " + Version, "GetChain", MachineAddress, CertificateManagementFailures.NotSupported, string.Empty);
            }
        }

        /// <summary>
        /// Convenience overload for callers that do not need to know whether the certificate was
        /// already stored.
        /// </summary>
        internal string AddCertificateWithRetHandle(X509Certificate2 certificate)
        {
            bool exist;
            return AddCertificateWithRetHandle(certificate, out exist);
        }

        /// <summary>
        /// Returns the firmware handle of the added certificate: the trusted-root handle for a
        /// self-signed certificate, the public key certificate handle on 2.5 and later, or the
        /// handle from AddCertificatesChain below 2.5. exist starts false and only the back end
        /// sets it on the first two paths, so the pre-2.5 path always reports false.
        /// </summary>
        internal string AddCertificateWithRetHandle(X509Certificate2 certificate, out bool exist)
        {
            exist = false;
            if (!IsEmpty(certificate))
            {
                if (certificate.Subject == certificate.Issuer)
                {
                    // Insert a self-signed certificate as a trusted root certificate
                    return certificateManagementInternal.AddTrustedRootCertificate(certificate.GetRawCertData(), out exist);
                }

                if (global::Intel.Manageability.Utils.Utils.CompareVersions(Version, "2.5") >= 0)
                {
                    string publicKeyHandle = certificateManagementInternal.AddPublicKeyCertificate(certificate.GetRawCertData(), out exist);

                    //if the certificate has a private key, Add it as a private key handle
                    if (certificate.HasPrivateKey)
                    {
                        try
                        {
                            // The private key goes through ExportPrivateKeyToSecureString and then
                            // AddPrivateKey. If either step fails with the managed exception type,
                            // the public key certificate added just above is removed, so the
                            // firmware does not keep a certificate whose key was not stored.
                            SecureString privateKeyPassword = CertificateOperations.ExportPrivateKeyToSecureString(certificate);
                            certificateManagementInternal.AddPrivateKey(privateKeyPassword);
                        }
                        catch (CertificateManagementManageabilityException ex)
                        {
                            //Failed to add a private key //failed to export a private key Or failed to add a private key to Intel AMT
                            certificateManagementInternal.RemovePublicKeyCertificate(publicKeyHandle);
                            throw new CertificateManagementManageabilityException("Failed to add the certificate private key.", "AddCertificateWithRetHandle", MachineAddress, ex.Failure, "Check if the there is enough space in the keys store for another private key.", ex);
                        }
                    }
                    return publicKeyHandle;
                }
                else
                {
                    //Create a certificates array with only one certificate
                    if (certificate.HasPrivateKey)
                    {
                        // Below 2.5 a lone certificate is sent as a one-element chain, and only a
                        // certificate with a private key is accepted on this path.
                        X509Certificate2[] certificates = new X509Certificate2[1];
                        certificates[0] = certificate;
                        return certificateManagementInternal.AddCertificatesChain(certificates);
                    }
                    else
                    {
                        throw new CertificateManagementManageabilityException("Failed to add a regular certificate without a private key to Intel AMT versions lower than 2.5.", "AddCertificateWithRetHandle", MachineAddress, CertificateManagementFailures.InvalidCertificateOrChain, "Check if the inserted certificate has a private key.");
                    }
                }
            }
            else
            {
                throw new CertificateManagementManageabilityException("Failed to add the certificate due to a null object.", "AddCertificateWithRetHandle", MachineAddress, CertificateManagementFailures.InvalidCertificateOrChain, "The certificate must be initialized before adding it to the Intel AMT.");
            }
        }

        /// <summary>
        /// Handle-based overload: unlike the public X509Certificate2 overload, it skips the handle
        /// lookup and the trusted-root test and always calls the back end's RemoveCertificate.
        /// </summary>
        internal void RemoveCertificate(string publicKeyHandle)
        {
            try
            {
                certificateManagementInternal.RemoveCertificate(publicKeyHandle);
            }
            catch (CertificateManagementManageabilityException e)
            {
                throw new CertificateManagementManageabilityException("Failed to remove the inserted public key certificate", "RemoveCertificate", MachineAddress, e.Failure, e.Tip, e);
            }
        }

        /// <summary>
        /// Removes by handle from the trusted-root store, with no version check.
        /// </summary>
        internal void RemoveTrustedRootCertificate(string trustedRootHandle)
        {
            try
            {
                certificateManagementInternal.RemoveTrustedRootCertificate(trustedRootHandle);
            }
            catch (CertificateManagementManageabilityException e)
            {
                throw new CertificateManagementManageabilityException("Failed to remove the inserted trusted root certificate", "RemoveTrustedRootCertificate", MachineAddress, e.Failure, e.Tip, e);
            }
        }

        /// <summary>
        /// Returns the raw bytes the back end holds for a handle, without converting them to
        /// X509Certificate2.
        /// </summary>
        internal byte[] GetCertificateBlob(string handle)
        {
            try
            {
                return certificateManagementInternal.GetCertificateBlob(handle);
            }
            catch (CertificateManagementManageabilityException e)
            {
                throw new CertificateManagementManageabilityException("Failed to return the required certificate", "GetCertificateBlob", MachineAddress, e.Failure, e.Tip, e);
            }
        }

        /// <summary>
        /// Trusted-root counterpart of GetCertificateBlob, with the same wrapping.
        /// </summary>
        internal byte[] GetTrustedRootBlob(string handle)
        {
            try
            {
                return certificateManagementInternal.GetTrustedRootBlob(handle);
            }
            catch (CertificateManagementManageabilityException e)
            {
                throw new CertificateManagementManageabilityException("Failed to return the required  Trusted Root certificate", "GetTrustedRootBlob", MachineAddress, e.Failure, e.Tip, e);
            }
        }

        /// <summary>
        /// Not wrapped: back-end exceptions propagate as thrown.
        /// </summary>
        internal bool HasPrivateKey(string certificateHandle)
        {
            return certificateManagementInternal.HasPrivateKey(certificateHandle);
        }

        #region Helper Functions
        /// <summary>
        /// Copies the chain's certificates in ChainElements order, drops the first self-signed one
        /// found, and returns the rest as an array. A chain whose only element is self-signed
        /// yields an empty array, and AddCertificate(X509Chain) then adds nothing and reports
        /// success.
        /// </summary>
        private static X509Certificate2[] ConvertChainToCertificateArray(X509Chain certificateChain)
        {
            X509Certificate2Collection collection = new X509Certificate2Collection();

            foreach (X509ChainElement element in certificateChain.ChainElements)
            {
                collection.Add(element.Certificate);
            }

            //Remove the root certificate
            foreach (X509Certificate2 cert in collection)
            {
                // The break ends the enumeration right after the collection is modified, and it
                // also means at most one self-signed certificate is removed.
                if (cert.Issuer == cert.Subject)
                {
                    collection.Remove(cert);
                    break;
                }
            }

            //Convert the collection to array
            X509Certificate2[] certificates = new X509Certificate2[collection.Count];
            int index = 0;
            foreach (X509Certificate2 cert in collection)
            {
                certificates[index] = cert;
                index++;
            }

            return certificates;
        }

        private static bool IsEmpty(X509Certificate2 certificate)
        {
            // A certificate object with a zero Handle has no underlying certificate context, as
            // with one made by the parameterless constructor, and is treated the same as null.
            if (null == certificate || IntPtr.Zero == certificate.Handle)
                return true;
            return false;
        }

        private static bool IsEmpty(X509Chain certificateChain)
        {
            // An X509Chain that was never built has no elements, so it is rejected the same way as
            // null.
            if (null == certificateChain || certificateChain.ChainElements.Count == 0)
                return true;
            return false;
        }

        /// <summary>
        /// Compares whole DER encodings byte by byte, so a certificate matches only an identical
        /// copy, not one that merely shares its subject or key.
        /// </summary>
        private static bool IsExist(X509Certificate2 certificate, List<X509Certificate2> certList)
        {
            foreach (X509Certificate2 x509Certificate in certList)
            {
                if (Utils.Utils.ByteArrayCompare(x509Certificate.RawData, certificate.RawData))
                {
                    return true;
                }
            }
            return false;
        }
        #endregion Helper Functions

        private bool _disposed = false;

        /// <summary>
        /// Only an EOI back end is disposed, and _disposed is set only on that path.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (this._disposed)
            {
                return;
            }

            if (disposing)
            {
                Intel.Manageability.EOI.CertificateManagementEOI eoiObj = certificateManagementInternal as Intel.Manageability.EOI.CertificateManagementEOI;
                if (eoiObj != null)
                {
                    eoiObj.Dispose();
                    this._disposed = true;
                }
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
