using System;
using System.Collections.ObjectModel;
using System.Security;
using System.Text;
using System.Xml;

using HLAPI;
using HLAPI.Events.WSEvents;
using Intel.Management.Wsman;
using Intel.Manageability.Events;
using Intel.Manageability.Impl;
using Intel.Manageability;
using Intel.Manageability.Utils;
using Intel.Manageability.Exceptions;

namespace HLAPI.Implementation.CimFrameworkSPIImpl
{
    /// <summary>
    /// This class provides the functionally of the WS Events management over WS_MAN protocol
    /// </summary>
    class WSEventsWSMAN:IWSEventsInternal
    {
        #region Constants
        /// <summary>
        /// The specific exception message we get when trying to get invalid item
        /// </summary>
        private const string NOT_EXIST_EXCEPTION = "No route can be determined to reach the destination role defined by the WSAddressing To.";
        /// <summary>
        /// Norhmally the Maximum length of the URL is Inside the HTTP header
        /// </summary>
        private const int lengthHTTPHeader = 63;
        #endregion
        #region Members
        /// <summary>
        /// The list of filters supported by this implementation version of Intel AMT
        /// </summary>
        Collection<FilterName> _supportedFilters;
        /// <summary>
        /// the version of the Intel AMT
        /// </summary>
        private string version;

        /// <summary>
        /// the instance of the AMT wrapper manager
        /// </summary>
        private AMTInstanceManager amt;
        /// <summary>
        /// the connection to Intel AMT
        /// </summary>
        private IWsmanConnection connection;
        #endregion


        /// <summary>
        /// Constructor  
        /// </summary>
        /// <param name="amtInstance">the apropreate Intel AMT instance</param>
        public WSEventsWSMAN(AMTInstanceManager amtInstance)
        {
            connection = amtInstance.WsManConnection;
            // The version becomes text such as "5.1". Version checks in this class start from
            // that text.
            version = amtInstance.MajorVersion + "." + amtInstance.MinorVersion;
            amt = amtInstance;
        }

        /// <summary>
        /// ValidateLimiteAddress
        /// </summary>
        /// <param name="address">The address of the listener</param>
        public void VlidateLimiteAddress(string address)
        {
            // Versions are compared numerically by "major.minor". Below 5.2 the 63-character
            // listener limit applies, except on 3.2 and 4.2.
            if ((CompareVersion("5.2") < 0) && (version.CompareTo("3.2") != 0) && (version.CompareTo("4.2") != 0) && address.Length > lengthHTTPHeader)
                throw new WSEventsManageabilityException("In this version of Intel AMT the length of the listener is limited to 63 characters", "VlidateLimiteAddress", amt.WsManConnection.Address, WSEventsFailures.InvalidParameter, string.Empty);
        }

        /// <summary>
        /// Compares the Intel AMT version numerically with the given "major.minor" text
        /// </summary>
        private int CompareVersion(string other)
        {
            return Utils.CompareVersions(version, other);
        }

        // <summary>
        // Return the number of subscription
        // </summary>
        private uint GetNumOfSubscriptions()
        {
            // This runs a full enumeration against the device on each call.
            return ((uint)(this.EnumerateSubscriptions().Count));
        }
        ///<summary>
        /// Returns only the supported filters of the AMT version
        /// </summary>
        private Collection<FilterName> supportedFilters
        {
            // Goes through the same cache as GetSupportedFilters.
            get { return GetSupportedFilters(); }
        }

        /// <summary>
        /// Used to parse the destination of the subscription address
        /// </summary>
        /// <param name="destination">the destination URI</param>
        /// <returns>The parse address</returns>
        private static Collection<string> ParseAddress(string destination)
        {
            Collection<string> parseAddress = new Collection<string>();
            if (destination.Contains("/SenderID:"))
            {
                int index = destination.IndexOf("/SenderID:");
                parseAddress.Add(destination.Substring(index + "/SenderID:".Length));
                parseAddress.Add(destination.Substring(0, index));
            }
            else
            {
                parseAddress.Add("");
                parseAddress.Add(destination);
            }
            return parseAddress;
        }

