/*
 * Client-side SOAP calls that manage a remote certificate store and related security settings:
 * certificates, TLS credentials, VPN routing, the configuration server name, ACL enabled state,
 * credential caching and unprovisioning-blocking components. Each operation is offered three ways:
 * a blocking call through Invoke, a Begin/End pair built on IAsyncResult, and an event-based Async
 * call. The Async call routes its completion through a lazily created SendOrPostCallback field
 * into a private handler that raises the matching Completed event. In every form the reply comes
 * back as an object array: element 0 is the uint StatusCode, and the out values follow in declared
 * order. No method here inspects the status code; callers must check it themselves.
 */
namespace SecurityAdministrationInterface {
    using System;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;
    
    
    public partial class SecurityAdministrationService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// Document/literal wrapped binding. The action URI selects the operation on the wire, and
        /// the request and response wrappers use the namespace given here. The StatusCode element
        /// name maps the reply's status element onto the method's return value.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/SecurityAdministration/2006/01/CertSto" +
            "reGetCertificate", RequestNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint CertStoreGetCertificate(uint CertHandle, out CertificateType Certificate) {
            // Invoke serializes the arguments in array order, sends the request and waits for the
            // reply. A SOAP fault or transport failure surfaces as an exception, so reaching the
            // next line means the service answered.
            object[] results = this.Invoke("CertStoreGetCertificate", new object[] {
                        CertHandle});
            // Element 1 carries the Certificate out value. For example, a reply with status 0
            // yields results {0u, certificate}, so Certificate is the second entry. It is assigned
            // before the status is returned.
            Certificate = ((CertificateType)(results[1]));
            // The status is passed back unexamined, so a nonzero code still arrives with
            // Certificate already set from whatever the reply held.
            return ((uint)(results[0]));
        }
        
        /// <summary>
        /// Sends the same request without blocking. callback fires when the call finishes, and
        /// asyncState is available on the returned IAsyncResult. The result must be passed to
        /// EndCertStoreGetCertificate to obtain the status and certificate.
        /// </summary>
        public System.IAsyncResult BeginCertStoreGetCertificate(uint CertHandle, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("CertStoreGetCertificate", new object[] {
                        CertHandle}, callback, asyncState);
        }
        
        public uint EndCertStoreGetCertificate(System.IAsyncResult asyncResult, out CertificateType Certificate) {
            // EndInvoke blocks until the call started by the matching Begin method is done and
            // rethrows any failure from it. The array it returns has the same layout as in the
            // blocking call.
            object[] results = this.EndInvoke(asyncResult);
            Certificate = ((CertificateType)(results[1]));
            return ((uint)(results[0]));
        }
        
        /// <summary>
        /// Passes null as the user state, so handlers of the Completed event cannot tell concurrent
        /// calls apart by their state object.
        /// </summary>
        public void CertStoreGetCertificateAsync(uint CertHandle) {
            this.CertStoreGetCertificateAsync(CertHandle, null);
        }
        
