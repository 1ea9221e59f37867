// The rest of the SecurityAdministrationService proxy, in the shape wsdl.exe generates: its
// constructor, the callback fields and completion events the other parts raise, and the user ACL,
// commit and enabled-interface operations the manageability classes call.
namespace SecurityAdministrationInterface {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    public partial class SecurityAdministrationService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        /// <summary>
        /// Acts as a client-side SOAP proxy for the security administration service. Each
        /// synchronous method packs its inputs into an object array and hands them to the inherited
        /// Invoke under its own method name. It then unpacks the reply array, where slot 0 is the
        /// StatusCode and later slots are the out parameters in declaration order. The user ACL
        /// methods pass a uint Handle between them: AddUserAclEntryEx and EnumerateUserAclEntries
        /// produce handles, and Update, Get and Remove take one back. The callback fields and
        /// events back the asynchronous pattern, and every call goes to whatever Url holds when it
        /// is made.
        /// </summary>
        private System.Threading.SendOrPostCallback AddCertificateHashEntryOperationCompleted;
        private System.Threading.SendOrPostCallback CertStoreAddCertificateOperationCompleted;
        private System.Threading.SendOrPostCallback CertStoreAddKeyOperationCompleted;
        private System.Threading.SendOrPostCallback CertStoreEnumerateCertificatesOperationCompleted;
        private System.Threading.SendOrPostCallback CertStoreEnumerateKeysOperationCompleted;
        private System.Threading.SendOrPostCallback CertStoreGetCertificateOperationCompleted;
        private System.Threading.SendOrPostCallback CertStoreGetKeyOperationCompleted;
        private System.Threading.SendOrPostCallback CertStoreGetPKCS10RequestOperationCompleted;
        private System.Threading.SendOrPostCallback CertStoreRemoveCertificateOperationCompleted;
        private System.Threading.SendOrPostCallback CertStoreRemoveKeyOperationCompleted;
        private System.Threading.SendOrPostCallback CertStoreUpdateCertificateOperationCompleted;
        private System.Threading.SendOrPostCallback DeleteCertificateHashEntryOperationCompleted;
        private System.Threading.SendOrPostCallback EnableCertificateHashEntryOperationCompleted;
        private System.Threading.SendOrPostCallback EnableVpnRoutingOperationCompleted;
        private System.Threading.SendOrPostCallback EnumerateCertificateHashEntriesOperationCompleted;
        private System.Threading.SendOrPostCallback EnumeratePowerPackagesOperationCompleted;
        private System.Threading.SendOrPostCallback ExtendProvisioningPeriodOperationCompleted;
        private System.Threading.SendOrPostCallback GetAclEnabledStateOperationCompleted;
        private System.Threading.SendOrPostCallback GetActivePowerPackageOperationCompleted;
        private System.Threading.SendOrPostCallback GetCertificateHashEntryOperationCompleted;
        private System.Threading.SendOrPostCallback GetConfigurationServerFQDNOperationCompleted;
        private System.Threading.SendOrPostCallback GetCredentialCacheStateOperationCompleted;
        private System.Threading.SendOrPostCallback GetEnvironmentDetectionOperationCompleted;
        private System.Threading.SendOrPostCallback GetGlobalPowerPolicyOperationCompleted;
        private System.Threading.SendOrPostCallback GetPowerPackageOperationCompleted;
        private System.Threading.SendOrPostCallback GetProvisioningAuditRecordOperationCompleted;
        private System.Threading.SendOrPostCallback GetProvisioningPIDOperationCompleted;
        private System.Threading.SendOrPostCallback GetProvisioningServerOTPOperationCompleted;
        private System.Threading.SendOrPostCallback GetRealmAuthOptionsOperationCompleted;
        private System.Threading.SendOrPostCallback GetTLSCredentialsOperationCompleted;
        private System.Threading.SendOrPostCallback GetUnprovisioningBlockingComponentsOperationCompleted;
        private System.Threading.SendOrPostCallback GetZeroTouchConfigurationModeOperationCompleted;
        private System.Threading.SendOrPostCallback SetAclEnabledStateOperationCompleted;
        private System.Threading.SendOrPostCallback SetActivePowerPackageOperationCompleted;
        private System.Threading.SendOrPostCallback SetConfigurationServerFQDNOperationCompleted;
        private System.Threading.SendOrPostCallback SetCredentialCacheStateOperationCompleted;
        private System.Threading.SendOrPostCallback SetEnvironmentDetectionOperationCompleted;
        private System.Threading.SendOrPostCallback SetGlobalPowerPolicyOperationCompleted;
        private System.Threading.SendOrPostCallback SetRealmAuthOptionsOperationCompleted;
        private System.Threading.SendOrPostCallback SetTLSCredentialsOperationCompleted;
        private System.Threading.SendOrPostCallback SetZeroTouchConfigurationModeOperationCompleted;

