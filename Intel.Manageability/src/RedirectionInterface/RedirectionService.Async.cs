// Results of the asynchronous redirection listener calls, in the shape wsdl.exe generates them.
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;

namespace RedirectionInterface
{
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
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class GetRedirectionListenerStateCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal GetRedirectionListenerStateCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
        public bool Enabled { get { RaiseExceptionIfNecessary(); return ((bool)(results[1])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class SetRedirectionListenerStateCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal SetRedirectionListenerStateCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
    }
}