        // <summary>
        // Validates that the reference paramters is not greater then 256
        // </summary>
        // <param name="ReferenceParameters">a string builder containing refence paramters to validate</param>
        private void ValidateRefParms(StringBuilder ReferenceParameters)
        {
            if (ReferenceParameters != null)
            {
                if (ReferenceParameters.Length > 256)
                    throw new WSEventsManageabilityException("The length of the reference parmeters is limited to 256 characters", "ValidateRefParms", amt.WsManConnection.Address, WSEventsFailures.InvalidParameter, string.Empty);
            }
        }

        /// <summary>
        /// Get the Presence interval and return as string
        /// </summary>
        private string getPresenceInterval()
        {
            // Reads the single general-settings instance on every call. The value is returned as
            // text for the caller to parse.
            IManagedReference generalSettings = connection.NewReference("SELECT * FROM AMT_GeneralSettings WHERE InstanceID='Intel(r) AMT: General Settings'");
            IManagedInstance generalSettingsInst = generalSettings.Get();
            return (generalSettingsInst.GetProperty("PresenceNotificationInterval").ToString());
        }

        /// <summary>
        /// Set the Presence interval
        /// </summary>
        /// <param name="subscription">poinet to the subscription</param>
        private void SetPresenceInterval(Subscription subscription)
        {
            // -1 means "leave the device's current interval unchanged".
            if (subscription.PresenceInterval != -1)
            {
                try
                {
                    IManagedReference _generalSettings = connection.NewReference("SELECT * FROM AMT_GeneralSettings WHERE InstanceID='Intel(r) AMT: General Settings'");
                    IManagedInstance _generalSettingsInst = _generalSettings.Get();
                    _generalSettingsInst.SetProperty("PresenceNotificationInterval", subscription.PresenceInterval.ToString());
                    // The changed instance is written back with Put. Any failure, including the
                    // read, surfaces as GeneralError.
                    _generalSettings.Put(_generalSettingsInst);
                }
                catch (Exception ex)
                {
                    throw new WSEventsManageabilityException("Failed to set the Presence interval", "SetPresenceInterval", amt.WsManConnection.Address, WSEventsFailures.GeneralError, string.Empty, ex);
                }
            }
        }

        /// <summary>
        /// Convert the ENUM value of the Sender Inendifictaion Type
        /// </summary>
        /// <param name="senderIDType">The Sender ID type</param>
        /// <returns>The Sender ID tstring</returns>
        string RetrunSenderFromEnum(SenderIDType senderIDType)
        {
            SenderIDType curSenderIDType = senderIDType;
            switch (curSenderIDType)
            {
                // CurrentAddress uses the host taken from the WS-Management connection address.
                case SenderIDType.CurrentAddress: return Intel.Manageability.Utils.Utils.ExtractAddressFromWsmanConnection(connection.Address); 
                case SenderIDType.FQDN: return GetFQDN();
                case SenderIDType.UUID: return GetUUID();
                // SenderIDType.None, or any unlisted type, yields an empty sender.
                default: return string.Empty;
            }
        }

        /// <summary>
        /// Get the FQDN value
        /// </summary>
        /// <returns>The FQDN value as a string</returns>
        string GetFQDN()
        {
            try
            {
                // Failures are wrapped as GeneralError with the original attached.
                return amt.GeneralInfo.GetFQDN(FQDN.AMT);
            }
            catch (Exception ex)
            {
                throw new WSEventsManageabilityException("Failed to get the FQDN of Intel(r) AMT", "GetFQDN", amt.WsManConnection.Address, WSEventsFailures.GeneralError, string.Empty, ex);
            }
        }

        /// <summary>
        /// Get the UUID value
        /// </summary>
        /// <returns>The UUID value as string</returns>
        string GetUUID()
        {
            // The UUID is sent without dashes, as 32 characters.
            return amt.HardwareAsset.ComputerSystem.UUID.ToString().Replace("-", "");
        }