        /// <summary>
        /// Sets only the endpoint. Credentials, timeout and proxy keep the SoapHttpClientProtocol
        /// defaults, so a caller must assign Url and any credentials before the first call. Invoke
        /// reads Url on each request rather than once, so changing it later redirects only later
        /// calls.
        /// </summary>
        public SecurityAdministrationService() {
            this.Url = "http://hostname:16992/SecurityAdministrationService";
        }

        /// <summary>
        /// Completion events for the asynchronous calls, each with its own handler and argument
        /// type. The base class raises them through the SendOrPostCallback fields on the
        /// synchronization context captured when the call started, so handlers must be attached
        /// before the call begins to see its result.
        /// </summary>
        public event AddCertificateHashEntryCompletedEventHandler AddCertificateHashEntryCompleted;
        public event CertStoreEnumerateCertificatesCompletedEventHandler CertStoreEnumerateCertificatesCompleted;
        public event CertStoreGetCertificateCompletedEventHandler CertStoreGetCertificateCompleted;
        public event CertStoreRemoveCertificateCompletedEventHandler CertStoreRemoveCertificateCompleted;
        public event CertStoreUpdateCertificateCompletedEventHandler CertStoreUpdateCertificateCompleted;
        public event DeleteCertificateHashEntryCompletedEventHandler DeleteCertificateHashEntryCompleted;
        public event EnableCertificateHashEntryCompletedEventHandler EnableCertificateHashEntryCompleted;
        public event EnableVpnRoutingCompletedEventHandler EnableVpnRoutingCompleted;
        public event EnumerateCertificateHashEntriesCompletedEventHandler EnumerateCertificateHashEntriesCompleted;
        public event ExtendProvisioningPeriodCompletedEventHandler ExtendProvisioningPeriodCompleted;
        public event GetAclEnabledStateCompletedEventHandler GetAclEnabledStateCompleted;
        public event GetCertificateHashEntryCompletedEventHandler GetCertificateHashEntryCompleted;
        public event GetConfigurationServerFQDNCompletedEventHandler GetConfigurationServerFQDNCompleted;
        public event GetCredentialCacheStateCompletedEventHandler GetCredentialCacheStateCompleted;
        public event GetProvisioningAuditRecordCompletedEventHandler GetProvisioningAuditRecordCompleted;
        public event GetProvisioningPIDCompletedEventHandler GetProvisioningPIDCompleted;
        public event GetProvisioningServerOTPCompletedEventHandler GetProvisioningServerOTPCompleted;
        public event GetRealmAuthOptionsCompletedEventHandler GetRealmAuthOptionsCompleted;
        public event GetTLSCredentialsCompletedEventHandler GetTLSCredentialsCompleted;
        public event GetZeroTouchConfigurationModeCompletedEventHandler GetZeroTouchConfigurationModeCompleted;
        public event SetAclEnabledStateCompletedEventHandler SetAclEnabledStateCompleted;
        public event SetConfigurationServerFQDNCompletedEventHandler SetConfigurationServerFQDNCompleted;
        public event SetCredentialCacheStateCompletedEventHandler SetCredentialCacheStateCompleted;
        public event SetRealmAuthOptionsCompletedEventHandler SetRealmAuthOptionsCompleted;
        public event SetTLSCredentialsCompletedEventHandler SetTLSCredentialsCompleted;
        public event SetZeroTouchConfigurationModeCompletedEventHandler SetZeroTouchConfigurationModeCompleted;
        public event SetEnvironmentDetectionCompletedEventHandler SetEnvironmentDetectionCompleted;
        public event GetEnvironmentDetectionCompletedEventHandler GetEnvironmentDetectionCompleted;
        public event EnumeratePowerPackagesCompletedEventHandler EnumeratePowerPackagesCompleted;
        public event GetPowerPackageCompletedEventHandler GetPowerPackageCompleted;
        public event GetActivePowerPackageCompletedEventHandler GetActivePowerPackageCompleted;
        public event SetActivePowerPackageCompletedEventHandler SetActivePowerPackageCompleted;
        public event SetGlobalPowerPolicyCompletedEventHandler SetGlobalPowerPolicyCompleted;
        public event GetGlobalPowerPolicyCompletedEventHandler GetGlobalPowerPolicyCompleted;
        public event CertStoreAddKeyCompletedEventHandler CertStoreAddKeyCompleted;
        public event CertStoreGetKeyCompletedEventHandler CertStoreGetKeyCompleted;
        public event CertStoreEnumerateKeysCompletedEventHandler CertStoreEnumerateKeysCompleted;
        public event CertStoreRemoveKeyCompletedEventHandler CertStoreRemoveKeyCompleted;
        public event CertStoreGetPKCS10RequestCompletedEventHandler CertStoreGetPKCS10RequestCompleted;
        public event CertStoreAddCertificateCompletedEventHandler CertStoreAddCertificateCompleted;
        public event GetUnprovisioningBlockingComponentsCompletedEventHandler GetUnprovisioningBlockingComponentsCompleted;

