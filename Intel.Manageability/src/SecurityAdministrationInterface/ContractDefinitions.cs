using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;
using Intel.Manageability.WmiBridge.Helpers;

namespace SecurityAdministrationInterface
{
    /// <summary>
    /// SecurityAdministration
    /// </summary>
    [URL(SecurityAdministrationConstants.SECURITY_ADMINISTRATION_PATH)]
    public partial class SecurityAdministration
    {
    }

    [Serializable]
    [XmlType(Namespace = "http://schemas.intel.com/platform/client/SecurityAdministration/2004/01")]
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public enum AccessPermissionType
    {
        LocalAccessPermission = 0,
        NetworkAccessPermission = 1,
        AnyAccessPermission = 2,
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void AddCertificateHashEntryCompletedEventHandler(object sender, AddCertificateHashEntryCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void AddTrustedRootCertificateCompletedEventHandler(object sender, AddTrustedRootCertificateCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void AddUserAclEntryCompletedEventHandler(object sender, AddUserAclEntryCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void AddUserAclEntryExCompletedEventHandler(object sender, AddUserAclEntryExCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void CertStoreAddCertificateCompletedEventHandler(object sender, CertStoreAddCertificateCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void CertStoreAddKeyCompletedEventHandler(object sender, CertStoreAddKeyCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void CertStoreEnumerateCertificatesCompletedEventHandler(object sender, CertStoreEnumerateCertificatesCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void CertStoreEnumerateKeysCompletedEventHandler(object sender, CertStoreEnumerateKeysCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void CertStoreGetCertificateCompletedEventHandler(object sender, CertStoreGetCertificateCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void CertStoreGetKeyCompletedEventHandler(object sender, CertStoreGetKeyCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void CertStoreGetPKCS10RequestCompletedEventHandler(object sender, CertStoreGetPKCS10RequestCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void CertStoreRemoveCertificateCompletedEventHandler(object sender, CertStoreRemoveCertificateCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void CertStoreRemoveKeyCompletedEventHandler(object sender, CertStoreRemoveKeyCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void CertStoreUpdateCertificateCompletedEventHandler(object sender, CertStoreUpdateCertificateCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void CommitChangesCompletedEventHandler(object sender, CommitChangesCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void DeleteCertificateHashEntryCompletedEventHandler(object sender, DeleteCertificateHashEntryCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void DeleteTrustedRootCertificateCompletedEventHandler(object sender, DeleteTrustedRootCertificateCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void EnableCertificateHashEntryCompletedEventHandler(object sender, EnableCertificateHashEntryCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void EnableVpnRoutingCompletedEventHandler(object sender, EnableVpnRoutingCompletedEventArgs e);
}
