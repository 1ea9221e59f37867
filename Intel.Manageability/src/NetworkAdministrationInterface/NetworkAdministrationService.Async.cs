// Completion handlers and results of the asynchronous NetworkAdministrationService calls, in the shape wsdl.exe generates them.
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;

namespace NetworkAdministrationInterface
{
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class SetHostNameCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal SetHostNameCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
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
    public partial class SetDomainNameCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal SetDomainNameCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class GetDomainNameCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal GetDomainNameCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
        public string DomainName { get { RaiseExceptionIfNecessary(); return ((string)(results[1])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class SetTcpIpParametersCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal SetTcpIpParametersCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class GetTcpIpParametersCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal GetTcpIpParametersCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
        public uint DhcpMode { get { RaiseExceptionIfNecessary(); return ((uint)(results[1])); } }
        public StaticIPv4ParametersType StaticIPv4Parameters { get { RaiseExceptionIfNecessary(); return ((StaticIPv4ParametersType)(results[2])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class SetVlanParametersCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal SetVlanParametersCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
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
    public partial class SetPingResponseCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal SetPingResponseCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class GetPingResponseCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal GetPingResponseCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
        public bool enabled { get { RaiseExceptionIfNecessary(); return ((bool)(results[1])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class EnumerateInterfacesCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal EnumerateInterfacesCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
        public uint[] InterfaceHandles { get { RaiseExceptionIfNecessary(); return ((uint[])(results[1])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class GetInterfaceSettingsCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal GetInterfaceSettingsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
        public InterfaceDescriptorGetType InterfaceDescriptor { get { RaiseExceptionIfNecessary(); return ((InterfaceDescriptorGetType)(results[1])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class SetInterfaceSettingsCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal SetInterfaceSettingsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class Get8021XWiredProfileCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal Get8021XWiredProfileCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
        public XProfileType XProfile { get { RaiseExceptionIfNecessary(); return ((XProfileType)(results[1])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class Get8021XWiredProfileExCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal Get8021XWiredProfileExCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
        public XProfileType XProfile { get { RaiseExceptionIfNecessary(); return ((XProfileType)(results[1])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class Set8021XWiredProfileCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal Set8021XWiredProfileCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class Set8021XActiveS0CompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal Set8021XActiveS0CompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class Get8021XActiveS0CompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal Get8021XActiveS0CompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
        public bool Enabled { get { RaiseExceptionIfNecessary(); return ((bool)(results[1])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class Set8021XPxeTimeoutCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal Set8021XPxeTimeoutCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class Get8021XPxeTimeoutCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal Get8021XPxeTimeoutCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
        public uint Timeout { get { RaiseExceptionIfNecessary(); return ((uint)(results[1])); } }
    }
}
