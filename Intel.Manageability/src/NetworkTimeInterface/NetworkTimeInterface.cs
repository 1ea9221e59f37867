namespace NetworkTimeInterface
{
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="NetworkTimeSoapBinding", Namespace="http://schemas.intel.com/platform/client/NetworkTime/2004/01")]
    public partial class NetworkTimeService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback GetLowAccuracyTimeSynchOperationCompleted;
        
        private System.Threading.SendOrPostCallback SetHighAccuracyTimeSynchOperationCompleted;

        /// <remarks/>
        public NetworkTimeService() {
            this.Url = "http://hostname:16992/NetworkTimeService";
        }
        
        public event GetLowAccuracyTimeSynchCompletedEventHandler GetLowAccuracyTimeSynchCompleted;
        
        public event SetHighAccuracyTimeSynchCompletedEventHandler SetHighAccuracyTimeSynchCompleted;

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/NetworkTime/2004/01/GetLowAccuracyTimeSynch", RequestNamespace="http://schemas.intel.com/platform/client/NetworkTime/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/NetworkTime/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint GetLowAccuracyTimeSynch(out uint Ta0) {
            object[] results = this.Invoke("GetLowAccuracyTimeSynch", new object[0]);
            Ta0 = ((uint)(results[1]));
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetLowAccuracyTimeSynch(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetLowAccuracyTimeSynch", new object[0], callback, asyncState);
        }
        
        /// <remarks/>
        public uint EndGetLowAccuracyTimeSynch(System.IAsyncResult asyncResult, out uint Ta0) {
            object[] results = this.EndInvoke(asyncResult);
            Ta0 = ((uint)(results[1]));
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public void GetLowAccuracyTimeSynchAsync() {
            this.GetLowAccuracyTimeSynchAsync(null);
        }
        
        /// <remarks/>
        public void GetLowAccuracyTimeSynchAsync(object userState) {
            if ((this.GetLowAccuracyTimeSynchOperationCompleted == null)) {
                this.GetLowAccuracyTimeSynchOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetLowAccuracyTimeSynchOperationCompleted);
            }
            this.InvokeAsync("GetLowAccuracyTimeSynch", new object[0], this.GetLowAccuracyTimeSynchOperationCompleted, userState);
        }
        
        private void OnGetLowAccuracyTimeSynchOperationCompleted(object arg) {
            if ((this.GetLowAccuracyTimeSynchCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetLowAccuracyTimeSynchCompleted(this, new GetLowAccuracyTimeSynchCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/NetworkTime/2004/01/SetHighAccuracyTimeSynch", RequestNamespace="http://schemas.intel.com/platform/client/NetworkTime/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/NetworkTime/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint SetHighAccuracyTimeSynch(uint Ta0, uint Tm1, uint Tm2) {
            object[] results = this.Invoke("SetHighAccuracyTimeSynch", new object[] {
                        Ta0,
                        Tm1,
                        Tm2});
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginSetHighAccuracyTimeSynch(uint Ta0, uint Tm1, uint Tm2, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SetHighAccuracyTimeSynch", new object[] {
                        Ta0,
                        Tm1,
                        Tm2}, callback, asyncState);
        }
        
        /// <remarks/>
        public uint EndSetHighAccuracyTimeSynch(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((uint)(results[0]));
        }
        
        /// <remarks/>
        public void SetHighAccuracyTimeSynchAsync(uint Ta0, uint Tm1, uint Tm2) {
            this.SetHighAccuracyTimeSynchAsync(Ta0, Tm1, Tm2, null);
        }
        
        /// <remarks/>
        public void SetHighAccuracyTimeSynchAsync(uint Ta0, uint Tm1, uint Tm2, object userState) {
            if ((this.SetHighAccuracyTimeSynchOperationCompleted == null)) {
                this.SetHighAccuracyTimeSynchOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSetHighAccuracyTimeSynchOperationCompleted);
            }
            this.InvokeAsync("SetHighAccuracyTimeSynch", new object[] {
                        Ta0,
                        Tm1,
                        Tm2}, this.SetHighAccuracyTimeSynchOperationCompleted, userState);
        }
        
        private void OnSetHighAccuracyTimeSynchOperationCompleted(object arg) {
            if ((this.SetHighAccuracyTimeSynchCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SetHighAccuracyTimeSynchCompleted(this, new SetHighAccuracyTimeSynchCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
    public delegate void GetLowAccuracyTimeSynchCompletedEventHandler(object sender, GetLowAccuracyTimeSynchCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class GetLowAccuracyTimeSynchCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal GetLowAccuracyTimeSynchCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public uint Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((uint)(this.results[0]));
            }
        }
        
        /// <remarks/>
        public uint Ta0 {
            get {
                this.RaiseExceptionIfNecessary();
                return ((uint)(this.results[1]));
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
    public delegate void SetHighAccuracyTimeSynchCompletedEventHandler(object sender, SetHighAccuracyTimeSynchCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class SetHighAccuracyTimeSynchCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal SetHighAccuracyTimeSynchCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public uint Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((uint)(this.results[0]));
            }
        }
    }
}
