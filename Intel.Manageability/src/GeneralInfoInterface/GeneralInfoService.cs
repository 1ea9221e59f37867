namespace GeneralInfoInterface {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.Web.Services.Protocols;
    using System.Web.Services;
    using System.ComponentModel;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="GeneralInfoSoapBinding", Namespace="http://schemas.intel.com/platform/client/GeneralInfo/2004/01")]
    public class GeneralInfoService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback GetCoreVersionOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetCodeVersionsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetProvisioningModeOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetProvisioningStateOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetVlanParametersOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetHostNameOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetConfigServerInfoOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetAdminAclEntryStatusOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetAdminNetAclEntryStatusOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetPasswordModelOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetEnabledInterfacesOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetNetworkStateOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetSecurityParametersOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetIderSessionLogOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetAuditPolicyOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetAuditLogStatusOperationCompleted;
        
        private System.Threading.SendOrPostCallback ReadAuditLogRecordsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetUuidOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetMeCapabilitiesOperationCompleted;

        private GetCoreVersionCompletedEventHandler GetCoreVersionCompletedEvent;
        private GetCodeVersionsCompletedEventHandler GetCodeVersionsCompletedEvent;
        private GetProvisioningModeCompletedEventHandler GetProvisioningModeCompletedEvent;
        private GetProvisioningStateCompletedEventHandler GetProvisioningStateCompletedEvent;
        private GetVlanParametersCompletedEventHandler GetVlanParametersCompletedEvent;
        private GetHostNameCompletedEventHandler GetHostNameCompletedEvent;
        private GetConfigServerInfoCompletedEventHandler GetConfigServerInfoCompletedEvent;
        private GetAdminAclEntryStatusCompletedEventHandler GetAdminAclEntryStatusCompletedEvent;
        private GetAdminNetAclEntryStatusCompletedEventHandler GetAdminNetAclEntryStatusCompletedEvent;
        private GetPasswordModelCompletedEventHandler GetPasswordModelCompletedEvent;
        private GetEnabledInterfacesCompletedEventHandler GetEnabledInterfacesCompletedEvent;
        private GetNetworkStateCompletedEventHandler GetNetworkStateCompletedEvent;
        private GetSecurityParametersCompletedEventHandler GetSecurityParametersCompletedEvent;
        private GetIderSessionLogCompletedEventHandler GetIderSessionLogCompletedEvent;
        private GetAuditPolicyCompletedEventHandler GetAuditPolicyCompletedEvent;
        private GetAuditLogStatusCompletedEventHandler GetAuditLogStatusCompletedEvent;
        private ReadAuditLogRecordsCompletedEventHandler ReadAuditLogRecordsCompletedEvent;
        private GetUuidCompletedEventHandler GetUuidCompletedEvent;
        private GetMeCapabilitiesCompletedEventHandler GetMeCapabilitiesCompletedEvent;

        /// <remarks/>
        public event GetCoreVersionCompletedEventHandler GetCoreVersionCompleted {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                this.GetCoreVersionCompletedEvent += value;
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                this.GetCoreVersionCompletedEvent -= value;
            }
        }

        /// <remarks/>
        public event GetCodeVersionsCompletedEventHandler GetCodeVersionsCompleted {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                this.GetCodeVersionsCompletedEvent += value;
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                this.GetCodeVersionsCompletedEvent -= value;
            }
        }

        /// <remarks/>
        public event GetProvisioningModeCompletedEventHandler GetProvisioningModeCompleted {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                this.GetProvisioningModeCompletedEvent += value;
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                this.GetProvisioningModeCompletedEvent -= value;
            }
        }

        /// <remarks/>
        public event GetProvisioningStateCompletedEventHandler GetProvisioningStateCompleted {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                this.GetProvisioningStateCompletedEvent += value;
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                this.GetProvisioningStateCompletedEvent -= value;
            }
        }

        /// <remarks/>
        public event GetVlanParametersCompletedEventHandler GetVlanParametersCompleted {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                this.GetVlanParametersCompletedEvent += value;
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                this.GetVlanParametersCompletedEvent -= value;
            }
        }

        /// <remarks/>
        public event GetHostNameCompletedEventHandler GetHostNameCompleted {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                this.GetHostNameCompletedEvent += value;
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                this.GetHostNameCompletedEvent -= value;
            }
        }

        /// <remarks/>
        public event GetConfigServerInfoCompletedEventHandler GetConfigServerInfoCompleted {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                this.GetConfigServerInfoCompletedEvent += value;
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                this.GetConfigServerInfoCompletedEvent -= value;
            }
        }

        public event GetAdminAclEntryStatusCompletedEventHandler GetAdminAclEntryStatusCompleted {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                this.GetAdminAclEntryStatusCompletedEvent += value;
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                this.GetAdminAclEntryStatusCompletedEvent -= value;
            }
        }

        public event GetAdminNetAclEntryStatusCompletedEventHandler GetAdminNetAclEntryStatusCompleted {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                this.GetAdminNetAclEntryStatusCompletedEvent += value;
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                this.GetAdminNetAclEntryStatusCompletedEvent -= value;
            }
        }

        public event GetPasswordModelCompletedEventHandler GetPasswordModelCompleted {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                this.GetPasswordModelCompletedEvent += value;
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                this.GetPasswordModelCompletedEvent -= value;
            }
        }

        /// <remarks/>
        public event GetEnabledInterfacesCompletedEventHandler GetEnabledInterfacesCompleted {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                this.GetEnabledInterfacesCompletedEvent += value;
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                this.GetEnabledInterfacesCompletedEvent -= value;
            }
        }

        /// <remarks/>
        public event GetNetworkStateCompletedEventHandler GetNetworkStateCompleted {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                this.GetNetworkStateCompletedEvent += value;
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                this.GetNetworkStateCompletedEvent -= value;
            }
        }

        /// <remarks/>
        public event GetSecurityParametersCompletedEventHandler GetSecurityParametersCompleted {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                this.GetSecurityParametersCompletedEvent += value;
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                this.GetSecurityParametersCompletedEvent -= value;
            }
        }

        /// <remarks/>
        public event GetIderSessionLogCompletedEventHandler GetIderSessionLogCompleted {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                this.GetIderSessionLogCompletedEvent += value;
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                this.GetIderSessionLogCompletedEvent -= value;
            }
        }

        /// <remarks/>
        public event GetAuditPolicyCompletedEventHandler GetAuditPolicyCompleted {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                this.GetAuditPolicyCompletedEvent += value;
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                this.GetAuditPolicyCompletedEvent -= value;
            }
        }

        /// <remarks/>
        public event GetAuditLogStatusCompletedEventHandler GetAuditLogStatusCompleted {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                this.GetAuditLogStatusCompletedEvent += value;
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                this.GetAuditLogStatusCompletedEvent -= value;
            }
        }

        /// <remarks/>
        public event ReadAuditLogRecordsCompletedEventHandler ReadAuditLogRecordsCompleted {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                this.ReadAuditLogRecordsCompletedEvent += value;
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                this.ReadAuditLogRecordsCompletedEvent -= value;
            }
        }

        /// <remarks/>
        public event GetUuidCompletedEventHandler GetUuidCompleted {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                this.GetUuidCompletedEvent += value;
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                this.GetUuidCompletedEvent -= value;
            }
        }

        /// <remarks/>
        public event GetMeCapabilitiesCompletedEventHandler GetMeCapabilitiesCompleted {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                this.GetMeCapabilitiesCompletedEvent += value;
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                this.GetMeCapabilitiesCompletedEvent -= value;
            }
        }

        /// <remarks/>
        public GeneralInfoService() {
            this.Url = "http://hostname:16992/GeneralInfoService";
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/GeneralInfo/2004/01/GetCoreVersion", RequestNamespace="http://schemas.intel.com/platform/client/GeneralInfo/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/GeneralInfo/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint GetCoreVersion(out string Version) {
            object[] results = this.Invoke("GetCoreVersion", new object[0]);
            Version = ((string)(results[1]));
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetCoreVersion(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetCoreVersion", new object[0], callback, asyncState);
        }
        
        /// <remarks/>
        public uint EndGetCoreVersion(System.IAsyncResult asyncResult, out string Version) {
            object[] results = this.EndInvoke(asyncResult);
            Version = ((string)(results[1]));
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public void GetCoreVersionAsync() {
            this.GetCoreVersionAsync(null);
        }
        
        /// <remarks/>
        public void GetCoreVersionAsync(object userState) {
            if ((this.GetCoreVersionOperationCompleted == null)) {
                this.GetCoreVersionOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetCoreVersionOperationCompleted);
            }
            this.InvokeAsync("GetCoreVersion", new object[0], this.GetCoreVersionOperationCompleted, userState);
        }
        
        private void OnGetCoreVersionOperationCompleted(object arg) {
            if ((this.GetCoreVersionCompletedEvent != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetCoreVersionCompletedEvent(this, new GetCoreVersionCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/GeneralInfo/2004/01/GetCodeVersions", RequestNamespace="http://schemas.intel.com/platform/client/GeneralInfo/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/GeneralInfo/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint GetCodeVersions(out string BiosVersion, [System.Xml.Serialization.XmlElementAttribute("Versions")] out FirmwareVersionType[] Versions) {
            object[] results = this.Invoke("GetCodeVersions", new object[0]);
            BiosVersion = ((string)(results[1]));
            Versions = ((FirmwareVersionType[])(results[2]));
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetCodeVersions(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetCodeVersions", new object[0], callback, asyncState);
        }
        
        /// <remarks/>
        public uint EndGetCodeVersions(System.IAsyncResult asyncResult, out string BiosVersion, out FirmwareVersionType[] Versions) {
            object[] results = this.EndInvoke(asyncResult);
            BiosVersion = ((string)(results[1]));
            Versions = ((FirmwareVersionType[])(results[2]));
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public void GetCodeVersionsAsync() {
            this.GetCodeVersionsAsync(null);
        }
        
        /// <remarks/>
        public void GetCodeVersionsAsync(object userState) {
            if ((this.GetCodeVersionsOperationCompleted == null)) {
                this.GetCodeVersionsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetCodeVersionsOperationCompleted);
            }
            this.InvokeAsync("GetCodeVersions", new object[0], this.GetCodeVersionsOperationCompleted, userState);
        }
        
        private void OnGetCodeVersionsOperationCompleted(object arg) {
            if ((this.GetCodeVersionsCompletedEvent != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetCodeVersionsCompletedEvent(this, new GetCodeVersionsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/GeneralInfo/2004/01/GetProvisioningMode", RequestNamespace="http://schemas.intel.com/platform/client/GeneralInfo/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/GeneralInfo/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint GetProvisioningMode(out uint ProvisioningMode) {
            object[] results = this.Invoke("GetProvisioningMode", new object[0]);
            ProvisioningMode = ((uint)(results[1]));
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetProvisioningMode(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetProvisioningMode", new object[0], callback, asyncState);
        }
        
        /// <remarks/>
        public uint EndGetProvisioningMode(System.IAsyncResult asyncResult, out uint ProvisioningMode) {
            object[] results = this.EndInvoke(asyncResult);
            ProvisioningMode = ((uint)(results[1]));
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public void GetProvisioningModeAsync() {
            this.GetProvisioningModeAsync(null);
        }
        
        /// <remarks/>
        public void GetProvisioningModeAsync(object userState) {
            if ((this.GetProvisioningModeOperationCompleted == null)) {
                this.GetProvisioningModeOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetProvisioningModeOperationCompleted);
            }
            this.InvokeAsync("GetProvisioningMode", new object[0], this.GetProvisioningModeOperationCompleted, userState);
        }
        
        private void OnGetProvisioningModeOperationCompleted(object arg) {
            if ((this.GetProvisioningModeCompletedEvent != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetProvisioningModeCompletedEvent(this, new GetProvisioningModeCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/GeneralInfo/2004/01/GetProvisioningState", RequestNamespace="http://schemas.intel.com/platform/client/GeneralInfo/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/GeneralInfo/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint GetProvisioningState(out ProvisioningStateType ProvisioningState) {
            object[] results = this.Invoke("GetProvisioningState", new object[0]);
            ProvisioningState = ((ProvisioningStateType)(results[1]));
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetProvisioningState(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetProvisioningState", new object[0], callback, asyncState);
        }
        
        /// <remarks/>
        public uint EndGetProvisioningState(System.IAsyncResult asyncResult, out ProvisioningStateType ProvisioningState) {
            object[] results = this.EndInvoke(asyncResult);
            ProvisioningState = ((ProvisioningStateType)(results[1]));
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public void GetProvisioningStateAsync() {
            this.GetProvisioningStateAsync(null);
        }
        
        /// <remarks/>
        public void GetProvisioningStateAsync(object userState) {
            if ((this.GetProvisioningStateOperationCompleted == null)) {
                this.GetProvisioningStateOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetProvisioningStateOperationCompleted);
            }
            this.InvokeAsync("GetProvisioningState", new object[0], this.GetProvisioningStateOperationCompleted, userState);
        }
        
        private void OnGetProvisioningStateOperationCompleted(object arg) {
            if ((this.GetProvisioningStateCompletedEvent != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetProvisioningStateCompletedEvent(this, new GetProvisioningStateCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/GeneralInfo/2004/01/GetVlanParameters", RequestNamespace="http://schemas.intel.com/platform/client/GeneralInfo/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/GeneralInfo/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint GetVlanParameters(uint InterfaceHandle, [System.Xml.Serialization.XmlIgnoreAttribute()] bool InterfaceHandleSpecified, out bool VlanMode, out ushort VlanTag) {
            object[] results = this.Invoke("GetVlanParameters", new object[] {
                        InterfaceHandle,
                        InterfaceHandleSpecified});
            VlanMode = ((bool)(results[1]));
            VlanTag = ((ushort)(results[2]));
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetVlanParameters(uint InterfaceHandle, bool InterfaceHandleSpecified, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetVlanParameters", new object[] {
                        InterfaceHandle,
                        InterfaceHandleSpecified}, callback, asyncState);
        }
        
        /// <remarks/>
        public uint EndGetVlanParameters(System.IAsyncResult asyncResult, out bool VlanMode, out ushort VlanTag) {
            object[] results = this.EndInvoke(asyncResult);
            VlanMode = ((bool)(results[1]));
            VlanTag = ((ushort)(results[2]));
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public void GetVlanParametersAsync(uint InterfaceHandle, bool InterfaceHandleSpecified) {
            this.GetVlanParametersAsync(InterfaceHandle, InterfaceHandleSpecified, null);
        }
        
        /// <remarks/>
        public void GetVlanParametersAsync(uint InterfaceHandle, bool InterfaceHandleSpecified, object userState) {
            if ((this.GetVlanParametersOperationCompleted == null)) {
                this.GetVlanParametersOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetVlanParametersOperationCompleted);
            }
            this.InvokeAsync("GetVlanParameters", new object[] {
                        InterfaceHandle,
                        InterfaceHandleSpecified}, this.GetVlanParametersOperationCompleted, userState);
        }
        
        private void OnGetVlanParametersOperationCompleted(object arg) {
            if ((this.GetVlanParametersCompletedEvent != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetVlanParametersCompletedEvent(this, new GetVlanParametersCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/GeneralInfo/2004/01/GetHostName", RequestNamespace="http://schemas.intel.com/platform/client/GeneralInfo/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/GeneralInfo/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint GetHostName(out string HostName) {
            object[] results = this.Invoke("GetHostName", new object[0]);
            HostName = ((string)(results[1]));
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetHostName(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetHostName", new object[0], callback, asyncState);
        }
        
        /// <remarks/>
        public uint EndGetHostName(System.IAsyncResult asyncResult, out string HostName) {
            object[] results = this.EndInvoke(asyncResult);
            HostName = ((string)(results[1]));
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public void GetHostNameAsync() {
            this.GetHostNameAsync(null);
        }
        
        /// <remarks/>
        public void GetHostNameAsync(object userState) {
            if ((this.GetHostNameOperationCompleted == null)) {
                this.GetHostNameOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetHostNameOperationCompleted);
            }
            this.InvokeAsync("GetHostName", new object[0], this.GetHostNameOperationCompleted, userState);
        }
        
        private void OnGetHostNameOperationCompleted(object arg) {
            if ((this.GetHostNameCompletedEvent != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetHostNameCompletedEvent(this, new GetHostNameCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/GeneralInfo/2004/01/GetConfigServerInfo", RequestNamespace="http://schemas.intel.com/platform/client/GeneralInfo/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/GeneralInfo/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint GetConfigServerInfo(out uint Ip, out ushort Port) {
            object[] results = this.Invoke("GetConfigServerInfo", new object[0]);
            Ip = ((uint)(results[1]));
            Port = ((ushort)(results[2]));
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetConfigServerInfo(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetConfigServerInfo", new object[0], callback, asyncState);
        }
        
        /// <remarks/>
        public uint EndGetConfigServerInfo(System.IAsyncResult asyncResult, out uint Ip, out ushort Port) {
            object[] results = this.EndInvoke(asyncResult);
            Ip = ((uint)(results[1]));
            Port = ((ushort)(results[2]));
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public void GetConfigServerInfoAsync() {
            this.GetConfigServerInfoAsync(null);
        }
        
        /// <remarks/>
        public void GetConfigServerInfoAsync(object userState) {
            if ((this.GetConfigServerInfoOperationCompleted == null)) {
                this.GetConfigServerInfoOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetConfigServerInfoOperationCompleted);
            }
            this.InvokeAsync("GetConfigServerInfo", new object[0], this.GetConfigServerInfoOperationCompleted, userState);
        }
        
        private void OnGetConfigServerInfoOperationCompleted(object arg) {
            if ((this.GetConfigServerInfoCompletedEvent != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetConfigServerInfoCompletedEvent(this, new GetConfigServerInfoCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/GeneralInfo/2004/01/GetAdminAclEntryStatus", RequestNamespace="http://schemas.intel.com/platform/client/GeneralInfo/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/GeneralInfo/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint GetAdminAclEntryStatus(out bool IsDefault) {
            object[] results = this.Invoke("GetAdminAclEntryStatus", new object[0]);
            IsDefault = ((bool)(results[1]));
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetAdminAclEntryStatus(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetAdminAclEntryStatus", new object[0], callback, asyncState);
        }
        
        /// <remarks/>
        public uint EndGetAdminAclEntryStatus(System.IAsyncResult asyncResult, out bool IsDefault) {
            object[] results = this.EndInvoke(asyncResult);
            IsDefault = ((bool)(results[1]));
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public void GetAdminAclEntryStatusAsync() {
            this.GetAdminAclEntryStatusAsync(null);
        }
        
        /// <remarks/>
        public void GetAdminAclEntryStatusAsync(object userState) {
            if ((this.GetAdminAclEntryStatusOperationCompleted == null)) {
                this.GetAdminAclEntryStatusOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetAdminAclEntryStatusOperationCompleted);
            }
            this.InvokeAsync("GetAdminAclEntryStatus", new object[0], this.GetAdminAclEntryStatusOperationCompleted, userState);
        }
        
        private void OnGetAdminAclEntryStatusOperationCompleted(object arg) {
            if ((this.GetAdminAclEntryStatusCompletedEvent != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetAdminAclEntryStatusCompletedEvent(this, new GetAdminAclEntryStatusCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/GeneralInfo/2004/01/GetAdminNetAclEntryStatus", RequestNamespace="http://schemas.intel.com/platform/client/GeneralInfo/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/GeneralInfo/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint GetAdminNetAclEntryStatus(out bool IsDefault) {
            object[] results = this.Invoke("GetAdminNetAclEntryStatus", new object[0]);
            IsDefault = ((bool)(results[1]));
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetAdminNetAclEntryStatus(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetAdminNetAclEntryStatus", new object[0], callback, asyncState);
        }
        
        /// <remarks/>
        public uint EndGetAdminNetAclEntryStatus(System.IAsyncResult asyncResult, out bool IsDefault) {
            object[] results = this.EndInvoke(asyncResult);
            IsDefault = ((bool)(results[1]));
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public void GetAdminNetAclEntryStatusAsync() {
            this.GetAdminNetAclEntryStatusAsync(null);
        }
        
        /// <remarks/>
        public void GetAdminNetAclEntryStatusAsync(object userState) {
            if ((this.GetAdminNetAclEntryStatusOperationCompleted == null)) {
                this.GetAdminNetAclEntryStatusOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetAdminNetAclEntryStatusOperationCompleted);
            }
            this.InvokeAsync("GetAdminNetAclEntryStatus", new object[0], this.GetAdminNetAclEntryStatusOperationCompleted, userState);
        }
        
        private void OnGetAdminNetAclEntryStatusOperationCompleted(object arg) {
            if ((this.GetAdminNetAclEntryStatusCompletedEvent != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetAdminNetAclEntryStatusCompletedEvent(this, new GetAdminNetAclEntryStatusCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/GeneralInfo/2004/01/GetPasswordModel", RequestNamespace="http://schemas.intel.com/platform/client/GeneralInfo/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/GeneralInfo/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint GetPasswordModel(out PasswordModelType PasswordModel) {
            object[] results = this.Invoke("GetPasswordModel", new object[0]);
            PasswordModel = ((PasswordModelType)(results[1]));
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetPasswordModel(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetPasswordModel", new object[0], callback, asyncState);
        }
        
        /// <remarks/>
        public uint EndGetPasswordModel(System.IAsyncResult asyncResult, out PasswordModelType PasswordModel) {
            object[] results = this.EndInvoke(asyncResult);
            PasswordModel = ((PasswordModelType)(results[1]));
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public void GetPasswordModelAsync() {
            this.GetPasswordModelAsync(null);
        }
        
        /// <remarks/>
        public void GetPasswordModelAsync(object userState) {
            if ((this.GetPasswordModelOperationCompleted == null)) {
                this.GetPasswordModelOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetPasswordModelOperationCompleted);
            }
            this.InvokeAsync("GetPasswordModel", new object[0], this.GetPasswordModelOperationCompleted, userState);
        }
        
        private void OnGetPasswordModelOperationCompleted(object arg) {
            if ((this.GetPasswordModelCompletedEvent != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetPasswordModelCompletedEvent(this, new GetPasswordModelCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/GeneralInfo/2004/01/GetEnabledInterfaces", RequestNamespace="http://schemas.intel.com/platform/client/GeneralInfo/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/GeneralInfo/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint GetEnabledInterfaces([System.Xml.Serialization.XmlElementAttribute("EnabledInterfaces")] out EnabledInterfacesType[] EnabledInterfaces) {
            object[] results = this.Invoke("GetEnabledInterfaces", new object[0]);
            EnabledInterfaces = ((EnabledInterfacesType[])(results[1]));
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetEnabledInterfaces(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetEnabledInterfaces", new object[0], callback, asyncState);
        }
        
        /// <remarks/>
        public uint EndGetEnabledInterfaces(System.IAsyncResult asyncResult, out EnabledInterfacesType[] EnabledInterfaces) {
            object[] results = this.EndInvoke(asyncResult);
            EnabledInterfaces = ((EnabledInterfacesType[])(results[1]));
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public void GetEnabledInterfacesAsync() {
            this.GetEnabledInterfacesAsync(null);
        }
        
        /// <remarks/>
        public void GetEnabledInterfacesAsync(object userState) {
            if ((this.GetEnabledInterfacesOperationCompleted == null)) {
                this.GetEnabledInterfacesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetEnabledInterfacesOperationCompleted);
            }
            this.InvokeAsync("GetEnabledInterfaces", new object[0], this.GetEnabledInterfacesOperationCompleted, userState);
        }
        
        private void OnGetEnabledInterfacesOperationCompleted(object arg) {
            if ((this.GetEnabledInterfacesCompletedEvent != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetEnabledInterfacesCompletedEvent(this, new GetEnabledInterfacesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/GeneralInfo/2004/01/GetNetworkState", RequestNamespace="http://schemas.intel.com/platform/client/GeneralInfo/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/GeneralInfo/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint GetNetworkState(out bool IsEnabled) {
            object[] results = this.Invoke("GetNetworkState", new object[0]);
            IsEnabled = ((bool)(results[1]));
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetNetworkState(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetNetworkState", new object[0], callback, asyncState);
        }
        
        /// <remarks/>
        public uint EndGetNetworkState(System.IAsyncResult asyncResult, out bool IsEnabled) {
            object[] results = this.EndInvoke(asyncResult);
            IsEnabled = ((bool)(results[1]));
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public void GetNetworkStateAsync() {
            this.GetNetworkStateAsync(null);
        }
        
        /// <remarks/>
        public void GetNetworkStateAsync(object userState) {
            if ((this.GetNetworkStateOperationCompleted == null)) {
                this.GetNetworkStateOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetNetworkStateOperationCompleted);
            }
            this.InvokeAsync("GetNetworkState", new object[0], this.GetNetworkStateOperationCompleted, userState);
        }
        
        private void OnGetNetworkStateOperationCompleted(object arg) {
            if ((this.GetNetworkStateCompletedEvent != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetNetworkStateCompletedEvent(this, new GetNetworkStateCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/GeneralInfo/2004/01/GetSecurityParameters", RequestNamespace="http://schemas.intel.com/platform/client/GeneralInfo/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/GeneralInfo/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint GetSecurityParameters(out bool EnterpriseMode, out bool TlsEnabled, out bool HwCryptoEnabled, out ProvisioningStateType ProvisioningState, out bool NetworkInterfaceEnabled, out bool SOLEnabled, out bool IDEREnabled, out bool FWUpdateEnabled, out bool LinkIsUp) {
            object[] results = this.Invoke("GetSecurityParameters", new object[0]);
            EnterpriseMode = ((bool)(results[1]));
            TlsEnabled = ((bool)(results[2]));
            HwCryptoEnabled = ((bool)(results[3]));
            ProvisioningState = ((ProvisioningStateType)(results[4]));
            NetworkInterfaceEnabled = ((bool)(results[5]));
            SOLEnabled = ((bool)(results[6]));
            IDEREnabled = ((bool)(results[7]));
            FWUpdateEnabled = ((bool)(results[8]));
            LinkIsUp = ((bool)(results[9]));
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetSecurityParameters(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetSecurityParameters", new object[0], callback, asyncState);
        }
        
        /// <remarks/>
        public uint EndGetSecurityParameters(System.IAsyncResult asyncResult, out bool EnterpriseMode, out bool TlsEnabled, out bool HwCryptoEnabled, out ProvisioningStateType ProvisioningState, out bool NetworkInterfaceEnabled, out bool SOLEnabled, out bool IDEREnabled, out bool FWUpdateEnabled, out bool LinkIsUp) {
            object[] results = this.EndInvoke(asyncResult);
            EnterpriseMode = ((bool)(results[1]));
            TlsEnabled = ((bool)(results[2]));
            HwCryptoEnabled = ((bool)(results[3]));
            ProvisioningState = ((ProvisioningStateType)(results[4]));
            NetworkInterfaceEnabled = ((bool)(results[5]));
            SOLEnabled = ((bool)(results[6]));
            IDEREnabled = ((bool)(results[7]));
            FWUpdateEnabled = ((bool)(results[8]));
            LinkIsUp = ((bool)(results[9]));
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public void GetSecurityParametersAsync() {
            this.GetSecurityParametersAsync(null);
        }
        
        /// <remarks/>
        public void GetSecurityParametersAsync(object userState) {
            if ((this.GetSecurityParametersOperationCompleted == null)) {
                this.GetSecurityParametersOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetSecurityParametersOperationCompleted);
            }
            this.InvokeAsync("GetSecurityParameters", new object[0], this.GetSecurityParametersOperationCompleted, userState);
        }
        
        private void OnGetSecurityParametersOperationCompleted(object arg) {
            if ((this.GetSecurityParametersCompletedEvent != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetSecurityParametersCompletedEvent(this, new GetSecurityParametersCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/GeneralInfo/2004/01/GetIderSessionLog", RequestNamespace="http://schemas.intel.com/platform/client/GeneralInfo/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/GeneralInfo/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint GetIderSessionLog([System.Xml.Serialization.XmlElementAttribute("LogData")] out IderSessionLogEntryType[] LogData) {
            object[] results = this.Invoke("GetIderSessionLog", new object[0]);
            LogData = ((IderSessionLogEntryType[])(results[1]));
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetIderSessionLog(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetIderSessionLog", new object[0], callback, asyncState);
        }
        
        /// <remarks/>
        public uint EndGetIderSessionLog(System.IAsyncResult asyncResult, out IderSessionLogEntryType[] LogData) {
            object[] results = this.EndInvoke(asyncResult);
            LogData = ((IderSessionLogEntryType[])(results[1]));
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public void GetIderSessionLogAsync() {
            this.GetIderSessionLogAsync(null);
        }
        
        /// <remarks/>
        public void GetIderSessionLogAsync(object userState) {
            if ((this.GetIderSessionLogOperationCompleted == null)) {
                this.GetIderSessionLogOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetIderSessionLogOperationCompleted);
            }
            this.InvokeAsync("GetIderSessionLog", new object[0], this.GetIderSessionLogOperationCompleted, userState);
        }
        
        private void OnGetIderSessionLogOperationCompleted(object arg) {
            if ((this.GetIderSessionLogCompletedEvent != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetIderSessionLogCompletedEvent(this, new GetIderSessionLogCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/GeneralInfo/2008/01/GetAuditPolicy", RequestNamespace="http://schemas.intel.com/platform/client/GeneralInfo/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/GeneralInfo/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint GetAuditPolicy([System.Xml.Serialization.XmlArrayItemAttribute("AuditPolicyRecords", Namespace="http://schemas.intel.com/platform/client/AuditLog/2008/01", IsNullable=false)] out AuditPolicyType[] AuditPolicyRecords) {
            object[] results = this.Invoke("GetAuditPolicy", new object[0]);
            AuditPolicyRecords = ((AuditPolicyType[])(results[1]));
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetAuditPolicy(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetAuditPolicy", new object[0], callback, asyncState);
        }
        
        /// <remarks/>
        public uint EndGetAuditPolicy(System.IAsyncResult asyncResult, out AuditPolicyType[] AuditPolicyRecords) {
            object[] results = this.EndInvoke(asyncResult);
            AuditPolicyRecords = ((AuditPolicyType[])(results[1]));
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public void GetAuditPolicyAsync() {
            this.GetAuditPolicyAsync(null);
        }
        
        /// <remarks/>
        public void GetAuditPolicyAsync(object userState) {
            if ((this.GetAuditPolicyOperationCompleted == null)) {
                this.GetAuditPolicyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetAuditPolicyOperationCompleted);
            }
            this.InvokeAsync("GetAuditPolicy", new object[0], this.GetAuditPolicyOperationCompleted, userState);
        }
        
        private void OnGetAuditPolicyOperationCompleted(object arg) {
            if ((this.GetAuditPolicyCompletedEvent != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetAuditPolicyCompletedEvent(this, new GetAuditPolicyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/GeneralInfo/2008/01/GetAuditLogStatus", RequestNamespace="http://schemas.intel.com/platform/client/GeneralInfo/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/GeneralInfo/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint GetAuditLogStatus(out uint PercentageFree, out uint NumberOfRecords, out uint TimeOfLastRecord, out uint State, out uint MaxAllowedAuditors) {
            object[] results = this.Invoke("GetAuditLogStatus", new object[0]);
            PercentageFree = ((uint)(results[1]));
            NumberOfRecords = ((uint)(results[2]));
            TimeOfLastRecord = ((uint)(results[3]));
            State = ((uint)(results[4]));
            MaxAllowedAuditors = ((uint)(results[5]));
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetAuditLogStatus(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetAuditLogStatus", new object[0], callback, asyncState);
        }
        
        /// <remarks/>
        public uint EndGetAuditLogStatus(System.IAsyncResult asyncResult, out uint PercentageFree, out uint NumberOfRecords, out uint TimeOfLastRecord, out uint State, out uint MaxAllowedAuditors) {
            object[] results = this.EndInvoke(asyncResult);
            PercentageFree = ((uint)(results[1]));
            NumberOfRecords = ((uint)(results[2]));
            TimeOfLastRecord = ((uint)(results[3]));
            State = ((uint)(results[4]));
            MaxAllowedAuditors = ((uint)(results[5]));
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public void GetAuditLogStatusAsync() {
            this.GetAuditLogStatusAsync(null);
        }
        
        /// <remarks/>
        public void GetAuditLogStatusAsync(object userState) {
            if ((this.GetAuditLogStatusOperationCompleted == null)) {
                this.GetAuditLogStatusOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetAuditLogStatusOperationCompleted);
            }
            this.InvokeAsync("GetAuditLogStatus", new object[0], this.GetAuditLogStatusOperationCompleted, userState);
        }
        
        private void OnGetAuditLogStatusOperationCompleted(object arg) {
            if ((this.GetAuditLogStatusCompletedEvent != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetAuditLogStatusCompletedEvent(this, new GetAuditLogStatusCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/GeneralInfo/2008/01/ReadAuditLogRecords", RequestNamespace="http://schemas.intel.com/platform/client/GeneralInfo/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/GeneralInfo/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint ReadAuditLogRecords(uint StartIndex, out uint TotalRecordCount, [System.Xml.Serialization.XmlElementAttribute("EventRecords", DataType="base64Binary")] out byte[][] EventRecords) {
            object[] results = this.Invoke("ReadAuditLogRecords", new object[] {
                        StartIndex});
            TotalRecordCount = ((uint)(results[1]));
            EventRecords = ((byte[][])(results[2]));
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginReadAuditLogRecords(uint StartIndex, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ReadAuditLogRecords", new object[] {
                        StartIndex}, callback, asyncState);
        }
        
        /// <remarks/>
        public uint EndReadAuditLogRecords(System.IAsyncResult asyncResult, out uint TotalRecordCount, out byte[][] EventRecords) {
            object[] results = this.EndInvoke(asyncResult);
            TotalRecordCount = ((uint)(results[1]));
            EventRecords = ((byte[][])(results[2]));
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public void ReadAuditLogRecordsAsync(uint StartIndex) {
            this.ReadAuditLogRecordsAsync(StartIndex, null);
        }
        
        /// <remarks/>
        public void ReadAuditLogRecordsAsync(uint StartIndex, object userState) {
            if ((this.ReadAuditLogRecordsOperationCompleted == null)) {
                this.ReadAuditLogRecordsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnReadAuditLogRecordsOperationCompleted);
            }
            this.InvokeAsync("ReadAuditLogRecords", new object[] {
                        StartIndex}, this.ReadAuditLogRecordsOperationCompleted, userState);
        }
        
        private void OnReadAuditLogRecordsOperationCompleted(object arg) {
            if ((this.ReadAuditLogRecordsCompletedEvent != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ReadAuditLogRecordsCompletedEvent(this, new ReadAuditLogRecordsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/GeneralInfo/2008/01/GetUuid", RequestNamespace="http://schemas.intel.com/platform/client/GeneralInfo/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/GeneralInfo/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint GetUuid([System.Xml.Serialization.XmlArrayAttribute()] [System.Xml.Serialization.XmlArrayItemAttribute("Byte", Namespace="http://schemas.intel.com/platform/client/Common/2006/01", IsNullable=false)] out byte[] UUID) {
            object[] results = this.Invoke("GetUuid", new object[0]);
            UUID = ((byte[])(results[1]));
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetUuid(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetUuid", new object[0], callback, asyncState);
        }
        
        /// <remarks/>
        public uint EndGetUuid(System.IAsyncResult asyncResult, out byte[] UUID) {
            object[] results = this.EndInvoke(asyncResult);
            UUID = ((byte[])(results[1]));
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public void GetUuidAsync() {
            this.GetUuidAsync(null);
        }
        
        /// <remarks/>
        public void GetUuidAsync(object userState) {
            if ((this.GetUuidOperationCompleted == null)) {
                this.GetUuidOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetUuidOperationCompleted);
            }
            this.InvokeAsync("GetUuid", new object[0], this.GetUuidOperationCompleted, userState);
        }
        
        private void OnGetUuidOperationCompleted(object arg) {
            if ((this.GetUuidCompletedEvent != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetUuidCompletedEvent(this, new GetUuidCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/GeneralInfo/2008/01/GetMeCapabilities", RequestNamespace="http://schemas.intel.com/platform/client/GeneralInfo/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/GeneralInfo/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint GetMeCapabilities([System.Xml.Serialization.XmlElementAttribute("Data")] out CapabilityDataType[] Data) {
            object[] results = this.Invoke("GetMeCapabilities", new object[0]);
            Data = ((CapabilityDataType[])(results[1]));
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetMeCapabilities(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetMeCapabilities", new object[0], callback, asyncState);
        }
        
        /// <remarks/>
        public uint EndGetMeCapabilities(System.IAsyncResult asyncResult, out CapabilityDataType[] Data) {
            object[] results = this.EndInvoke(asyncResult);
            Data = ((CapabilityDataType[])(results[1]));
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public void GetMeCapabilitiesAsync() {
            this.GetMeCapabilitiesAsync(null);
        }
        
        /// <remarks/>
        public void GetMeCapabilitiesAsync(object userState) {
            if ((this.GetMeCapabilitiesOperationCompleted == null)) {
                this.GetMeCapabilitiesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetMeCapabilitiesOperationCompleted);
            }
            this.InvokeAsync("GetMeCapabilities", new object[0], this.GetMeCapabilitiesOperationCompleted, userState);
        }
        
        private void OnGetMeCapabilitiesOperationCompleted(object arg) {
            if ((this.GetMeCapabilitiesCompletedEvent != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetMeCapabilitiesCompletedEvent(this, new GetMeCapabilitiesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
    }
}
