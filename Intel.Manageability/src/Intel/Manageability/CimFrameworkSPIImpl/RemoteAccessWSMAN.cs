/*
 * Manages remote-access configuration on an Intel AMT device over WS-Management. It handles three
 * kinds of object: management presence servers (MPSs, which are AMT_ManagementPresenceRemoteSAP
 * instances), the policy rules that act as triggers, and the AMT_RemoteAccessPolicyAppliesToMPS
 * association items that bind each rule to one or two MPSs. The public IRemoteAccessInternal
 * members resolve, create or replace MPS references first, and only then add or delete rules,
 * because a rule is added with its MpServer references already filled in. Reads walk the
 * association class and rebuild Trigger and MPS objects, turning tunnel lifetimes from seconds
 * back into minutes and periodic data from big-endian Base64 words. Several enumerations treat a
 * WsmanUnreachableException as an empty result, and errors are rethrown as
 * RemoteAccessManageabiltyException tagged with machineAddress.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Security.Cryptography.X509Certificates;
using Intel.Management.Wsman;
using Intel.Manageability.Impl;
using Intel.Manageability.Exceptions;
using Intel.Manageability.Utils;

namespace Intel.Manageability.CimFrameworkSPIImpl
{
    /// <summary>
    /// This is a concrete sub-class of CimFrameworkBase that providing remote access functionality,
    /// through Wsman
    /// </summary>
    class RemoteAccessWSMAN : CimFrameworkBase, RemoteAccess.IRemoteAccessInternal
    {
        /// <summary>
        /// Groups one policy rule instance with the AccessInfo addresses of the MPSs linked to it.
        /// GetAllTriggersDetails uses it to collect association items per trigger value before it
        /// builds Trigger objects.
        /// </summary>
        internal struct PrimaryTriggerDetails
        {
            /// <summary>
            /// Null until the first association for this trigger value is seen. That null check
            /// decides whether a slot is started or appended to.
            /// </summary>
            internal IManagedInstance remoteAccessPolicyRuleInstance;
            /// <summary>
            /// Holds addresses in enumeration order; the first entry becomes the trigger's primary
            /// MPS address.
            /// </summary>
            internal List<string> MPSsAddress;
        }
        /// <summary>
        /// CreateMPS leaves the CN property unset for this address format and sends mps.CommonName
        /// for every other format.
        /// </summary>
        private const uint FQDN_FORMAT = 201;
        /// <summary>
        /// First word of periodic ExtendedData, written ahead of the interval in seconds.
        /// </summary>
        private const string PERIODIC_INTERVAL = "0";
        /// <summary>
        /// First word of daily ExtendedData, written ahead of the hour and the minutes.
        /// </summary>
        private const string DAILY_INTERVAL = "1";
        /// <summary>
        /// The catch blocks look for this message text to tell an empty enumeration apart from a
        /// real connection failure.
        /// </summary>
        private const string NO_ROUTE_EXCEPTION_MESSAGE = "No route can be determined to reach the destination role defined by the WSAddressing To.";

        /// <summary>
        /// Used only as the machine-origin field of the exceptions thrown here.
        /// </summary>
        private string machineAddress;
        /// <summary>
        /// Supplies the firmware version for the "5.0" comparisons, the certificate manager used by
        /// CreateMPS and RemoveMPS, and the manual-certificate flag read by RemoveMPS.
        /// </summary>
        private AMTInstanceManager amtInstanceManager;
    
        /// <summary>
        /// RemoteAccessWSMAN constructor
        /// </summary>
        /// <param name="amtInstance">AMTInstanceManager object that has all config data</param>
        public RemoteAccessWSMAN(AMTInstanceManager amtInstance)
        {
            // Client and Connection are taken from amtInstance, so every reference built in this
            // class goes through the same WS-Management connection.
            Client = amtInstance.WsManClient;
            Connection = amtInstance.WsManConnection;
            machineAddress = amtInstance.WsManConnection.Address;
            amtInstanceManager = amtInstance;
        }

        #region IRemoteAccessInternal Members
        /// <summary>
        /// Create new trigger on the target machine
        /// </summary>
        /// <param name="trigger">Trigger details that you want to create</param>
        /// <param name="primaryMPS">Primary MPS details you want to use with the trigger.
        /// If null then the MPS address in trigger object will be used (the MPS must exist)</param>
        /// <param name="secondaryMPS">Secondary MPS details you want to use with the trigger.
        /// If null then the MPS address in trigger object will be used (if any)</param>
        public void CreateTrigger(RemoteAccess.Trigger trigger, RemoteAccess.MPS? primaryMPS, RemoteAccess.MPS? secondaryMPS)
        {
            // MPSs are resolved before the rule is added, because AddRemoteAccessPolicyRule needs
            // their references. The two new-flags let the private overload delete only the MPSs
            // created for this call if the rule cannot be added.
            try
            {
                IManagedReference primaryManagementPresenceRemoteSAPRef;
                IManagedReference secondaryManagementPresenceRemoteSAPRef;
                bool newPrimaryMps;
                bool newSecondaryMps;

                CreateOrUpdateMPSs(trigger, primaryMPS, secondaryMPS, out primaryManagementPresenceRemoteSAPRef,
                    out newPrimaryMps, out secondaryManagementPresenceRemoteSAPRef, out newSecondaryMps);

                CreateTrigger(trigger, primaryManagementPresenceRemoteSAPRef, newPrimaryMps,
                    secondaryManagementPresenceRemoteSAPRef, newSecondaryMps);
            }
            catch (RemoteAccessManageabiltyException e)
            {
                // Re-wraps the exception so it reports the public method name while keeping the
                // inner failure category, tip and machine origin.
                throw new RemoteAccessManageabiltyException(e.Message, "CreateTrigger", e.MachineOrigin,
                    e.Failure, e.Tip, e);
            }
        }

        /// <summary>
        /// Sets user permission to be user initiated
        /// </summary>
        /// <param name="permissions">New user permission to set on the machine</param>
        public void SetUserPermissions(RemoteAccess.UserInitiatedPermission permissions)
        {
            // The service is selected by its fixed Name, and the numeric value of the permission
            // enum is sent as RequestedState.
            IManagedReference IManagedReferenceReference =
                Connection.NewReference("SELECT * FROM AMT_UserInitiatedConnectionService WHERE Name='Intel(r) AMT User Initiated Connection Service'");
            IManagedInstance serviceInstance = IManagedReferenceReference.CreateMethodInput("RequestStateChange");
            serviceInstance.SetProperty("RequestedState", ((uint)permissions).ToString());
            serviceInstance = IManagedReferenceReference.InvokeMethod(serviceInstance);
            uint rv = Convert.ToUInt32(serviceInstance.GetProperty("ReturnValue").ToString());
            // Any non-zero ReturnValue is reported as GeneralError. Transport exceptions from the
            // calls above are not wrapped in this method.
            if (rv != 0)
            {
                throw new RemoteAccessManageabiltyException("Failed to set the user pemissions", "SetUserPermissions",
                    machineAddress, RemoteAccessFailures.GeneralError, string.Empty);
            }
        }

        /// <summary>
        /// Update MPS that is already defined on the target machine
        /// </summary>
        /// <param name="newMPSDetails">The new details of the MPS</param>
        public void UpdateMPS(RemoteAccess.MPS newMPSDetails)
        {
            try
            {
                // The existing MPS is found by the address in newMPSDetails, so that address must
                // match an MPS already on the device. The private overload then replaces the
                // instance.
                IManagedReference oldMPSRef = GetMPSRef(newMPSDetails.Address);
                if (oldMPSRef != null)
                {
                    UpdateMPS(oldMPSRef, newMPSDetails);
                }
                else
                {
                    // Thrown inside the try, so the catch below re-wraps it and keeps the
                    // DoesNotExist category.
                    throw new RemoteAccessManageabiltyException("There is no MPS with " + newMPSDetails.Address + " address", "UpdateMPS",
                        machineAddress, RemoteAccessFailures.DoesNotExist, string.Empty);
                }
            }
            catch (RemoteAccessManageabiltyException e)
            {
                throw new RemoteAccessManageabiltyException(e.Message, "UpdateMPS", e.MachineOrigin, e.Failure, e.Tip, e);
            }
        }

        /// <summary>
        /// Remove a specific trigger and the MPS that associated with it
        /// </summary>
        /// <param name="triggerType">The type of the trigger</param>
        public void RemoveTrigger(RemoteAccess.TriggerType triggerType)
        {
            IManagedReference remoteAccessPolicyRuleRef;
            List<IManagedReference> managementPresenceRemoteSAPRef;
            // Deletes the rule first. The private overload throws DoesNotExist when no rule of
            // this type is found, so the list holds at least one reference whenever execution
            // continues.
            RemoveTrigger(triggerType, out remoteAccessPolicyRuleRef, out managementPresenceRemoteSAPRef);
            try
            {
                // MPSs are removed only after the rule, so they are no longer bound to it. An MPS
                // still used by another trigger makes RemoveMPS throw, and the empty catch leaves
                // it in place; if the first removal throws, the second is not attempted.
                RemoveMPS(managementPresenceRemoteSAPRef[0]);
                if (managementPresenceRemoteSAPRef.Count > 1)
                {
                    RemoveMPS(managementPresenceRemoteSAPRef[1]);
                }
            }
            catch (RemoteAccessManageabiltyException)
            {
                //If the MPS don't exist we don't need to delete and throw an exception
            }
        }

        /// <summary>
        /// Returned all MPSs that was configured on the machine
        /// </summary>
        /// <returns>Collection of MPSs</returns>
        public List<RemoteAccess.MPS> GetAllMPSsDetails()
        {
            // Each MPS found is looked up again by its address through GetSelectedMPSDetails. N
            // MPSs therefore cost one enumeration plus N more, each with its own
            // credential-context query.
            List<RemoteAccess.MPS> MPSs = new List<RemoteAccess.MPS>();
            IManagedReference IMRManagementPresenceRemoteSAP
                = Connection.NewReference("AMT_ManagementPresenceRemoteSAP");
            try
            {
                IWsmanEnumeration enumerate = IMRManagementPresenceRemoteSAP.Enumerate(
                    "http://schemas.dmtf.org/wbem/wsman/1/wsman/SelectorFilter", null);
                foreach (IWsmanItem item in enumerate)
                {
                    MPSs.Add(GetSelectedMPSDetails(item.Object.GetProperty("AccessInfo").ToString()));
                }
            }
            catch (WsmanUnreachableException e)
            {
                // A no-route message is taken to mean no instances exist, and so is any
                // unreachable error when CompareVersions of major.minor against "5.0" returns
                // below zero. In both cases the partly filled list is returned. Example: major 4
                // and minor 2 build "4.2" for the comparison.
                if (!e.Message.Contains(NO_ROUTE_EXCEPTION_MESSAGE) && Utils.Utils.CompareVersions(amtInstanceManager.MajorVersion + "." + amtInstanceManager.MinorVersion, "5.0") >= 0)
                {
                    throw new RemoteAccessManageabiltyException("Failed to get MPSs details", "GetAllMPSsDetails", machineAddress,
                        RemoteAccessFailures.GeneralError, "Check the connection with the Intel AMT machine", e);
                }
            }
            catch (Exception e)
            {
                // Failures inside GetSelectedMPSDetails also land here, including its
                // DoesNotExist, and are reported as GeneralError.
                throw new RemoteAccessManageabiltyException("Failed to get MPSs details", "GetAllMPSsDetails", machineAddress,
                    RemoteAccessFailures.GeneralError, "Check the connection with the Intel AMT machine", e);
            }
            return MPSs;
        }

        /// <summary>
        /// Returns all exist triggers on the machine
        /// </summary>
        /// <returns>Collection of triggers</returns>
        public List<RemoteAccess.Trigger> GetAllTriggersDetails()
        {
            // Slots are indexed by each rule's Trigger value, so only the values 0, 1 and 2 fit.
            // Any other value throws on indexing, and the general catch reports it.
            PrimaryTriggerDetails[] primaryTriggersDetails = new PrimaryTriggerDetails[3];
            List<RemoteAccess.Trigger> triggers = new List<RemoteAccess.Trigger>();
            IManagedReference IMRManagementPresenceRemoteSAP
                = Connection.NewReference("AMT_RemoteAccessPolicyAppliesToMPS");
            try
            {
                IWsmanEnumeration enumerate = IMRManagementPresenceRemoteSAP.Enumerate(
                    "http://schemas.dmtf.org/wbem/wsman/1/wsman/SelectorFilter", null);

                foreach (IWsmanItem item in enumerate)
                {
                    IManagedReference iManagedReferenceTemp;
                    IManagedInstance policySetInstance;
                    IManagedReference iManagedRefrenceSap;
                    IManagedInstance remoteSapInstance;
                    ushort trigger;

                    // Each association item links one rule (PolicySet) to one MPS
                    // (ManagedElement), so a rule with two MPSs appears in two items.
                    iManagedReferenceTemp = item.Object.GetProperty("PolicySet").Ref;
                    policySetInstance = iManagedReferenceTemp.Get();
                    iManagedRefrenceSap = item.Object.GetProperty("ManagedElement").Ref;
                    remoteSapInstance = iManagedRefrenceSap.Get();
                    trigger = Convert.ToUInt16(policySetInstance.GetProperty("Trigger").ToString());
                    // The first item for a trigger value starts its slot; later items only append
                    // their MPS address. Addresses are therefore ordered as enumerated, primary
                    // first.
                    if (primaryTriggersDetails[trigger].remoteAccessPolicyRuleInstance == null)
                    {
                        primaryTriggersDetails[trigger].remoteAccessPolicyRuleInstance = policySetInstance;
                        primaryTriggersDetails[trigger].MPSsAddress = new List<string>();
                        primaryTriggersDetails[trigger].MPSsAddress.Add(remoteSapInstance.GetProperty("AccessInfo").ToString());
                    }
                    else
                    {
                        primaryTriggersDetails[trigger].MPSsAddress.Add(remoteSapInstance.GetProperty("AccessInfo").ToString());
                    }
                }

                // Triggers are returned in ascending Trigger value, not in enumeration order.
                for (int i = 0; i < 3; i++)
                {
                    if (primaryTriggersDetails[i].remoteAccessPolicyRuleInstance != null)
                    {
                        RemoteAccess.Trigger trigger = GetTrigger(primaryTriggersDetails[i].remoteAccessPolicyRuleInstance,
                            primaryTriggersDetails[i].MPSsAddress);
                        triggers.Add(trigger);
                    }
                }
            }
            catch (WsmanUnreachableException e)
            {
                if (!e.Message.Contains(NO_ROUTE_EXCEPTION_MESSAGE) && Utils.Utils.CompareVersions(amtInstanceManager.MajorVersion + "." + amtInstanceManager.MinorVersion, "5.0") >= 0)
                {
                    throw new RemoteAccessManageabiltyException("Failed to update the MPS parameters", "UpdateMPS", machineAddress,
                        RemoteAccessFailures.GeneralError, string.Empty, e);
                }
            }
            catch (RemoteAccessManageabiltyException e)
            {
                // Errors from GetTrigger keep their failure category and tip and get this method's
                // name.
                throw new RemoteAccessManageabiltyException("Failed to get triggers collection", "GetAllTriggersDetails",
                    machineAddress, e.Failure, e.Tip, e);
            }
            catch (Exception e)
            {
                throw new RemoteAccessManageabiltyException("Failed to get triggers collection", "GetAllTriggersDetails",
                    machineAddress, RemoteAccessFailures.GeneralError, string.Empty, e);
            }
            return triggers;
        }

        /// <summary>
        /// Returned the details of the requested MPS
        /// </summary>
        /// <param name="mpsAddress">The address of the requested MPS</param>
        /// <returns>MPS details</returns>
        public RemoteAccess.MPS GetSelectedMPSDetails(string mpsAddress)
        {
            // Set once an MPS with the matching address is found. A match with no
            // credential-context item still counts and returns the default MPS with no fields
            // filled.
            bool mpsExist = false;
            RemoteAccess.MPS mps = new RemoteAccess.MPS();
            IManagedReference IMRManagementPresenceRemoteSAP = Connection.NewReference("AMT_ManagementPresenceRemoteSAP");
            IManagedReference IMRRemoteAccessCredentialContext = Connection.NewReference("AMT_RemoteAccessCredentialContext");
            try
            {
                IWsmanEnumeration enumerate = IMRManagementPresenceRemoteSAP.Enumerate(
                    "http://schemas.dmtf.org/wbem/wsman/1/wsman/SelectorFilter", null);
                foreach (IWsmanItem item in enumerate)
                {
                    IManagedInstance collection = item.Object;
                    // get the MPS with the requested address. continue if not matched
                    if (collection.GetProperty("AccessInfo").ToString().CompareTo(mpsAddress) != 0)
                    {
                        continue;
                    }
                    // get credential context for this instance by put the name of instance as the context  
                    IMRRemoteAccessCredentialContext.AddSelector("ElementProvidingContext", collection.ToReference("Name"));
                    // The selector added above limits the context enumeration to this MPS. The
                    // outer loop breaks after the first match, so the selector is added only once.
                    IWsmanEnumeration enumerateContext = IMRRemoteAccessCredentialContext.Enumerate("http://schemas.dmtf.org/wbem/wsman/1/wsman/SelectorFilter", null);
                    // should return only one item according to the build context
                    foreach (IWsmanItem enumItem in enumerateContext)
                    {
                        // The MPS is rebuilt for each context item, so if several items came back,
                        // the last one wins.
                        mps = new RemoteAccess.MPS();
                        mps.Address = collection.GetProperty("AccessInfo").ToString();
                        mps.Port = Convert.ToUInt16(collection.GetProperty("Port").ToString());
                        mps.CommonName = collection.GetProperty("CN").ToString();

                        // get the type of the authentication: username and password or certificate
                        if (enumItem.Object.GetProperty("ElementInContext").IsA("AMT_MPSUsernamePassword"))
                        {
                            // For username/password MPSs, RemoteID is read back as the user name;
                            // the password is not read.
                            mps.Username = enumItem.Object.GetProperty("ElementInContext").Ref.Get().GetProperty("RemoteID").ToString();
                        }
                        else
                        {
                            // Any other context element is read as a certificate from Base64 text.
                            // A missing property or bad Base64 throws, and the general catch
                            // reports it.
                            X509Certificate2 certificate = new X509Certificate2(Convert.FromBase64String(
                                enumItem.Object.GetProperty("ElementInContext").Ref.Get().GetProperty("X509Certificate").ToString()));
                            mps.InternalCertificate = certificate;
                        }
                    }
                    mpsExist = true;
                    break;
                }
            }
            catch (WsmanUnreachableException)
            {
                // Unlike the other enumerations here, every unreachable error becomes an
                // exception, including the no-route case.
                throw new RemoteAccessManageabiltyException("There are no MPSs", "GetMPSDetails", machineAddress,
                    RemoteAccessFailures.GeneralError, string.Empty);
            }
            catch (Exception e)
            {
                throw new RemoteAccessManageabiltyException("Failed to get the requested MPS details", "GetMPSDetails", machineAddress,
                    RemoteAccessFailures.GeneralError, "Check the connection with the Intel AMT machine", e);
            }
            // Reached when the enumeration succeeded but no MPS had this AccessInfo.
            if (!mpsExist)
            {
                throw new RemoteAccessManageabiltyException("There is no MPS with the inserted address", "GetMPSDetails", machineAddress,
                    RemoteAccessFailures.DoesNotExist, string.Empty);
            }
            return mps;
        }

        /// <summary>
        /// Return the details of the requested trigger
        /// </summary>
        /// <param name="triggerType">The type of the requested trigger</param>
        /// <returns>Trigger object</returns>
        public RemoteAccess.Trigger GetTriggerDetalis(RemoteAccess.TriggerType triggerType)
        {
            RemoteAccess.Trigger trigger;
            IManagedReference remoteAccessPolicyRuleRef;
            List<string> MPSsAddress = new List<string>();
            try
            {
                List<IManagedReference> managementPresenceRemoteSAPRef;
                // Gets the rule reference and up to two MPS references for this trigger type. If
                // none exists, the rule reference stays null, and the Get below throws into the
                // general catch.
                GetSelectedTriggerRef(triggerType, out remoteAccessPolicyRuleRef, out managementPresenceRemoteSAPRef);
                IManagedInstance remoteAccessPolicyRuleInstance = remoteAccessPolicyRuleRef.Get();
                MPSsAddress.Add(managementPresenceRemoteSAPRef[0].Get().GetProperty("AccessInfo").ToString());
                // A null second entry marks a trigger with only a primary MPS; GetTrigger copies
                // it into MPServersAddress[1].
                MPSsAddress.Add(managementPresenceRemoteSAPRef.Count == 1 ? null :
                    managementPresenceRemoteSAPRef[1].Get().GetProperty("AccessInfo").ToString());
                trigger = GetTrigger(remoteAccessPolicyRuleInstance, MPSsAddress);
            }
            catch (RemoteAccessManageabiltyException e)
            {
                throw new RemoteAccessManageabiltyException("Failed to get the requested trigger details", "GetTriggerDetalis", e.MachineOrigin,
                    e.Failure, e.Tip, e);
            }
            catch (Exception e)
            {
                throw new RemoteAccessManageabiltyException("Failed to get the requested trigger details", "GetTriggerDetalis", machineAddress,
                    RemoteAccessFailures.GeneralError, "Check the connection with the Intel AMT machine", e);
            }
            return trigger;
        }

        /// <summary>
        /// Close remote access connection
        /// </summary>
        public void CloseRemoteAccessConnection()
        {
            uint rv;
            try
            {
                // The service is selected by its fixed Name property.
                IManagedReference IMRRemoteAccessService = Connection.NewReference("SELECT * FROM AMT_RemoteAccessService WHERE Name='Intel(r) AMT Remote Access Service'");
                IManagedInstance IMCloseRemoteAccessConnection = IMRRemoteAccessService.CreateMethodInput("CloseRemoteAccessConnection");
                IMCloseRemoteAccessConnection = IMRRemoteAccessService.InvokeMethod(IMCloseRemoteAccessConnection);
                rv = Convert.ToUInt32(IMCloseRemoteAccessConnection.GetProperty("ReturnValue").ToString());
            }
            catch (Exception e)
            {
                throw new RemoteAccessManageabiltyException("Failed to close the remote access connection", "CloseRemoteAccessConnection",
                    machineAddress, RemoteAccessFailures.GeneralError, string.Empty, e);
            }
            // Checked outside the try, so this exception is not re-wrapped by the catch-all above.
            if (rv != 0)
            {
                throw new RemoteAccessManageabiltyException("Failed to close the remote access connection", "CloseRemoteAccessConnection",
                    machineAddress, RemoteAccessFailures.GeneralError, string.Empty);
            }
        }
        #endregion IRemoteAccessInternal Members

        #region Private Members
        /// <summary>
        /// Create a new MPS on the target machine
        /// </summary>
        /// <param name="mps">The MPS you want to configure</param>
        /// <returns>Pointer for the created MPS</returns>
        IManagedReference CreateMPS(RemoteAccess.MPS mps)
        {
            // Builds an AddMpServer call on the remote access service. For TLSMutual, the client
            // certificate is stored first so the call can reference it.
            IManagedReference IMRRemoteAccessService = Connection.NewReference("SELECT * FROM AMT_RemoteAccessService WHERE Name='Intel(r) AMT Remote Access Service'");
            IManagedInstance IMAddMpServer = IMRRemoteAccessService.CreateMethodInput("AddMpServer");
            string certificateHandle = string.Empty;
            bool newCertificateAdded = false;
            IMAddMpServer.SetProperty("AccessInfo", mps.Address);
            IMAddMpServer.SetProperty("InfoFormat", mps.AddressFormat.ToString());
            IMAddMpServer.SetProperty("Port", mps.Port.ToString());
            IMAddMpServer.SetProperty("AuthMethod", ((uint)mps.AuthenticationMethod).ToString());
            if (mps.AuthenticationMethod == RemoteAccess.AuthenticationMethod.TLSMutual)
            {
                // newCertificateAdded tells whether this call stored the certificate. The failure
                // paths below remove it only then, so a certificate that already existed stays.
                certificateHandle = amtInstanceManager.ConfigManager.CertificateManagementManager.AddCertificateWithRetHandle(
                    mps.Certificate, out newCertificateAdded);
                // The reference is built from the handle with the same InstanceID prefix that
                // RemoveMPS strips again to recover the handle.
                IManagedReference IMRMPSAddCertificateOut = Connection.NewReference(
                    "SELECT * FROM AMT_PublicKeyCertificate WHERE InstanceID='Intel(r) AMT Certificate: Handle: " + certificateHandle + "'");
                IMAddMpServer.SetProperty("Certificate", IMRMPSAddCertificateOut);
            }
            else
            {
                IMAddMpServer.SetProperty("Username", mps.Username);
                IMAddMpServer.SetProperty("Password", mps.Password);
            }
            // CN is sent for every address format except FQDN_FORMAT.
            if (mps.AddressFormat != FQDN_FORMAT)
            {
                IMAddMpServer.SetProperty("CN", mps.CommonName);
            }
            IMAddMpServer = IMRRemoteAccessService.InvokeMethod(IMAddMpServer);
            uint rv = Convert.ToUInt32(IMAddMpServer.GetProperty("ReturnValue").ToString());
            // On success, the MpServer output property holds the reference to the new MPS.
            if (rv == 0)
            {
                return IMAddMpServer.GetProperty("MpServer").Ref;
            }
            else if (rv == 23)
            {
                // Return value 23 is handled as reaching the MPS limit. SearchUnusedMPS deletes
                // one MPS that no rule uses and retries creation; only if it finds none does the
                // method give up with MPSMaxLimitReached.
                IManagedReference mpsRef = SearchUnusedMPS(mps);
                if (mpsRef != null)
                {
                    return mpsRef;
                }

                // The certificate stored by this call is removed before throwing, so a failed
                // creation leaves no new certificate behind.
                if (newCertificateAdded)
                {
                    amtInstanceManager.ConfigManager.CertificateManagementManager.RemoveCertificate(certificateHandle);
                }
                throw new RemoteAccessManageabiltyException("Reached the max limit of MPSs", "CreateMPS", machineAddress,
                    RemoteAccessFailures.MPSMaxLimitReached, string.Empty);
            }
            else
            {
                // The private-key check runs before the certificate is removed, because it queries
                // by the handle that the removal discards.
                bool hasPrivateKey = rv == 36 && mps.AuthenticationMethod == RemoteAccess.AuthenticationMethod.TLSMutual &&
                    amtInstanceManager.ConfigManager.CertificateManagementManager.HasPrivateKey(certificateHandle);
                if (newCertificateAdded)
                {
                    amtInstanceManager.ConfigManager.CertificateManagementManager.RemoveCertificate(certificateHandle);
                }
                // For return value 36 with TLSMutual, a certificate that has a private key is
                // reported as InvalidParameters, and one without a key as InvalidCertificate.
                // Every other code is GeneralError.
                if (rv == 36 && mps.AuthenticationMethod == RemoteAccess.AuthenticationMethod.TLSMutual)
                {
                    if (hasPrivateKey)
                    {
                        throw new RemoteAccessManageabiltyException("Failed to create a new MPS", "CreateMPS", machineAddress,
                            RemoteAccessFailures.InvalidParameters, string.Empty);
                    }
                    else
                    {
                        throw new RemoteAccessManageabiltyException("Must provide a client certificate with a private key", "CreateMPS", machineAddress,
                            RemoteAccessFailures.InvalidCertificate, string.Empty);
                    }
                }
                else
                {
                    throw new RemoteAccessManageabiltyException("Failed to create a new MPS", "CreateMPS", machineAddress,
                        RemoteAccessFailures.GeneralError, string.Empty);
                }
            }
        }

        /// <summary>
        /// Return a pointer of the MPS that found with the requested address
        /// </summary>
        /// <param name="mpsAddress">MPS address</param>
        /// <returns>Pointer of the MPS</returns>
        IManagedReference GetMPSRef(string mpsAddress)
        {
            // Select the requested ManagementPresenceRemoteSAP object
            IManagedReference managementPresenceRemoteSAPRef = Connection.NewReference("AMT_ManagementPresenceRemoteSAP");
            IWsmanEnumeration iWsmanEnumeration;
            try
            {
                // Scans every MPS in turn. Each one is read again with Get through a reference
                // built from its four key properties, and the first whose AccessInfo equals
                // mpsAddress is returned.
                iWsmanEnumeration = managementPresenceRemoteSAPRef.Enumerate(
                    "http://schemas.dmtf.org/wbem/wsman/1/wsman/SelectorFilter", null);
                foreach (IWsmanItem iWsmanItem in iWsmanEnumeration)
                {
                    // The returned reference carries these key selectors; later Delete and
                    // AddSelector calls on it use them.
                    managementPresenceRemoteSAPRef = iWsmanItem.Object.ToReference("Name SystemName CreationClassName SystemCreationClassName");
                    IManagedInstance managementPresenceRemoteSAPInstance = managementPresenceRemoteSAPRef.Get();
                    if (managementPresenceRemoteSAPInstance.GetProperty("AccessInfo").ToString().CompareTo(mpsAddress) == 0)
                    {
                        return managementPresenceRemoteSAPRef;
                    }
                }
            }
            catch (WsmanUnreachableException e)
            {
                // Swallowed cases fall through to the null return, the same as no match.
                if (!e.Message.Contains(NO_ROUTE_EXCEPTION_MESSAGE) && Utils.Utils.CompareVersions(amtInstanceManager.MajorVersion + "." + amtInstanceManager.MinorVersion, "5.0") >= 0)
                {
                    throw new RemoteAccessManageabiltyException("Failed to get MPSs Collection", "GetMPSReference", machineAddress,
                        RemoteAccessFailures.GeneralError, "Check the connetion with the Intel AMT platform", e);
                }
            }
            catch (Exception e)
            {
                throw new RemoteAccessManageabiltyException("Failed to get MPSs Collection", "GetMPSReference", machineAddress,
                    RemoteAccessFailures.GeneralError, "Check the connetion with the Intel AMT platform", e);
            }
            // Null means no MPS has this address. Callers then either create one or throw
            // DoesNotExist.
            return null;
        }

        /// <summary>
        /// Create or update the target MPS according to trigger details
        /// </summary>
        /// <param name="trigger">The trigger the target MPS/s should support</param>
        /// <param name="primaryMPS">If the trigger is configured with exists MPS this   
        /// parameters should be null, Otherwise it contains the MPS details of the new MPS</param>
        /// <param name="secondaryMPS">If the trigger is configured with exists MPS this   
        /// parameters should be null, Otherwise it contains the MPS details of the new MPS</param>
        /// <param name="primaryManagementPresenceRemoteSAPRef">Primary MPS pointer</param>
        /// <param name="newPrimaryMps">Is the primary MPS new</param>
        /// <param name="secondaryManagementPresenceRemoteSAPRef">Secondary MPS pointer</param>
        /// <param name="newSecondaryMps">Is the secondary MPS new</param>
        private void CreateOrUpdateMPSs(RemoteAccess.Trigger trigger, RemoteAccess.MPS? primaryMPS, RemoteAccess.MPS? secondaryMPS,
            out IManagedReference primaryManagementPresenceRemoteSAPRef, out bool newPrimaryMps,
            out IManagedReference secondaryManagementPresenceRemoteSAPRef, out bool newSecondaryMps)
        {
            // Both flags start false, so an MPS that is only looked up is never treated as new and
            // never removed on rollback.
            newPrimaryMps = newSecondaryMps = false;

            if (primaryMPS != null)
            {
                try
                {
                    newPrimaryMps = CreateOrUpdateSingleMPS(primaryMPS.Value, out primaryManagementPresenceRemoteSAPRef);
                }
                catch (RemoteAccessManageabiltyException e)
                {
                    // Passes e.InnerException rather than e, so the rethrown exception keeps only
                    // the underlying cause.
                    throw new RemoteAccessManageabiltyException(e.Message, "CreateOrUpdateMPSs", machineAddress,
                        e.Failure, e.Tip, e.InnerException);
                }
            }
            // Search the MPS that will be used with the trigger
            else
            {
                // Without a supplied primary MPS, the trigger's first address must name an
                // existing MPS.
                primaryManagementPresenceRemoteSAPRef = GetMPSRef(trigger.MPServersAddress[0]);
                if (primaryManagementPresenceRemoteSAPRef == null)
                {
                    throw new RemoteAccessManageabiltyException("MPS with " + trigger.MPServersAddress[0] + " does not exist", "CreateTrigger", machineAddress,
                        RemoteAccessFailures.DoesNotExist, string.Empty);
                }
            }

            if (secondaryMPS != null)
            {
                try
                {
                    newSecondaryMps = CreateOrUpdateSingleMPS(secondaryMPS.Value, out secondaryManagementPresenceRemoteSAPRef);
                }
                catch (RemoteAccessManageabiltyException e)
                {
                    throw new RemoteAccessManageabiltyException(e.Message, "CreateOrUpdateMPSs", machineAddress,
                        e.Failure, e.Tip, e.InnerException);
                }
            }
            else if (!string.IsNullOrEmpty(trigger.MPServersAddress[1]))
            {
                // An existing secondary MPS is required only when the trigger carries a non-empty
                // second address.
                secondaryManagementPresenceRemoteSAPRef = GetMPSRef(trigger.MPServersAddress[1]);
                if (secondaryManagementPresenceRemoteSAPRef == null)
                {
                    throw new RemoteAccessManageabiltyException("MPS with " + trigger.MPServersAddress[1] + " does not exist", "CreateTrigger", machineAddress,
                        RemoteAccessFailures.DoesNotExist, string.Empty);
                }
            }
            else
            {
                // A null reference later makes CreateTrigger send a single MpServer value.
                secondaryManagementPresenceRemoteSAPRef = null;
            }
        }

        /// <summary>
        /// Returns true only when a new MPS was created. When an MPS with the same address exists,
        /// it is replaced through UpdateMPS, whose returned reference overwrites the out value
        /// because the old one is deleted. False is returned in that case, so rollback in
        /// CreateTrigger never removes it.
        /// </summary>
        private bool CreateOrUpdateSingleMPS(RemoteAccess.MPS mps,
             out IManagedReference ManagementPresenceRemoteSAPRef)
        {
            ManagementPresenceRemoteSAPRef = GetMPSRef(mps.Address);
            if (ManagementPresenceRemoteSAPRef != null)
            {
                ManagementPresenceRemoteSAPRef = UpdateMPS(ManagementPresenceRemoteSAPRef, mps);
                return false;
            }
            
            ManagementPresenceRemoteSAPRef = CreateMPS(mps);
            return true;
        }

        /// <summary>
        /// Create trigger according to requested details
        /// </summary>
        /// <param name="trigger">Trigger details</param>
        /// <param name="primaryManagementPresenceRemoteSAPRef">Primary MPS pointer</param>
        /// <param name="newPrimaryMps">Is the primary MPS new</param>
        /// <param name="secondaryManagementPresenceRemoteSAPRef">Secondary MPS pointer</param>
        /// <param name="newSecondaryMps">Is the secondary MPS new</param>
        private void CreateTrigger(RemoteAccess.Trigger trigger, IManagedReference primaryManagementPresenceRemoteSAPRef, bool newPrimaryMps,
            IManagedReference secondaryManagementPresenceRemoteSAPRef, bool newSecondaryMps)
        {
            // The service instance is selected by its fixed Name.
            IManagedReference IMRRemoteAccessService =
                    Connection.NewReference("SELECT * FROM AMT_RemoteAccessService WHERE Name='Intel(r) AMT Remote Access Service'");
            // configure trigger 
            IManagedInstance IMAddRemoteAccessPolicyRule = IMRRemoteAccessService.CreateMethodInput("AddRemoteAccessPolicyRule");
            // Trigger is sent as the numeric value of the trigger type enum.
            IMAddRemoteAccessPolicyRule.SetProperty("Trigger", ((uint)trigger.TriggerType).ToString());
            // TunnelLifeTime is kept in minutes on the Trigger and sent in seconds: 5 becomes 300.
            // GetTrigger divides by 60 when reading it back.
            IMAddRemoteAccessPolicyRule.SetProperty("TunnelLifeTime", (trigger.TunnelLifeTime * 60).ToString());
            // define specific properties for each kind of trigger
            RemoteAccess.PeriodicTrigger performanceTrigger = trigger as RemoteAccess.PeriodicTrigger;
            // Only periodic triggers carry ExtendedData. PeriodicInterval is encoded when set;
            // otherwise DailyInterval.Value is read, which throws InvalidOperationException if it
            // is also unset.
            if (performanceTrigger != null)
            {
                IMAddRemoteAccessPolicyRule.SetProperty("ExtendedData",
                    performanceTrigger.PeriodicInterval.HasValue ? ConvertTimeSpanToBase64(performanceTrigger.PeriodicInterval.Value) :
                    ConvertDailyIntervalToBase64(performanceTrigger.DailyInterval.Value));
            }

            // SetProperty writes the first MpServer value and AddProperty appends a second, so the
            // rule gets its primary MPS first and then its secondary.
            IMAddRemoteAccessPolicyRule.SetProperty("MpServer", primaryManagementPresenceRemoteSAPRef);

            if (secondaryManagementPresenceRemoteSAPRef != null)
            {
                IMAddRemoteAccessPolicyRule.AddProperty("MpServer", secondaryManagementPresenceRemoteSAPRef);
            }
            try
            {
                IMAddRemoteAccessPolicyRule = IMRRemoteAccessService.InvokeMethod(IMAddRemoteAccessPolicyRule);
            }
            catch (Exception e)
            {
                // Only MPSs created for this call are removed; MPSs that were found or updated
                // stay.
                RemoveNewMps(primaryManagementPresenceRemoteSAPRef, newPrimaryMps, secondaryManagementPresenceRemoteSAPRef, newSecondaryMps);
                throw new RemoteAccessManageabiltyException("Failed to create the " + trigger.TriggerType + " trigger", "CreateTrigger",
                    machineAddress, RemoteAccessFailures.GeneralError, string.Empty, e);
            }
            uint rv = Convert.ToUInt32(IMAddRemoteAccessPolicyRule.GetProperty("ReturnValue").ToString());
            if (rv != 0)
            {
                RemoveNewMps(primaryManagementPresenceRemoteSAPRef, newPrimaryMps, secondaryManagementPresenceRemoteSAPRef,
                    newSecondaryMps);
                // The code treats 2058 as an identical trigger that already exists and reports it
                // as DuplicateTrigger.
                if (rv == 2058)
                {
                    throw new RemoteAccessManageabiltyException("Duplicate triggers. Cannot request exactly the same trigger twice", "CreateTrigger",
                        machineAddress, RemoteAccessFailures.DuplicateTrigger, string.Empty);
                }
                throw new RemoteAccessManageabiltyException("Failed to create the " + trigger.TriggerType + " trigger", "CreateTrigger",
                    machineAddress, RemoteAccessFailures.GeneralError, string.Empty);
            }
        }

        /// <summary>
        /// Rollback used by CreateTrigger. Errors are dropped so that the original failure is the
        /// one reported.
        /// </summary>
        private void RemoveNewMps(IManagedReference primaryManagementPresenceRemoteSAPRef, bool newPrimaryMps,
            IManagedReference secondaryManagementPresenceRemoteSAPRef, bool newSecondaryMps)
        {
            try
            {
                if (newPrimaryMps)
                {
                    RemoveMPS(primaryManagementPresenceRemoteSAPRef);
                }
                if (newSecondaryMps)
                {
                    RemoveMPS(secondaryManagementPresenceRemoteSAPRef);
                }
            }
            //We don't need to check if there are exceptions on remove because we are in error mode
            catch { }
        }

        /// <summary>
        /// Update a requested MPS
        /// </summary>
        /// <param name="oldMPSRef">The MPS that you want to update</param>
        /// <param name="newMPSDetails">The new details for the MPS</param>
        IManagedReference UpdateMPS(IManagedReference oldMPSRef, RemoteAccess.MPS newMPSDetails)
        {
            // Replaces an MPS in three steps: it creates the new one first, moves every rule
            // association from the old reference to it, and deletes the old MPS last, after the
            // rules have been repointed.
            IManagedReference newMPSRef;

            // 1. Check If we can create a new MPS - if the maximum limit has been reached search for unused MPSs
            try
            {
                newMPSRef = CreateMPS(newMPSDetails);
            }
            catch (RemoteAccessManageabiltyException e)
            {
                // CreateMPS has already tried SearchUnusedMPS once before throwing this failure.
                // The search is repeated here, and if it still finds nothing, triggers are removed
                // and recreated instead.
                if (e.Failure == RemoteAccessFailures.MPSMaxLimitReached)
                {
                    newMPSRef = SearchUnusedMPS(newMPSDetails);
                    if (newMPSRef == null)
                    {
                        // That path returns its own reference, so the repointing and deletion
                        // below are skipped.
                        return UpdateMPSWithMaxLimit(oldMPSRef, newMPSDetails);

                    }
                }
                else
                {
                    throw new RemoteAccessManageabiltyException("Failed to update the requested MPS", "UpdateMPS", machineAddress,
                        e.Failure, e.Tip, e);
                }
            }
            // 2. Update the new MPS Pointer on all triggers that used it
            IManagedReference managedElementRef = Connection.NewReference("AMT_RemoteAccessPolicyAppliesToMPS");
            // The selector limits the association enumeration to rules bound to the old MPS.
            managedElementRef.AddSelector("ManagedElement", oldMPSRef);
            try
            {
                try
                {
                    IWsmanEnumeration enumerate = managedElementRef.Enumerate("http://schemas.dmtf.org/wbem/wsman/1/wsman/SelectorFilter", null);
                    foreach (IWsmanItem item in enumerate)
                    {
                        IManagedInstance instance = item.Object;
                        // Only associations whose PolicySet is a remote access policy rule are
                        // rewritten.
                        if (instance.GetProperty("PolicySet").IsA("AMT_RemoteAccessPolicyRule"))
                        {
                            // The reference keyed on both PolicySet and ManagedElement is taken
                            // before ManagedElement changes. Put then addresses the existing
                            // association while its body carries the new MPS.
                            managedElementRef = instance.ToReference("PolicySet ManagedElement");
                            instance.SetProperty("ManagedElement", newMPSRef);
                            managedElementRef.Put(instance);
                        }
                    }
                }
                catch (WsmanUnreachableException e)
                {
                    // As in the other enumerations, a no-route error, or an unreachable error when
                    // CompareVersions returns below zero, counts as no associations, and the old
                    // MPS is still removed.
                    if (!e.Message.Contains(NO_ROUTE_EXCEPTION_MESSAGE) && Utils.Utils.CompareVersions(amtInstanceManager.MajorVersion + "." + amtInstanceManager.MinorVersion, "5.0") >= 0)
                    {
                        throw new RemoteAccessManageabiltyException("Failed to update the MPS parameters", "UpdateMPS", machineAddress,
                            RemoteAccessFailures.GeneralError, string.Empty, e);
                    }
                }

                // 3. Remove the old MPS
                RemoveMPS(oldMPSRef);
                return newMPSRef;
            }
            catch (Exception e)
            {
                // Any failure in repointing or deleting is reported as GeneralError, including
                // RemoveMPS's own exception.
                throw new RemoteAccessManageabiltyException("Failed to update the MPS parameters", "UpdateMPS", machineAddress,
                    RemoteAccessFailures.GeneralError, string.Empty, e);
            }
        }

        /// <summary>
        /// Used when no MPS slot can be freed. Every trigger whose primary or secondary address
        /// equals the old MPS's AccessInfo is saved and deleted, and then the old MPS is deleted;
        /// the triggers go first because RemoveMPS fails while rules still use the MPS. Each saved
        /// trigger is then recreated through the public CreateTrigger with newMPSDetails as its
        /// primary. The first recreation creates the new MPS, and later ones find it by address and
        /// pass through CreateOrUpdateSingleMPS. The final lookup by address gives the returned
        /// reference.
        /// </summary>
        IManagedReference UpdateMPSWithMaxLimit(IManagedReference oldMPSRef, RemoteAccess.MPS newMPSDetails)
        {
            Collection<RemoteAccess.Trigger> triggers = new Collection<RemoteAccess.Trigger>();
            string oldMPSAddress = oldMPSRef.Get().GetProperty("AccessInfo").ToString();
            // 1. Get triggers and remove all of them
            foreach (RemoteAccess.Trigger trigger in GetAllTriggersDetails())
            {
                // The second address is compared only when the list has one and it is not null or
                // empty.
                if (trigger.MPServersAddress[0].CompareTo(oldMPSAddress) == 0 ||
                    ((trigger.MPServersAddress.Count > 1) &&
                    !string.IsNullOrEmpty(trigger.MPServersAddress[1]) &&
                    trigger.MPServersAddress[1].CompareTo(oldMPSAddress) == 0))
                {
                    triggers.Add(trigger);
                    IManagedReference remoteAccessPolicyRuleRef;
                    List<IManagedReference> managementPresenceRemoteSAPRef;
                    RemoveTrigger(trigger.TriggerType, out remoteAccessPolicyRuleRef, out managementPresenceRemoteSAPRef);
                }
            }

            // 2. Remove old MPS
            RemoveMPS(oldMPSRef);

            // 3. Create all triggers with the new MPS
            foreach (RemoteAccess.Trigger trigger in triggers)
            {
                CreateTrigger(trigger, newMPSDetails, null);
            }
            return GetMPSRef(newMPSDetails.Address);
        }

        /// <summary>
        /// Search for unused MPS. If found, remove this MPS and configure the new MPS.
        /// </summary>
        /// <param name="mpsDetails">New MPS details</param>
        /// <returns>Pointer to the new MPS</returns>
        IManagedReference SearchUnusedMPS(RemoteAccess.MPS mpsDetails)
        {
            IManagedReference remoteAccessPolicyRuleRef;

            // Select the requested ManagementPresenceRemoteSAP object
            IManagedReference IMRManagementPresenceRemoteSAP
                = Connection.NewReference("AMT_ManagementPresenceRemoteSAP");
            // Each MPS is checked for rule associations. The first one with none is deleted and
            // CreateMPS is called again for mpsDetails, so each call frees room for at most one
            // new MPS.
            IWsmanEnumeration iWsmanEnumeration =  IMRManagementPresenceRemoteSAP.Enumerate(
                "http://schemas.dmtf.org/wbem/wsman/1/wsman/SelectorFilter", null);

            foreach (IWsmanItem iWsmanItem in iWsmanEnumeration)
            {
                bool unusedMPS = false;
                IManagedInstance managementPresenceRemoteSAPInstance = iWsmanItem.Object;
                IMRManagementPresenceRemoteSAP =
                    managementPresenceRemoteSAPInstance.ToReference("Name SystemName CreationClassName SystemCreationClassName");
                remoteAccessPolicyRuleRef = Connection.NewReference("AMT_RemoteAccessPolicyAppliesToMPS");
                // Selects associations that have this MPS as ManagedElement; an empty result means
                // no rule uses it.
                remoteAccessPolicyRuleRef.AddSelector("ManagedElement", IMRManagementPresenceRemoteSAP);
                try
                {
                    IWsmanEnumeration enumerate = remoteAccessPolicyRuleRef.Enumerate("http://schemas.dmtf.org/wbem/wsman/1/wsman/SelectorFilter", null);
                    if (!enumerate.HasNext)
                    {
                        unusedMPS = true;
                    }
                }
                catch (WsmanUnreachableException e)
                {
                    // A no-route error, or an unreachable error when CompareVersions returns below
                    // zero, marks the MPS as unused, because the code reads these as an empty
                    // association list.
                    if (!e.Message.Contains(NO_ROUTE_EXCEPTION_MESSAGE) && Utils.Utils.CompareVersions(amtInstanceManager.MajorVersion + "." + amtInstanceManager.MinorVersion, "5.0") >= 0)
                    {
                        throw new RemoteAccessManageabiltyException("Failed to find unused MPSs", "SearchUnusedMPS",
                            machineAddress, RemoteAccessFailures.GeneralError, string.Empty, e);
                    }
                    else
                    {
                        unusedMPS = true;
                    }
                }

                if (unusedMPS)
                {
                    // The unused MPS is deleted directly rather than through RemoveMPS, so its
                    // certificate is not passed to the certificate manager for removal.
                    IMRManagementPresenceRemoteSAP.Delete();
                    IManagedReference newMPSRef = CreateMPS(mpsDetails);
                    return newMPSRef;
                }
            }
            // Null means no MPS without rule associations was found.
            return null;
        }

        /// <summary>
        /// Convert daily interval to Base64 
        /// </summary>
        /// <param name="dailyInterval">The time the trigger should be refresh everyday</param>
        /// <returns>Time interval Base64 string</returns>
        string ConvertDailyIntervalToBase64(RemoteAccess.DailyInterval dailyInterval)
        {
            // Builds three words: DAILY_INTERVAL, the hour and the minutes. Example: 13:30 gives
            // "1", "13" and "30", which become the 12 bytes 00 00 00 01 00 00 00 0D 00 00 00 1E
            // before Base64.
            string[] args = new string[3];
            args[0] = DAILY_INTERVAL;
            args[1] = dailyInterval.Hour.ToString();
            args[2] = dailyInterval.Minutes.ToString();
            return ConvertIntervalToBase64(args);
        }

        /// <summary>
        /// Convert input array to Base64 
        /// </summary>
        /// <param name="args">Array of time parameters</param>
        /// <returns>Time interval Base64 string</returns>
        string ConvertIntervalToBase64(string[] args)
        {
            try
            {
                // The buffer holds four bytes per argument. Two arguments give 8 bytes and three
                // give 12; GetTrigger uses these lengths to tell periodic data from daily data.
                Byte[] BcdArray = new Byte[args.Length * 4];
                int rIndex = 0;
                for (int argNum = 0; argNum < args.Length; argNum++)
                {
                    // A negative, fractional or out-of-range string fails UInt32.Parse, and the
                    // catch below reports it.
                    UInt32 BCD = UInt32.Parse(args[argNum]);
                    Byte[] temp = BitConverter.GetBytes(BCD);
                    // BitConverter.GetBytes follows host byte order; reversing it gives
                    // most-significant-first on a little-endian host. Example: 3600 becomes 00 00
                    // 0E 10.
                    Array.Reverse(temp);
                    BcdArray[rIndex++] = temp[0];
                    BcdArray[rIndex++] = temp[1];
                    BcdArray[rIndex++] = temp[2];
                    BcdArray[rIndex++] = temp[3];
                }
                string base64String = Convert.ToBase64String(BcdArray, 0, rIndex);
                return base64String;
            }
            catch
            {
                // Every conversion failure becomes this GeneralError exception, without the
                // original cause attached.
                throw new RemoteAccessManageabiltyException("Invalid argument. Failed to convert the time interval to Base64 string",
                    "ConvertTimeIntervalToBase64", machineAddress, RemoteAccessFailures.GeneralError, string.Empty);
            }
        }

        /// <summary>
        /// Convert timespan to Base64
        /// </summary>
        /// <param name="timeSpan">The time interval the trigger should be refresh</param>
        /// <returns>Time interval Base64 string</returns>
        string ConvertTimeSpanToBase64(TimeSpan timeSpan)
        {
            // Builds two words: PERIODIC_INTERVAL, then the seconds. Example: one hour gives "0"
            // and "3600", encoded as 00 00 00 00 00 00 0E 10. A TimeSpan with a fractional seconds
            // count produces text that UInt32.Parse rejects.
            string[] args = new string[2];
            args[0] = PERIODIC_INTERVAL;
            args[1] = timeSpan.TotalSeconds.ToString();
            return ConvertIntervalToBase64(args);
        }

        /// <summary>
        /// Convert specific enumerator to UserInitiatedPermission 
        /// </summary>
        /// <param name="enabledState">Enumerator from service object</param>
        /// <returns>User permission</returns>
        static RemoteAccess.UserInitiatedPermission GetUserInitiatedPermissions(string enabledState)
        {
            // Maps the service's EnabledState strings 32768 through 32771 onto the four
            // permissions. Any other string yields DisableAll.
            switch (enabledState)
            {
                case "32768":
                    return RemoteAccess.UserInitiatedPermission.DisableAll;
                case "32769":
                    return RemoteAccess.UserInitiatedPermission.EnableFromBiosOnly;
                case "32770":
                    return RemoteAccess.UserInitiatedPermission.EnableFromOperationSystemOnly;
                case "32771":
                    return RemoteAccess.UserInitiatedPermission.EnableAll;
                default:
                    return RemoteAccess.UserInitiatedPermission.DisableAll;
            }
        }

        /// <summary>
        /// Convert extendedDate from daily alert trigger to daily interval 
        /// </summary>
        /// <param name="extendedData">The extended data for alert trigger</param>
        /// <returns>Return TriggerDailyInterval object</returns>
        static RemoteAccess.DailyInterval ConvertFromBase64ToDailyInterval(string extendedData)
        {
            // Reads three big-endian words back from the 12 bytes written by
            // ConvertDailyIntervalToBase64. The first word is read but not used, and data shorter
            // than 12 bytes throws IndexOutOfRangeException.
            Byte[] base64Array = Convert.FromBase64String(extendedData);
            // Split the array into the target format
            Byte[] tempBytesArray = new Byte[4];
            uint[] splitArray = new uint[3];
            int byteIndex = 0;
            for (int timeIndex = 0; timeIndex < 3; timeIndex++)
            {
                int index = 0;
                for (int j = byteIndex + 4; byteIndex < j; byteIndex++)
                {
                    tempBytesArray[index++] = base64Array[byteIndex];
                }
                // Reverse turns the stored most-significant-first bytes back into the order
                // BitConverter.ToUInt32 expects on a little-endian host, and each pass refills the
                // same buffer. Example: 00 00 00 0D reads as 13.
                Array.Reverse(tempBytesArray);
                splitArray[timeIndex] = BitConverter.ToUInt32(tempBytesArray, 0);
            }

            // Words 1 and 2 become the hour and the minutes.
            RemoteAccess.DailyInterval dailyInterval = new RemoteAccess.DailyInterval(splitArray[1], splitArray[2]);
            return dailyInterval;
        }

        /// <summary>
        /// Removed the selected ManagementPresenceRemoteSAP 
        /// </summary>
        /// <param name="managementPresenceRemoteSAPRef">Selected ManagementPresenceRemoteSAP Reference</param>
        void RemoveMPS(IManagedReference managementPresenceRemoteSAPRef)
        {
            try
            {
                // Stays null when certificates are managed manually or when the lookup fails;
                // either way, certificate removal is skipped.
                IManagedReference IMRAssociatedCertificateRef = null;
                // Remove the certificate from the AMT sub system only if it handle by the HLAPI
                if (!amtInstanceManager.Config.CertificateManagement.ManageCertificateManually)
                {
                    try
                    {
                        // Get the certificate of the selected management presence remote SAP 
                        IMRAssociatedCertificateRef = GetAssociatedCertificate(managementPresenceRemoteSAPRef);
                    }
                    catch { }
                }

                // Delete the management presence remote SAP
                managementPresenceRemoteSAPRef.Delete();

                // Remove the certificate from the AMT sub system only if it handle by the HLAPI
                try
                {
                    if (IMRAssociatedCertificateRef != null)
                    {
                        // The handle is whatever follows the last colon and the space after it.
                        // For an InstanceID ending in "Handle: 7" this yields "7", which matches
                        // the format CreateMPS builds.
                        string indexStr = IMRAssociatedCertificateRef.Get().GetProperty("InstanceID").ToString();
                        amtInstanceManager.ConfigManager.CertificateManagementManager.RemoveCertificate(indexStr.Substring(indexStr.LastIndexOf(":") + 2));
                    }
                }
                catch { }
            }
            catch (WsmanException e)
            {
                // A delete failure whose message mentions locking problems is reported as the MPS
                // still being used by triggers. Every other WS-Management failure is a general
                // delete failure.
                if (e.Message.Contains("locking problems"))
                {
                    throw new RemoteAccessManageabiltyException("Cannot delete the requested MPS - there are triggers that use it",
                        "RemoveMPS", machineAddress, RemoteAccessFailures.GeneralError, string.Empty);
                }
                else
                {
                    throw new RemoteAccessManageabiltyException("Failed to delete the requested MPS", "RemoveMPS", machineAddress,
                        RemoteAccessFailures.GeneralError, string.Empty, e);
                }
            }
        }

        /// <summary>
        /// Gets the client certificate that associated with the given ManagementPresenceRemoteSAP
        /// </summary>
        /// <param name="managementPresenceRemoteSAPRef">Selected ManagementPresenceRemoteSAP Reference</param>
        /// <returns>A pointer to the client certificate</returns>
        IManagedReference GetAssociatedCertificate(IManagedReference managementPresenceRemoteSAPRef)
        {
            // Returns the first credential-context element that is an AMT_PublicKeyCertificate.
            // Username/password MPSs and swallowed unreachable errors give null.
            IManagedReference credentialContextRef;
            try
            {
                // Get the client certificate (if exist) from the AMT_RemoteAccessCredentialContext object
                credentialContextRef = Connection.NewReference("AMT_RemoteAccessCredentialContext");
                credentialContextRef.AddSelector("ElementProvidingContext", managementPresenceRemoteSAPRef);
                try
                {
                    foreach (IWsmanItem item in credentialContextRef.Enumerate("http://schemas.dmtf.org/wbem/wsman/1/wsman/SelectorFilter", null))
                    {
                        if (item.Object.GetProperty("ElementInContext").IsA("AMT_PublicKeyCertificate"))
                        {
                            return item.Object.GetProperty("ElementInContext").Ref;
                        }
                    }
                }
                catch (WsmanUnreachableException e)
                {
                    if (!e.Message.Contains(NO_ROUTE_EXCEPTION_MESSAGE) && Utils.Utils.CompareVersions(amtInstanceManager.MajorVersion + "." + amtInstanceManager.MinorVersion, "5.0") >= 0)
                    {
                        throw new RemoteAccessManageabiltyException("Failed to get associated certificate", "GetAssociatedCertificate", machineAddress,
                            RemoteAccessFailures.GeneralError, string.Empty, e);
                    }
                }
            }
            catch (WsmanException e)
            {
                throw new RemoteAccessManageabiltyException("Failed to get associated certificate", "GetAssociatedCertificate", machineAddress,
                    RemoteAccessFailures.GeneralError, string.Empty, e);
            }
            return null;
        }

        /// <summary>
        /// Return pointers to the requested trigger, ManagementPresenceRemoteSAPs that associated with the trigger
        /// </summary>
        /// <param name="triggerType">Trigger type</param>
        /// <param name="remoteAccessPolicyRuleRef">Trigger pointer</param>
        /// <param name="managementPresenceRemoteSAPRef">ManagementPresenceRemoteSAPs that associated with the trigger</param>
        void GetSelectedTriggerRef(RemoteAccess.TriggerType triggerType, out IManagedReference remoteAccessPolicyRuleRef,
            out List<IManagedReference> managementPresenceRemoteSAPRef)
        {
            // Both outputs start empty, so when no rule has this trigger value the caller sees a
            // null rule reference and an empty list.
            remoteAccessPolicyRuleRef = null;
            managementPresenceRemoteSAPRef = new List<IManagedReference>();
            IManagedReference IMRManagementPresenceRemoteSAP = Connection.NewReference("AMT_RemoteAccessPolicyAppliesToMPS");
            try
            {
                IWsmanEnumeration enumerate = IMRManagementPresenceRemoteSAP.Enumerate(
                    "http://schemas.dmtf.org/wbem/wsman/1/wsman/SelectorFilter", null);
                foreach (IWsmanItem item in enumerate)
                {
                    IManagedInstance instance = item.Object;
                    IManagedInstance policyInstance = instance.GetProperty("PolicySet").Ref.Get();
                    // Compared as decimal strings against the enum's numeric value.
                    if (policyInstance.GetProperty("Trigger").ToString().CompareTo(((uint)triggerType).ToString()) == 0)
                    {
                        // Each match overwrites the rule reference and appends its MPS, primary
                        // first in enumeration order. The scan stops once two MPSs are collected.
                        remoteAccessPolicyRuleRef = policyInstance.ToReference("PolicyRuleName CreationClassName SystemName SystemCreationClassName");
                        managementPresenceRemoteSAPRef.Add(item.Object.GetProperty("ManagedElement").Ref);
                        if (managementPresenceRemoteSAPRef.Count == 2)
                        {
                            break;
                        }
                    }
                }
            }
            catch (WsmanUnreachableException e)
            {
                // Swallowed cases leave the outputs as they were filled so far.
                if (!e.Message.Contains(NO_ROUTE_EXCEPTION_MESSAGE) && Utils.Utils.CompareVersions(amtInstanceManager.MajorVersion + "." + amtInstanceManager.MinorVersion, "5.0") >= 0)
                {
                    throw new RemoteAccessManageabiltyException("Failed to get the selected trigger reference", "GetSelectedTriggerRef",
                        machineAddress, RemoteAccessFailures.GeneralError, "Check the connection with the Intel AMT machine", e);
                }
            }
            catch (Exception e)
            {
                throw new RemoteAccessManageabiltyException("Failed to get the selected trigger reference", "GetSelectedTriggerRef", machineAddress,
                    RemoteAccessFailures.GeneralError, "Check the connection with the Intel AMT machine", e);
            }
        }

        /// <summary>
        /// Create Trigger object with all the trigger details
        /// </summary>
        /// <param name="remoteAccessPolicyRuleInstance">Selected trigger</param>
        /// <param name="MPSsAddress">Addresses of the MPSs that associated with the selected trigger</param>
        /// <returns>Trigger object</returns>
        RemoteAccess.Trigger GetTrigger(IManagedInstance remoteAccessPolicyRuleInstance, List<string> MPSsAddress)
        {
            // Read only for user-initiated triggers, whose permissions come from the service's
            // EnabledState.
            IManagedReference IMRServiceRef = Connection.NewReference(
                "SELECT * FROM AMT_UserInitiatedConnectionService WHERE Name='Intel(r) AMT User Initiated Connection Service'");
            RemoteAccess.Trigger trigger = null;

            try
            {
                // Get trigger data according to the trigger type
                switch (remoteAccessPolicyRuleInstance.GetProperty("PolicyRuleName").ToString())
                {
                    case "User Initiated":
                        IManagedInstance remoteAccessUserInitiatedServiceInstance = IMRServiceRef.Get();
                        // TunnelLifeTime comes back in seconds and is divided by 60: 300 gives 5
                        // minutes, and integer division drops any remainder.
                        trigger = new RemoteAccess.UserInitiatedTrigger(Convert.ToUInt32(remoteAccessPolicyRuleInstance.GetProperty("TunnelLifeTime").ToString()) / 60,
                            GetUserInitiatedPermissions(remoteAccessUserInitiatedServiceInstance.GetProperty("EnabledState").ToString()));
                        break;
                    case "Alert":
                        trigger = new RemoteAccess.AlertTrigger(Convert.ToUInt32(remoteAccessPolicyRuleInstance.GetProperty("TunnelLifeTime").ToString()) / 60);
                        break;
                    case "Periodic":
                        // The decoded byte length chooses the kind: 8 bytes (two words) is an
                        // interval in seconds, and any other length is read as daily data.
                        string extendedData = remoteAccessPolicyRuleInstance.GetProperty("ExtendedData").ToString();
                        //If lengh = 8 it is periodic with periodic interval otherwise it is daily with daily interval
                        if (Convert.FromBase64String(extendedData).Length == 8)
                        {
                            trigger = new RemoteAccess.PeriodicTrigger(Convert.ToUInt32(
                                remoteAccessPolicyRuleInstance.GetProperty("TunnelLifeTime").ToString()) / 60,
                                    ConvertFromBase64ToTimeSpan(extendedData));
                        }
                        else
                        {
                            trigger = new RemoteAccess.PeriodicTrigger(Convert.ToUInt32(
                                remoteAccessPolicyRuleInstance.GetProperty("TunnelLifeTime").ToString()) / 60,
                                    ConvertFromBase64ToDailyInterval(extendedData));
                        }
                        break;
                }
                // A rule name other than the three cases leaves trigger null, so this assignment
                // throws and the catch reports GeneralError.
                trigger.MPServersAddress[0] = MPSsAddress[0];
                // A missing second address is stored as null.
                trigger.MPServersAddress[1] = MPSsAddress.Count > 1 ? MPSsAddress[1] : null;
            }
            catch (Exception ex)
            {
                throw new RemoteAccessManageabiltyException("Failed to get the trigger", "GetTrigger", machineAddress,
                    RemoteAccessFailures.GeneralError, "Check the connection with the Intel AMT machine", ex);
            }
            return trigger;
        }

        /// <summary>
        /// Convert extendedData from periodic trigger to time span 
        /// </summary>
        /// <param name="extendedData">The extended data for periodic trigger</param>
        /// <returns>Return TimeSpan object</returns>
        static TimeSpan ConvertFromBase64ToTimeSpan(string extendedData)
        {
            // Reads two big-endian words; the first is ignored and the second is the number of
            // seconds. Example: 00 00 00 00 00 00 0E 10 gives 3600.
            Byte[] base64Array = Convert.FromBase64String(extendedData);
            // Split the array into the target format
            Byte[] tempBytesArray = new Byte[4];
            uint[] splitArray = new uint[2];
            int byteIndex = 0;
            for (int timeIndex = 0; timeIndex < 2; timeIndex++)
            {
                int index = 0;
                for (int j = byteIndex + 4; byteIndex < j; byteIndex++)
                {
                    tempBytesArray[index++] = base64Array[byteIndex];
                }
                Array.Reverse(tempBytesArray);
                splitArray[timeIndex] = BitConverter.ToUInt32(tempBytesArray, 0);
            }

            // The TimeSpan constructor normalizes the seconds, so 3600 becomes one hour.
            return new TimeSpan(0, 0, (int)splitArray[1]);
        }

        /// <summary>
        /// Remove the requested trigger 
        /// </summary>
        /// <param name="triggerType">The type of the requested trigger</param>
        /// <param name="remoteAccessPolicyRuleRef">Trigger pointer</param>
        /// <param name="managementPresenceRemoteSAPRef">ManagementPresenceRemoteSAPs that associated with the trigger</param>
        void RemoveTrigger(RemoteAccess.TriggerType triggerType, out IManagedReference remoteAccessPolicyRuleRef,
            out List<IManagedReference> managementPresenceRemoteSAPRef)
        {
            try
            {
                // Only the rule is deleted here. The out list lets callers decide what happens to
                // its MPSs.
                GetSelectedTriggerRef(triggerType, out remoteAccessPolicyRuleRef, out managementPresenceRemoteSAPRef);
                if (remoteAccessPolicyRuleRef != null)
                {
                    remoteAccessPolicyRuleRef.Delete();
                }
                else
                {
                    throw new RemoteAccessManageabiltyException("The type of trigger doesn't exist",
                        "RemoveTrigger", machineAddress, RemoteAccessFailures.DoesNotExist, "");
                }
            }
            catch (RemoteAccessManageabiltyException e)
            {
                // Gives this method's name to the DoesNotExist thrown above and to failures from
                // GetSelectedTriggerRef, keeping their category and tip.
                throw new RemoteAccessManageabiltyException(e.Message, "RemoveTrigger", machineAddress, e.Failure, e.Tip, e);
            }
            catch (Exception e)
            {
                throw new RemoteAccessManageabiltyException("Failed to remove the requested trigger", "RemoveTrigger", machineAddress,
                    RemoteAccessFailures.GeneralError, "Check the connection with the AMT machine", e);
            }
        }
        #endregion Private Members
    }
}