        /// <summary>
        /// Create subscription 
        /// </summary>
        /// <param name="subscription">poinet to the subscription</param>
        /// <param name="digest">digest authentication</param>
        /// <param name="ReferenceParameters">XML doc with reference parameters</param>
        public void Subscribe(Subscription subscription, DigestAuthentication digest, XmlDocument ReferenceParameters)
        {
            // The length check runs on the bare listener address, before any sender ID is added.
            VlidateLimiteAddress(subscription.ListenerAddress);

            //If SenderString has been provide, it will be used to overide the sender Enum value
            //_senderString is an internal property
            if (subscription.SenderString != null)
                subscription.Sender = subscription.SenderString;
            else
                subscription.Sender = RetrunSenderFromEnum(subscription.SenderIDType);

            string address = subscription.ListenerAddress;
            // The presence interval is written to the device before the filter is checked, so it
            // stays changed even when the filter turns out to be unsupported or the subscribe
            // fails.
            SetPresenceInterval(subscription);

            Collection<FilterName> supportedFilters = GetSupportedFilters();
            // Make sure that the filter is supported by  the Intel AMT version
            if (supportedFilters.Contains(subscription.Filter))
            {
                StringBuilder subscriptionXML = new StringBuilder();
                StringBuilder refPar = new StringBuilder();
                // The address that we use to subscribe contain the source filed for Intel AMT
                try
                {
                    //Convert int to string to get the relevant instance
                    string temp = Utils.ConvertEnumValueToString(subscription.Filter);
                    // The filter enum is turned into the InstanceID string that the device uses
                    // for that filter collection.
                    IManagedReference filter = connection.NewReference("SELECT * FROM CIM_FilterCollection WHERE InstanceID='" + temp + "'");

                    string deliveryMode = string.Empty;
                    // Any other delivery mode leaves the mode as an empty string.
                    switch (subscription.DeliveryMode)
                    {
                        case (DeliveryMode.Push):
                            {
                                // Versions up to and including 5.0 expect the WS-Management Push
                                // URI. Later versions expect the WS-Eventing one.
                                if (CompareVersion("5.0") <= 0)
                                {
                                    deliveryMode = "http://schemas.dmtf.org/wbem/wsman/1/wsman/Push";
                                }
                                else
                                {
                                    deliveryMode = "http://schemas.xmlsoap.org/ws/2004/08/eventing/DeliveryModes/Push";
                                }
                                break;
                            }
                        case (DeliveryMode.PushWithAck):
                            {
                                deliveryMode = "http://schemas.dmtf.org/wbem/wsman/1/wsman/PushWithAck";
                                break;
                            }

                    }
                    string fullAddress;
                    bool isRefPar = false;
                    // A sender type other than none that resolves to an empty string subscribes
                    // with the bare listener address and no sender at all.
                    if (string.IsNullOrEmpty(subscription.Sender) && subscription.SenderIDType != SenderIDType.None)
                    {
                        fullAddress = address;
                    }
                    else
                    {
                        // When isRefPar ends up true, the sender is appended to the address as
                        // "/SenderID:". When it is false, the sender is wrapped in reference
                        // parameters. With header placing this is false only on 5.1 and only when
                        // the combined address would exceed 63 characters.
                        if (subscription.SenderIDPlacing == SenderIDPlacing.HTTPHeader)
                        {
                            //this is important 
                            //the lone 63 limit did not exists in fUSE, but moved to RTM.
                            if ((address + "/SenderID:" + subscription.Sender).Length > lengthHTTPHeader && version.CompareTo("5.1") == 0)
                            {
                                isRefPar = false;
                            }
                            else
                            {
                                isRefPar = true;
                            }
                        }
                        else
                        {
                            if (CompareVersion("5.1") < 0)
                            {
                                isRefPar = true;
                            }
                            else
                            {
                                // Above 5.1 the sender stays in the reference parameters unless 21
                                // characters of wrapper plus the sender plus the caller's XML
                                // exceed 256. In that case it moves into the address instead. For
                                // example, a 40-character sender with 200 characters of XML gives
                                // 261, so the sender goes into the address.
                                if (ReferenceParameters != null && 21 + subscription.Sender.Length + ReferenceParameters.InnerXml.Length > 256)
                                {
                                    isRefPar = true;
                                }
                            }
                        }
                        if (isRefPar == false)
                        {
                            refPar.Append("<ReferenceParameters xmlns:m=\"myNamespace\"><m:SenderID>");
                            if (ReferenceParameters != null)
                            {
                                // Only the text content of the caller's top-level nodes is copied,
                                // placed in front of the sender inside one SenderID element.
                                foreach (XmlNode item in ReferenceParameters)
                                {
                                    refPar.Append(item.InnerText);
                                }
                            }
                            refPar.Append(subscription.Sender);
                            refPar.Append("</m:SenderID></ReferenceParameters>");
                            // Throws if the whole wrapped element, markup included, exceeds 256
                            // characters.
                            ValidateRefParms(refPar);
                            fullAddress = address;
                        }
                        else
                        {
                            //if the sender id is to big to fit into the http header we just use less characters
                            fullAddress = address + "/SenderID:" + subscription.Sender;
                            // Before 5.2, except on 3.2 and 4.2, the address is cut to 63
                            // characters, otherwise to 255. The tail of the sender is lost: a
                            // 55-character listener with "/SenderID:host1" (70 characters) keeps
                            // only "/SenderID:ho" wait no, it keeps the first 63 characters of the
                            // whole string.
                            if ((CompareVersion("5.2") < 0) && (version.CompareTo("3.2") != 0) && (version.CompareTo("4.2") != 0))
                            {
                                if (fullAddress.Length > lengthHTTPHeader)
                                    fullAddress = fullAddress.Substring(0, lengthHTTPHeader);
                            }
                            else
                                if (fullAddress.Length > 255)
                                    fullAddress = fullAddress.Substring(0, 255);
                        }
                    }
                    // Add the reference parameter to the subscription address
                    if (refPar.Length > 0 && CompareVersion("5.1") >= 0)
                    {
                        subscriptionXML.Append(refPar);
                    }

                    //Add the address to the subscription
                    if (fullAddress != null && fullAddress.Length != 0)
                    {
                        subscriptionXML.Append("<Address>");
                        subscriptionXML.Append(fullAddress);
                        subscriptionXML.Append("</Address>");
                    }

                    // if a Digest athetication is required this part appended to the subscription URL
                    if (digest != null)
                    {
                        subscriptionXML.Append("<Username>");
                        subscriptionXML.Append(SecurityElement.Escape(digest.UserName));
                        subscriptionXML.Append("</Username>");
                        subscriptionXML.Append("<Password>");
                        subscriptionXML.Append(SecurityElement.Escape(digest.Password));
                        subscriptionXML.Append("</Password>");
                    }
                    filter.Subscribe(deliveryMode, subscriptionXML.ToString());
                }
                catch (Exception ex)
                {
                    // Every failure inside the subscribe block, including our own validation
                    // exceptions, is rewrapped as GeneralError.
                    throw new WSEventsManageabilityException("Subscription operation failed", "Subscribe", amt.WsManConnection.Address, WSEventsFailures.GeneralError, string.Empty, ex);
                }
            }
            else
            {
                // Raised without contacting the device for the subscribe itself.
                throw new WSEventsManageabilityException("The requested filter is not supported by this version of Intel AMT.", "Subscribe", amt.WsManConnection.Address, WSEventsFailures.NotSupported, string.Empty);
            }
        }

