#pragma warning disable 1591

namespace SecurityAdministrationInterface {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="SecurityAdministrationSoapBinding", Namespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01")]
    public partial class SecurityAdministrationService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/SecurityAdministration/2006/01/GetProv" +
            "isioningServerOTP", RequestNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint GetProvisioningServerOTP([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] OTP) {
            object[] results = this.Invoke("GetProvisioningServerOTP", new object[0]);
            OTP = ((byte[])(results[1]));
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetProvisioningServerOTP(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetProvisioningServerOTP", new object[0], callback, asyncState);
        }
        
        /// <remarks/>
        public uint EndGetProvisioningServerOTP(System.IAsyncResult asyncResult, out byte[] OTP) {
            object[] results = this.EndInvoke(asyncResult);
            OTP = ((byte[])(results[1]));
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public void GetProvisioningServerOTPAsync() {
            this.GetProvisioningServerOTPAsync(null);
        }
        
        /// <remarks/>
        public void GetProvisioningServerOTPAsync(object userState) {
            if ((this.GetProvisioningServerOTPOperationCompleted == null)) {
                this.GetProvisioningServerOTPOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetProvisioningServerOTPOperationCompleted);
            }
            this.InvokeAsync("GetProvisioningServerOTP", new object[0], this.GetProvisioningServerOTPOperationCompleted, userState);
        }
        
        private void OnGetProvisioningServerOTPOperationCompleted(object arg) {
            if ((this.GetProvisioningServerOTPCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetProvisioningServerOTPCompleted(this, new GetProvisioningServerOTPCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/SecurityAdministration/2006/01/Enumerate" +
            "CertificateHashEntries", RequestNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint EnumerateCertificateHashEntries([System.Xml.Serialization.XmlElementAttribute("Handles")] out uint[] Handles) {
            object[] results = this.Invoke("EnumerateCertificateHashEntries", new object[0]);
            Handles = ((uint[])(results[1]));
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginEnumerateCertificateHashEntries(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("EnumerateCertificateHashEntries", new object[0], callback, asyncState);
        }
        
        /// <remarks/>
        public uint EndEnumerateCertificateHashEntries(System.IAsyncResult asyncResult, out uint[] Handles) {
            object[] results = this.EndInvoke(asyncResult);
            Handles = ((uint[])(results[1]));
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public void EnumerateCertificateHashEntriesAsync() {
            this.EnumerateCertificateHashEntriesAsync(null);
        }
        
        /// <remarks/>
        public void EnumerateCertificateHashEntriesAsync(object userState) {
            if ((this.EnumerateCertificateHashEntriesOperationCompleted == null)) {
                this.EnumerateCertificateHashEntriesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnEnumerateCertificateHashEntriesOperationCompleted);
            }
            this.InvokeAsync("EnumerateCertificateHashEntries", new object[0], this.EnumerateCertificateHashEntriesOperationCompleted, userState);
        }
        
        private void OnEnumerateCertificateHashEntriesOperationCompleted(object arg) {
            if ((this.EnumerateCertificateHashEntriesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.EnumerateCertificateHashEntriesCompleted(this, new EnumerateCertificateHashEntriesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/SecurityAdministration/2006/01/GetCert" +
            "ificateHashEntry", RequestNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint GetCertificateHashEntry(uint Handle, out CertHashEntryType CertHashEntry) {
            object[] results = this.Invoke("GetCertificateHashEntry", new object[] {
                        Handle});
            CertHashEntry = ((CertHashEntryType)(results[1]));
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetCertificateHashEntry(uint Handle, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetCertificateHashEntry", new object[] {
                        Handle}, callback, asyncState);
        }
        
        /// <remarks/>
        public uint EndGetCertificateHashEntry(System.IAsyncResult asyncResult, out CertHashEntryType CertHashEntry) {
            object[] results = this.EndInvoke(asyncResult);
            CertHashEntry = ((CertHashEntryType)(results[1]));
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public void GetCertificateHashEntryAsync(uint Handle) {
            this.GetCertificateHashEntryAsync(Handle, null);
        }
        
        /// <remarks/>
        public void GetCertificateHashEntryAsync(uint Handle, object userState) {
            if ((this.GetCertificateHashEntryOperationCompleted == null)) {
                this.GetCertificateHashEntryOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetCertificateHashEntryOperationCompleted);
            }
            this.InvokeAsync("GetCertificateHashEntry", new object[] {
                        Handle}, this.GetCertificateHashEntryOperationCompleted, userState);
        }
        
        private void OnGetCertificateHashEntryOperationCompleted(object arg) {
            if ((this.GetCertificateHashEntryCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetCertificateHashEntryCompleted(this, new GetCertificateHashEntryCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/SecurityAdministration/2006/01/AddCert" +
            "ificateHashEntry", RequestNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint AddCertificateHashEntry(CertHashEntryType CertHashEntry, out uint Handle) {
            object[] results = this.Invoke("AddCertificateHashEntry", new object[] {
                        CertHashEntry});
            Handle = ((uint)(results[1]));
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginAddCertificateHashEntry(CertHashEntryType CertHashEntry, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("AddCertificateHashEntry", new object[] {
                        CertHashEntry}, callback, asyncState);
        }
        
        /// <remarks/>
        public uint EndAddCertificateHashEntry(System.IAsyncResult asyncResult, out uint Handle) {
            object[] results = this.EndInvoke(asyncResult);
            Handle = ((uint)(results[1]));
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public void AddCertificateHashEntryAsync(CertHashEntryType CertHashEntry) {
            this.AddCertificateHashEntryAsync(CertHashEntry, null);
        }
        
        /// <remarks/>
        public void AddCertificateHashEntryAsync(CertHashEntryType CertHashEntry, object userState) {
            if ((this.AddCertificateHashEntryOperationCompleted == null)) {
                this.AddCertificateHashEntryOperationCompleted = new System.Threading.SendOrPostCallback(this.OnAddCertificateHashEntryOperationCompleted);
            }
            this.InvokeAsync("AddCertificateHashEntry", new object[] {
                        CertHashEntry}, this.AddCertificateHashEntryOperationCompleted, userState);
        }
        
        private void OnAddCertificateHashEntryOperationCompleted(object arg) {
            if ((this.AddCertificateHashEntryCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.AddCertificateHashEntryCompleted(this, new AddCertificateHashEntryCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/SecurityAdministration/2006/01/Delet" +
            "eCertificateHashEntry", RequestNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint DeleteCertificateHashEntry(uint Handle) {
            object[] results = this.Invoke("DeleteCertificateHashEntry", new object[] {
                        Handle});
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginDeleteCertificateHashEntry(uint Handle, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("DeleteCertificateHashEntry", new object[] {
                        Handle}, callback, asyncState);
        }
        
        /// <remarks/>
        public uint EndDeleteCertificateHashEntry(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public void DeleteCertificateHashEntryAsync(uint Handle) {
            this.DeleteCertificateHashEntryAsync(Handle, null);
        }
        
        /// <remarks/>
        public void DeleteCertificateHashEntryAsync(uint Handle, object userState) {
            if ((this.DeleteCertificateHashEntryOperationCompleted == null)) {
                this.DeleteCertificateHashEntryOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDeleteCertificateHashEntryOperationCompleted);
            }
            this.InvokeAsync("DeleteCertificateHashEntry", new object[] {
                        Handle}, this.DeleteCertificateHashEntryOperationCompleted, userState);
        }
        
        private void OnDeleteCertificateHashEntryOperationCompleted(object arg) {
            if ((this.DeleteCertificateHashEntryCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.DeleteCertificateHashEntryCompleted(this, new DeleteCertificateHashEntryCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/SecurityAdministration/2006/01/Enabl" +
            "eCertificateHashEntry", RequestNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint EnableCertificateHashEntry(uint Handle, bool Enabled) {
            object[] results = this.Invoke("EnableCertificateHashEntry", new object[] {
                        Handle,
                        Enabled});
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginEnableCertificateHashEntry(uint Handle, bool Enabled, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("EnableCertificateHashEntry", new object[] {
                        Handle,
                        Enabled}, callback, asyncState);
        }
        
        /// <remarks/>
        public uint EndEnableCertificateHashEntry(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public void EnableCertificateHashEntryAsync(uint Handle, bool Enabled) {
            this.EnableCertificateHashEntryAsync(Handle, Enabled, null);
        }
        
        /// <remarks/>
        public void EnableCertificateHashEntryAsync(uint Handle, bool Enabled, object userState) {
            if ((this.EnableCertificateHashEntryOperationCompleted == null)) {
                this.EnableCertificateHashEntryOperationCompleted = new System.Threading.SendOrPostCallback(this.OnEnableCertificateHashEntryOperationCompleted);
            }
            this.InvokeAsync("EnableCertificateHashEntry", new object[] {
                        Handle,
                        Enabled}, this.EnableCertificateHashEntryOperationCompleted, userState);
        }
        
        private void OnEnableCertificateHashEntryOperationCompleted(object arg) {
            if ((this.EnableCertificateHashEntryCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.EnableCertificateHashEntryCompleted(this, new EnableCertificateHashEntryCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/SecurityAdministration/2006/01/GetZero" +
            "TouchConfigurationMode", RequestNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint GetZeroTouchConfigurationMode(out bool Enabled) {
            object[] results = this.Invoke("GetZeroTouchConfigurationMode", new object[0]);
            Enabled = ((bool)(results[1]));
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetZeroTouchConfigurationMode(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetZeroTouchConfigurationMode", new object[0], callback, asyncState);
        }
        
        /// <remarks/>
        public uint EndGetZeroTouchConfigurationMode(System.IAsyncResult asyncResult, out bool Enabled) {
            object[] results = this.EndInvoke(asyncResult);
            Enabled = ((bool)(results[1]));
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public void GetZeroTouchConfigurationModeAsync() {
            this.GetZeroTouchConfigurationModeAsync(null);
        }
        
        /// <remarks/>
        public void GetZeroTouchConfigurationModeAsync(object userState) {
            if ((this.GetZeroTouchConfigurationModeOperationCompleted == null)) {
                this.GetZeroTouchConfigurationModeOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetZeroTouchConfigurationModeOperationCompleted);
            }
            this.InvokeAsync("GetZeroTouchConfigurationMode", new object[0], this.GetZeroTouchConfigurationModeOperationCompleted, userState);
        }
        
        private void OnGetZeroTouchConfigurationModeOperationCompleted(object arg) {
            if ((this.GetZeroTouchConfigurationModeCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetZeroTouchConfigurationModeCompleted(this, new GetZeroTouchConfigurationModeCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/SecurityAdministration/2006/01/SetZero" +
            "TouchConfigurationMode", RequestNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint SetZeroTouchConfigurationMode(bool Enabled) {
            object[] results = this.Invoke("SetZeroTouchConfigurationMode", new object[] {
                        Enabled});
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginSetZeroTouchConfigurationMode(bool Enabled, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SetZeroTouchConfigurationMode", new object[] {
                        Enabled}, callback, asyncState);
        }
        
        /// <remarks/>
        public uint EndSetZeroTouchConfigurationMode(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public void SetZeroTouchConfigurationModeAsync(bool Enabled) {
            this.SetZeroTouchConfigurationModeAsync(Enabled, null);
        }
        
        /// <remarks/>
        public void SetZeroTouchConfigurationModeAsync(bool Enabled, object userState) {
            if ((this.SetZeroTouchConfigurationModeOperationCompleted == null)) {
                this.SetZeroTouchConfigurationModeOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSetZeroTouchConfigurationModeOperationCompleted);
            }
            this.InvokeAsync("SetZeroTouchConfigurationMode", new object[] {
                        Enabled}, this.SetZeroTouchConfigurationModeOperationCompleted, userState);
        }
        
        private void OnSetZeroTouchConfigurationModeOperationCompleted(object arg) {
            if ((this.SetZeroTouchConfigurationModeCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SetZeroTouchConfigurationModeCompleted(this, new SetZeroTouchConfigurationModeCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/SecurityAdministration/2006/01/GetProv" +
            "isioningAuditRecord", RequestNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint GetProvisioningAuditRecord(out ProvisioningAuditRecordType ProvisioningAuditRecord) {
            object[] results = this.Invoke("GetProvisioningAuditRecord", new object[0]);
            ProvisioningAuditRecord = ((ProvisioningAuditRecordType)(results[1]));
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetProvisioningAuditRecord(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetProvisioningAuditRecord", new object[0], callback, asyncState);
        }
        
        /// <remarks/>
        public uint EndGetProvisioningAuditRecord(System.IAsyncResult asyncResult, out ProvisioningAuditRecordType ProvisioningAuditRecord) {
            object[] results = this.EndInvoke(asyncResult);
            ProvisioningAuditRecord = ((ProvisioningAuditRecordType)(results[1]));
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public void GetProvisioningAuditRecordAsync() {
            this.GetProvisioningAuditRecordAsync(null);
        }
        
        /// <remarks/>
        public void GetProvisioningAuditRecordAsync(object userState) {
            if ((this.GetProvisioningAuditRecordOperationCompleted == null)) {
                this.GetProvisioningAuditRecordOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetProvisioningAuditRecordOperationCompleted);
            }
            this.InvokeAsync("GetProvisioningAuditRecord", new object[0], this.GetProvisioningAuditRecordOperationCompleted, userState);
        }
        
        private void OnGetProvisioningAuditRecordOperationCompleted(object arg) {
            if ((this.GetProvisioningAuditRecordCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetProvisioningAuditRecordCompleted(this, new GetProvisioningAuditRecordCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/SecurityAdministration/2006/01/GetProv" +
            "isioningPID", RequestNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint GetProvisioningPID([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] PID) {
            object[] results = this.Invoke("GetProvisioningPID", new object[0]);
            PID = ((byte[])(results[1]));
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetProvisioningPID(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetProvisioningPID", new object[0], callback, asyncState);
        }
        
        /// <remarks/>
        public uint EndGetProvisioningPID(System.IAsyncResult asyncResult, out byte[] PID) {
            object[] results = this.EndInvoke(asyncResult);
            PID = ((byte[])(results[1]));
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public void GetProvisioningPIDAsync() {
            this.GetProvisioningPIDAsync(null);
        }
        
        /// <remarks/>
        public void GetProvisioningPIDAsync(object userState) {
            if ((this.GetProvisioningPIDOperationCompleted == null)) {
                this.GetProvisioningPIDOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetProvisioningPIDOperationCompleted);
            }
            this.InvokeAsync("GetProvisioningPID", new object[0], this.GetProvisioningPIDOperationCompleted, userState);
        }
        
        private void OnGetProvisioningPIDOperationCompleted(object arg) {
            if ((this.GetProvisioningPIDCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetProvisioningPIDCompleted(this, new GetProvisioningPIDCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/SecurityAdministration/2006/01/Extend" +
            "ProvisioningPeriod", RequestNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint ExtendProvisioningPeriod(uint Duration) {
            object[] results = this.Invoke("ExtendProvisioningPeriod", new object[] {
                        Duration});
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginExtendProvisioningPeriod(uint Duration, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ExtendProvisioningPeriod", new object[] {
                        Duration}, callback, asyncState);
        }
        
        /// <remarks/>
        public uint EndExtendProvisioningPeriod(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public void ExtendProvisioningPeriodAsync(uint Duration) {
            this.ExtendProvisioningPeriodAsync(Duration, null);
        }
        
        /// <remarks/>
        public void ExtendProvisioningPeriodAsync(uint Duration, object userState) {
            if ((this.ExtendProvisioningPeriodOperationCompleted == null)) {
                this.ExtendProvisioningPeriodOperationCompleted = new System.Threading.SendOrPostCallback(this.OnExtendProvisioningPeriodOperationCompleted);
            }
            this.InvokeAsync("ExtendProvisioningPeriod", new object[] {
                        Duration}, this.ExtendProvisioningPeriodOperationCompleted, userState);
        }
        
        private void OnExtendProvisioningPeriodOperationCompleted(object arg) {
            if ((this.ExtendProvisioningPeriodCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ExtendProvisioningPeriodCompleted(this, new ExtendProvisioningPeriodCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/SecurityAdministration/2006/01/GetRealmAuthOptions", RequestNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint GetRealmAuthOptions(uint Realm, out HTTPAuthOptionType HTTPAuthOption) {
            object[] results = this.Invoke("GetRealmAuthOptions", new object[] {
                        Realm});
            HTTPAuthOption = ((HTTPAuthOptionType)(results[1]));
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetRealmAuthOptions(uint Realm, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetRealmAuthOptions", new object[] {
                        Realm}, callback, asyncState);
        }
        
        /// <remarks/>
        public uint EndGetRealmAuthOptions(System.IAsyncResult asyncResult, out HTTPAuthOptionType HTTPAuthOption) {
            object[] results = this.EndInvoke(asyncResult);
            HTTPAuthOption = ((HTTPAuthOptionType)(results[1]));
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public void GetRealmAuthOptionsAsync(uint Realm) {
            this.GetRealmAuthOptionsAsync(Realm, null);
        }
        
        /// <remarks/>
        public void GetRealmAuthOptionsAsync(uint Realm, object userState) {
            if ((this.GetRealmAuthOptionsOperationCompleted == null)) {
                this.GetRealmAuthOptionsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetRealmAuthOptionsOperationCompleted);
            }
            this.InvokeAsync("GetRealmAuthOptions", new object[] {
                        Realm}, this.GetRealmAuthOptionsOperationCompleted, userState);
        }
        
        private void OnGetRealmAuthOptionsOperationCompleted(object arg) {
            if ((this.GetRealmAuthOptionsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetRealmAuthOptionsCompleted(this, new GetRealmAuthOptionsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/SecurityAdministration/2006/01/SetRealmAuthOptions", RequestNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint SetRealmAuthOptions(uint Realm, HTTPAuthOptionType HTTPAuthOption) {
            object[] results = this.Invoke("SetRealmAuthOptions", new object[] {
                        Realm,
                        HTTPAuthOption});
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginSetRealmAuthOptions(uint Realm, HTTPAuthOptionType HTTPAuthOption, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SetRealmAuthOptions", new object[] {
                        Realm,
                        HTTPAuthOption}, callback, asyncState);
        }
        
        /// <remarks/>
        public uint EndSetRealmAuthOptions(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public void SetRealmAuthOptionsAsync(uint Realm, HTTPAuthOptionType HTTPAuthOption) {
            this.SetRealmAuthOptionsAsync(Realm, HTTPAuthOption, null);
        }
        
        /// <remarks/>
        public void SetRealmAuthOptionsAsync(uint Realm, HTTPAuthOptionType HTTPAuthOption, object userState) {
            if ((this.SetRealmAuthOptionsOperationCompleted == null)) {
                this.SetRealmAuthOptionsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSetRealmAuthOptionsOperationCompleted);
            }
            this.InvokeAsync("SetRealmAuthOptions", new object[] {
                        Realm,
                        HTTPAuthOption}, this.SetRealmAuthOptionsOperationCompleted, userState);
        }
        
        private void OnSetRealmAuthOptionsOperationCompleted(object arg) {
            if ((this.SetRealmAuthOptionsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SetRealmAuthOptionsCompleted(this, new SetRealmAuthOptionsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/SecurityAdministration/2006/01/SetEnv" +
            "ironmentDetection", RequestNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint SetEnvironmentDetection(EnvironmentDetectionType Params) {
            object[] results = this.Invoke("SetEnvironmentDetection", new object[] {
                        Params});
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginSetEnvironmentDetection(EnvironmentDetectionType Params, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SetEnvironmentDetection", new object[] {
                        Params}, callback, asyncState);
        }
        
        /// <remarks/>
        public uint EndSetEnvironmentDetection(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public void SetEnvironmentDetectionAsync(EnvironmentDetectionType Params) {
            this.SetEnvironmentDetectionAsync(Params, null);
        }
        
        /// <remarks/>
        public void SetEnvironmentDetectionAsync(EnvironmentDetectionType Params, object userState) {
            if ((this.SetEnvironmentDetectionOperationCompleted == null)) {
                this.SetEnvironmentDetectionOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSetEnvironmentDetectionOperationCompleted);
            }
            this.InvokeAsync("SetEnvironmentDetection", new object[] {
                        Params}, this.SetEnvironmentDetectionOperationCompleted, userState);
        }
    }
}

#pragma warning restore 1591
