// Completion handlers and results of the asynchronous GeneralInfoService calls, in the shape wsdl.exe generates them.
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;

namespace GeneralInfoInterface
{
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void GetCoreVersionCompletedEventHandler(object sender, GetCoreVersionCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void GetCodeVersionsCompletedEventHandler(object sender, GetCodeVersionsCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void GetProvisioningModeCompletedEventHandler(object sender, GetProvisioningModeCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void GetProvisioningStateCompletedEventHandler(object sender, GetProvisioningStateCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void GetVlanParametersCompletedEventHandler(object sender, GetVlanParametersCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void GetHostNameCompletedEventHandler(object sender, GetHostNameCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void GetConfigServerInfoCompletedEventHandler(object sender, GetConfigServerInfoCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void GetAdminAclEntryStatusCompletedEventHandler(object sender, GetAdminAclEntryStatusCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void GetAdminNetAclEntryStatusCompletedEventHandler(object sender, GetAdminNetAclEntryStatusCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void GetPasswordModelCompletedEventHandler(object sender, GetPasswordModelCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void GetEnabledInterfacesCompletedEventHandler(object sender, GetEnabledInterfacesCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void GetNetworkStateCompletedEventHandler(object sender, GetNetworkStateCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void GetSecurityParametersCompletedEventHandler(object sender, GetSecurityParametersCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void GetIderSessionLogCompletedEventHandler(object sender, GetIderSessionLogCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void GetAuditPolicyCompletedEventHandler(object sender, GetAuditPolicyCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void GetAuditLogStatusCompletedEventHandler(object sender, GetAuditLogStatusCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void ReadAuditLogRecordsCompletedEventHandler(object sender, ReadAuditLogRecordsCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void GetUuidCompletedEventHandler(object sender, GetUuidCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void GetMeCapabilitiesCompletedEventHandler(object sender, GetMeCapabilitiesCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class GetCoreVersionCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal GetCoreVersionCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
        public string Version { get { RaiseExceptionIfNecessary(); return ((string)(results[1])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class GetCodeVersionsCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal GetCodeVersionsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
        public string BiosVersion { get { RaiseExceptionIfNecessary(); return ((string)(results[1])); } }
        public FirmwareVersionType[] Versions { get { RaiseExceptionIfNecessary(); return ((FirmwareVersionType[])(results[2])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class GetProvisioningModeCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal GetProvisioningModeCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
        public uint ProvisioningMode { get { RaiseExceptionIfNecessary(); return ((uint)(results[1])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class GetProvisioningStateCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal GetProvisioningStateCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
        public ProvisioningStateType ProvisioningState { get { RaiseExceptionIfNecessary(); return ((ProvisioningStateType)(results[1])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class GetVlanParametersCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal GetVlanParametersCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
        public bool VlanMode { get { RaiseExceptionIfNecessary(); return ((bool)(results[1])); } }
        public ushort VlanTag { get { RaiseExceptionIfNecessary(); return ((ushort)(results[2])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class GetHostNameCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal GetHostNameCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
        public string HostName { get { RaiseExceptionIfNecessary(); return ((string)(results[1])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class GetConfigServerInfoCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal GetConfigServerInfoCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
        public uint Ip { get { RaiseExceptionIfNecessary(); return ((uint)(results[1])); } }
        public ushort Port { get { RaiseExceptionIfNecessary(); return ((ushort)(results[2])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class GetAdminAclEntryStatusCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal GetAdminAclEntryStatusCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
        public bool IsDefault { get { RaiseExceptionIfNecessary(); return ((bool)(results[1])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class GetAdminNetAclEntryStatusCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal GetAdminNetAclEntryStatusCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
        public bool IsDefault { get { RaiseExceptionIfNecessary(); return ((bool)(results[1])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class GetPasswordModelCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal GetPasswordModelCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
        public PasswordModelType PasswordModel { get { RaiseExceptionIfNecessary(); return ((PasswordModelType)(results[1])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class GetEnabledInterfacesCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal GetEnabledInterfacesCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
        public EnabledInterfacesType[] EnabledInterfaces { get { RaiseExceptionIfNecessary(); return ((EnabledInterfacesType[])(results[1])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class GetNetworkStateCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal GetNetworkStateCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
        public bool IsEnabled { get { RaiseExceptionIfNecessary(); return ((bool)(results[1])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class GetSecurityParametersCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal GetSecurityParametersCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
        public bool EnterpriseMode { get { RaiseExceptionIfNecessary(); return ((bool)(results[1])); } }
        public bool TlsEnabled { get { RaiseExceptionIfNecessary(); return ((bool)(results[2])); } }
        public bool HwCryptoEnabled { get { RaiseExceptionIfNecessary(); return ((bool)(results[3])); } }
        public ProvisioningStateType ProvisioningState { get { RaiseExceptionIfNecessary(); return ((ProvisioningStateType)(results[4])); } }
        public bool NetworkInterfaceEnabled { get { RaiseExceptionIfNecessary(); return ((bool)(results[5])); } }
        public bool SOLEnabled { get { RaiseExceptionIfNecessary(); return ((bool)(results[6])); } }
        public bool IDEREnabled { get { RaiseExceptionIfNecessary(); return ((bool)(results[7])); } }
        public bool FWUpdateEnabled { get { RaiseExceptionIfNecessary(); return ((bool)(results[8])); } }
        public bool LinkIsUp { get { RaiseExceptionIfNecessary(); return ((bool)(results[9])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class GetIderSessionLogCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal GetIderSessionLogCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
        public IderSessionLogEntryType[] LogData { get { RaiseExceptionIfNecessary(); return ((IderSessionLogEntryType[])(results[1])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class GetAuditPolicyCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal GetAuditPolicyCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
        public AuditPolicyType[] AuditPolicyRecords { get { RaiseExceptionIfNecessary(); return ((AuditPolicyType[])(results[1])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class GetAuditLogStatusCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal GetAuditLogStatusCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
        public uint PercentageFree { get { RaiseExceptionIfNecessary(); return ((uint)(results[1])); } }
        public uint NumberOfRecords { get { RaiseExceptionIfNecessary(); return ((uint)(results[2])); } }
        public uint TimeOfLastRecord { get { RaiseExceptionIfNecessary(); return ((uint)(results[3])); } }
        public uint State { get { RaiseExceptionIfNecessary(); return ((uint)(results[4])); } }
        public uint MaxAllowedAuditors { get { RaiseExceptionIfNecessary(); return ((uint)(results[5])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class ReadAuditLogRecordsCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal ReadAuditLogRecordsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
        public uint TotalRecordCount { get { RaiseExceptionIfNecessary(); return ((uint)(results[1])); } }
        public byte[][] EventRecords { get { RaiseExceptionIfNecessary(); return ((byte[][])(results[2])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class GetUuidCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal GetUuidCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
        public byte[] UUID { get { RaiseExceptionIfNecessary(); return ((byte[])(results[1])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class GetMeCapabilitiesCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal GetMeCapabilitiesCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
        public CapabilityDataType[] Data { get { RaiseExceptionIfNecessary(); return ((CapabilityDataType[])(results[1])); } }
    }
}
