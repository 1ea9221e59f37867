using System;
using System.Web.Services;
using System.Diagnostics;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
namespace NetworkAdministrationInterface {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="NetworkAdministrationSoapBinding", Namespace="http://schemas.intel.com/platform/client/NetworkAdministration/2004/01")]
    public class NetworkAdministrationService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback SetHostNameOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetHostNameOperationCompleted;
        
        private System.Threading.SendOrPostCallback SetDomainNameOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetDomainNameOperationCompleted;
        
        private System.Threading.SendOrPostCallback SetTcpIpParametersOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetTcpIpParametersOperationCompleted;
        
        private System.Threading.SendOrPostCallback SetVlanParametersOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetVlanParametersOperationCompleted;
        
        private System.Threading.SendOrPostCallback SetPingResponseOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetPingResponseOperationCompleted;
        
        private System.Threading.SendOrPostCallback EnumerateInterfacesOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetInterfaceSettingsOperationCompleted;
        
        private System.Threading.SendOrPostCallback SetInterfaceSettingsOperationCompleted;
        
        private System.Threading.SendOrPostCallback Get8021XWiredProfileOperationCompleted;
        
        private System.Threading.SendOrPostCallback Get8021XWiredProfileExOperationCompleted;
        
        private System.Threading.SendOrPostCallback Set8021XWiredProfileOperationCompleted;
        
        private System.Threading.SendOrPostCallback Set8021XActiveS0OperationCompleted;
        
        private System.Threading.SendOrPostCallback Get8021XActiveS0OperationCompleted;
        
        private System.Threading.SendOrPostCallback Set8021XPxeTimeoutOperationCompleted;
        
        private System.Threading.SendOrPostCallback Get8021XPxeTimeoutOperationCompleted;
        
        public NetworkAdministrationService() {
            this.Url = "http://hostname:16992/NetworkAdministrationService";
        }
        
        public event SetHostNameCompletedEventHandler SetHostNameCompleted;
        
        public event GetHostNameCompletedEventHandler GetHostNameCompleted;
        
        public event SetDomainNameCompletedEventHandler SetDomainNameCompleted;
        
        public event GetDomainNameCompletedEventHandler GetDomainNameCompleted;
        
        public event SetTcpIpParametersCompletedEventHandler SetTcpIpParametersCompleted;
        
        public event GetTcpIpParametersCompletedEventHandler GetTcpIpParametersCompleted;
        
        public event SetVlanParametersCompletedEventHandler SetVlanParametersCompleted;
        
        public event GetVlanParametersCompletedEventHandler GetVlanParametersCompleted;
        
        public event SetPingResponseCompletedEventHandler SetPingResponseCompleted;
        
        public event GetPingResponseCompletedEventHandler GetPingResponseCompleted;
        
        public event EnumerateInterfacesCompletedEventHandler EnumerateInterfacesCompleted;
        
        public event GetInterfaceSettingsCompletedEventHandler GetInterfaceSettingsCompleted;
        
        public event SetInterfaceSettingsCompletedEventHandler SetInterfaceSettingsCompleted;
        
        public event Get8021XWiredProfileCompletedEventHandler Get8021XWiredProfileCompleted;
        
        public event Get8021XWiredProfileExCompletedEventHandler Get8021XWiredProfileExCompleted;
        
        public event Set8021XWiredProfileCompletedEventHandler Set8021XWiredProfileCompleted;
        
        public event Set8021XActiveS0CompletedEventHandler Set8021XActiveS0Completed;
        
        public event Get8021XActiveS0CompletedEventHandler Get8021XActiveS0Completed;
        
        public event Set8021XPxeTimeoutCompletedEventHandler Set8021XPxeTimeoutCompleted;
        
        public event Get8021XPxeTimeoutCompletedEventHandler Get8021XPxeTimeoutCompleted;
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/NetworkAdministration/2004/01/SetHostN" +
            "ame", RequestNamespace="http://schemas.intel.com/platform/client/NetworkAdministration/2004/01" +
            "", ResponseNamespace="http://schemas.intel.com/platform/client/NetworkAdministration/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint SetHostName(string HostName) {
            object[] results = this.Invoke("SetHostName", new object[] {
                        HostName});
            return ((uint)(results[0]));
        }
        
        public System.IAsyncResult BeginSetHostName(string HostName, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SetHostName", new object[] {
                        HostName}, callback, asyncState);
        }
        
        public uint EndSetHostName(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((uint)(results[0]));
        }
        
        public void SetHostNameAsync(string HostName) {
            this.SetHostNameAsync(HostName, null);
        }
        
        public void SetHostNameAsync(string HostName, object userState) {
            if ((this.SetHostNameOperationCompleted == null)) {
                this.SetHostNameOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSetHostNameOperationCompleted);
            }
            this.InvokeAsync("SetHostName", new object[] {
                        HostName}, this.SetHostNameOperationCompleted, userState);
        }
        
        private void OnSetHostNameOperationCompleted(object arg) {
            if ((this.SetHostNameCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SetHostNameCompleted(this, new SetHostNameCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/NetworkAdministration/2004/01/GetHostN" +
            "ame", RequestNamespace="http://schemas.intel.com/platform/client/NetworkAdministration/2004/01" +
            "", ResponseNamespace="http://schemas.intel.com/platform/client/NetworkAdministration/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint GetHostName(out string HostName) {
            object[] results = this.Invoke("GetHostName", new object[0]);
            HostName = ((string)(results[1]));
            return ((uint)(results[0]));
        }
        
        public System.IAsyncResult BeginGetHostName(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetHostName", new object[0], callback, asyncState);
        }
        
        public uint EndGetHostName(System.IAsyncResult asyncResult, out string HostName) {
            object[] results = this.EndInvoke(asyncResult);
            HostName = ((string)(results[1]));
            return ((uint)(results[0]));
        }
        
        public void GetHostNameAsync() {
            this.GetHostNameAsync(null);
        }
        
        public void GetHostNameAsync(object userState) {
            if ((this.GetHostNameOperationCompleted == null)) {
                this.GetHostNameOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetHostNameOperationCompleted);
            }
            this.InvokeAsync("GetHostName", new object[0], this.GetHostNameOperationCompleted, userState);
        }
        
        private void OnGetHostNameOperationCompleted(object arg) {
            if ((this.GetHostNameCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetHostNameCompleted(this, new GetHostNameCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/NetworkAdministration/2004/01/SetDomai" +
            "nName", RequestNamespace="http://schemas.intel.com/platform/client/NetworkAdministration/2004/01" +
            "", ResponseNamespace="http://schemas.intel.com/platform/client/NetworkAdministration/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint SetDomainName(string DomainName) {
            object[] results = this.Invoke("SetDomainName", new object[] {
                        DomainName});
            return ((uint)(results[0]));
        }
        
        public System.IAsyncResult BeginSetDomainName(string DomainName, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SetDomainName", new object[] {
                        DomainName}, callback, asyncState);
        }
        
        public uint EndSetDomainName(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((uint)(results[0]));
        }
        
        public void SetDomainNameAsync(string DomainName) {
            this.SetDomainNameAsync(DomainName, null);
        }
        
        public void SetDomainNameAsync(string DomainName, object userState) {
            if ((this.SetDomainNameOperationCompleted == null)) {
                this.SetDomainNameOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSetDomainNameOperationCompleted);
            }
            this.InvokeAsync("SetDomainName", new object[] {
                        DomainName}, this.SetDomainNameOperationCompleted, userState);
        }
        
        private void OnSetDomainNameOperationCompleted(object arg) {
            if ((this.SetDomainNameCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SetDomainNameCompleted(this, new SetDomainNameCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/NetworkAdministration/2004/01/GetDomai" +
            "nName", RequestNamespace="http://schemas.intel.com/platform/client/NetworkAdministration/2004/01" +
            "", ResponseNamespace="http://schemas.intel.com/platform/client/NetworkAdministration/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint GetDomainName(out string DomainName) {
            object[] results = this.Invoke("GetDomainName", new object[0]);
            DomainName = ((string)(results[1]));
            return ((uint)(results[0]));
        }
        
        public System.IAsyncResult BeginGetDomainName(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetDomainName", new object[0], callback, asyncState);
        }
        
        public uint EndGetDomainName(System.IAsyncResult asyncResult, out string DomainName) {
            object[] results = this.EndInvoke(asyncResult);
            DomainName = ((string)(results[1]));
            return ((uint)(results[0]));
        }
        
        public void GetDomainNameAsync() {
            this.GetDomainNameAsync(null);
        }
        
        public void GetDomainNameAsync(object userState) {
            if ((this.GetDomainNameOperationCompleted == null)) {
                this.GetDomainNameOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetDomainNameOperationCompleted);
            }
            this.InvokeAsync("GetDomainName", new object[0], this.GetDomainNameOperationCompleted, userState);
        }
        
        private void OnGetDomainNameOperationCompleted(object arg) {
            if ((this.GetDomainNameCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetDomainNameCompleted(this, new GetDomainNameCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/NetworkAdministration/2004/01/SetTcpIpP" +
            "arameters", RequestNamespace="http://schemas.intel.com/platform/client/NetworkAdministration/2004/01" +
            "", ResponseNamespace="http://schemas.intel.com/platform/client/NetworkAdministration/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint SetTcpIpParameters(uint DhcpMode, StaticIPv4ParametersType StaticIPv4Parameters) {
            object[] results = this.Invoke("SetTcpIpParameters", new object[] {
                        DhcpMode,
                        StaticIPv4Parameters});
            return ((uint)(results[0]));
        }
        
        public System.IAsyncResult BeginSetTcpIpParameters(uint DhcpMode, StaticIPv4ParametersType StaticIPv4Parameters, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SetTcpIpParameters", new object[] {
                        DhcpMode,
                        StaticIPv4Parameters}, callback, asyncState);
        }
        
        public uint EndSetTcpIpParameters(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((uint)(results[0]));
        }
        
        public void SetTcpIpParametersAsync(uint DhcpMode, StaticIPv4ParametersType StaticIPv4Parameters) {
            this.SetTcpIpParametersAsync(DhcpMode, StaticIPv4Parameters, null);
        }
        
        public void SetTcpIpParametersAsync(uint DhcpMode, StaticIPv4ParametersType StaticIPv4Parameters, object userState) {
            if ((this.SetTcpIpParametersOperationCompleted == null)) {
                this.SetTcpIpParametersOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSetTcpIpParametersOperationCompleted);
            }
            this.InvokeAsync("SetTcpIpParameters", new object[] {
                        DhcpMode,
                        StaticIPv4Parameters}, this.SetTcpIpParametersOperationCompleted, userState);
        }
        
        private void OnSetTcpIpParametersOperationCompleted(object arg) {
            if ((this.SetTcpIpParametersCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SetTcpIpParametersCompleted(this, new SetTcpIpParametersCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/NetworkAdministration/2004/01/GetTcpIpP" +
            "arameters", RequestNamespace="http://schemas.intel.com/platform/client/NetworkAdministration/2004/01" +
            "", ResponseNamespace="http://schemas.intel.com/platform/client/NetworkAdministration/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint GetTcpIpParameters(out uint DhcpMode, out StaticIPv4ParametersType StaticIPv4Parameters) {
            object[] results = this.Invoke("GetTcpIpParameters", new object[0]);
            DhcpMode = ((uint)(results[1]));
            StaticIPv4Parameters = ((StaticIPv4ParametersType)(results[2]));
            return ((uint)(results[0]));
        }
        
        public System.IAsyncResult BeginGetTcpIpParameters(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetTcpIpParameters", new object[0], callback, asyncState);
        }
        
        public uint EndGetTcpIpParameters(System.IAsyncResult asyncResult, out uint DhcpMode, out StaticIPv4ParametersType StaticIPv4Parameters) {
            object[] results = this.EndInvoke(asyncResult);
            DhcpMode = ((uint)(results[1]));
            StaticIPv4Parameters = ((StaticIPv4ParametersType)(results[2]));
            return ((uint)(results[0]));
        }
        
        public void GetTcpIpParametersAsync() {
            this.GetTcpIpParametersAsync(null);
        }
        
        public void GetTcpIpParametersAsync(object userState) {
            if ((this.GetTcpIpParametersOperationCompleted == null)) {
                this.GetTcpIpParametersOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetTcpIpParametersOperationCompleted);
            }
            this.InvokeAsync("GetTcpIpParameters", new object[0], this.GetTcpIpParametersOperationCompleted, userState);
        }
        
        private void OnGetTcpIpParametersOperationCompleted(object arg) {
            if ((this.GetTcpIpParametersCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetTcpIpParametersCompleted(this, new GetTcpIpParametersCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/NetworkAdministration/2004/01/SetVlanPa" +
            "rameters", RequestNamespace="http://schemas.intel.com/platform/client/NetworkAdministration/2004/01" +
            "", ResponseNamespace="http://schemas.intel.com/platform/client/NetworkAdministration/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint SetVlanParameters(uint InterfaceHandle, [System.Xml.Serialization.XmlIgnoreAttribute()] bool InterfaceHandleSpecified, bool VlanMode, ushort VlanTag) {
            object[] results = this.Invoke("SetVlanParameters", new object[] {
                        InterfaceHandle,
                        InterfaceHandleSpecified,
                        VlanMode,
                        VlanTag});
            return ((uint)(results[0]));
        }
        
        public System.IAsyncResult BeginSetVlanParameters(uint InterfaceHandle, bool InterfaceHandleSpecified, bool VlanMode, ushort VlanTag, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SetVlanParameters", new object[] {
                        InterfaceHandle,
                        InterfaceHandleSpecified,
                        VlanMode,
                        VlanTag}, callback, asyncState);
        }
        
        public uint EndSetVlanParameters(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((uint)(results[0]));
        }
        
        public void SetVlanParametersAsync(uint InterfaceHandle, bool InterfaceHandleSpecified, bool VlanMode, ushort VlanTag) {
            this.SetVlanParametersAsync(InterfaceHandle, InterfaceHandleSpecified, VlanMode, VlanTag, null);
        }
        
        public void SetVlanParametersAsync(uint InterfaceHandle, bool InterfaceHandleSpecified, bool VlanMode, ushort VlanTag, object userState) {
            if ((this.SetVlanParametersOperationCompleted == null)) {
                this.SetVlanParametersOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSetVlanParametersOperationCompleted);
            }
            this.InvokeAsync("SetVlanParameters", new object[] {
                        InterfaceHandle,
                        InterfaceHandleSpecified,
                        VlanMode,
                        VlanTag}, this.SetVlanParametersOperationCompleted, userState);
        }
        
        private void OnSetVlanParametersOperationCompleted(object arg) {
            if ((this.SetVlanParametersCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SetVlanParametersCompleted(this, new SetVlanParametersCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/NetworkAdministration/2004/01/GetVlanPa" +
            "rameters", RequestNamespace="http://schemas.intel.com/platform/client/NetworkAdministration/2004/01" +
            "", ResponseNamespace="http://schemas.intel.com/platform/client/NetworkAdministration/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint GetVlanParameters(uint InterfaceHandle, [System.Xml.Serialization.XmlIgnoreAttribute()] bool InterfaceHandleSpecified, out bool VlanMode, out ushort VlanTag) {
            object[] results = this.Invoke("GetVlanParameters", new object[] {
                        InterfaceHandle,
                        InterfaceHandleSpecified});
            VlanMode = ((bool)(results[1]));
            VlanTag = ((ushort)(results[2]));
            return ((uint)(results[0]));
        }
        
        public System.IAsyncResult BeginGetVlanParameters(uint InterfaceHandle, bool InterfaceHandleSpecified, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetVlanParameters", new object[] {
                        InterfaceHandle,
                        InterfaceHandleSpecified}, callback, asyncState);
        }
        
        public uint EndGetVlanParameters(System.IAsyncResult asyncResult, out bool VlanMode, out ushort VlanTag) {
            object[] results = this.EndInvoke(asyncResult);
            VlanMode = ((bool)(results[1]));
            VlanTag = ((ushort)(results[2]));
            return ((uint)(results[0]));
        }
        
        public void GetVlanParametersAsync(uint InterfaceHandle, bool InterfaceHandleSpecified) {
            this.GetVlanParametersAsync(InterfaceHandle, InterfaceHandleSpecified, null);
        }
        
        public void GetVlanParametersAsync(uint InterfaceHandle, bool InterfaceHandleSpecified, object userState) {
            if ((this.GetVlanParametersOperationCompleted == null)) {
                this.GetVlanParametersOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetVlanParametersOperationCompleted);
            }
            this.InvokeAsync("GetVlanParameters", new object[] {
                        InterfaceHandle,
                        InterfaceHandleSpecified}, this.GetVlanParametersOperationCompleted, userState);
        }
        
        private void OnGetVlanParametersOperationCompleted(object arg) {
            if ((this.GetVlanParametersCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetVlanParametersCompleted(this, new GetVlanParametersCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/NetworkAdministration/2004/01/SetPingRe" +
            "sponse", RequestNamespace="http://schemas.intel.com/platform/client/NetworkAdministration/2004/01" +
            "", ResponseNamespace="http://schemas.intel.com/platform/client/NetworkAdministration/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint SetPingResponse(bool enabled) {
            object[] results = this.Invoke("SetPingResponse", new object[] {
                        enabled});
            return ((uint)(results[0]));
        }
        
        public System.IAsyncResult BeginSetPingResponse(bool enabled, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SetPingResponse", new object[] {
                        enabled}, callback, asyncState);
        }
        
        public uint EndSetPingResponse(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((uint)(results[0]));
        }
        
        public void SetPingResponseAsync(bool enabled) {
            this.SetPingResponseAsync(enabled, null);
        }
        
        public void SetPingResponseAsync(bool enabled, object userState) {
            if ((this.SetPingResponseOperationCompleted == null)) {
                this.SetPingResponseOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSetPingResponseOperationCompleted);
            }
            this.InvokeAsync("SetPingResponse", new object[] {
                        enabled}, this.SetPingResponseOperationCompleted, userState);
        }
        
        private void OnSetPingResponseOperationCompleted(object arg) {
            if ((this.SetPingResponseCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SetPingResponseCompleted(this, new SetPingResponseCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/NetworkAdministration/2004/01/GetPingRe" +
            "sponse", RequestNamespace="http://schemas.intel.com/platform/client/NetworkAdministration/2004/01" +
            "", ResponseNamespace="http://schemas.intel.com/platform/client/NetworkAdministration/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint GetPingResponse(out bool enabled) {
            object[] results = this.Invoke("GetPingResponse", new object[0]);
            enabled = ((bool)(results[1]));
            return ((uint)(results[0]));
        }
        
        public System.IAsyncResult BeginGetPingResponse(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetPingResponse", new object[0], callback, asyncState);
        }
        
        public uint EndGetPingResponse(System.IAsyncResult asyncResult, out bool enabled) {
            object[] results = this.EndInvoke(asyncResult);
            enabled = ((bool)(results[1]));
            return ((uint)(results[0]));
        }
        
        public void GetPingResponseAsync() {
            this.GetPingResponseAsync(null);
        }
        
        public void GetPingResponseAsync(object userState) {
            if ((this.GetPingResponseOperationCompleted == null)) {
                this.GetPingResponseOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetPingResponseOperationCompleted);
            }
            this.InvokeAsync("GetPingResponse", new object[0], this.GetPingResponseOperationCompleted, userState);
        }
        
        private void OnGetPingResponseOperationCompleted(object arg) {
            if ((this.GetPingResponseCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetPingResponseCompleted(this, new GetPingResponseCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/NetworkAdministration/2006/01/Enumerate" +
            "Interfaces", RequestNamespace="http://schemas.intel.com/platform/client/NetworkAdministration/2004/01" +
            "", ResponseNamespace="http://schemas.intel.com/platform/client/NetworkAdministration/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint EnumerateInterfaces([System.Xml.Serialization.XmlElementAttribute("InterfaceHandles")] out uint[] InterfaceHandles) {
            object[] results = this.Invoke("EnumerateInterfaces", new object[0]);
            InterfaceHandles = ((uint[])(results[1]));
            return ((uint)(results[0]));
        }
        
        public System.IAsyncResult BeginEnumerateInterfaces(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("EnumerateInterfaces", new object[0], callback, asyncState);
        }
        
        public uint EndEnumerateInterfaces(System.IAsyncResult asyncResult, out uint[] InterfaceHandles) {
            object[] results = this.EndInvoke(asyncResult);
            InterfaceHandles = ((uint[])(results[1]));
            return ((uint)(results[0]));
        }
        
        public void EnumerateInterfacesAsync() {
            this.EnumerateInterfacesAsync(null);
        }
        
        public void EnumerateInterfacesAsync(object userState) {
            if ((this.EnumerateInterfacesOperationCompleted == null)) {
                this.EnumerateInterfacesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnEnumerateInterfacesOperationCompleted);
            }
            this.InvokeAsync("EnumerateInterfaces", new object[0], this.EnumerateInterfacesOperationCompleted, userState);
        }
        
        private void OnEnumerateInterfacesOperationCompleted(object arg) {
            if ((this.EnumerateInterfacesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.EnumerateInterfacesCompleted(this, new EnumerateInterfacesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/NetworkAdministration/2006/01/GetInter" +
            "faceSettings", RequestNamespace="http://schemas.intel.com/platform/client/NetworkAdministration/2004/01" +
            "", ResponseNamespace="http://schemas.intel.com/platform/client/NetworkAdministration/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint GetInterfaceSettings(uint InterfaceHandle, out InterfaceDescriptorGetType InterfaceDescriptor) {
            object[] results = this.Invoke("GetInterfaceSettings", new object[] {
                        InterfaceHandle});
            InterfaceDescriptor = ((InterfaceDescriptorGetType)(results[1]));
            return ((uint)(results[0]));
        }
        
        public System.IAsyncResult BeginGetInterfaceSettings(uint InterfaceHandle, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetInterfaceSettings", new object[] {
                        InterfaceHandle}, callback, asyncState);
        }
        
        public uint EndGetInterfaceSettings(System.IAsyncResult asyncResult, out InterfaceDescriptorGetType InterfaceDescriptor) {
            object[] results = this.EndInvoke(asyncResult);
            InterfaceDescriptor = ((InterfaceDescriptorGetType)(results[1]));
            return ((uint)(results[0]));
        }
        
        public void GetInterfaceSettingsAsync(uint InterfaceHandle) {
            this.GetInterfaceSettingsAsync(InterfaceHandle, null);
        }
        
        public void GetInterfaceSettingsAsync(uint InterfaceHandle, object userState) {
            if ((this.GetInterfaceSettingsOperationCompleted == null)) {
                this.GetInterfaceSettingsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetInterfaceSettingsOperationCompleted);
            }
            this.InvokeAsync("GetInterfaceSettings", new object[] {
                        InterfaceHandle}, this.GetInterfaceSettingsOperationCompleted, userState);
        }
        
        private void OnGetInterfaceSettingsOperationCompleted(object arg) {
            if ((this.GetInterfaceSettingsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetInterfaceSettingsCompleted(this, new GetInterfaceSettingsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/NetworkAdministration/2006/01/SetInte" +
            "rfaceSettings", RequestNamespace="http://schemas.intel.com/platform/client/NetworkAdministration/2004/01" +
            "", ResponseNamespace="http://schemas.intel.com/platform/client/NetworkAdministration/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint SetInterfaceSettings(uint InterfaceHandle, InterfaceDescriptorSetType InterfaceDescriptor) {
            object[] results = this.Invoke("SetInterfaceSettings", new object[] {
                        InterfaceHandle,
                        InterfaceDescriptor});
            return ((uint)(results[0]));
        }
        
        public System.IAsyncResult BeginSetInterfaceSettings(uint InterfaceHandle, InterfaceDescriptorSetType InterfaceDescriptor, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SetInterfaceSettings", new object[] {
                        InterfaceHandle,
                        InterfaceDescriptor}, callback, asyncState);
        }
        
        public uint EndSetInterfaceSettings(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((uint)(results[0]));
        }
        
        public void SetInterfaceSettingsAsync(uint InterfaceHandle, InterfaceDescriptorSetType InterfaceDescriptor) {
            this.SetInterfaceSettingsAsync(InterfaceHandle, InterfaceDescriptor, null);
        }
        
        public void SetInterfaceSettingsAsync(uint InterfaceHandle, InterfaceDescriptorSetType InterfaceDescriptor, object userState) {
            if ((this.SetInterfaceSettingsOperationCompleted == null)) {
                this.SetInterfaceSettingsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSetInterfaceSettingsOperationCompleted);
            }
            this.InvokeAsync("SetInterfaceSettings", new object[] {
                        InterfaceHandle,
                        InterfaceDescriptor}, this.SetInterfaceSettingsOperationCompleted, userState);
        }
        
        private void OnSetInterfaceSettingsOperationCompleted(object arg) {
            if ((this.SetInterfaceSettingsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SetInterfaceSettingsCompleted(this, new SetInterfaceSettingsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/NetworkAdministration/2006/01/Get8021" +
            "XWiredProfile", RequestNamespace="http://schemas.intel.com/platform/client/NetworkAdministration/2004/01" +
            "", ResponseNamespace="http://schemas.intel.com/platform/client/NetworkAdministration/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint Get8021XWiredProfile(uint InterfaceHandle, out XProfileType XProfile) {
            object[] results = this.Invoke("Get8021XWiredProfile", new object[] {
                        InterfaceHandle});
            XProfile = ((XProfileType)(results[1]));
            return ((uint)(results[0]));
        }
        
        public System.IAsyncResult BeginGet8021XWiredProfile(uint InterfaceHandle, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("Get8021XWiredProfile", new object[] {
                        InterfaceHandle}, callback, asyncState);
        }
        
        public uint EndGet8021XWiredProfile(System.IAsyncResult asyncResult, out XProfileType XProfile) {
            object[] results = this.EndInvoke(asyncResult);
            XProfile = ((XProfileType)(results[1]));
            return ((uint)(results[0]));
        }
        
        public void Get8021XWiredProfileAsync(uint InterfaceHandle) {
            this.Get8021XWiredProfileAsync(InterfaceHandle, null);
        }
        
        public void Get8021XWiredProfileAsync(uint InterfaceHandle, object userState) {
            if ((this.Get8021XWiredProfileOperationCompleted == null)) {
                this.Get8021XWiredProfileOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGet8021XWiredProfileOperationCompleted);
            }
            this.InvokeAsync("Get8021XWiredProfile", new object[] {
                        InterfaceHandle}, this.Get8021XWiredProfileOperationCompleted, userState);
        }
        
        private void OnGet8021XWiredProfileOperationCompleted(object arg) {
            if ((this.Get8021XWiredProfileCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.Get8021XWiredProfileCompleted(this, new Get8021XWiredProfileCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/NetworkAdministration/2006/01/Get8021" +
            "XWiredProfileEx", RequestNamespace="http://schemas.intel.com/platform/client/NetworkAdministration/2004/01" +
            "", ResponseNamespace="http://schemas.intel.com/platform/client/NetworkAdministration/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint Get8021XWiredProfileEx(uint InterfaceHandle, out XProfileType XProfile) {
            object[] results = this.Invoke("Get8021XWiredProfileEx", new object[] {
                        InterfaceHandle});
            XProfile = ((XProfileType)(results[1]));
            return ((uint)(results[0]));
        }
        
        public System.IAsyncResult BeginGet8021XWiredProfileEx(uint InterfaceHandle, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("Get8021XWiredProfileEx", new object[] {
                        InterfaceHandle}, callback, asyncState);
        }
        
        public uint EndGet8021XWiredProfileEx(System.IAsyncResult asyncResult, out XProfileType XProfile) {
            object[] results = this.EndInvoke(asyncResult);
            XProfile = ((XProfileType)(results[1]));
            return ((uint)(results[0]));
        }
        
        public void Get8021XWiredProfileExAsync(uint InterfaceHandle) {
            this.Get8021XWiredProfileExAsync(InterfaceHandle, null);
        }
        
        public void Get8021XWiredProfileExAsync(uint InterfaceHandle, object userState) {
            if ((this.Get8021XWiredProfileExOperationCompleted == null)) {
                this.Get8021XWiredProfileExOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGet8021XWiredProfileExOperationCompleted);
            }
            this.InvokeAsync("Get8021XWiredProfileEx", new object[] {
                        InterfaceHandle}, this.Get8021XWiredProfileExOperationCompleted, userState);
        }
        
        private void OnGet8021XWiredProfileExOperationCompleted(object arg) {
            if ((this.Get8021XWiredProfileExCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.Get8021XWiredProfileExCompleted(this, new Get8021XWiredProfileExCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/NetworkAdministration/2006/01/Set8021" +
            "XWiredProfile", RequestNamespace="http://schemas.intel.com/platform/client/NetworkAdministration/2004/01" +
            "", ResponseNamespace="http://schemas.intel.com/platform/client/NetworkAdministration/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint Set8021XWiredProfile(uint InterfaceHandle, XProfileType XProfile) {
            object[] results = this.Invoke("Set8021XWiredProfile", new object[] {
                        InterfaceHandle,
                        XProfile});
            return ((uint)(results[0]));
        }
        
        public System.IAsyncResult BeginSet8021XWiredProfile(uint InterfaceHandle, XProfileType XProfile, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("Set8021XWiredProfile", new object[] {
                        InterfaceHandle,
                        XProfile}, callback, asyncState);
        }
        
        public uint EndSet8021XWiredProfile(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((uint)(results[0]));
        }
        
        public void Set8021XWiredProfileAsync(uint InterfaceHandle, XProfileType XProfile) {
            this.Set8021XWiredProfileAsync(InterfaceHandle, XProfile, null);
        }
        
        public void Set8021XWiredProfileAsync(uint InterfaceHandle, XProfileType XProfile, object userState) {
            if ((this.Set8021XWiredProfileOperationCompleted == null)) {
                this.Set8021XWiredProfileOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSet8021XWiredProfileOperationCompleted);
            }
            this.InvokeAsync("Set8021XWiredProfile", new object[] {
                        InterfaceHandle,
                        XProfile}, this.Set8021XWiredProfileOperationCompleted, userState);
        }
        
        private void OnSet8021XWiredProfileOperationCompleted(object arg) {
            if ((this.Set8021XWiredProfileCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.Set8021XWiredProfileCompleted(this, new Set8021XWiredProfileCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/NetworkAdministration/2006/01/Set8021" +
            "XActiveS0", RequestNamespace="http://schemas.intel.com/platform/client/NetworkAdministration/2004/01" +
            "", ResponseNamespace="http://schemas.intel.com/platform/client/NetworkAdministration/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint Set8021XActiveS0(bool Enabled) {
            object[] results = this.Invoke("Set8021XActiveS0", new object[] {
                        Enabled});
            return ((uint)(results[0]));
        }
        
        public System.IAsyncResult BeginSet8021XActiveS0(bool Enabled, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("Set8021XActiveS0", new object[] {
                        Enabled}, callback, asyncState);
        }
        
        public uint EndSet8021XActiveS0(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((uint)(results[0]));
        }
        
        public void Set8021XActiveS0Async(bool Enabled) {
            this.Set8021XActiveS0Async(Enabled, null);
        }
        
        public void Set8021XActiveS0Async(bool Enabled, object userState) {
            if ((this.Set8021XActiveS0OperationCompleted == null)) {
                this.Set8021XActiveS0OperationCompleted = new System.Threading.SendOrPostCallback(this.OnSet8021XActiveS0OperationCompleted);
            }
            this.InvokeAsync("Set8021XActiveS0", new object[] {
                        Enabled}, this.Set8021XActiveS0OperationCompleted, userState);
        }
        
        private void OnSet8021XActiveS0OperationCompleted(object arg) {
            if ((this.Set8021XActiveS0Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.Set8021XActiveS0Completed(this, new Set8021XActiveS0CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/NetworkAdministration/2006/01/Get8021" +
            "XActiveS0", RequestNamespace="http://schemas.intel.com/platform/client/NetworkAdministration/2004/01" +
            "", ResponseNamespace="http://schemas.intel.com/platform/client/NetworkAdministration/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint Get8021XActiveS0(out bool Enabled) {
            object[] results = this.Invoke("Get8021XActiveS0", new object[0]);
            Enabled = ((bool)(results[1]));
            return ((uint)(results[0]));
        }
        
        public System.IAsyncResult BeginGet8021XActiveS0(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("Get8021XActiveS0", new object[0], callback, asyncState);
        }
        
        public uint EndGet8021XActiveS0(System.IAsyncResult asyncResult, out bool Enabled) {
            object[] results = this.EndInvoke(asyncResult);
            Enabled = ((bool)(results[1]));
            return ((uint)(results[0]));
        }
        
        public void Get8021XActiveS0Async() {
            this.Get8021XActiveS0Async(null);
        }
        
        public void Get8021XActiveS0Async(object userState) {
            if ((this.Get8021XActiveS0OperationCompleted == null)) {
                this.Get8021XActiveS0OperationCompleted = new System.Threading.SendOrPostCallback(this.OnGet8021XActiveS0OperationCompleted);
            }
            this.InvokeAsync("Get8021XActiveS0", new object[0], this.Get8021XActiveS0OperationCompleted, userState);
        }
        
        private void OnGet8021XActiveS0OperationCompleted(object arg) {
            if ((this.Get8021XActiveS0Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.Get8021XActiveS0Completed(this, new Get8021XActiveS0CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/NetworkAdministration/2006/01/Set8021" +
            "XPxeTimeout", RequestNamespace="http://schemas.intel.com/platform/client/NetworkAdministration/2004/01" +
            "", ResponseNamespace="http://schemas.intel.com/platform/client/NetworkAdministration/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint Set8021XPxeTimeout(uint Timeout, [System.Xml.Serialization.XmlIgnoreAttribute()] bool TimeoutSpecified) {
            object[] results = this.Invoke("Set8021XPxeTimeout", new object[] {
                        Timeout,
                        TimeoutSpecified});
            return ((uint)(results[0]));
        }
        
        public System.IAsyncResult BeginSet8021XPxeTimeout(uint Timeout, bool TimeoutSpecified, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("Set8021XPxeTimeout", new object[] {
                        Timeout,
                        TimeoutSpecified}, callback, asyncState);
        }
        
        public uint EndSet8021XPxeTimeout(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((uint)(results[0]));
        }
        
        public void Set8021XPxeTimeoutAsync(uint Timeout, bool TimeoutSpecified) {
            this.Set8021XPxeTimeoutAsync(Timeout, TimeoutSpecified, null);
        }
        
        public void Set8021XPxeTimeoutAsync(uint Timeout, bool TimeoutSpecified, object userState) {
            if ((this.Set8021XPxeTimeoutOperationCompleted == null)) {
                this.Set8021XPxeTimeoutOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSet8021XPxeTimeoutOperationCompleted);
            }
            this.InvokeAsync("Set8021XPxeTimeout", new object[] {
                        Timeout,
                        TimeoutSpecified}, this.Set8021XPxeTimeoutOperationCompleted, userState);
        }
        
        private void OnSet8021XPxeTimeoutOperationCompleted(object arg) {
            if ((this.Set8021XPxeTimeoutCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.Set8021XPxeTimeoutCompleted(this, new Set8021XPxeTimeoutCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/NetworkAdministration/2006/01/Get8021" +
            "XPxeTimeout", RequestNamespace="http://schemas.intel.com/platform/client/NetworkAdministration/2004/01" +
            "", ResponseNamespace="http://schemas.intel.com/platform/client/NetworkAdministration/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint Get8021XPxeTimeout(out uint Timeout) {
            object[] results = this.Invoke("Get8021XPxeTimeout", new object[0]);
            Timeout = ((uint)(results[1]));
            return ((uint)(results[0]));
        }
        
        public System.IAsyncResult BeginGet8021XPxeTimeout(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("Get8021XPxeTimeout", new object[0], callback, asyncState);
        }
        
        public uint EndGet8021XPxeTimeout(System.IAsyncResult asyncResult, out uint Timeout) {
            object[] results = this.EndInvoke(asyncResult);
            Timeout = ((uint)(results[1]));
            return ((uint)(results[0]));
        }
        
        public void Get8021XPxeTimeoutAsync() {
            this.Get8021XPxeTimeoutAsync(null);
        }
        
        public void Get8021XPxeTimeoutAsync(object userState) {
            if ((this.Get8021XPxeTimeoutOperationCompleted == null)) {
                this.Get8021XPxeTimeoutOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGet8021XPxeTimeoutOperationCompleted);
            }
            this.InvokeAsync("Get8021XPxeTimeout", new object[0], this.Get8021XPxeTimeoutOperationCompleted, userState);
        }
        
        private void OnGet8021XPxeTimeoutOperationCompleted(object arg) {
            if ((this.Get8021XPxeTimeoutCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.Get8021XPxeTimeoutCompleted(this, new Get8021XPxeTimeoutCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
    }
}