        /// <summary>
        /// Cancel specific subscription
        /// </summary>
        /// <param name="subscription">poinet to the subscription</param>
        public void UnSubscribe(Subscription subscription)
        {

            if (subscription != null)
            {
                //For now UnSubscribe is supported for standard WSMAN only
                string address = subscription.ListenerAddress;
                if (address.StartsWith("http://") == false)
                {
                    throw new WSEventsManageabilityException("The address of the subscription must begin with 'http://'.", "UnSubscribe", string.Empty, WSEventsFailures.InvalidParameter, string.Empty);
                }

                bool found = false;
                try
                {
                    //Get all subscriptions
                    IManagedReference filterCollSub = connection.NewReference("CIM_FilterCollectionSubscription");
                    IWsmanEnumeration enumeration = filterCollSub.Enumerate("http://schemas.dmtf.org/wbem/wsman/1/wsman/SelectorFilter", null);
                    // An empty enumeration is reported as NotExist before any matching is tried.
                    if (enumeration.HasNext == false)
                    {
                        throw new WSEventsManageabilityException("Cannot find a subscription from which to unsubscribe", "UnSubscribe", string.Empty, WSEventsFailures.NotExist, string.Empty);
                    }

                    foreach (IWsmanItem item in enumeration)
                    {
                        filterCollSub = item.Object.GetProperty("Filter").Ref;  // Get Filter Ref object from the Filter collection
                        IManagedInstance filterPropertyseries = filterCollSub.Get();  // get Filter Property objcet from the Filte reference

                        if (item.Object.GetProperty("Handler").IsA("CIM_ListenerDestinationWSManagement") == true)
                        {

                            //Get all listeners with the requested filter
                            IManagedInstance handlerProperties = item.Object.GetProperty("Handler").Ref.Get();
                            // Matches on filter InstanceID plus a prefix of the handler
                            // destination. Every matching subscription is removed, not just the
                            // first.
                            if (filterPropertyseries.GetProperty("InstanceID").ToString().Equals(Utils.ConvertEnumValueToString(subscription.Filter)) &&
                                    handlerProperties.GetProperty("Destination").ToString().StartsWith(address))
                            {
                                item.Object.ToReference("Filter Handler").Unsubscribe();
                                found = true;
                            }
                        }

                    }
                }
                catch (WSEventsManageabilityException)
                {
                    throw;
                }
                catch (ManageabilityException ex)
                {
                    // Only the message of a ManageabilityException is kept. The inner exception is
                    // not attached.
                    throw new WSEventsManageabilityException(ex.Message, "UnSubscribe", amt.WsManConnection.Address, WSEventsFailures.GeneralError, string.Empty);
                }
                catch (Exception ex)
                {
                    // This device message means the item being addressed does not exist, so it is
                    // mapped to NotExist.
                    if (ex.Message.Contains(NOT_EXIST_EXCEPTION) == true)
                    {
                        throw new WSEventsManageabilityException("Could not find the requested subscription from which to unsubscribe.", "UnSubscribe", amt.WsManConnection.Address, WSEventsFailures.NotExist, string.Empty);
                    }
                    throw new WSEventsManageabilityException("UnSubscribe operation failed", "UnSubscribe", amt.WsManConnection.Address, WSEventsFailures.GeneralError, string.Empty, ex);
                }
                // Reached when enumeration succeeded but nothing matched both the filter and the
                // address prefix.
                if (found == false)
                {
                    throw new WSEventsManageabilityException("Could not find the requested subscription from which to unsubscribe.", "UnSubscribe", amt.WsManConnection.Address, WSEventsFailures.NotExist, string.Empty);
                }
            }
            else
            {
                // A null subscription is reported as a general failure, not as an invalid
                // parameter.
                throw new WSEventsManageabilityException("UnSubscribe operation failed", "UnSubscribe", amt.WsManConnection.Address, WSEventsFailures.GeneralError, string.Empty);
            }
        }

