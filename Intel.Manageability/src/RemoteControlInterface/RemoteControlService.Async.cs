// Completion handlers and results of the asynchronous RemoteControlService calls, in the shape wsdl.exe generates them.
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;

namespace RemoteControlInterface
{
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class GetRemoteControlCapabilitiesCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal GetRemoteControlCapabilitiesCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
        public uint IanaOemNumber { get { RaiseExceptionIfNecessary(); return ((uint)(results[1])); } }
        public uint OemDefinedCapabilities { get { RaiseExceptionIfNecessary(); return ((uint)(results[2])); } }
        public ushort SpecialCommandsSupported { get { RaiseExceptionIfNecessary(); return ((ushort)(results[3])); } }
        public byte SystemCapabilitiesSupported { get { RaiseExceptionIfNecessary(); return ((byte)(results[4])); } }
        public uint SystemFirmwareCapabilities { get { RaiseExceptionIfNecessary(); return ((uint)(results[5])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class RemoteControlCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal RemoteControlCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class GetSystemPowerStateCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal GetSystemPowerStateCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
        public uint SystemPowerState { get { RaiseExceptionIfNecessary(); return ((uint)(results[1])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class SetAlarmWakeUpCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal SetAlarmWakeUpCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class GetAlarmWakeUpCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal GetAlarmWakeUpCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public uint Result { get { RaiseExceptionIfNecessary(); return ((uint)(results[0])); } }
        public uint State { get { RaiseExceptionIfNecessary(); return ((uint)(results[1])); } }
        public DateTimeType NextTime { get { RaiseExceptionIfNecessary(); return ((DateTimeType)(results[2])); } }
        public DateTimeType Interval { get { RaiseExceptionIfNecessary(); return ((DateTimeType)(results[3])); } }
    }
}
