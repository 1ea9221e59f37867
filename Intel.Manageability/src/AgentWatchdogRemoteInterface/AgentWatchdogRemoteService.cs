namespace AgentWatchdogRemoteInterface {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="AgentWatchdogRemoteSoapBinding", Namespace="http://schemas.intel.com/2004/12/management/PC/AgentWatchdogRemote")]
    public class AgentWatchdogRemoteService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        private System.Threading.SendOrPostCallback ConsoleWatchdogCreateOperationCompleted;
        
        private System.Threading.SendOrPostCallback ConsoleWatchdogDeleteOperationCompleted;
        
        private System.Threading.SendOrPostCallback ConsoleWatchdogEnumerateOperationCompleted;
        
        private System.Threading.SendOrPostCallback ConsoleWatchdogSetActionsOperationCompleted;
        
        private System.Threading.SendOrPostCallback ConsoleWatchdogGetActionsOperationCompleted;
        
        private System.Threading.SendOrPostCallback ConsoleWatchdogSetCbPolicyOperationCompleted;
        
        private System.Threading.SendOrPostCallback ConsoleWatchdogGetCbPolicyOperationCompleted;
        
        private System.Threading.SendOrPostCallback ConsoleWatchdogQueryCapabilitiesOperationCompleted;
        
        private System.Threading.SendOrPostCallback ConsoleWatchdogGetMaxEacAgentsOperationCompleted;
        
        private System.Threading.SendOrPostCallback ConsoleWatchdogEnumerateVAOperationCompleted;
        
        /// <remarks/>
        public AgentWatchdogRemoteService() {
            this.Url = "http://hostname:16992/AgentWatchdogRemoteService";
        }
        
        /// <remarks/>
        public event ConsoleWatchdogCreateCompletedEventHandler ConsoleWatchdogCreateCompleted;
        
        /// <remarks/>
        public event ConsoleWatchdogDeleteCompletedEventHandler ConsoleWatchdogDeleteCompleted;
        
        /// <remarks/>
        public event ConsoleWatchdogEnumerateCompletedEventHandler ConsoleWatchdogEnumerateCompleted;
        
        /// <remarks/>
        public event ConsoleWatchdogSetActionsCompletedEventHandler ConsoleWatchdogSetActionsCompleted;
        
        /// <remarks/>
        public event ConsoleWatchdogGetActionsCompletedEventHandler ConsoleWatchdogGetActionsCompleted;
        
        /// <remarks/>
        public event ConsoleWatchdogSetCbPolicyCompletedEventHandler ConsoleWatchdogSetCbPolicyCompleted;
        
        /// <remarks/>
        public event ConsoleWatchdogGetCbPolicyCompletedEventHandler ConsoleWatchdogGetCbPolicyCompleted;
        
        /// <remarks/>
        public event ConsoleWatchdogQueryCapabilitiesCompletedEventHandler ConsoleWatchdogQueryCapabilitiesCompleted;
        
        /// <remarks/>
        public event ConsoleWatchdogGetMaxEacAgentsCompletedEventHandler ConsoleWatchdogGetMaxEacAgentsCompleted;
        
        /// <remarks/>
        public event ConsoleWatchdogEnumerateVACompletedEventHandler ConsoleWatchdogEnumerateVACompleted;
        
        /// <remarks/>
        [return: System.Xml.Serialization.XmlElementAttribute("Status")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/2004/12/management/PC/AgentWatchdogRemote/ConsoleWatchdogC" +
            "reate", RequestNamespace="http://schemas.intel.com/2004/12/management/PC/AgentWatchdogRemote", ResponseNamespace="http://schemas.intel.com/2004/12/management/PC/AgentWatchdogRemote", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public uint ConsoleWatchdogCreate([System.Xml.Serialization.XmlArrayAttribute()] [System.Xml.Serialization.XmlArrayItemAttribute("Byte", IsNullable=false)] byte[] AgentID, string AgentDescription, ushort AgentHeartbeatTime, ushort AgentStartupTime, [System.Xml.Serialization.XmlArrayAttribute()] [System.Xml.Serialization.XmlArrayItemAttribute("Byte", IsNullable=false)] byte[] HostID) {
            object[] results = this.Invoke("ConsoleWatchdogCreate", new object[] {
                        AgentID,
                        AgentDescription,
                        AgentHeartbeatTime,
                        AgentStartupTime,
                        HostID});
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginConsoleWatchdogCreate(byte[] AgentID, string AgentDescription, ushort AgentHeartbeatTime, ushort AgentStartupTime, byte[] HostID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ConsoleWatchdogCreate", new object[] {
                        AgentID,
                        AgentDescription,
                        AgentHeartbeatTime,
                        AgentStartupTime,
                        HostID}, callback, asyncState);
        }
        
        /// <remarks/>
        public uint EndConsoleWatchdogCreate(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public void ConsoleWatchdogCreateAsync(byte[] AgentID, string AgentDescription, ushort AgentHeartbeatTime, ushort AgentStartupTime, byte[] HostID) {
            this.ConsoleWatchdogCreateAsync(AgentID, AgentDescription, AgentHeartbeatTime, AgentStartupTime, HostID, null);
        }
        
        /// <remarks/>
        public void ConsoleWatchdogCreateAsync(byte[] AgentID, string AgentDescription, ushort AgentHeartbeatTime, ushort AgentStartupTime, byte[] HostID, object userState) {
            if ((this.ConsoleWatchdogCreateOperationCompleted == null)) {
                this.ConsoleWatchdogCreateOperationCompleted = new System.Threading.SendOrPostCallback(this.OnConsoleWatchdogCreateOperationCompleted);
            }
            this.InvokeAsync("ConsoleWatchdogCreate", new object[] {
                        AgentID,
                        AgentDescription,
                        AgentHeartbeatTime,
                        AgentStartupTime,
                        HostID}, this.ConsoleWatchdogCreateOperationCompleted, userState);
        }
        
        private void OnConsoleWatchdogCreateOperationCompleted(object arg) {
            if ((this.ConsoleWatchdogCreateCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ConsoleWatchdogCreateCompleted(this, new ConsoleWatchdogCreateCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [return: System.Xml.Serialization.XmlElementAttribute("Status")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/2004/12/management/PC/AgentWatchdogRemote/ConsoleWatchdogD" +
            "elete", RequestNamespace="http://schemas.intel.com/2004/12/management/PC/AgentWatchdogRemote", ResponseNamespace="http://schemas.intel.com/2004/12/management/PC/AgentWatchdogRemote", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public uint ConsoleWatchdogDelete([System.Xml.Serialization.XmlArrayAttribute()] [System.Xml.Serialization.XmlArrayItemAttribute("Byte", IsNullable=false)] byte[] AgentID, [System.Xml.Serialization.XmlArrayAttribute()] [System.Xml.Serialization.XmlArrayItemAttribute("Byte", IsNullable=false)] byte[] HostID) {
            object[] results = this.Invoke("ConsoleWatchdogDelete", new object[] {
                        AgentID,
                        HostID});
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginConsoleWatchdogDelete(byte[] AgentID, byte[] HostID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ConsoleWatchdogDelete", new object[] {
                        AgentID,
                        HostID}, callback, asyncState);
        }
        
        /// <remarks/>
        public uint EndConsoleWatchdogDelete(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public void ConsoleWatchdogDeleteAsync(byte[] AgentID, byte[] HostID) {
            this.ConsoleWatchdogDeleteAsync(AgentID, HostID, null);
        }
        
        /// <remarks/>
        public void ConsoleWatchdogDeleteAsync(byte[] AgentID, byte[] HostID, object userState) {
            if ((this.ConsoleWatchdogDeleteOperationCompleted == null)) {
                this.ConsoleWatchdogDeleteOperationCompleted = new System.Threading.SendOrPostCallback(this.OnConsoleWatchdogDeleteOperationCompleted);
            }
            this.InvokeAsync("ConsoleWatchdogDelete", new object[] {
                        AgentID,
                        HostID}, this.ConsoleWatchdogDeleteOperationCompleted, userState);
        }
        
        private void OnConsoleWatchdogDeleteOperationCompleted(object arg) {
            if ((this.ConsoleWatchdogDeleteCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ConsoleWatchdogDeleteCompleted(this, new ConsoleWatchdogDeleteCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [return: System.Xml.Serialization.XmlElementAttribute("Status")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/2004/12/management/PC/AgentWatchdogRemote/ConsoleWatchdogE" +
            "numerate", RequestNamespace="http://schemas.intel.com/2004/12/management/PC/AgentWatchdogRemote", ResponseNamespace="http://schemas.intel.com/2004/12/management/PC/AgentWatchdogRemote", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public uint ConsoleWatchdogEnumerate([System.Xml.Serialization.XmlElementAttribute("ConsoleWatchdogEntries")] out ConsoleWatchdogEntryType[] ConsoleWatchdogEntries) {
            object[] results = this.Invoke("ConsoleWatchdogEnumerate", new object[0]);
            ConsoleWatchdogEntries = ((ConsoleWatchdogEntryType[])(results[1]));
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginConsoleWatchdogEnumerate(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ConsoleWatchdogEnumerate", new object[0], callback, asyncState);
        }
        
        /// <remarks/>
        public uint EndConsoleWatchdogEnumerate(System.IAsyncResult asyncResult, out ConsoleWatchdogEntryType[] ConsoleWatchdogEntries) {
            object[] results = this.EndInvoke(asyncResult);
            ConsoleWatchdogEntries = ((ConsoleWatchdogEntryType[])(results[1]));
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public void ConsoleWatchdogEnumerateAsync() {
            this.ConsoleWatchdogEnumerateAsync(null);
        }
        
        /// <remarks/>
        public void ConsoleWatchdogEnumerateAsync(object userState) {
            if ((this.ConsoleWatchdogEnumerateOperationCompleted == null)) {
                this.ConsoleWatchdogEnumerateOperationCompleted = new System.Threading.SendOrPostCallback(this.OnConsoleWatchdogEnumerateOperationCompleted);
            }
            this.InvokeAsync("ConsoleWatchdogEnumerate", new object[0], this.ConsoleWatchdogEnumerateOperationCompleted, userState);
        }
        
        private void OnConsoleWatchdogEnumerateOperationCompleted(object arg) {
            if ((this.ConsoleWatchdogEnumerateCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ConsoleWatchdogEnumerateCompleted(this, new ConsoleWatchdogEnumerateCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [return: System.Xml.Serialization.XmlElementAttribute("Status")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/2004/12/management/PC/AgentWatchdogRemote/ConsoleWatchdogS" +
            "etActions", RequestNamespace="http://schemas.intel.com/2004/12/management/PC/AgentWatchdogRemote", ResponseNamespace="http://schemas.intel.com/2004/12/management/PC/AgentWatchdogRemote", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public uint ConsoleWatchdogSetActions([System.Xml.Serialization.XmlArrayAttribute()] [System.Xml.Serialization.XmlArrayItemAttribute("Byte", IsNullable=false)] byte[] AgentID, [System.Xml.Serialization.XmlElementAttribute("ConsoleWatchdogActions")] ConsoleWatchdogActionType[] ConsoleWatchdogActions, [System.Xml.Serialization.XmlArrayAttribute()] [System.Xml.Serialization.XmlArrayItemAttribute("Byte", IsNullable=false)] byte[] HostID) {
            object[] results = this.Invoke("ConsoleWatchdogSetActions", new object[] {
                        AgentID,
                        ConsoleWatchdogActions,
                        HostID});
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginConsoleWatchdogSetActions(byte[] AgentID, ConsoleWatchdogActionType[] ConsoleWatchdogActions, byte[] HostID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ConsoleWatchdogSetActions", new object[] {
                        AgentID,
                        ConsoleWatchdogActions,
                        HostID}, callback, asyncState);
        }
        
        /// <remarks/>
        public uint EndConsoleWatchdogSetActions(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public void ConsoleWatchdogSetActionsAsync(byte[] AgentID, ConsoleWatchdogActionType[] ConsoleWatchdogActions, byte[] HostID) {
            this.ConsoleWatchdogSetActionsAsync(AgentID, ConsoleWatchdogActions, HostID, null);
        }
        
        /// <remarks/>
        public void ConsoleWatchdogSetActionsAsync(byte[] AgentID, ConsoleWatchdogActionType[] ConsoleWatchdogActions, byte[] HostID, object userState) {
            if ((this.ConsoleWatchdogSetActionsOperationCompleted == null)) {
                this.ConsoleWatchdogSetActionsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnConsoleWatchdogSetActionsOperationCompleted);
            }
            this.InvokeAsync("ConsoleWatchdogSetActions", new object[] {
                        AgentID,
                        ConsoleWatchdogActions,
                        HostID}, this.ConsoleWatchdogSetActionsOperationCompleted, userState);
        }
        
        private void OnConsoleWatchdogSetActionsOperationCompleted(object arg) {
            if ((this.ConsoleWatchdogSetActionsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ConsoleWatchdogSetActionsCompleted(this, new ConsoleWatchdogSetActionsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [return: System.Xml.Serialization.XmlElementAttribute("Status")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/2004/12/management/PC/AgentWatchdogRemote/ConsoleWatchdogG" +
            "etActions", RequestNamespace="http://schemas.intel.com/2004/12/management/PC/AgentWatchdogRemote", ResponseNamespace="http://schemas.intel.com/2004/12/management/PC/AgentWatchdogRemote", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public uint ConsoleWatchdogGetActions([System.Xml.Serialization.XmlArrayAttribute()] [System.Xml.Serialization.XmlArrayItemAttribute("Byte", IsNullable=false)] byte[] AgentID, [System.Xml.Serialization.XmlArrayAttribute()] [System.Xml.Serialization.XmlArrayItemAttribute("Byte", IsNullable=false)] byte[] HostID, [System.Xml.Serialization.XmlElementAttribute("ConsoleWatchdogActions")] out ConsoleWatchdogActionType[] ConsoleWatchdogActions) {
            object[] results = this.Invoke("ConsoleWatchdogGetActions", new object[] {
                        AgentID,
                        HostID});
            ConsoleWatchdogActions = ((ConsoleWatchdogActionType[])(results[1]));
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginConsoleWatchdogGetActions(byte[] AgentID, byte[] HostID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ConsoleWatchdogGetActions", new object[] {
                        AgentID,
                        HostID}, callback, asyncState);
        }
        
        /// <remarks/>
        public uint EndConsoleWatchdogGetActions(System.IAsyncResult asyncResult, out ConsoleWatchdogActionType[] ConsoleWatchdogActions) {
            object[] results = this.EndInvoke(asyncResult);
            ConsoleWatchdogActions = ((ConsoleWatchdogActionType[])(results[1]));
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public void ConsoleWatchdogGetActionsAsync(byte[] AgentID, byte[] HostID) {
            this.ConsoleWatchdogGetActionsAsync(AgentID, HostID, null);
        }
        
        /// <remarks/>
        public void ConsoleWatchdogGetActionsAsync(byte[] AgentID, byte[] HostID, object userState) {
            if ((this.ConsoleWatchdogGetActionsOperationCompleted == null)) {
                this.ConsoleWatchdogGetActionsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnConsoleWatchdogGetActionsOperationCompleted);
            }
            this.InvokeAsync("ConsoleWatchdogGetActions", new object[] {
                        AgentID,
                        HostID}, this.ConsoleWatchdogGetActionsOperationCompleted, userState);
        }
        
        private void OnConsoleWatchdogGetActionsOperationCompleted(object arg) {
            if ((this.ConsoleWatchdogGetActionsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ConsoleWatchdogGetActionsCompleted(this, new ConsoleWatchdogGetActionsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [return: System.Xml.Serialization.XmlElementAttribute("Status")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/2004/12/management/PC/AgentWatchdogRemote/ConsoleWatchdogS" +
            "etCbPolicy", RequestNamespace="http://schemas.intel.com/2004/12/management/PC/AgentWatchdogRemote", ResponseNamespace="http://schemas.intel.com/2004/12/management/PC/AgentWatchdogRemote", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public uint ConsoleWatchdogSetCbPolicy([System.Xml.Serialization.XmlElementAttribute("HwPolicies")] CircuitBreakerHardwarePolicyType[] HwPolicies) {
            object[] results = this.Invoke("ConsoleWatchdogSetCbPolicy", new object[] {
                        HwPolicies});
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginConsoleWatchdogSetCbPolicy(CircuitBreakerHardwarePolicyType[] HwPolicies, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ConsoleWatchdogSetCbPolicy", new object[] {
                        HwPolicies}, callback, asyncState);
        }
        
        /// <remarks/>
        public uint EndConsoleWatchdogSetCbPolicy(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public void ConsoleWatchdogSetCbPolicyAsync(CircuitBreakerHardwarePolicyType[] HwPolicies) {
            this.ConsoleWatchdogSetCbPolicyAsync(HwPolicies, null);
        }
        
        /// <remarks/>
        public void ConsoleWatchdogSetCbPolicyAsync(CircuitBreakerHardwarePolicyType[] HwPolicies, object userState) {
            if ((this.ConsoleWatchdogSetCbPolicyOperationCompleted == null)) {
                this.ConsoleWatchdogSetCbPolicyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnConsoleWatchdogSetCbPolicyOperationCompleted);
            }
            this.InvokeAsync("ConsoleWatchdogSetCbPolicy", new object[] {
                        HwPolicies}, this.ConsoleWatchdogSetCbPolicyOperationCompleted, userState);
        }
        
        private void OnConsoleWatchdogSetCbPolicyOperationCompleted(object arg) {
            if ((this.ConsoleWatchdogSetCbPolicyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ConsoleWatchdogSetCbPolicyCompleted(this, new ConsoleWatchdogSetCbPolicyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [return: System.Xml.Serialization.XmlElementAttribute("Status")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/2004/12/management/PC/AgentWatchdogRemote/ConsoleWatchdogG" +
            "etCbPolicy", RequestNamespace="http://schemas.intel.com/2004/12/management/PC/AgentWatchdogRemote", ResponseNamespace="http://schemas.intel.com/2004/12/management/PC/AgentWatchdogRemote", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public uint ConsoleWatchdogGetCbPolicy([System.Xml.Serialization.XmlElementAttribute("HwPolicies")] out CircuitBreakerHardwarePolicyType[] HwPolicies) {
            object[] results = this.Invoke("ConsoleWatchdogGetCbPolicy", new object[0]);
            HwPolicies = ((CircuitBreakerHardwarePolicyType[])(results[1]));
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginConsoleWatchdogGetCbPolicy(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ConsoleWatchdogGetCbPolicy", new object[0], callback, asyncState);
        }
        
        /// <remarks/>
        public uint EndConsoleWatchdogGetCbPolicy(System.IAsyncResult asyncResult, out CircuitBreakerHardwarePolicyType[] HwPolicies) {
            object[] results = this.EndInvoke(asyncResult);
            HwPolicies = ((CircuitBreakerHardwarePolicyType[])(results[1]));
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public void ConsoleWatchdogGetCbPolicyAsync() {
            this.ConsoleWatchdogGetCbPolicyAsync(null);
        }
        
        /// <remarks/>
        public void ConsoleWatchdogGetCbPolicyAsync(object userState) {
            if ((this.ConsoleWatchdogGetCbPolicyOperationCompleted == null)) {
                this.ConsoleWatchdogGetCbPolicyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnConsoleWatchdogGetCbPolicyOperationCompleted);
            }
            this.InvokeAsync("ConsoleWatchdogGetCbPolicy", new object[0], this.ConsoleWatchdogGetCbPolicyOperationCompleted, userState);
        }
        
        private void OnConsoleWatchdogGetCbPolicyOperationCompleted(object arg) {
            if ((this.ConsoleWatchdogGetCbPolicyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ConsoleWatchdogGetCbPolicyCompleted(this, new ConsoleWatchdogGetCbPolicyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [return: System.Xml.Serialization.XmlElementAttribute("Status")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/2004/12/management/PC/AgentWatchdogRemote/ConsoleWatchdogQ" +
            "ueryCapabilities", RequestNamespace="http://schemas.intel.com/2004/12/management/PC/AgentWatchdogRemote", ResponseNamespace="http://schemas.intel.com/2004/12/management/PC/AgentWatchdogRemote", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public uint ConsoleWatchdogQueryCapabilities(out AgentPresenceCapabilitiesType Capabilities) {
            object[] results = this.Invoke("ConsoleWatchdogQueryCapabilities", new object[0]);
            Capabilities = ((AgentPresenceCapabilitiesType)(results[1]));
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginConsoleWatchdogQueryCapabilities(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ConsoleWatchdogQueryCapabilities", new object[0], callback, asyncState);
        }
        
        /// <remarks/>
        public uint EndConsoleWatchdogQueryCapabilities(System.IAsyncResult asyncResult, out AgentPresenceCapabilitiesType Capabilities) {
            object[] results = this.EndInvoke(asyncResult);
            Capabilities = ((AgentPresenceCapabilitiesType)(results[1]));
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public void ConsoleWatchdogQueryCapabilitiesAsync() {
            this.ConsoleWatchdogQueryCapabilitiesAsync(null);
        }
        
        /// <remarks/>
        public void ConsoleWatchdogQueryCapabilitiesAsync(object userState) {
            if ((this.ConsoleWatchdogQueryCapabilitiesOperationCompleted == null)) {
                this.ConsoleWatchdogQueryCapabilitiesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnConsoleWatchdogQueryCapabilitiesOperationCompleted);
            }
            this.InvokeAsync("ConsoleWatchdogQueryCapabilities", new object[0], this.ConsoleWatchdogQueryCapabilitiesOperationCompleted, userState);
        }
        
        private void OnConsoleWatchdogQueryCapabilitiesOperationCompleted(object arg) {
            if ((this.ConsoleWatchdogQueryCapabilitiesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ConsoleWatchdogQueryCapabilitiesCompleted(this, new ConsoleWatchdogQueryCapabilitiesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [return: System.Xml.Serialization.XmlElementAttribute("Status")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/2004/12/management/PC/AgentWatchdogRemote/ConsoleWatchdogG" +
            "etMaxEacAgents", RequestNamespace="http://schemas.intel.com/2004/12/management/PC/AgentWatchdogRemote", ResponseNamespace="http://schemas.intel.com/2004/12/management/PC/AgentWatchdogRemote", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public uint ConsoleWatchdogGetMaxEacAgents(out uint MaxToatalEacAgents) {
            object[] results = this.Invoke("ConsoleWatchdogGetMaxEacAgents", new object[0]);
            MaxToatalEacAgents = ((uint)(results[1]));
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginConsoleWatchdogGetMaxEacAgents(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ConsoleWatchdogGetMaxEacAgents", new object[0], callback, asyncState);
        }
        
        /// <remarks/>
        public uint EndConsoleWatchdogGetMaxEacAgents(System.IAsyncResult asyncResult, out uint MaxToatalEacAgents) {
            object[] results = this.EndInvoke(asyncResult);
            MaxToatalEacAgents = ((uint)(results[1]));
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public void ConsoleWatchdogGetMaxEacAgentsAsync() {
            this.ConsoleWatchdogGetMaxEacAgentsAsync(null);
        }
        
        /// <remarks/>
        public void ConsoleWatchdogGetMaxEacAgentsAsync(object userState) {
            if ((this.ConsoleWatchdogGetMaxEacAgentsOperationCompleted == null)) {
                this.ConsoleWatchdogGetMaxEacAgentsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnConsoleWatchdogGetMaxEacAgentsOperationCompleted);
            }
            this.InvokeAsync("ConsoleWatchdogGetMaxEacAgents", new object[0], this.ConsoleWatchdogGetMaxEacAgentsOperationCompleted, userState);
        }
        
        private void OnConsoleWatchdogGetMaxEacAgentsOperationCompleted(object arg) {
            if ((this.ConsoleWatchdogGetMaxEacAgentsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ConsoleWatchdogGetMaxEacAgentsCompleted(this, new ConsoleWatchdogGetMaxEacAgentsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [return: System.Xml.Serialization.XmlElementAttribute("Status")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/2008/1/management/PC/AgentWatchdogRemote/ConsoleWatchdogE" +
            "numerateVA", RequestNamespace="http://schemas.intel.com/2004/12/management/PC/AgentWatchdogRemote", ResponseNamespace="http://schemas.intel.com/2004/12/management/PC/AgentWatchdogRemote", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public uint ConsoleWatchdogEnumerateVA([System.Xml.Serialization.XmlElementAttribute("ConsoleWatchdogEntries")] out ConsoleWatchdogEntryVAType[] ConsoleWatchdogEntries) {
            object[] results = this.Invoke("ConsoleWatchdogEnumerateVA", new object[0]);
            ConsoleWatchdogEntries = ((ConsoleWatchdogEntryVAType[])(results[1]));
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginConsoleWatchdogEnumerateVA(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ConsoleWatchdogEnumerateVA", new object[0], callback, asyncState);
        }
        
        /// <remarks/>
        public uint EndConsoleWatchdogEnumerateVA(System.IAsyncResult asyncResult, out ConsoleWatchdogEntryVAType[] ConsoleWatchdogEntries) {
            object[] results = this.EndInvoke(asyncResult);
            ConsoleWatchdogEntries = ((ConsoleWatchdogEntryVAType[])(results[1]));
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public void ConsoleWatchdogEnumerateVAAsync() {
            this.ConsoleWatchdogEnumerateVAAsync(null);
        }
        
        /// <remarks/>
        public void ConsoleWatchdogEnumerateVAAsync(object userState) {
            if ((this.ConsoleWatchdogEnumerateVAOperationCompleted == null)) {
                this.ConsoleWatchdogEnumerateVAOperationCompleted = new System.Threading.SendOrPostCallback(this.OnConsoleWatchdogEnumerateVAOperationCompleted);
            }
            this.InvokeAsync("ConsoleWatchdogEnumerateVA", new object[0], this.ConsoleWatchdogEnumerateVAOperationCompleted, userState);
        }
        
        private void OnConsoleWatchdogEnumerateVAOperationCompleted(object arg) {
            if ((this.ConsoleWatchdogEnumerateVACompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ConsoleWatchdogEnumerateVACompleted(this, new ConsoleWatchdogEnumerateVACompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
    }
}
