// Results of the asynchronous WirelessConfigurationService calls, in the shape wsdl.exe generates them.
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;

namespace HLAPI.WirelessConfigurationService
{
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class GetWirelessSettingsCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal GetWirelessSettingsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
        public WirelessSettingsType WirelessSettings { get { RaiseExceptionIfNecessary(); return ((WirelessSettingsType)(results[1])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class GetWirelessCapabilitiesCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal GetWirelessCapabilitiesCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
        public FeatureType[] SupportedFeatures { get { RaiseExceptionIfNecessary(); return ((FeatureType[])(results[1])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class GetWirelessProfileCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal GetWirelessProfileCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
        public ProfileType Profile { get { RaiseExceptionIfNecessary(); return ((ProfileType)(results[1])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class EnumerateWirelessProfilesCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal EnumerateWirelessProfilesCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
        public string[] ProfilesNames { get { RaiseExceptionIfNecessary(); return ((string[])(results[1])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class AddWirelessProfileCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal AddWirelessProfileCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class UpdateWirelessProfileCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal UpdateWirelessProfileCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class RemoveWirelessProfileCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal RemoveWirelessProfileCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class GetWirelessProfileExCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal GetWirelessProfileExCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
    }
}
