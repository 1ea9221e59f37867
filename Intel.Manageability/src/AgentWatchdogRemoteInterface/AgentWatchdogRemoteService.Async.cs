// Results of the asynchronous AgentWatchdogRemoteService calls, in the shape wsdl.exe generates them.
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;

namespace AgentWatchdogRemoteInterface
{
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class ConsoleWatchdogCreateCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal ConsoleWatchdogCreateCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class ConsoleWatchdogDeleteCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal ConsoleWatchdogDeleteCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class ConsoleWatchdogEnumerateCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal ConsoleWatchdogEnumerateCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
        public ConsoleWatchdogEntryType[] ConsoleWatchdogEntries { get { RaiseExceptionIfNecessary(); return ((ConsoleWatchdogEntryType[])(results[1])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class ConsoleWatchdogSetActionsCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal ConsoleWatchdogSetActionsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class ConsoleWatchdogGetActionsCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal ConsoleWatchdogGetActionsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
        public ConsoleWatchdogActionType[] ConsoleWatchdogActions { get { RaiseExceptionIfNecessary(); return ((ConsoleWatchdogActionType[])(results[1])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class ConsoleWatchdogSetCbPolicyCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal ConsoleWatchdogSetCbPolicyCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class ConsoleWatchdogGetCbPolicyCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal ConsoleWatchdogGetCbPolicyCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
        public CircuitBreakerHardwarePolicyType[] HwPolicies { get { RaiseExceptionIfNecessary(); return ((CircuitBreakerHardwarePolicyType[])(results[1])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class ConsoleWatchdogQueryCapabilitiesCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal ConsoleWatchdogQueryCapabilitiesCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
        public AgentPresenceCapabilitiesType Capabilities { get { RaiseExceptionIfNecessary(); return ((AgentPresenceCapabilitiesType)(results[1])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class ConsoleWatchdogGetMaxEacAgentsCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal ConsoleWatchdogGetMaxEacAgentsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
        public uint MaxToatalEacAgents { get { RaiseExceptionIfNecessary(); return ((uint)(results[1])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class ConsoleWatchdogEnumerateVACompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal ConsoleWatchdogEnumerateVACompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
        public ConsoleWatchdogEntryVAType[] ConsoleWatchdogEntries { get { RaiseExceptionIfNecessary(); return ((ConsoleWatchdogEntryVAType[])(results[1])); } }
    }
}
