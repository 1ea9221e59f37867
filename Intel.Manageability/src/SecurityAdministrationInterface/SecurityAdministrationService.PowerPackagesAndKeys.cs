/*
 * Exposes the operations of a remote SOAP security administration service as client methods. The
 * operations cover environment detection, power packages, a global power policy, and keys and
 * certificates in a certificate store. Most operations come in three styles that share one wire
 * call: a blocking method built on Invoke, a Begin/End pair built on BeginInvoke and EndInvoke,
 * and an event-based Async method whose reply reaches a private On...Completed callback that
 * raises the matching public event. In each style the reply is an object array whose slot 0 holds
 * the uint StatusCode and whose slot 1, when present, holds the single output value. The key calls
 * are linked by uint handles: the add and enumerate calls produce handles, and the get, remove and
 * PKCS10 calls take them.
 */
namespace SecurityAdministrationInterface {
    using System.Xml.Serialization;
    using System;
    using System.Web.Services.Protocols;
    using System.ComponentModel;
    using System.Web.Services;
    
    
    public partial class SecurityAdministrationService : System.Web.Services.Protocols.SoapHttpClientProtocol {

        /// <summary>
        /// Runs after an asynchronous SetEnvironmentDetection call finishes. The base class passes
        /// an InvokeCompletedEventArgs as arg. When SetEnvironmentDetectionCompleted is null the result is dropped and nothing is
        /// raised.
        /// </summary>
        private void OnSetEnvironmentDetectionOperationCompleted(object arg) {
            // The subscriber check runs when the reply is processed, not when the call starts. A
            // handler attached after SetEnvironmentDetectionAsync returns but before the reply
            // arrives still receives the event.
            if ((this.SetEnvironmentDetectionCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Results is passed whole, in the same layout the synchronous call returns. Error,
                // Cancelled and UserState are forwarded unchanged, so subscribers can tell failed,
                // cancelled and overlapping calls apart.
                this.SetEnvironmentDetectionCompleted(this, new SetEnvironmentDetectionCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// The two string halves join into one SOAPAction value, which must match the service's
        /// action exactly. Literal use with Wrapped parameters sends the arguments inside one
        /// element named after the method and reads the reply from a matching Response element, in
        /// the given namespaces. The return attribute takes the uint result from the StatusCode
        /// element.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/SecurityAdministration/2006/01/GetEnvironmentDet" +
            "ection", RequestNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint GetEnvironmentDetection(out EnvironmentDetectionType Params) {
            // Invoke looks up this method's SOAP attributes by the name string, so the string must
            // stay equal to the C# method name. It sends an empty argument list and blocks until
            // the HTTP reply arrives. A SOAP fault or transport error is thrown as an exception
            // instead of being returned as a status.
            object[] results = this.Invoke("GetEnvironmentDetection", new object[0]);
            // Slot 1 holds the one out element. It must be assigned before the normal return
            // because C# requires it. If Invoke threw, control never reaches this line and Params
            // stays unassigned.
            Params = ((EnvironmentDetectionType)(results[1]));
            // Slot 0 is the StatusCode element, returned without being checked, so what a given
            // code means is left to the caller.
            return ((uint)(results[0]));
        }
        
        /// <summary>
        /// Starts the same request and returns at once. The returned IAsyncResult must later go to
        /// EndGetEnvironmentDetection, which in this style is the only place the status and Params
        /// can be read.
        /// </summary>
        public System.IAsyncResult BeginGetEnvironmentDetection(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetEnvironmentDetection", new object[0], callback, asyncState);
        }
        
        public uint EndGetEnvironmentDetection(System.IAsyncResult asyncResult, out EnvironmentDetectionType Params) {
            // EndInvoke waits if the request is still running and rethrows any fault or transport
            // error from it. Errors in the Begin/End style therefore surface here rather than in
            // the Begin call.
            object[] results = this.EndInvoke(asyncResult);
            Params = ((EnvironmentDetectionType)(results[1]));
            return ((uint)(results[0]));
        }
        
        public void GetEnvironmentDetectionAsync() {
            // Passing null as userState means the completed event carries no token for telling
            // this call apart from other outstanding calls of the same operation.
            this.GetEnvironmentDetectionAsync(null);
        }
        
        public void GetEnvironmentDetectionAsync(object userState) {
            // The SendOrPostCallback is created on first use and cached in the field, so later
            // Async calls on the same proxy reuse one delegate.
            if ((this.GetEnvironmentDetectionOperationCompleted == null)) {
                this.GetEnvironmentDetectionOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetEnvironmentDetectionOperationCompleted);
            }
            // InvokeAsync returns immediately. When the reply arrives, the base class posts the
            // cached callback through the synchronization context captured at this call, so in a
            // UI application the completed event runs on the thread that started the call.
            this.InvokeAsync("GetEnvironmentDetection", new object[0], this.GetEnvironmentDetectionOperationCompleted, userState);
        }
        
        /// <summary>
        /// Same pattern as the other completion callbacks. The event is raised only when GetEnvironmentDetectionCompleted is set.
        /// </summary>
        private void OnGetEnvironmentDetectionOperationCompleted(object arg) {
            if ((this.GetEnvironmentDetectionCompleted != null)) {
                // arg arrives as a plain object because SendOrPostCallback takes object. This cast
                // is how the callback reaches Results, Error, Cancelled and UserState.
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // A failed or cancelled call has no reply to read values from, so subscribers
                // should check Error and Cancelled on the event args before reading the returned
                // values.
                this.GetEnvironmentDetectionCompleted(this, new GetEnvironmentDetectionCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/SecurityAdministration/2006/01/EnumeratePowe" +
            "rPackages", RequestNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint EnumeratePowerPackages([System.Xml.Serialization.XmlElementAttribute("PolicyGUID", DataType="base64Binary")] out byte[][] PolicyGUID) {
            object[] results = this.Invoke("EnumeratePowerPackages", new object[0]);
            // The byte[][] type, with the PolicyGUID element name and the base64Binary data type,
            // means the reply holds repeated PolicyGUID elements, one per outer entry. Each
            // element is decoded from base64 into its own array; for example, a 16-byte value
            // travels as 24 base64 characters.
            PolicyGUID = ((byte[][])(results[1]));
            // The status is read after the list is assigned. Both come from the same results
            // array, so the order here only follows the out-before-return rule.
            return ((uint)(results[0]));
        }
        
        public System.IAsyncResult BeginEnumeratePowerPackages(System.AsyncCallback callback, object asyncState) {
            // Pair this with EndEnumeratePowerPackages, which reads the identifier list from the
            // same slot as the blocking form.
            return this.BeginInvoke("EnumeratePowerPackages", new object[0], callback, asyncState);
        }
        
        public uint EndEnumeratePowerPackages(System.IAsyncResult asyncResult, out byte[][] PolicyGUID) {
            object[] results = this.EndInvoke(asyncResult);
            // The cast expects slot 1 to have been deserialized as a jagged byte array. The outer
            // length equals the number of PolicyGUID elements in the reply.
            PolicyGUID = ((byte[][])(results[1]));
            return ((uint)(results[0]));
        }
        
        public void EnumeratePowerPackagesAsync() {
            // Delegates to the userState overload with null, like every parameterless Async form
            // here.
            this.EnumeratePowerPackagesAsync(null);
        }
        
        public void EnumeratePowerPackagesAsync(object userState) {
            if ((this.EnumeratePowerPackagesOperationCompleted == null)) {
                this.EnumeratePowerPackagesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnEnumeratePowerPackagesOperationCompleted);
            }
            // The reply reaches OnEnumeratePowerPackagesOperationCompleted and its event, never
            // this method, so callers get the list only by subscribing to
            // EnumeratePowerPackagesCompleted.
            this.InvokeAsync("EnumeratePowerPackages", new object[0], this.EnumeratePowerPackagesOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raises the event only when EnumeratePowerPackagesCompleted is set. Otherwise the results are discarded.
        /// </summary>
        private void OnEnumeratePowerPackagesOperationCompleted(object arg) {
            if ((this.EnumeratePowerPackagesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Results keeps the status-then-list order that EndEnumeratePowerPackages also
                // reads.
                this.EnumeratePowerPackagesCompleted(this, new EnumeratePowerPackagesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/SecurityAdministration/2006/01/GetPowerPacka" +
            "ge", RequestNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint GetPowerPackage([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] PolicyGUID, out string PolicyDescriptor) {
            // The serializer maps the argument array to the method's parameters by position, so
            // entries must stay in parameter order. Here the only entry is PolicyGUID, sent as
            // base64 text; an identifier returned by EnumeratePowerPackages has the matching
            // byte[] type.
            object[] results = this.Invoke("GetPowerPackage", new object[] {
                        PolicyGUID});
            // PolicyDescriptor comes back as plain string text, and nothing in this layer parses
            // or checks it.
            PolicyDescriptor = ((string)(results[1]));
            return ((uint)(results[0]));
        }
        
        public System.IAsyncResult BeginGetPowerPackage(byte[] PolicyGUID, System.AsyncCallback callback, object asyncState) {
            // The Begin form builds the same one-entry argument array as the blocking call, so
            // both send identical requests.
            return this.BeginInvoke("GetPowerPackage", new object[] {
                        PolicyGUID}, callback, asyncState);
        }
        
        public uint EndGetPowerPackage(System.IAsyncResult asyncResult, out string PolicyDescriptor) {
            object[] results = this.EndInvoke(asyncResult);
            // The status and descriptor are read from the same slots as in GetPowerPackage, so the
            // two styles give matching results for the same reply.
            PolicyDescriptor = ((string)(results[1]));
            return ((uint)(results[0]));
        }
        
        public void GetPowerPackageAsync(byte[] PolicyGUID) {
            this.GetPowerPackageAsync(PolicyGUID, null);
        }
        
        public void GetPowerPackageAsync(byte[] PolicyGUID, object userState) {
            if ((this.GetPowerPackageOperationCompleted == null)) {
                this.GetPowerPackageOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetPowerPackageOperationCompleted);
            }
            // Each call builds a fresh argument array holding the caller's PolicyGUID, so
            // concurrent GetPowerPackageAsync calls do not share request arguments.
            this.InvokeAsync("GetPowerPackage", new object[] {
                        PolicyGUID}, this.GetPowerPackageOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raises the event only when GetPowerPackageCompleted is set.
        /// </summary>
        private void OnGetPowerPackageOperationCompleted(object arg) {
            if ((this.GetPowerPackageCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // The args carry the descriptor reply together with the status, in the layout the
                // synchronous form reads.
                this.GetPowerPackageCompleted(this, new GetPowerPackageCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/SecurityAdministration/2006/01/GetActivePow" +
            "erPackage", RequestNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint GetActivePowerPackage([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] PolicyGUID) {
            object[] results = this.Invoke("GetActivePowerPackage", new object[0]);
            // This reply carries one PolicyGUID rather than a list, so slot 1 is a single byte
            // array, unlike the jagged array from EnumeratePowerPackages.
            PolicyGUID = ((byte[])(results[1]));
            return ((uint)(results[0]));
        }
        
        public System.IAsyncResult BeginGetActivePowerPackage(System.AsyncCallback callback, object asyncState) {
            // Starts the read of the active package. EndGetActivePowerPackage takes the
            // IAsyncResult and returns the status with the identifier.
            return this.BeginInvoke("GetActivePowerPackage", new object[0], callback, asyncState);
        }
        
        public uint EndGetActivePowerPackage(System.IAsyncResult asyncResult, out byte[] PolicyGUID) {
            object[] results = this.EndInvoke(asyncResult);
            // Same slot layout as the blocking form: status in 0, identifier bytes in 1.
            PolicyGUID = ((byte[])(results[1]));
            return ((uint)(results[0]));
        }
        
        public void GetActivePowerPackageAsync() {
            this.GetActivePowerPackageAsync(null);
        }
        
        public void GetActivePowerPackageAsync(object userState) {
            if ((this.GetActivePowerPackageOperationCompleted == null)) {
                this.GetActivePowerPackageOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetActivePowerPackageOperationCompleted);
            }
            // As with the other Async forms, the result is delivered only through
            // GetActivePowerPackageCompleted.
            this.InvokeAsync("GetActivePowerPackage", new object[0], this.GetActivePowerPackageOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raises the event only when GetActivePowerPackageCompleted is set.
        /// </summary>
        private void OnGetActivePowerPackageOperationCompleted(object arg) {
            if ((this.GetActivePowerPackageCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Forwards the reply to the event handler, which reads the identifier and status
                // from Results in the usual layout.
                this.GetActivePowerPackageCompleted(this, new GetActivePowerPackageCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/SecurityAdministration/2006/01/SetActivePo" +
            "werPackage", RequestNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint SetActivePowerPackage([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] PolicyGUID) {
            // The operation has no out value, so the results array is read only at slot 0, and the
            // status code alone tells whether the change was accepted.
            object[] results = this.Invoke("SetActivePowerPackage", new object[] {
                        PolicyGUID});
            return ((uint)(results[0]));
        }
        
        public System.IAsyncResult BeginSetActivePowerPackage(byte[] PolicyGUID, System.AsyncCallback callback, object asyncState) {
            // Sends the same single PolicyGUID argument as the blocking form, without waiting for
            // the reply.
            return this.BeginInvoke("SetActivePowerPackage", new object[] {
                        PolicyGUID}, callback, asyncState);
        }
        
        public uint EndSetActivePowerPackage(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            // No out parameter exists here, so the status is the entire result of the Begin/End
            // pair.
            return ((uint)(results[0]));
        }
        
        public void SetActivePowerPackageAsync(byte[] PolicyGUID) {
            this.SetActivePowerPackageAsync(PolicyGUID, null);
        }
        
        public void SetActivePowerPackageAsync(byte[] PolicyGUID, object userState) {
            if ((this.SetActivePowerPackageOperationCompleted == null)) {
                this.SetActivePowerPackageOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSetActivePowerPackageOperationCompleted);
            }
            // The identifier goes into the argument array at call time. The completed event later
            // reports only a status for it.
            this.InvokeAsync("SetActivePowerPackage", new object[] {
                        PolicyGUID}, this.SetActivePowerPackageOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raises the event only when SetActivePowerPackageCompleted is set. The event args still carry the status in Results.
        /// </summary>
        private void OnSetActivePowerPackageOperationCompleted(object arg) {
            if ((this.SetActivePowerPackageCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SetActivePowerPackageCompleted(this, new SetActivePowerPackageCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/SecurityAdministration/2006/01/SetGlobalPow" +
            "erPolicy", RequestNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint SetGlobalPowerPolicy(GlobalPowerPolicyType GlobalPowerPolicy) {
            // The whole GlobalPowerPolicyType object is serialized by XmlSerializer as one
            // element, so its XML layout comes from that type's definition, not from this method.
            object[] results = this.Invoke("SetGlobalPowerPolicy", new object[] {
                        GlobalPowerPolicy});
            return ((uint)(results[0]));
        }
        
        public System.IAsyncResult BeginSetGlobalPowerPolicy(GlobalPowerPolicyType GlobalPowerPolicy, System.AsyncCallback callback, object asyncState) {
            // Starts sending the policy object. EndSetGlobalPowerPolicy returns only the status.
            return this.BeginInvoke("SetGlobalPowerPolicy", new object[] {
                        GlobalPowerPolicy}, callback, asyncState);
        }
        
        public uint EndSetGlobalPowerPolicy(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            // As with the other set operations, a status is the only value to inspect.
            return ((uint)(results[0]));
        }
        
        public void SetGlobalPowerPolicyAsync(GlobalPowerPolicyType GlobalPowerPolicy) {
            this.SetGlobalPowerPolicyAsync(GlobalPowerPolicy, null);
        }
        
        public void SetGlobalPowerPolicyAsync(GlobalPowerPolicyType GlobalPowerPolicy, object userState) {
            if ((this.SetGlobalPowerPolicyOperationCompleted == null)) {
                this.SetGlobalPowerPolicyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSetGlobalPowerPolicyOperationCompleted);
            }
            // The same policy object goes into the request as in the blocking form, and completion
            // is reported through SetGlobalPowerPolicyCompleted.
            this.InvokeAsync("SetGlobalPowerPolicy", new object[] {
                        GlobalPowerPolicy}, this.SetGlobalPowerPolicyOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raises the event only when SetGlobalPowerPolicyCompleted is set.
        /// </summary>
        private void OnSetGlobalPowerPolicyOperationCompleted(object arg) {
            if ((this.SetGlobalPowerPolicyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Only the status is meaningful in Results for this set call, since the operation
                // has no out value.
                this.SetGlobalPowerPolicyCompleted(this, new SetGlobalPowerPolicyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/SecurityAdministration/2006/01/GetGlobalPow" +
            "erPolicy", RequestNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint GetGlobalPowerPolicy(out GlobalPowerPolicyType GlobalPowerPolicy) {
            object[] results = this.Invoke("GetGlobalPowerPolicy", new object[0]);
            // The object read here has the same type SetGlobalPowerPolicy sends, so a
            // read-modify-write round trip can pass it straight back.
            GlobalPowerPolicy = ((GlobalPowerPolicyType)(results[1]));
            return ((uint)(results[0]));
        }
        
        public System.IAsyncResult BeginGetGlobalPowerPolicy(System.AsyncCallback callback, object asyncState) {
            // Starts the read. EndGetGlobalPowerPolicy unpacks the policy from slot 1.
            return this.BeginInvoke("GetGlobalPowerPolicy", new object[0], callback, asyncState);
        }
        
        public uint EndGetGlobalPowerPolicy(System.IAsyncResult asyncResult, out GlobalPowerPolicyType GlobalPowerPolicy) {
            object[] results = this.EndInvoke(asyncResult);
            // The policy object is deserialized from the reply as a whole before the status is
            // returned.
            GlobalPowerPolicy = ((GlobalPowerPolicyType)(results[1]));
            return ((uint)(results[0]));
        }
        
        public void GetGlobalPowerPolicyAsync() {
            this.GetGlobalPowerPolicyAsync(null);
        }
        
        public void GetGlobalPowerPolicyAsync(object userState) {
            if ((this.GetGlobalPowerPolicyOperationCompleted == null)) {
                this.GetGlobalPowerPolicyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetGlobalPowerPolicyOperationCompleted);
            }
            // The policy arrives through GetGlobalPowerPolicyCompleted, in the same
            // status-then-policy layout.
            this.InvokeAsync("GetGlobalPowerPolicy", new object[0], this.GetGlobalPowerPolicyOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raises the event only when GetGlobalPowerPolicyCompleted is set.
        /// </summary>
        private void OnGetGlobalPowerPolicyOperationCompleted(object arg) {
            if ((this.GetGlobalPowerPolicyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Forwards the policy reply to subscribers unchanged.
                this.GetGlobalPowerPolicyCompleted(this, new GetGlobalPowerPolicyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/SecurityAdministration/2006/01/CertStoreAddK" +
            "ey", RequestNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint CertStoreAddKey(KeyPairType KeyPair, out uint KeyPairHandle) {
            // The key pair object is serialized into the request as one element. The reply carries
            // a uint handle of the same type that CertStoreGetKey, CertStoreRemoveKey and
            // CertStoreGetPKCS10Request take as KeyPairHandle.
            object[] results = this.Invoke("CertStoreAddKey", new object[] {
                        KeyPair});
            // Unboxing slot 1 as uint requires the reply to carry the handle as that exact value
            // type.
            KeyPairHandle = ((uint)(results[1]));
            return ((uint)(results[0]));
        }
        
        public System.IAsyncResult BeginCertStoreAddKey(KeyPairType KeyPair, System.AsyncCallback callback, object asyncState) {
            // Sends the key pair without waiting. EndCertStoreAddKey returns the status and the
            // handle.
            return this.BeginInvoke("CertStoreAddKey", new object[] {
                        KeyPair}, callback, asyncState);
        }
        
        public uint EndCertStoreAddKey(System.IAsyncResult asyncResult, out uint KeyPairHandle) {
            object[] results = this.EndInvoke(asyncResult);
            // Same handle extraction as the blocking form, read from slot 1 after EndInvoke
            // completes.
            KeyPairHandle = ((uint)(results[1]));
            return ((uint)(results[0]));
        }
        
        public void CertStoreAddKeyAsync(KeyPairType KeyPair) {
            this.CertStoreAddKeyAsync(KeyPair, null);
        }
        
        public void CertStoreAddKeyAsync(KeyPairType KeyPair, object userState) {
            if ((this.CertStoreAddKeyOperationCompleted == null)) {
                this.CertStoreAddKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCertStoreAddKeyOperationCompleted);
            }
            // The handle for the new key reaches the caller only through CertStoreAddKeyCompleted
            // in this style.
            this.InvokeAsync("CertStoreAddKey", new object[] {
                        KeyPair}, this.CertStoreAddKeyOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raises the event only when CertStoreAddKeyCompleted is set.
        /// </summary>
        private void OnCertStoreAddKeyOperationCompleted(object arg) {
            if ((this.CertStoreAddKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Subscribers get both the status and the new handle from Results in the usual
                // slots.
                this.CertStoreAddKeyCompleted(this, new CertStoreAddKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/SecurityAdministration/2006/01/CertStoreGetK" +
            "ey", RequestNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint CertStoreGetKey(uint KeyPairHandle, out KeyPairType PublicKey) {
            // KeyPairHandle goes out as a single uint argument. The reply element is deserialized
            // as KeyPairType, the same type CertStoreAddKey sends, and exposed under the name
            // PublicKey.
            object[] results = this.Invoke("CertStoreGetKey", new object[] {
                        KeyPairHandle});
            // Slot 1 is cast to KeyPairType. The out parameter name PublicKey does not change the
            // type that is read.
            PublicKey = ((KeyPairType)(results[1]));
            return ((uint)(results[0]));
        }
        
        public System.IAsyncResult BeginCertStoreGetKey(uint KeyPairHandle, System.AsyncCallback callback, object asyncState) {
            // Starts the lookup for the given handle. EndCertStoreGetKey returns the key object.
            return this.BeginInvoke("CertStoreGetKey", new object[] {
                        KeyPairHandle}, callback, asyncState);
        }
        
        public uint EndCertStoreGetKey(System.IAsyncResult asyncResult, out KeyPairType PublicKey) {
            object[] results = this.EndInvoke(asyncResult);
            PublicKey = ((KeyPairType)(results[1]));
            return ((uint)(results[0]));
        }
        
        public void CertStoreGetKeyAsync(uint KeyPairHandle) {
            this.CertStoreGetKeyAsync(KeyPairHandle, null);
        }
        
        public void CertStoreGetKeyAsync(uint KeyPairHandle, object userState) {
            if ((this.CertStoreGetKeyOperationCompleted == null)) {
                this.CertStoreGetKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCertStoreGetKeyOperationCompleted);
            }
            // The handle is captured in a fresh argument array per call, so several lookups can be
            // outstanding at once.
            this.InvokeAsync("CertStoreGetKey", new object[] {
                        KeyPairHandle}, this.CertStoreGetKeyOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raises the event only when CertStoreGetKeyCompleted is set.
        /// </summary>
        private void OnCertStoreGetKeyOperationCompleted(object arg) {
            if ((this.CertStoreGetKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Forwards the key lookup result with its status to CertStoreGetKeyCompleted
                // subscribers.
                this.CertStoreGetKeyCompleted(this, new CertStoreGetKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/SecurityAdministration/2006/01/CertStoreEnum" +
            "erateKeys", RequestNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint CertStoreEnumerateKeys(uint FindByCert, [System.Xml.Serialization.XmlIgnoreAttribute()] bool FindByCertSpecified, [System.Xml.Serialization.XmlElementAttribute("KeyPairHandles")] out uint[] KeyPairHandles) {
            // XmlIgnore keeps FindByCertSpecified out of the XML, and XmlSerializer treats it as
            // the Specified flag for FindByCert. When the flag is false, no FindByCert element is
            // sent, whatever its value: passing 5 and false sends an empty filter, while 5 and
            // true sends FindByCert 5.
            object[] results = this.Invoke("CertStoreEnumerateKeys", new object[] {
                        FindByCert,
                        FindByCertSpecified});
            // KeyPairHandles has no wrapper element, per its XmlElement attribute, so each
            // repeated KeyPairHandles element in the reply becomes one array entry, in reply
            // order.
            KeyPairHandles = ((uint[])(results[1]));
            return ((uint)(results[0]));
        }
        
        public System.IAsyncResult BeginCertStoreEnumerateKeys(uint FindByCert, bool FindByCertSpecified, System.AsyncCallback callback, object asyncState) {
            // Both values go into the array because the serializer needs the flag beside the value
            // to decide whether to emit the element. Leaving either out would shift the positional
            // mapping.
            return this.BeginInvoke("CertStoreEnumerateKeys", new object[] {
                        FindByCert,
                        FindByCertSpecified}, callback, asyncState);
        }
        
        public uint EndCertStoreEnumerateKeys(System.IAsyncResult asyncResult, out uint[] KeyPairHandles) {
            object[] results = this.EndInvoke(asyncResult);
            // Same handle array extraction as the blocking form.
            KeyPairHandles = ((uint[])(results[1]));
            return ((uint)(results[0]));
        }
        
        public void CertStoreEnumerateKeysAsync(uint FindByCert, bool FindByCertSpecified) {
            this.CertStoreEnumerateKeysAsync(FindByCert, FindByCertSpecified, null);
        }
        
        public void CertStoreEnumerateKeysAsync(uint FindByCert, bool FindByCertSpecified, object userState) {
            if ((this.CertStoreEnumerateKeysOperationCompleted == null)) {
                this.CertStoreEnumerateKeysOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCertStoreEnumerateKeysOperationCompleted);
            }
            // Argument order must stay FindByCert then FindByCertSpecified, matching the parameter
            // order the serializer reads.
            this.InvokeAsync("CertStoreEnumerateKeys", new object[] {
                        FindByCert,
                        FindByCertSpecified}, this.CertStoreEnumerateKeysOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raises the event only when CertStoreEnumerateKeysCompleted is set.
        /// </summary>
        private void OnCertStoreEnumerateKeysOperationCompleted(object arg) {
            if ((this.CertStoreEnumerateKeysCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // The handle array reaches subscribers in Results, slot 1, with the status in slot
                // 0.
                this.CertStoreEnumerateKeysCompleted(this, new CertStoreEnumerateKeysCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/SecurityAdministration/2006/01/CertStoreRemo" +
            "veKey", RequestNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint CertStoreRemoveKey(uint KeyPairHandle) {
            // Only a status comes back, so whether the key was removed can be judged only from
            // that code.
            object[] results = this.Invoke("CertStoreRemoveKey", new object[] {
                        KeyPairHandle});
            return ((uint)(results[0]));
        }
        
        public System.IAsyncResult BeginCertStoreRemoveKey(uint KeyPairHandle, System.AsyncCallback callback, object asyncState) {
            // Starts the removal. EndCertStoreRemoveKey gives back just the status.
            return this.BeginInvoke("CertStoreRemoveKey", new object[] {
                        KeyPairHandle}, callback, asyncState);
        }
        
        public uint EndCertStoreRemoveKey(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((uint)(results[0]));
        }
        
        public void CertStoreRemoveKeyAsync(uint KeyPairHandle) {
            this.CertStoreRemoveKeyAsync(KeyPairHandle, null);
        }
        
        public void CertStoreRemoveKeyAsync(uint KeyPairHandle, object userState) {
            if ((this.CertStoreRemoveKeyOperationCompleted == null)) {
                this.CertStoreRemoveKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCertStoreRemoveKeyOperationCompleted);
            }
            // The handle to remove is fixed when the call starts, and the outcome is reported
            // through CertStoreRemoveKeyCompleted.
            this.InvokeAsync("CertStoreRemoveKey", new object[] {
                        KeyPairHandle}, this.CertStoreRemoveKeyOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raises the event only when CertStoreRemoveKeyCompleted is set.
        /// </summary>
        private void OnCertStoreRemoveKeyOperationCompleted(object arg) {
            if ((this.CertStoreRemoveKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // As with the other status-only operations, Results holds just the StatusCode in
                // slot 0.
                this.CertStoreRemoveKeyCompleted(this, new CertStoreRemoveKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/SecurityAdministration/2006/01/CertStoreGetP" +
            "KCS10Request", RequestNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint CertStoreGetPKCS10Request(uint KeyPairHandle, string DNName, string Usage, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] CertificateRequest) {
            // Arguments must stay in the order KeyPairHandle, DNName, Usage to match the
            // parameters the serializer maps them to. DNName and Usage are sent as given, and a
            // null string leaves its element out of the request.
            object[] results = this.Invoke("CertStoreGetPKCS10Request", new object[] {
                        KeyPairHandle,
                        DNName,
                        Usage});
            // CertificateRequest holds the bytes decoded from the base64 reply, and nothing in
            // this layer parses them as a certificate request.
            CertificateRequest = ((byte[])(results[1]));
            return ((uint)(results[0]));
        }
        
        public System.IAsyncResult BeginCertStoreGetPKCS10Request(uint KeyPairHandle, string DNName, string Usage, System.AsyncCallback callback, object asyncState) {
            // Sends the same three arguments in the same order as the blocking form.
            return this.BeginInvoke("CertStoreGetPKCS10Request", new object[] {
                        KeyPairHandle,
                        DNName,
                        Usage}, callback, asyncState);
        }
        
        public uint EndCertStoreGetPKCS10Request(System.IAsyncResult asyncResult, out byte[] CertificateRequest) {
            object[] results = this.EndInvoke(asyncResult);
            // The request bytes are read from slot 1 once EndInvoke has completed or rethrown.
            CertificateRequest = ((byte[])(results[1]));
            return ((uint)(results[0]));
        }
        
        public void CertStoreGetPKCS10RequestAsync(uint KeyPairHandle, string DNName, string Usage) {
            this.CertStoreGetPKCS10RequestAsync(KeyPairHandle, DNName, Usage, null);
        }
        
        public void CertStoreGetPKCS10RequestAsync(uint KeyPairHandle, string DNName, string Usage, object userState) {
            if ((this.CertStoreGetPKCS10RequestOperationCompleted == null)) {
                this.CertStoreGetPKCS10RequestOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCertStoreGetPKCS10RequestOperationCompleted);
            }
            // Each call builds its own three-entry argument array, so concurrent requests for
            // different handles do not interfere on the client side.
            this.InvokeAsync("CertStoreGetPKCS10Request", new object[] {
                        KeyPairHandle,
                        DNName,
                        Usage}, this.CertStoreGetPKCS10RequestOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raises the event only when CertStoreGetPKCS10RequestCompleted is set.
        /// </summary>
        private void OnCertStoreGetPKCS10RequestOperationCompleted(object arg) {
            if ((this.CertStoreGetPKCS10RequestCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Forwards the request bytes and status to CertStoreGetPKCS10RequestCompleted
                // subscribers.
                this.CertStoreGetPKCS10RequestCompleted(this, new CertStoreGetPKCS10RequestCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/SecurityAdministration/2006/01/CertStoreAddC" +
            "ertificate", RequestNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint CertStoreAddCertificate(CertificateType Certificate, out uint CertHandle) {
            // The certificate object is serialized as one element. The uint in slot 1 is
            // CertHandle, a plain uint like KeyPairHandle, so the compiler cannot stop one being
            // passed where the other is expected; keep track of which call produced each.
            object[] results = this.Invoke("CertStoreAddCertificate", new object[] {
                        Certificate});
            // Unboxes the certificate handle from slot 1 before the status is returned.
            CertHandle = ((uint)(results[1]));
            return ((uint)(results[0]));
        }
        
        public System.IAsyncResult BeginCertStoreAddCertificate(CertificateType Certificate, System.AsyncCallback callback, object asyncState) {
            // Starts adding the certificate. EndCertStoreAddCertificate returns the status and
            // CertHandle.
            return this.BeginInvoke("CertStoreAddCertificate", new object[] {
                        Certificate}, callback, asyncState);
        }
        
        public uint EndCertStoreAddCertificate(System.IAsyncResult asyncResult, out uint CertHandle) {
            object[] results = this.EndInvoke(asyncResult);
            // Same extraction as the blocking form: handle from slot 1, status from slot 0.
            CertHandle = ((uint)(results[1]));
            return ((uint)(results[0]));
        }
        
        public void CertStoreAddCertificateAsync(CertificateType Certificate) {
            this.CertStoreAddCertificateAsync(Certificate, null);
        }
        
        public void CertStoreAddCertificateAsync(CertificateType Certificate, object userState) {
            if ((this.CertStoreAddCertificateOperationCompleted == null)) {
                this.CertStoreAddCertificateOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCertStoreAddCertificateOperationCompleted);
            }
            // The new certificate handle reaches the caller only through
            // CertStoreAddCertificateCompleted in this style.
            this.InvokeAsync("CertStoreAddCertificate", new object[] {
                        Certificate}, this.CertStoreAddCertificateOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raises the event only when CertStoreAddCertificateCompleted is set.
        /// </summary>
        private void OnCertStoreAddCertificateOperationCompleted(object arg) {
            if ((this.CertStoreAddCertificateCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Results carries the status and the certificate handle to subscribers in the
                // usual layout.
                this.CertStoreAddCertificateCompleted(this, new CertStoreAddCertificateCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
    }
}
