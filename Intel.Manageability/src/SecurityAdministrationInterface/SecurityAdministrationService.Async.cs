// Completion handlers and results of the asynchronous SecurityAdministrationService calls, in the shape wsdl.exe generates them.
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;

namespace SecurityAdministrationInterface
{
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void GetProvisioningServerOTPCompletedEventHandler(object sender, GetProvisioningServerOTPCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void EnumerateCertificateHashEntriesCompletedEventHandler(object sender, EnumerateCertificateHashEntriesCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void GetCertificateHashEntryCompletedEventHandler(object sender, GetCertificateHashEntryCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void GetZeroTouchConfigurationModeCompletedEventHandler(object sender, GetZeroTouchConfigurationModeCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void SetZeroTouchConfigurationModeCompletedEventHandler(object sender, SetZeroTouchConfigurationModeCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void GetProvisioningAuditRecordCompletedEventHandler(object sender, GetProvisioningAuditRecordCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void GetProvisioningPIDCompletedEventHandler(object sender, GetProvisioningPIDCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void ExtendProvisioningPeriodCompletedEventHandler(object sender, ExtendProvisioningPeriodCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void GetRealmAuthOptionsCompletedEventHandler(object sender, GetRealmAuthOptionsCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void SetRealmAuthOptionsCompletedEventHandler(object sender, SetRealmAuthOptionsCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void SetEnvironmentDetectionCompletedEventHandler(object sender, SetEnvironmentDetectionCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void GetEnvironmentDetectionCompletedEventHandler(object sender, GetEnvironmentDetectionCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void EnumeratePowerPackagesCompletedEventHandler(object sender, EnumeratePowerPackagesCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void GetPowerPackageCompletedEventHandler(object sender, GetPowerPackageCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void GetActivePowerPackageCompletedEventHandler(object sender, GetActivePowerPackageCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void SetActivePowerPackageCompletedEventHandler(object sender, SetActivePowerPackageCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void SetGlobalPowerPolicyCompletedEventHandler(object sender, SetGlobalPowerPolicyCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void GetGlobalPowerPolicyCompletedEventHandler(object sender, GetGlobalPowerPolicyCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void SetTLSCredentialsCompletedEventHandler(object sender, SetTLSCredentialsCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void GetTLSCredentialsCompletedEventHandler(object sender, GetTLSCredentialsCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void GetConfigurationServerFQDNCompletedEventHandler(object sender, GetConfigurationServerFQDNCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void SetConfigurationServerFQDNCompletedEventHandler(object sender, SetConfigurationServerFQDNCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void SetAclEnabledStateCompletedEventHandler(object sender, SetAclEnabledStateCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void GetAclEnabledStateCompletedEventHandler(object sender, GetAclEnabledStateCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void SetCredentialCacheStateCompletedEventHandler(object sender, SetCredentialCacheStateCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void GetCredentialCacheStateCompletedEventHandler(object sender, GetCredentialCacheStateCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void GetUnprovisioningBlockingComponentsCompletedEventHandler(object sender, GetUnprovisioningBlockingComponentsCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class GetProvisioningServerOTPCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal GetProvisioningServerOTPCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
        public byte[] OTP { get { RaiseExceptionIfNecessary(); return ((byte[])(results[1])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class EnumerateCertificateHashEntriesCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal EnumerateCertificateHashEntriesCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
        public uint[] Handles { get { RaiseExceptionIfNecessary(); return ((uint[])(results[1])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class GetCertificateHashEntryCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal GetCertificateHashEntryCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
        public CertHashEntryType CertHashEntry { get { RaiseExceptionIfNecessary(); return ((CertHashEntryType)(results[1])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class AddCertificateHashEntryCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal AddCertificateHashEntryCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
        public uint Handle { get { RaiseExceptionIfNecessary(); return ((uint)(results[1])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class DeleteCertificateHashEntryCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal DeleteCertificateHashEntryCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class EnableCertificateHashEntryCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal EnableCertificateHashEntryCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class GetZeroTouchConfigurationModeCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal GetZeroTouchConfigurationModeCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
        public bool Enabled { get { RaiseExceptionIfNecessary(); return ((bool)(results[1])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class SetZeroTouchConfigurationModeCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal SetZeroTouchConfigurationModeCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class GetProvisioningAuditRecordCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal GetProvisioningAuditRecordCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
        public ProvisioningAuditRecordType ProvisioningAuditRecord { get { RaiseExceptionIfNecessary(); return ((ProvisioningAuditRecordType)(results[1])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class GetProvisioningPIDCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal GetProvisioningPIDCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
        public byte[] PID { get { RaiseExceptionIfNecessary(); return ((byte[])(results[1])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class ExtendProvisioningPeriodCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal ExtendProvisioningPeriodCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class GetRealmAuthOptionsCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal GetRealmAuthOptionsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
        public HTTPAuthOptionType HTTPAuthOption { get { RaiseExceptionIfNecessary(); return ((HTTPAuthOptionType)(results[1])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class SetRealmAuthOptionsCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal SetRealmAuthOptionsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class SetEnvironmentDetectionCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal SetEnvironmentDetectionCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class GetEnvironmentDetectionCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal GetEnvironmentDetectionCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
        public EnvironmentDetectionType Params { get { RaiseExceptionIfNecessary(); return ((EnvironmentDetectionType)(results[1])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class EnumeratePowerPackagesCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal EnumeratePowerPackagesCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
        public byte[][] PolicyGUID { get { RaiseExceptionIfNecessary(); return ((byte[][])(results[1])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class GetPowerPackageCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal GetPowerPackageCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
        public string PolicyDescriptor { get { RaiseExceptionIfNecessary(); return ((string)(results[1])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class GetActivePowerPackageCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal GetActivePowerPackageCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
        public byte[] PolicyGUID { get { RaiseExceptionIfNecessary(); return ((byte[])(results[1])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class SetActivePowerPackageCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal SetActivePowerPackageCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class SetGlobalPowerPolicyCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal SetGlobalPowerPolicyCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class GetGlobalPowerPolicyCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal GetGlobalPowerPolicyCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
        public GlobalPowerPolicyType GlobalPowerPolicy { get { RaiseExceptionIfNecessary(); return ((GlobalPowerPolicyType)(results[1])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class CertStoreAddKeyCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal CertStoreAddKeyCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
        public uint KeyPairHandle { get { RaiseExceptionIfNecessary(); return ((uint)(results[1])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class CertStoreGetKeyCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal CertStoreGetKeyCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
        public KeyPairType PublicKey { get { RaiseExceptionIfNecessary(); return ((KeyPairType)(results[1])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class CertStoreEnumerateKeysCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal CertStoreEnumerateKeysCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
        public uint[] KeyPairHandles { get { RaiseExceptionIfNecessary(); return ((uint[])(results[1])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class CertStoreRemoveKeyCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal CertStoreRemoveKeyCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class CertStoreGetPKCS10RequestCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal CertStoreGetPKCS10RequestCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
        public byte[] CertificateRequest { get { RaiseExceptionIfNecessary(); return ((byte[])(results[1])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class CertStoreAddCertificateCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal CertStoreAddCertificateCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
        public uint CertHandle { get { RaiseExceptionIfNecessary(); return ((uint)(results[1])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class CertStoreGetCertificateCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal CertStoreGetCertificateCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
        public CertificateType Certificate { get { RaiseExceptionIfNecessary(); return ((CertificateType)(results[1])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class CertStoreUpdateCertificateCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal CertStoreUpdateCertificateCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class CertStoreEnumerateCertificatesCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal CertStoreEnumerateCertificatesCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
        public uint[] CertHandles { get { RaiseExceptionIfNecessary(); return ((uint[])(results[1])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class CertStoreRemoveCertificateCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal CertStoreRemoveCertificateCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class SetTLSCredentialsCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal SetTLSCredentialsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class GetTLSCredentialsCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal GetTLSCredentialsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
        public uint CertHandle { get { RaiseExceptionIfNecessary(); return ((uint)(results[1])); } }
        public bool CertHandleSpecified { get { RaiseExceptionIfNecessary(); return ((bool)(results[2])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class EnableVpnRoutingCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal EnableVpnRoutingCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class GetConfigurationServerFQDNCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal GetConfigurationServerFQDNCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
        public string fqdn { get { RaiseExceptionIfNecessary(); return ((string)(results[1])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class SetConfigurationServerFQDNCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal SetConfigurationServerFQDNCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class SetAclEnabledStateCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal SetAclEnabledStateCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class GetAclEnabledStateCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal GetAclEnabledStateCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
        public bool Enabled { get { RaiseExceptionIfNecessary(); return ((bool)(results[1])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class SetCredentialCacheStateCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal SetCredentialCacheStateCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class GetCredentialCacheStateCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal GetCredentialCacheStateCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
        public bool Enabled { get { RaiseExceptionIfNecessary(); return ((bool)(results[1])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class GetUnprovisioningBlockingComponentsCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal GetUnprovisioningBlockingComponentsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
        public uint Components { get { RaiseExceptionIfNecessary(); return ((uint)(results[1])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class AddTrustedRootCertificateCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal AddTrustedRootCertificateCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class AddUserAclEntryCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal AddUserAclEntryCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class AddUserAclEntryExCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal AddUserAclEntryExCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
        public uint Handle { get { RaiseExceptionIfNecessary(); return ((uint)(results[1])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class CommitChangesCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal CommitChangesCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class DeleteTrustedRootCertificateCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal DeleteTrustedRootCertificateCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
    }
}