        public void CertStoreGetCertificateAsync(uint CertHandle, object userState) {
            // The callback delegate is built on the first Async call and kept in this field. Later
            // calls reuse it instead of allocating a new delegate each time.
            if ((this.CertStoreGetCertificateOperationCompleted == null)) {
                this.CertStoreGetCertificateOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCertStoreGetCertificateOperationCompleted);
            }
            // InvokeAsync returns at once. When the reply or a failure arrives, it posts to the
            // callback through the synchronization context captured at this call, so a UI caller
            // gets the completion on its own thread.
            this.InvokeAsync("CertStoreGetCertificate", new object[] {
                        CertHandle}, this.CertStoreGetCertificateOperationCompleted, userState);
        }
        
        private void OnCertStoreGetCertificateOperationCompleted(object arg) {
            // When nothing is subscribed, the completion is dropped, and with it any error or
            // result.
            if ((this.CertStoreGetCertificateCompleted != null)) {
                // arg is the InvokeCompletedEventArgs produced by InvokeAsync. Its Results array
                // follows the blocking call's layout: status first, then the certificate.
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Results, Error, Cancelled and UserState are handed over unchanged to the
                // operation's own event args, and this instance is passed as sender.
                this.CertStoreGetCertificateCompleted(this, new CertStoreGetCertificateCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Same binding pattern as the other operations; only the action URI differs, naming the
        /// certificate update.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/SecurityAdministration/2006/01/CertSto" +
            "reUpdateCertificate", RequestNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint CertStoreUpdateCertificate(uint CertHandle, CertificateType Certificate) {
            // Two input parts are sent, and their order in this array must match the parameter
            // order the serializer expects: handle first, then certificate.
            object[] results = this.Invoke("CertStoreUpdateCertificate", new object[] {
                        CertHandle,
                        Certificate});
            // The reply carries no out values, so element 0, the status, is the only entry read.
            return ((uint)(results[0]));
        }
        
        public System.IAsyncResult BeginCertStoreUpdateCertificate(uint CertHandle, CertificateType Certificate, System.AsyncCallback callback, object asyncState) {
            // The argument array is laid out as in the blocking call. Reordering it here alone
            // would send mismatched parts.
            return this.BeginInvoke("CertStoreUpdateCertificate", new object[] {
                        CertHandle,
                        Certificate}, callback, asyncState);
        }
        
        public uint EndCertStoreUpdateCertificate(System.IAsyncResult asyncResult) {
            // Only the status is unpacked, because an update returns nothing beyond its code.
            object[] results = this.EndInvoke(asyncResult);
            return ((uint)(results[0]));
        }
        
        public void CertStoreUpdateCertificateAsync(uint CertHandle, CertificateType Certificate) {
            // Forwards with null user state; the caller must rely on the event alone to learn the
            // outcome.
            this.CertStoreUpdateCertificateAsync(CertHandle, Certificate, null);
        }
        
        public void CertStoreUpdateCertificateAsync(uint CertHandle, CertificateType Certificate, object userState) {
            // Lazily creates and caches the completion delegate for updates, in its own field
            // separate from the other operations'.
            if ((this.CertStoreUpdateCertificateOperationCompleted == null)) {
                this.CertStoreUpdateCertificateOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCertStoreUpdateCertificateOperationCompleted);
            }
            // The certificate object is serialized when the request is written, not when this call
            // returns. Changing it before the request goes out may change what is sent.
            this.InvokeAsync("CertStoreUpdateCertificate", new object[] {
                        CertHandle,
                        Certificate}, this.CertStoreUpdateCertificateOperationCompleted, userState);
        }
        
        private void OnCertStoreUpdateCertificateOperationCompleted(object arg) {
            // Without a subscriber the update's status and any error are discarded.
            if ((this.CertStoreUpdateCertificateCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Wraps the raw completion data for subscribers; Results[0] holds the update's
                // status code.
                this.CertStoreUpdateCertificateCompleted(this, new CertStoreUpdateCertificateCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Binding for the enumeration request. The CertHandles mapping on the out parameter below
        /// shapes how the returned handle list appears in the reply.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/SecurityAdministration/2006/01/CertSto" +
            "reEnumerateCertificates", RequestNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint CertStoreEnumerateCertificates(string FindByDNName, string FindByUsage, string FindByIssuer, [System.Xml.Serialization.XmlElementAttribute("CertHandles")] out uint[] CertHandles) {
            // The three filter strings go out as separate parts in this order. A null string is
            // normally left out of the literal request rather than sent as an empty element.
            object[] results = this.Invoke("CertStoreEnumerateCertificates", new object[] {
                        FindByDNName,
                        FindByUsage,
                        FindByIssuer});
            // Element 1 is the array of matching handles, read from repeated CertHandles elements
            // with no wrapping list element. For example, two matches give results {0u, new uint[]
            // {h1, h2}}.
            CertHandles = ((uint[])(results[1]));
            // Status comes last, after CertHandles has been assigned, so the out value is set even
            // when the code reports a failure.
            return ((uint)(results[0]));
        }
        
        public System.IAsyncResult BeginCertStoreEnumerateCertificates(string FindByDNName, string FindByUsage, string FindByIssuer, System.AsyncCallback callback, object asyncState) {
            // Non-blocking form of the search; the filters are captured in the array now, so later
            // changes to the caller's variables do not affect the request.
            return this.BeginInvoke("CertStoreEnumerateCertificates", new object[] {
                        FindByDNName,
                        FindByUsage,
                        FindByIssuer}, callback, asyncState);
        }
        
        public uint EndCertStoreEnumerateCertificates(System.IAsyncResult asyncResult, out uint[] CertHandles) {
            // Unpacks the handle array from the finished call. Each handle can then be passed to
            // the certificate retrieval or removal operations.
            object[] results = this.EndInvoke(asyncResult);
            CertHandles = ((uint[])(results[1]));
            return ((uint)(results[0]));
        }
        
        public void CertStoreEnumerateCertificatesAsync(string FindByDNName, string FindByUsage, string FindByIssuer) {
            // Null user state overload for the search.
            this.CertStoreEnumerateCertificatesAsync(FindByDNName, FindByUsage, FindByIssuer, null);
        }
        
        public void CertStoreEnumerateCertificatesAsync(string FindByDNName, string FindByUsage, string FindByIssuer, object userState) {
            // The enumeration completion delegate is created once per instance and reused for
            // every later search.
            if ((this.CertStoreEnumerateCertificatesOperationCompleted == null)) {
                this.CertStoreEnumerateCertificatesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCertStoreEnumerateCertificatesOperationCompleted);
            }
            // Starts the search asynchronously. The handles reach subscribers inside the Completed
            // event's results rather than as a return value.
            this.InvokeAsync("CertStoreEnumerateCertificates", new object[] {
                        FindByDNName,
                        FindByUsage,
                        FindByIssuer}, this.CertStoreEnumerateCertificatesOperationCompleted, userState);
        }
        
        private void OnCertStoreEnumerateCertificatesOperationCompleted(object arg) {
            // An unsubscribed event means a finished search yields nothing to the caller.
            if ((this.CertStoreEnumerateCertificatesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Results[1] in the forwarded array is the handle list, and Results[0] is the
                // status.
                this.CertStoreEnumerateCertificatesCompleted(this, new CertStoreEnumerateCertificatesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Binding for deleting a certificate by handle.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/SecurityAdministration/2006/01/CertSto" +
            "reRemoveCertificate", RequestNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint CertStoreRemoveCertificate(uint CertHandle) {
            // A single handle part is sent. A handle obtained from enumeration is the expected
            // input, though no check of that is made here.
            object[] results = this.Invoke("CertStoreRemoveCertificate", new object[] {
                        CertHandle});
            // Only the status tells whether the removal took effect; no exception is raised for a
            // nonzero code.
            return ((uint)(results[0]));
        }
        
        public System.IAsyncResult BeginCertStoreRemoveCertificate(uint CertHandle, System.AsyncCallback callback, object asyncState) {
            // Begins the removal without waiting. Pair the result with
            // EndCertStoreRemoveCertificate to read the status.
            return this.BeginInvoke("CertStoreRemoveCertificate", new object[] {
                        CertHandle}, callback, asyncState);
        }
        
        public uint EndCertStoreRemoveCertificate(System.IAsyncResult asyncResult) {
            // Blocks until the removal call finishes and rethrows its failure, if any.
            object[] results = this.EndInvoke(asyncResult);
            return ((uint)(results[0]));
        }
        
        public void CertStoreRemoveCertificateAsync(uint CertHandle) {
            // Forwards with null user state.
            this.CertStoreRemoveCertificateAsync(CertHandle, null);
        }
        
        public void CertStoreRemoveCertificateAsync(uint CertHandle, object userState) {
            // Caches the removal completion delegate on first use.
            if ((this.CertStoreRemoveCertificateOperationCompleted == null)) {
                this.CertStoreRemoveCertificateOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCertStoreRemoveCertificateOperationCompleted);
            }
            // The removal runs in the background, and its status arrives through the Completed
            // event.
            this.InvokeAsync("CertStoreRemoveCertificate", new object[] {
                        CertHandle}, this.CertStoreRemoveCertificateOperationCompleted, userState);
        }
        
        private void OnCertStoreRemoveCertificateOperationCompleted(object arg) {
            // With no subscriber, the removal's status is lost, although the request was still
            // sent.
            if ((this.CertStoreRemoveCertificateCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Hands the removal's raw results, error, cancellation flag and user state to
                // subscribers.
                this.CertStoreRemoveCertificateCompleted(this, new CertStoreRemoveCertificateCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Binding for setting TLS credentials. The second parameter is excluded from the XML and
        /// acts as a presence flag for the first.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/SecurityAdministration/2006/01/SetTLSC" +
            "redentials", RequestNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint SetTLSCredentials(uint CertHandle, [System.Xml.Serialization.XmlIgnoreAttribute()] bool CertHandleSpecified) {
            // CertHandleSpecified follows the serializer's Specified convention. When it is false,
            // CertHandle is left out of the request entirely; when it is true, the handle is sent.
            // The flag itself never appears on the wire.
            object[] results = this.Invoke("SetTLSCredentials", new object[] {
                        CertHandle,
                        CertHandleSpecified});
            // Returns the service's status for the credential change.
            return ((uint)(results[0]));
        }
        
        public System.IAsyncResult BeginSetTLSCredentials(uint CertHandle, bool CertHandleSpecified, System.AsyncCallback callback, object asyncState) {
            // The presence flag travels with the handle in the argument array so the serializer
            // can apply the same omission rule asynchronously.
            return this.BeginInvoke("SetTLSCredentials", new object[] {
                        CertHandle,
                        CertHandleSpecified}, callback, asyncState);
        }
        
        public uint EndSetTLSCredentials(System.IAsyncResult asyncResult) {
            // Only the status is read back from a credential change.
            object[] results = this.EndInvoke(asyncResult);
            return ((uint)(results[0]));
        }
        
        public void SetTLSCredentialsAsync(uint CertHandle, bool CertHandleSpecified) {
            // Forwards both the handle and its presence flag with null user state.
            this.SetTLSCredentialsAsync(CertHandle, CertHandleSpecified, null);
        }
        
        public void SetTLSCredentialsAsync(uint CertHandle, bool CertHandleSpecified, object userState) {
            // Creates the TLS-setting completion delegate once and then reuses it.
            if ((this.SetTLSCredentialsOperationCompleted == null)) {
                this.SetTLSCredentialsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSetTLSCredentialsOperationCompleted);
            }
            // Starts the credential change; the Specified rule applies here as in the blocking
            // call.
            this.InvokeAsync("SetTLSCredentials", new object[] {
                        CertHandle,
                        CertHandleSpecified}, this.SetTLSCredentialsOperationCompleted, userState);
        }
        
        private void OnSetTLSCredentialsOperationCompleted(object arg) {
            // The outcome reaches callers only if a handler is attached.
            if ((this.SetTLSCredentialsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Forwards the completion data for the credential change.
                this.SetTLSCredentialsCompleted(this, new SetTLSCredentialsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Binding for reading TLS credentials; the out flag reports whether the reply carried a
        /// handle at all.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/SecurityAdministration/2006/01/GetTLSC" +
            "redentials", RequestNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint GetTLSCredentials(out uint CertHandle, [System.Xml.Serialization.XmlIgnoreAttribute()] out bool CertHandleSpecified) {
            // The request has no parameters, hence the empty argument array.
            object[] results = this.Invoke("GetTLSCredentials", new object[0]);
            // Element 1 is the handle. If the reply omitted it, the value is 0 and carries no
            // meaning.
            CertHandle = ((uint)(results[1]));
            // Element 2 is the presence flag set by the serializer. For example, results {0u, 0u,
            // false} means no credential handle was returned, while {0u, 7u, true} means handle 7
            // is set.
            CertHandleSpecified = ((bool)(results[2]));
            // Status is read last, after both out values are assigned.
            return ((uint)(results[0]));
        }
        
        public System.IAsyncResult BeginGetTLSCredentials(System.AsyncCallback callback, object asyncState) {
            // Non-blocking read with no arguments.
            return this.BeginInvoke("GetTLSCredentials", new object[0], callback, asyncState);
        }
        
        public uint EndGetTLSCredentials(System.IAsyncResult asyncResult, out uint CertHandle, out bool CertHandleSpecified) {
            // Unpacks the same three-element layout from the finished call.
            object[] results = this.EndInvoke(asyncResult);
            // Check CertHandleSpecified before using CertHandle, because an absent handle leaves
            // the default 0.
            CertHandle = ((uint)(results[1]));
            CertHandleSpecified = ((bool)(results[2]));
            return ((uint)(results[0]));
        }
        
        public void GetTLSCredentialsAsync() {
            // Forwards with null user state.
            this.GetTLSCredentialsAsync(null);
        }
        
        public void GetTLSCredentialsAsync(object userState) {
            // The TLS-read completion delegate is created on first use only.
            if ((this.GetTLSCredentialsOperationCompleted == null)) {
                this.GetTLSCredentialsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetTLSCredentialsOperationCompleted);
            }
            // Starts the parameterless read asynchronously.
            this.InvokeAsync("GetTLSCredentials", new object[0], this.GetTLSCredentialsOperationCompleted, userState);
        }
        
        private void OnGetTLSCredentialsOperationCompleted(object arg) {
            // No subscriber means the read result is discarded.
            if ((this.GetTLSCredentialsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Results[1] and Results[2] in the forwarded array hold the handle and its
                // presence flag.
                this.GetTLSCredentialsCompleted(this, new GetTLSCredentialsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Binding for switching VPN routing.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/SecurityAdministration/2006/01/EnableV" +
            "pnRouting", RequestNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint EnableVpnRouting(bool Enable) {
            // The single Enable flag is always serialized, since a bool part has no presence flag
            // here.
            object[] results = this.Invoke("EnableVpnRouting", new object[] {
                        Enable});
            // Returns the status for the routing change.
            return ((uint)(results[0]));
        }
        
        public System.IAsyncResult BeginEnableVpnRouting(bool Enable, System.AsyncCallback callback, object asyncState) {
            // Begins the routing change without blocking.
            return this.BeginInvoke("EnableVpnRouting", new object[] {
                        Enable}, callback, asyncState);
        }
        
        public uint EndEnableVpnRouting(System.IAsyncResult asyncResult) {
            // Only the status comes back from the routing change.
            object[] results = this.EndInvoke(asyncResult);
            return ((uint)(results[0]));
        }
        
        public void EnableVpnRoutingAsync(bool Enable) {
            // Forwards with null user state.
            this.EnableVpnRoutingAsync(Enable, null);
        }
        
        public void EnableVpnRoutingAsync(bool Enable, object userState) {
            // Caches the routing completion delegate.
            if ((this.EnableVpnRoutingOperationCompleted == null)) {
                this.EnableVpnRoutingOperationCompleted = new System.Threading.SendOrPostCallback(this.OnEnableVpnRoutingOperationCompleted);
            }
            // Sends the routing flag in the background.
            this.InvokeAsync("EnableVpnRouting", new object[] {
                        Enable}, this.EnableVpnRoutingOperationCompleted, userState);
        }
        
        private void OnEnableVpnRoutingOperationCompleted(object arg) {
            // The routing result is dropped if no handler is attached.
            if ((this.EnableVpnRoutingCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Forwards the routing completion to subscribers.
                this.EnableVpnRoutingCompleted(this, new EnableVpnRoutingCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Binding for reading the configuration server name.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/SecurityAdministration/2006/01/GetCon" +
            "figurationServerFQDN", RequestNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint GetConfigurationServerFQDN(out string fqdn) {
            // No inputs are sent for this read.
            object[] results = this.Invoke("GetConfigurationServerFQDN", new object[0]);
            // Element 1 is the name string, which may be null if the reply omitted it.
            fqdn = ((string)(results[1]));
            // Status comes back after the name has been assigned.
            return ((uint)(results[0]));
        }
        
        public System.IAsyncResult BeginGetConfigurationServerFQDN(System.AsyncCallback callback, object asyncState) {
            // Non-blocking form of the name read.
            return this.BeginInvoke("GetConfigurationServerFQDN", new object[0], callback, asyncState);
        }
        
        public uint EndGetConfigurationServerFQDN(System.IAsyncResult asyncResult, out string fqdn) {
            object[] results = this.EndInvoke(asyncResult);
            // Unpacks the name from the finished call, with the same layout as the blocking read.
            fqdn = ((string)(results[1]));
            return ((uint)(results[0]));
        }
        
        public void GetConfigurationServerFQDNAsync() {
            // Forwards with null user state.
            this.GetConfigurationServerFQDNAsync(null);
        }
        
        public void GetConfigurationServerFQDNAsync(object userState) {
            // Caches the name-read completion delegate.
            if ((this.GetConfigurationServerFQDNOperationCompleted == null)) {
                this.GetConfigurationServerFQDNOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetConfigurationServerFQDNOperationCompleted);
            }
            // Starts the name read; the string arrives in the event's results.
            this.InvokeAsync("GetConfigurationServerFQDN", new object[0], this.GetConfigurationServerFQDNOperationCompleted, userState);
        }
        
        private void OnGetConfigurationServerFQDNOperationCompleted(object arg) {
            // Without a subscriber the name and status are lost.
            if ((this.GetConfigurationServerFQDNCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Results[1] in the forwarded data is the name string.
                this.GetConfigurationServerFQDNCompleted(this, new GetConfigurationServerFQDNCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/SecurityAdministration/2006/01/SetCon" +
            "figurationServerFQDN", RequestNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint SetConfigurationServerFQDN(string fqdn) {
            // Sends the name as the only part; a null name is normally omitted from the request.
            object[] results = this.Invoke("SetConfigurationServerFQDN", new object[] {
                        fqdn});
            // The status alone reports whether the new name was accepted.
            return ((uint)(results[0]));
        }
        
        public System.IAsyncResult BeginSetConfigurationServerFQDN(string fqdn, System.AsyncCallback callback, object asyncState) {
            // Begins setting the name without blocking.
            return this.BeginInvoke("SetConfigurationServerFQDN", new object[] {
                        fqdn}, callback, asyncState);
        }
        
        public uint EndSetConfigurationServerFQDN(System.IAsyncResult asyncResult) {
            // Reads back only the status of the name change.
            object[] results = this.EndInvoke(asyncResult);
            return ((uint)(results[0]));
        }
        
        public void SetConfigurationServerFQDNAsync(string fqdn) {
            // Forwards with null user state.
            this.SetConfigurationServerFQDNAsync(fqdn, null);
        }
        
        public void SetConfigurationServerFQDNAsync(string fqdn, object userState) {
            // Caches the name-setting completion delegate.
            if ((this.SetConfigurationServerFQDNOperationCompleted == null)) {
                this.SetConfigurationServerFQDNOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSetConfigurationServerFQDNOperationCompleted);
            }
            // Sends the new name in the background.
            this.InvokeAsync("SetConfigurationServerFQDN", new object[] {
                        fqdn}, this.SetConfigurationServerFQDNOperationCompleted, userState);
        }
        
        private void OnSetConfigurationServerFQDNOperationCompleted(object arg) {
            if ((this.SetConfigurationServerFQDNCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Forwards the name change's completion to subscribers.
                this.SetConfigurationServerFQDNCompleted(this, new SetConfigurationServerFQDNCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Binding for enabling or disabling the entry that Handle identifies.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/SecurityAdministration/2006/01/SetAcl" +
            "EnabledState", RequestNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint SetAclEnabledState(uint Handle, bool Enabled) {
            // Handle and Enabled must stay in this order, because parts are matched to the message
            // by position.
            object[] results = this.Invoke("SetAclEnabledState", new object[] {
                        Handle,
                        Enabled});
            // Returns the status for the state change.
            return ((uint)(results[0]));
        }
        
        public System.IAsyncResult BeginSetAclEnabledState(uint Handle, bool Enabled, System.AsyncCallback callback, object asyncState) {
            // Begins the state change with the same ordered arguments.
            return this.BeginInvoke("SetAclEnabledState", new object[] {
                        Handle,
                        Enabled}, callback, asyncState);
        }
        
        public uint EndSetAclEnabledState(System.IAsyncResult asyncResult) {
            // Only the status is unpacked.
            object[] results = this.EndInvoke(asyncResult);
            return ((uint)(results[0]));
        }
        
        public void SetAclEnabledStateAsync(uint Handle, bool Enabled) {
            this.SetAclEnabledStateAsync(Handle, Enabled, null);
        }
        
        public void SetAclEnabledStateAsync(uint Handle, bool Enabled, object userState) {
            // Caches the ACL-setting completion delegate.
            if ((this.SetAclEnabledStateOperationCompleted == null)) {
                this.SetAclEnabledStateOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSetAclEnabledStateOperationCompleted);
            }
            // Sends the handle and flag asynchronously.
            this.InvokeAsync("SetAclEnabledState", new object[] {
                        Handle,
                        Enabled}, this.SetAclEnabledStateOperationCompleted, userState);
        }
        
        private void OnSetAclEnabledStateOperationCompleted(object arg) {
            // Subscribers are optional; without one the status is dropped.
            if ((this.SetAclEnabledStateCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SetAclEnabledStateCompleted(this, new SetAclEnabledStateCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/SecurityAdministration/2006/01/GetAcl" +
            "EnabledState", RequestNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint GetAclEnabledState(uint Handle, out bool Enabled) {
            // Only the handle is sent, and the state comes back as an out value.
            object[] results = this.Invoke("GetAclEnabledState", new object[] {
                        Handle});
            // Element 1 is the enabled flag. For example, results {0u, true} means the entry is
            // on.
            Enabled = ((bool)(results[1]));
            return ((uint)(results[0]));
        }
        
        public System.IAsyncResult BeginGetAclEnabledState(uint Handle, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetAclEnabledState", new object[] {
                        Handle}, callback, asyncState);
        }
        
        public uint EndGetAclEnabledState(System.IAsyncResult asyncResult, out bool Enabled) {
            object[] results = this.EndInvoke(asyncResult);
            // Unpacks the flag from the finished call; the layout matches the blocking read.
            Enabled = ((bool)(results[1]));
            return ((uint)(results[0]));
        }
        
        public void GetAclEnabledStateAsync(uint Handle) {
            this.GetAclEnabledStateAsync(Handle, null);
        }
        
        public void GetAclEnabledStateAsync(uint Handle, object userState) {
            // Caches the ACL-read completion delegate.
            if ((this.GetAclEnabledStateOperationCompleted == null)) {
                this.GetAclEnabledStateOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetAclEnabledStateOperationCompleted);
            }
            this.InvokeAsync("GetAclEnabledState", new object[] {
                        Handle}, this.GetAclEnabledStateOperationCompleted, userState);
        }
        
        private void OnGetAclEnabledStateOperationCompleted(object arg) {
            if ((this.GetAclEnabledStateCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Results[1] in the forwarded data is the enabled flag.
                this.GetAclEnabledStateCompleted(this, new GetAclEnabledStateCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/SecurityAdministration/2006/01/SetCre" +
            "dentialCacheState", RequestNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint SetCredentialCacheState(bool Enabled) {
            // The cache state flag is the only part sent.
            object[] results = this.Invoke("SetCredentialCacheState", new object[] {
                        Enabled});
            return ((uint)(results[0]));
        }
        
        public System.IAsyncResult BeginSetCredentialCacheState(bool Enabled, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SetCredentialCacheState", new object[] {
                        Enabled}, callback, asyncState);
        }
        
        public uint EndSetCredentialCacheState(System.IAsyncResult asyncResult) {
            // A credential-cache change returns only its status.
            object[] results = this.EndInvoke(asyncResult);
            return ((uint)(results[0]));
        }
        
        public void SetCredentialCacheStateAsync(bool Enabled) {
            this.SetCredentialCacheStateAsync(Enabled, null);
        }
        
        public void SetCredentialCacheStateAsync(bool Enabled, object userState) {
            // Caches the completion delegate for changes to the cache state.
            if ((this.SetCredentialCacheStateOperationCompleted == null)) {
                this.SetCredentialCacheStateOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSetCredentialCacheStateOperationCompleted);
            }
            this.InvokeAsync("SetCredentialCacheState", new object[] {
                        Enabled}, this.SetCredentialCacheStateOperationCompleted, userState);
        }
        
        private void OnSetCredentialCacheStateOperationCompleted(object arg) {
            if ((this.SetCredentialCacheStateCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Forwards the cache change's completion to subscribers.
                this.SetCredentialCacheStateCompleted(this, new SetCredentialCacheStateCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/SecurityAdministration/2006/01/GetCre" +
            "dentialCacheState", RequestNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint GetCredentialCacheState(out bool Enabled) {
            // Parameterless read of the cache state.
            object[] results = this.Invoke("GetCredentialCacheState", new object[0]);
            // Element 1 is the cache flag; element 0 is the status.
            Enabled = ((bool)(results[1]));
            return ((uint)(results[0]));
        }
        
        public System.IAsyncResult BeginGetCredentialCacheState(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetCredentialCacheState", new object[0], callback, asyncState);
        }
        
        public uint EndGetCredentialCacheState(System.IAsyncResult asyncResult, out bool Enabled) {
            object[] results = this.EndInvoke(asyncResult);
            // Unpacks the cache flag from the finished call.
            Enabled = ((bool)(results[1]));
            return ((uint)(results[0]));
        }
        
        public void GetCredentialCacheStateAsync() {
            this.GetCredentialCacheStateAsync(null);
        }
        
        public void GetCredentialCacheStateAsync(object userState) {
            // Caches the completion delegate for cache-state reads.
            if ((this.GetCredentialCacheStateOperationCompleted == null)) {
                this.GetCredentialCacheStateOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetCredentialCacheStateOperationCompleted);
            }
            this.InvokeAsync("GetCredentialCacheState", new object[0], this.GetCredentialCacheStateOperationCompleted, userState);
        }
        
        private void OnGetCredentialCacheStateOperationCompleted(object arg) {
            if ((this.GetCredentialCacheStateCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Results[1] in the forwarded data is the cache flag.
                this.GetCredentialCacheStateCompleted(this, new GetCredentialCacheStateCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Binding for querying what blocks unprovisioning; its action URI differs in path from the
        /// other operations.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/SecurityAdministration/2008/01/GetUnp" +
            "rovisioningBlockingComponents", RequestNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint GetUnprovisioningBlockingComponents(out uint Components) {
            // No inputs; the reply carries the status and a single uint.
            object[] results = this.Invoke("GetUnprovisioningBlockingComponents", new object[0]);
            // Element 1 is Components, passed back as a raw uint without interpretation.
            Components = ((uint)(results[1]));
            return ((uint)(results[0]));
        }
        
        public System.IAsyncResult BeginGetUnprovisioningBlockingComponents(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetUnprovisioningBlockingComponents", new object[0], callback, asyncState);
        }
        
        public uint EndGetUnprovisioningBlockingComponents(System.IAsyncResult asyncResult, out uint Components) {
            object[] results = this.EndInvoke(asyncResult);
            // Unpacks Components from the finished call, with the same layout as the blocking
            // query.
            Components = ((uint)(results[1]));
            return ((uint)(results[0]));
        }
        
        public void GetUnprovisioningBlockingComponentsAsync() {
            // Forwards with null user state.
            this.GetUnprovisioningBlockingComponentsAsync(null);
        }
        
        public void GetUnprovisioningBlockingComponentsAsync(object userState) {
            // Caches the completion delegate for the blocking-components query.
            if ((this.GetUnprovisioningBlockingComponentsOperationCompleted == null)) {
                this.GetUnprovisioningBlockingComponentsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetUnprovisioningBlockingComponentsOperationCompleted);
            }
            // Starts the query asynchronously. Completion goes to
            // OnGetUnprovisioningBlockingComponentsOperationCompleted through the cached delegate.
            this.InvokeAsync("GetUnprovisioningBlockingComponents", new object[0], this.GetUnprovisioningBlockingComponentsOperationCompleted, userState);
        }
    }
}