        /// <summary>
        /// Cancel all subscriptions created by the calling HAPI application
        /// </summary>
        public void UnSubscribeAll()
        {
            try
            {
                IManagedReference filterCollSub = connection.NewReference("CIM_FilterCollectionSubscription");
                IWsmanEnumeration enumeration = filterCollSub.Enumerate("http://schemas.dmtf.org/wbem/wsman/1/wsman/SelectorFilter", null);
                foreach (IWsmanItem item in enumeration)
                {
                    // Every subscription is removed, whatever its handler class or creator.
                    item.Object.ToReference("Handler").Unsubscribe();
                }
            }
            catch (Exception ex)
            {
                // The not-exist message is treated as nothing left to remove and is swallowed. Any
                // other failure is wrapped.
                if (ex.Message.Contains(NOT_EXIST_EXCEPTION) == false)
                {
                    throw new WSEventsManageabilityException("Unsubscribe operation failed", "UnSubscribeAll", amt.WsManConnection.Address, WSEventsFailures.GeneralError, string.Empty, ex);
                }

            }

        }
        /// <summary>
        /// Returns all the subscriptions created by the calling HAPI application
        /// </summary>
        /// <returns>a collection of Subscriptions details</returns>
        public Collection<Subscription> EnumerateSubscriptions()
        {
            Collection<Subscription> list = new Collection<Subscription>();
            try
            {
                IManagedReference filterCollSub = connection.NewReference("CIM_FilterCollectionSubscription");
                IWsmanEnumeration enumeration = filterCollSub.Enumerate("http://schemas.dmtf.org/wbem/wsman/1/wsman/SelectorFilter", null);
                foreach (IWsmanItem item in enumeration)
                {
                    IManagedInstance eventManager = item.Object;

                    // Only handlers of class CIM_ListenerDestinationWSManagement are listed. Other
                    // handler types are skipped.
                    if (eventManager.GetProperty("Handler").IsA("CIM_ListenerDestinationWSManagement") == true)
                    {
                        IManagedInstance handlerProps = eventManager.GetProperty("Handler").Ref.Get();
                        string eventFilter = eventManager.GetProperty("Filter").Ref.Get().GetProperty("InstanceID").ToString();
                        FilterName filterName = (FilterName)Utils.ConvertStringToEnumValue(eventFilter, typeof(FilterName));
                        Collection<string> destination = ParseAddress(handlerProps.GetProperty("Destination").ToString());
                        string address = destination[1];
                        Subscription subs = new Subscription(address, filterName, destination[0], (DeliveryMode)Intel.Manageability.Utils.Utils.ConvertStringToEnumValue(handlerProps.GetProperty("DeliveryMode").ToString(), typeof(DeliveryMode)));
                        //Because we have an additional inforamtion the AMT only define the sender ID we need to
                        //to define the reverse function and know  whinchhplacing type was used
                        subs.Sender = destination[0];
                        // The device keeps only the destination string. A sender in the address
                        // therefore reads back as address-header placing, and a missing one as
                        // Unknown. Senders placed in reference parameters are not recovered.
                        subs.SenderIDPlacing = string.IsNullOrEmpty(destination[0]) ? SenderIDPlacing.Unknown : SenderIDPlacing.HTTPHeader;

                        // The presence interval is filled only for AlertIndications or All
                        // filters, and only from 6.0 on. Otherwise the Subscription keeps its
                        // default value.
                        if (filterName == FilterName.AlertIndications || filterName == FilterName.All)
                        {
                            //The precence intervel is supported only after Intel AMT 6.0
                            if (CompareVersion("6.0") >= 0)
                            {
                                subs.PresenceInterval = int.Parse(getPresenceInterval());
                            }
                        }
                        list.Add(subs);
                    }
                }
            }
            catch (Exception ex)
            {
                // If the not-exist message appears mid-enumeration, the subscriptions collected so
                // far are returned as the result.
                if (ex.Message.Contains(NOT_EXIST_EXCEPTION) == false)
                {
                    throw new WSEventsManageabilityException("Enumerate all subscription failed", "EnumerateSubscriptions", amt.WsManConnection.Address, WSEventsFailures.GeneralError, string.Empty, ex);
                }
            }
            return list;
        }

