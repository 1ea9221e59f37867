// Results of the asynchronous AgentWatchdogLocalService calls, in the shape wsdl.exe generates them.
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;

namespace AgentWatchdogLocalInterface
{
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class AgentWatchdogRegisterCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal AgentWatchdogRegisterCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
        public uint SessionSequenceNumber { get { RaiseExceptionIfNecessary(); return ((uint)(results[1])); } }
        public ushort AgentHeartbeatTime { get { RaiseExceptionIfNecessary(); return ((ushort)(results[2])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class AgentWatchdogHeartbeatCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal AgentWatchdogHeartbeatCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class AgentWatchdogShutdownCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal AgentWatchdogShutdownCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
    }
}