        /// <summary>
        /// Document/literal with wrapped parameters: the body is one AddUserAclEntryEx element in
        /// the request namespace whose children are the parameters, and the reply's return child is
        /// read from an element named StatusCode. The first string is sent as the SOAPAction
        /// header, so editing these strings changes the request the service receives.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/SecurityAdministration/2004/01/AddUserAclEntryEx", RequestNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint AddUserAclEntryEx(UserAclEntryExType EntryEx, out uint Handle) {
            // Invoke looks up this method's metadata by the name string, so that string must stay
            // equal to the C# method name. It sends the request and blocks until the reply
            // arrives. A SOAP fault surfaces as a SoapException and a transport failure as a
            // WebException, so none of the casts below run in those cases.
            object[] results = this.Invoke("AddUserAclEntryEx", new object[] {
                        EntryEx});
            // The reply array follows the signature: slot 0 holds the return value and slot 1 the
            // first out parameter. Unboxing to uint requires the slot to hold a boxed uint, which
            // the serializer produces from the declared out type.
            Handle = ((uint)(results[1]));
            // The status is handed back unchecked. Handle is assigned whatever the reply carried,
            // so callers must test the status before trusting Handle.
            return ((uint)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/SecurityAdministration/2004/01/UpdateUserAclEntryEx", RequestNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint UpdateUserAclEntryEx(uint Handle, UserAclEntryExType EntryEx) {
            // The argument order must match the parameter order in the signature, because the
            // serializer maps array positions to parameters. Here Handle goes first and EntryEx
            // second, so swapping them would misplace the values.
            object[] results = this.Invoke("UpdateUserAclEntryEx", new object[] {
                        Handle,
                        EntryEx});
            // Only the status returns; the updated entry is not echoed back, so a caller who wants
            // to confirm the change must call GetUserAclEntryEx.
            return ((uint)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/SecurityAdministration/2004/01/GetUserAclEntryEx", RequestNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint GetUserAclEntryEx(uint Handle, out UserAclEntryExType EntryEx) {
            // Sends only the Handle. Passing a handle that the service does not know still yields
            // a reply whose status the caller must inspect.
            object[] results = this.Invoke("GetUserAclEntryEx", new object[] {
                        Handle});
            // EntryEx is filled from slot 1 whether or not the status reports success.
            EntryEx = ((UserAclEntryExType)(results[1]));
            return ((uint)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/SecurityAdministration/2004/01/RemoveUserAclEntry", RequestNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint RemoveUserAclEntry(uint Handle) {
            // Nothing in this class records handles, so any Handle values a caller has cached stay
            // in its hands after removal and are not cleared here.
            object[] results = this.Invoke("RemoveUserAclEntry", new object[] {
                        Handle});
            return ((uint)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/SecurityAdministration/2004/01/EnumerateUserAclEntries", RequestNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint EnumerateUserAclEntries(uint StartIndex, out uint TotalCount, out uint HandleCount, [System.Xml.Serialization.XmlArrayItemAttribute("Handle", IsNullable=false)] out uint[] Handles) {
            // StartIndex is the only input, which lets a caller read the list in pages. For
            // example, it can start at 0 and call again with StartIndex increased by the
            // HandleCount received, until it has covered TotalCount.
            object[] results = this.Invoke("EnumerateUserAclEntries", new object[] {
                        StartIndex});
            // Slots 1 to 3 follow the out parameters' declaration order: TotalCount, then
            // HandleCount, then Handles.
            TotalCount = ((uint)(results[1]));
            HandleCount = ((uint)(results[2]));
            // The XmlArrayItem attribute makes the list a Handles element with one Handle child
            // per entry. IsNullable=false means no nil items are expected, so every entry can be
            // unboxed as a uint.
            Handles = ((uint[])(results[3]));
            return ((uint)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/SecurityAdministration/2004/01/SetAdminAclEntryEx", RequestNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint SetAdminAclEntryEx(AdminAclEntryExType EntryEx) {
            // The full AdminAclEntryExType is sent, but GetAdminAclEntry below reads back only the
            // Username string, so the other fields of the entry cannot be read back through this
            // class.
            object[] results = this.Invoke("SetAdminAclEntryEx", new object[] {
                        EntryEx});
            return ((uint)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/SecurityAdministration/2004/01/GetAdminAclEntry", RequestNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint GetAdminAclEntry(out string Username) {
            // Operations without inputs pass an empty array; the wrapped request element is still
            // sent, just with no children.
            object[] results = this.Invoke("GetAdminAclEntry", new object[0]);
            // Username comes from slot 1 as a string and is not checked against the status first.
            Username = ((string)(results[1]));
            return ((uint)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/SecurityAdministration/2004/01/GetDigestRealm", RequestNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint GetDigestRealm(out string DigestRealm) {
            object[] results = this.Invoke("GetDigestRealm", new object[0]);
            // DigestRealm is copied from slot 1 without any check; the caller reads it only after
            // testing the returned status.
            DigestRealm = ((string)(results[1]));
            return ((uint)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/SecurityAdministration/2004/01/CommitChanges", RequestNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint CommitChanges() {
            // Takes no input and returns only a status. This class keeps no record of which Set or
            // ACL calls came before, so any ordering between those calls and this one is left to
            // the caller.
            object[] results = this.Invoke("CommitChanges", new object[0]);
            return ((uint)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/SecurityAdministration/2004/01/GetEnabledInterfaces", RequestNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint GetEnabledInterfaces([System.Xml.Serialization.XmlElementAttribute("EnabledInterfaces")] out EnabledInterfacesType[] EnabledInterfaces) {
            // The XmlElement attribute on the out array drops the wrapper element. The reply
            // carries repeated EnabledInterfaces elements, which the serializer gathers into the
            // array in slot 1.
            object[] results = this.Invoke("GetEnabledInterfaces", new object[0]);
            // An array cast, not an unboxing, so a reply with no EnabledInterfaces elements yields
            // whatever the serializer places in slot 1 for an absent list.
            EnabledInterfaces = ((EnabledInterfacesType[])(results[1]));
            return ((uint)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/SecurityAdministration/2004/01/SetEnabledInterfaces", RequestNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/SecurityAdministration/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("StatusCode")]
        public uint SetEnabledInterfaces([System.Xml.Serialization.XmlElementAttribute("EnabledInterfaces")] EnabledInterfacesType[] EnabledInterfaces) {
            // The whole array is sent in one request as repeated EnabledInterfaces elements in
            // array order. The call has no per-item status, so one StatusCode covers the complete
            // set.
            object[] results = this.Invoke("SetEnabledInterfaces", new object[] {
                        EnabledInterfaces});
            return ((uint)(results[0]));
        }

        /// <summary>
        /// The completion callback for the asynchronous GetUnprovisioningBlockingComponents call.
        /// The base class passes it the InvokeCompletedEventArgs for the finished call as a plain
        /// object.
        /// </summary>
        private void OnGetUnprovisioningBlockingComponentsOperationCompleted(object arg) {
            // When no handler is attached, the completion is dropped: the results and any Error in
            // the arguments are discarded without being seen.
            if ((this.GetUnprovisioningBlockingComponentsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Results has the same layout as a synchronous reply, with the status in slot 0
                // and out values after it. Error, Cancelled and UserState are forwarded unchanged,
                // so a handler must check Error and Cancelled before reading the results from the
                // typed arguments.
                this.GetUnprovisioningBlockingComponentsCompleted(this, new GetUnprovisioningBlockingComponentsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
    }
}