        /// <summary>
        /// Return the supported filters
        /// </summary>
        /// <returns>The list of supported filters</returns>
        public Collection<FilterName> GetSupportedFilters()
        {
            // The list is filled on the first call and then reused for the life of this object. It
            // is never refreshed.
            if (_supportedFilters == null)
            {
                _supportedFilters = new Collection<FilterName>();
                try
                {
                    IManagedReference filterCollection = connection.NewReference("CIM_FilterCollection");
                    IWsmanEnumeration filterCollSub = filterCollection.Enumerate("http://schemas.dmtf.org/wbem/wsman/1/wsman/SelectorFilter", null);
                    foreach (IWsmanItem item in filterCollSub)
                    {
                        _supportedFilters.Add((FilterName)Utils.ConvertStringToEnumValue(item.Object.GetProperty("InstanceID").ToString(), typeof(FilterName)));
                    }
                }
                catch (Exception ex)
                {
                    // A not-exist failure leaves the cache empty, or partly filled, and returns it
                    // without error.
                    if (ex.Message.Contains(NOT_EXIST_EXCEPTION) == false)
                    {
                        throw new WSEventsManageabilityException("Failed to return the supported filters", "GetSupportedFilters", amt.WsManConnection.Address, WSEventsFailures.GeneralError, string.Empty, ex);
                    }
                }
            }
            return _supportedFilters;
        }
}
}
