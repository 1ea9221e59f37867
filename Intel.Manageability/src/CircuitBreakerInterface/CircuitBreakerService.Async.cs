// Results of the asynchronous CircuitBreakerService calls, in the shape wsdl.exe generates them.
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;

namespace CircuitBreakerInterface
{
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class CbFilterCreateCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal CbFilterCreateCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
        public uint FilterCreationHandle { get { RaiseExceptionIfNecessary(); return ((uint)(results[1])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class CbFilterDeleteCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal CbFilterDeleteCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class CbFilterEnumerateCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal CbFilterEnumerateCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
        public CircuitBreakerFilterInfoType[] Filters { get { RaiseExceptionIfNecessary(); return ((CircuitBreakerFilterInfoType[])(results[1])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class CbFilterGetCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal CbFilterGetCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
        public CircuitBreakerFilterType Filter { get { RaiseExceptionIfNecessary(); return ((CircuitBreakerFilterType)(results[1])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class CbPolicyCreateCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal CbPolicyCreateCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
        public uint PolicyCreationHandle { get { RaiseExceptionIfNecessary(); return ((uint)(results[1])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class CbPolicyDeleteCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal CbPolicyDeleteCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class CbPolicyDisableCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal CbPolicyDisableCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class CbPolicyEnableCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal CbPolicyEnableCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
        public CircuitBreakerHardwarePolicyType[] ActivePolicies { get { RaiseExceptionIfNecessary(); return ((CircuitBreakerHardwarePolicyType[])(results[1])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class CbPolicyEnumerateCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal CbPolicyEnumerateCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
        public CircuitBreakerPolicyInfoType[] Policies { get { RaiseExceptionIfNecessary(); return ((CircuitBreakerPolicyInfoType[])(results[1])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class CbPolicyGetCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal CbPolicyGetCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
        public CircuitBreakerPolicyType Policy { get { RaiseExceptionIfNecessary(); return ((CircuitBreakerPolicyType)(results[1])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class CbPolicyGetActiveStatisticsCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal CbPolicyGetActiveStatisticsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
        public uint PolicyCreationHandle { get { RaiseExceptionIfNecessary(); return ((uint)(results[1])); } }
        public uint ActivationTime { get { RaiseExceptionIfNecessary(); return ((uint)(results[2])); } }
        public uint LastResetTime { get { RaiseExceptionIfNecessary(); return ((uint)(results[3])); } }
        public CircuitBreakerFilterStatisticsType[] Statistics { get { RaiseExceptionIfNecessary(); return ((CircuitBreakerFilterStatisticsType[])(results[4])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class CbPolicyGetEnabledCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal CbPolicyGetEnabledCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
        public CircuitBreakerHardwarePolicyType[] HwPolicies { get { RaiseExceptionIfNecessary(); return ((CircuitBreakerHardwarePolicyType[])(results[1])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class CbQueryCapabilitiesCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal CbQueryCapabilitiesCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
        public uint MaxSupportedPolicies { get { RaiseExceptionIfNecessary(); return ((uint)(results[1])); } }
        public uint MaxSupportedFilters { get { RaiseExceptionIfNecessary(); return ((uint)(results[2])); } }
        public CircuitBreakerCapabilitiesType[] Capabilities { get { RaiseExceptionIfNecessary(); return ((CircuitBreakerCapabilitiesType[])(results[3])); } }
    }
}
