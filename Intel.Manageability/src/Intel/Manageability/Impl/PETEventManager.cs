using Intel.Manageability.Events;
using Intel.Manageability.EOI;
using Intel.Manageability.Exceptions;
using Intel.Manageability.Utils;
using System;
using System.Collections.ObjectModel;
using Intel.Manageability.CimFrameworkSPIImpl;
namespace Intel.Manageability.Impl
{
    /// <summary>
    /// Responsible for managing the management of Platform Event Trap
    /// </summary>
    internal class PETEventManager : BaseImpl, IPETEvents, IDisposable
    {
        private HLAPI.Events.PETEvents.IPETEventsInternal _PETEventsInternal;
        private string machineAddress;
        private bool _disposed;

        /// <summary>
        /// Create new PET Subscription  manager
        /// </summary>
        /// <param name="amtInstanceManager"> The instance manager of AMT</param>
        internal PETEventManager(AMTInstanceManager amtInstanceManager):base(amtInstanceManager)
        {
            // The address is cached once so every exception raised by this manager reports the
            // same machine, even from paths that never reach the connection again.
            machineAddress = amtInstanceManager.WsManConnection.Address;
            // Firmware at version 3.2 or later is driven over WS-Management; anything older falls
            // back to the EOI implementation. Both sit behind the same internal interface, so the
            // methods below stay unaware of which one is in use.
            if (Utils.Utils.CompareVersions(Version, "3.2") >= 0)
            {
                _PETEventsInternal = new PETEventsWSMAN(amtInstanceManager);
            }
            else
            {
                _PETEventsInternal = new PETEventsEOI(amtInstanceManager);
            }
        }

        /// <summary>
        /// Subscribe for a new subscription
        /// </summary>
        /// <param name="subscription"> the subscription that will be subscribed for</param>
        /// <exception cref="Intel.Manageability.Exceptions.PETEventsManageabilityException">If there was an error related to trap subscription </exception>
        public void Subscribe(PETSubscription subscription)
        {
            // These two flags record what Subscribe changed in the filter table. The catch block
            // reads them to undo a filter it created or to restore one it overwrote.
            bool isThisSubscriptionIsNew = false;
            bool isUpdated = false;
            Filter newFilter = null;
            Filter oldFilter = null;
            try
            {
                // A null subscription takes the else branch and is reported as IllegalInput.
                if (((PETSubscription)null) != subscription)
                {
                    //subscription to filter ID
                    if (0 != subscription.FilterID)
                    {
                        //check if this policy Id  exist in the filter table
                        newFilter = this.GetFilterByID(subscription.FilterID);

                        //if the filter doesn't exsit
                        if (null == newFilter)
                        {
                            // A subscription by filter ID may only point at a filter that already
                            // exists. This branch never creates a filter.
                            throw new PETEventsManageabilityException(
                                 "There is no filter with this ID", "Subscribe",
                                 this.machineAddress, Exceptions.PETEventsFailures.FilterDoesNotExist,
                                 "You can subscribe with a policy ID as long as there is an event with this policy ID");
                        }

                        // The stored filter replaces whatever the caller supplied. oldFilter
                        // equals it, so nothing needs rolling back on this path.
                        subscription.Filter = newFilter;
                        oldFilter = newFilter;
                    }
                    else   // subscription that is done with a filter  object
                    {
                        //check if there is an existing filter with the inserted policyID
                        newFilter = this.GetFilterByID(subscription.Filter.PolicyID);

                        //save the inserted filter, because the get, will overwrite it
                        oldFilter = subscription.Filter;

                        //if filter wasn't found
                        if (null == newFilter)
                        {
                            // The filter is created before the internal subscribe call. If that
                            // call fails, the catch block deletes it again.
                            this.CreateFilter(subscription.Filter);
                            isThisSubscriptionIsNew = true;
                        }
                        else  //if the filter with the specific policy ID exists, check if they are equal
                        {
                            // A filter with the same policy ID but different content is rewritten
                            // in place. It stays untouched when the contents already match.
                            if (newFilter != subscription.Filter)
                            {
                                //update the filter
                                //check if the filter is used by another filter
                                bool isFilterUsedByOther = CheckIfFilterUsedByOther(subscription.Filter.PolicyID);
                                // The filter may be updated only when no other subscription uses
                                // it, and either it is not logged or its policy ID is below 17.
                                // The && binds tighter than the ||, so "not used by another" is
                                // required in both branches.
                                if ((false == isFilterUsedByOther)
                                    && (false == subscription.Filter.LogOnEvent)
                                    || ((false == isFilterUsedByOther) && (subscription.Filter.PolicyID < 17)))
                                 //filters with policy ID lower than 17 are rmcp+ and should be kept, or built in with different sensor type
                                 //in this case subscribe with the current filter, should be accepted
                                {
                                    this.UpdateFilter(subscription.Filter);
                                    isUpdated = true;
                                }
                                else // this filter can't be updated
                                {
                                    // This refusal comes before any change, so the catch block
                                    // finds both flags false and has nothing to roll back.
                                    throw new PETEventsManageabilityException("Filter ID " + subscription.Filter.PolicyID +
                                        "  is already used by another filter or registered to the log. Cannot be updated",
                                        "Subscribe", this.machineAddress, Exceptions.PETEventsFailures.AccessDenied,
                                        "To be able to update this filter, first unregister it from the log, or unsubscribe from the subscription that uses it");
                                }
                            }
                        }
                    }

                    //go over setting the subscription sender
                    subscription = this.SetSender(subscription);

                    //call the internal functionality for subscription
                    this._PETEventsInternal.Subscribe(subscription, isThisSubscriptionIsNew, isUpdated, oldFilter);
                }
                else  //subscription is null pointer
                {
                    throw new PETEventsManageabilityException(
                        "Error: Cannot subscribe with a null subscription", "Subscribe",
                        this.machineAddress, Exceptions.PETEventsFailures.IllegalInput, string.Empty);
                }
            }
            catch (PETEventsManageabilityException manageabilityException)
            {
                // A duplicate or already-existing subscription is rethrown before rollback. The
                // filter created or updated by this call is therefore left in place.
                if (manageabilityException.ToString().Contains("AlreadyExist") ||
                    manageabilityException.ToString().Contains("Duplicate subscription"))
                {
                    throw new PETEventsManageabilityException(
                        manageabilityException.Message, "Subscribe", this.machineAddress,
                        manageabilityException.Failure, manageabilityException.Tip,
                        manageabilityException);
                }

                // Rollback: a filter created by this call is deleted, and one updated by this call
                // is written back from the copy taken before the update.
                if (isThisSubscriptionIsNew)
                {
                    DeleteFilter(subscription.Filter);
                }
                else if (isUpdated)
                {
                    this.UpdateFilter(newFilter);
                }

                // An IPv6 rejection is reported under its own failure code, but only after the
                // rollback above has run.
                if (manageabilityException.ToString().Contains("does not support IPv6"))
                {
                    throw new PETEventsManageabilityException(
                       manageabilityException.Message, "Subscribe", this.machineAddress,
                       PETEventsFailures.IPv6DoesNotSupported, manageabilityException.Tip,
                       manageabilityException);
                }
				
                throw new PETEventsManageabilityException(
                    manageabilityException.Message, "Subscribe", this.machineAddress,
                    manageabilityException.Failure, manageabilityException.Tip,
                    manageabilityException);
            }
        }

        /// <summary>
        /// Unsubscribe
        /// </summary>
        /// <param name="subscription"> the subscription that should be unsubscribed</param>
        /// <exception cref=" PETEventsManageabilityException">If there was an error related to Event Trap Subcription </exception>
        public void UnSubscribe(PETSubscription subscription)
        {
            try
            {
                // The internal layer decides whether the filter became unused after this
                // unsubscribe. Only then is deletion attempted.
                bool needToDelete = this._PETEventsInternal.UnSubscribe(subscription);
                if (needToDelete)
                {
                    if (0 != subscription.FilterID)
                    {
                        // A subscription made by filter ID may have no filter object, so the
                        // filter is looked up before it is deleted.
                        subscription.Filter = GetFilterByID(subscription.FilterID);
                    }

                    try
                    {
                        // If the filter is still used or logged, CheckIfFilterCanBeDeleted
                        // refuses. That refusal is swallowed here, so the unsubscribe still counts
                        // as successful.
                        DeleteFilter(subscription.Filter);
                    }
                    catch (PETEventsManageabilityException ex)
                    {
                        //if the subscription upon deletion wasn't able to delete the filter, don't through exception
                        if (ex.Message.Contains("Filter could not be deleted"))
                        {
                        }
                        else
                        {
                            throw new PETEventsManageabilityException(
                        ex.Message, "Unsubscribe", this.machineAddress,
                        ex.Failure, ex.Tip, ex);
                        }
                    }
                }
            }
            catch (PETEventsManageabilityException manageabilityException)
            {
            
                throw new PETEventsManageabilityException(
                    manageabilityException.Message, "UnSubscribe", this.machineAddress,
                    manageabilityException.Failure, manageabilityException.Tip,
                    manageabilityException);
            }
        }
		
        /// <summary>
        /// Unsubscribe all the sunscriptions On Trap Listener
        /// </summary>
        /// <exception cref=" PETEventsManageabilityException">If there was an error related to Event Trap Subcription </exception>
        public void UnSubscribeAll()
        {
            try
            {
                _PETEventsInternal.UnSubscribeAll();
            }
            catch (PETEventsManageabilityException manageabilityException)
            {
                throw new PETEventsManageabilityException(
                           manageabilityException.Message, "UnSubscribeAll", this.machineAddress,
                           manageabilityException.Failure, manageabilityException.Tip,
                           manageabilityException);
            }
        }
		
        /// <summary>
        /// Enumerate  subscriptions
        /// </summary>
        /// <returns> Collection that holds all the subscriptions</returns>
        /// <exception cref=" PETEventsManageabilityException">If there was an error related to Event Trap Subcription </exception>
        public Collection<PETSubscription> EnumerateSubscriptions()
        {
            try
            {

                return _PETEventsInternal.EnumerateSubscriptions(); ;
            }
            catch (PETEventsManageabilityException manageabilityException)
            {
                throw new PETEventsManageabilityException(manageabilityException.Message, "EnumerateSubscriptions", this.machineAddress, manageabilityException.Failure, manageabilityException.Tip, manageabilityException);
            }
        }
		
        /// <summary>
        /// Get the number of subscriptions 
        /// </summary>
        /// <returns> Number of subscriptions</returns>
        /// <exception cref=" PETEventsManageabilityException">If there was an error related to Event Trap Subcription </exception>
        public uint GetNumOfSubscriptions()
        {
            try
            {
                return this._PETEventsInternal.GetNumOfSubscriptions();
            }
            catch (PETEventsManageabilityException manageabilityException)
            {
                throw new PETEventsManageabilityException(manageabilityException.Message, "GetnumOfSubscriptions", this.machineAddress, manageabilityException.Failure, manageabilityException.Tip, manageabilityException);
            }
        }

        /// <summary>
        /// create Filter into boot option filter OR into alert filter
        /// which is the normal Filter
        /// </summary>
        /// <param name="filter">the filter to be added</param>
        /// <exception cref=" PETEventsManageabilityException">If there was an error related to filter </exception>
        internal void CreateFilter(Filter filter)
        {
           //try to create the filter
            try
            {
                this._PETEventsInternal.CreateFilter(filter);
            }
            catch (PETEventsManageabilityException manageabilityException)
            {
                //if there are too many filters, try to replace one with the new, and fail if replacement didn't succeed
                if (this._PETEventsInternal.ExistingTooManyFilters())
                {
                    try
                    {
                        //try to replace unused filter by the new filter
                        this._PETEventsInternal.ReplaceUnusedFilterBytheNew(filter);
                    }
                    catch (PETEventsManageabilityException manageabilityException2)
                    {
                        throw new PETEventsManageabilityException(
                                    "Failed to replace the new filter with unused filter. Maybe all filters are used by other",
                                    "CreateFilter", this.machineAddress, manageabilityException2.Failure,
                                    manageabilityException2.Tip, manageabilityException2);
                    }
                }
                else
                {
                    throw new PETEventsManageabilityException("Failed to create the inserted filter", "CreateFilter",
                        this.machineAddress, manageabilityException.Failure, manageabilityException.Tip,
                        manageabilityException);
                }
            }
        }

        /// <summary>
        /// Update the filter in filter array in XML file 
        /// which is the normal Filter
        /// </summary>
        /// <param name="filter">the new filter</param>
        /// <exception cref=" PETEventsManageabilityException">If there was an error related to filter </exception>
        internal void UpdateFilter(Filter filter)
        {
            // This combination of fields describes the policy 134 entry, which is always refused.
            // A filter with policy ID 134 but different fields goes through.
            if (((Filter)null) != filter)
            {
                //filter with this policy id, shouldn't be updated
                if (filter.DeviceAddress == 255 &&
                    filter.EventSensorType == 192 &&
                    filter.EventOffset == 0 &&
                    filter.EventSourceType == 88 &&
                    filter.EventSeverity == 2 &&
                    filter.SensorNumber == 255 &&
                    filter.Entity == 38 &&
                    filter.EntityInstance == 0 &&
                    filter.PolicyID == 134 &&
                    filter.EventType == 112)
                {
                    throw new PETEventsManageabilityException("Filter with policy ID 134 could not be updated",
                        "Updatefilter", this.machineAddress, PETEventsFailures.AccessDenied, string.Empty);
                }
                else
                {
                    try
                    {
                        _PETEventsInternal.Updatefilter(filter);
                    }
                    catch (PETEventsManageabilityException manageabilityException)
                    {
                        throw new PETEventsManageabilityException("Failed to update the requested filter", "UpdateFilter",
                            this.machineAddress, manageabilityException.Failure, manageabilityException.Tip, manageabilityException);
                    }
                }
            }
            else
            {
                throw new PETEventsManageabilityException("Cannot update a null filter",
                    "UpdateFilter", this.machineAddress, PETEventsFailures.GeneralError, string.Empty);
            }
        }

        /// <summary>
        /// Delete the filter with this policy id
        /// </summary>
        /// <param name="filter">the filter  to be deleted</param>
        /// <exception cref=" PETEventsManageabilityException">If there was an error related to filter </exception>
        internal void DeleteFilter(Filter filter)
        {
            bool deleteThisFilter = false;
            try
            {
                // When a filter cannot be deleted, this check throws rather than returning false.
                // Callers therefore see an exception and never a silent no-op.
                deleteThisFilter = this.CheckIfFilterCanBeDeleted(filter);
            }
            catch (PETEventsManageabilityException manageabilityException)
            {
                throw new PETEventsManageabilityException(
                    manageabilityException.Message, "DeleteFilter", this.machineAddress,
                    manageabilityException.Failure, manageabilityException.Tip,
                    manageabilityException);
            }

            if (deleteThisFilter)
            {
                try
                {
                    _PETEventsInternal.DeleteFilter(filter);
                }
                catch (PETEventsManageabilityException manageabilityException)
                {
                    throw new PETEventsManageabilityException(
                        "Failed to delete the requested filter", "DeleteFilter", this.machineAddress,
                        manageabilityException.Failure, manageabilityException.Tip,
                        manageabilityException);
                }
            }
        }

        /// <summary>
        /// Returns true when any current subscription uses the policy ID, either through its filter
        /// object or, when that is null, through its FilterID. This requires a full enumeration on
        /// every call.
        /// </summary>
        internal bool CheckIfFilterUsedByOther(uint policyID)
        {
            Collection<PETSubscription> existingSubscriptions;
            try
            {
                //get the existing subscriptions
                existingSubscriptions = this.EnumerateSubscriptions();
            }
            catch (PETEventsManageabilityException manageabilityException)
            {
                throw new PETEventsManageabilityException(
                    "Failed to get collection of existing subscriptions",
                    "CheckIfFilterUsedByOther", this.machineAddress,
                    manageabilityException.Failure, manageabilityException.Tip);
            }

            foreach (PETSubscription eachSubscription in existingSubscriptions)
            {
                //subscription done by the official API
                if (((Filter)null) != eachSubscription.Filter)
                {
                    //subscribed with the current policy ID
                    if (policyID == eachSubscription.Filter.PolicyID)
                    {
                        return true;
                    }
                }
                //subscription done by  the filter ID
                else
                {
                    //subscribed with the current policy ID
                    if (policyID == eachSubscription.FilterID)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        internal Filter GetFilterByID(uint policyID)
        {
            //try to find the internalFilter with that policyID
            try
            {
                return _PETEventsInternal.GetFilterByID(policyID);
            }
            catch (PETEventsManageabilityException e)
            {
                throw new PETEventsManageabilityException(
                    "Failed to get filter with the inserted policy ID", "GetFilterByID",
                    this.machineAddress, e.Failure, e.Tip, e);
            }
        }

        /// <summary>
        /// Unknown or None sender types give an empty string, not an exception.
        /// </summary>
        internal string RetrunSenderFromEnum(SenderIDType senderIDType)
        {
            //return the correct string, represent the Sender ID type
            switch (senderIDType)
            {
                case SenderIDType.CurrentAddress:
                    // This reads the host of the live client rather than the cached
                    // machineAddress, so it reflects the address the request actually used.
                    string machineAddress = AMTInstance.WsManClient.Connection.Host;
                    return checkString(machineAddress);
                case SenderIDType.FQDN:
                    return GetFQDN();
                case SenderIDType.UUID:
                    return GetUUID();
                default:
                    return string.Empty;
            }
        }

        internal string GetFQDN()
        {
            try
            {
                return checkString(this.AMTInstance.GeneralInfo.GetFQDN(FQDN.AMT));
            }
            catch (Exception e)
            {
                throw new ManageabilityException("Failed to get the FQDN of Intel(R) AMT", e);
            }
        }

        internal string GetUUID()
        {
            //get the UUID of the AMT
            string uuid = this.AMTInstance.HardwareAsset.ComputerSystem.UUID.ToString().Replace("-", ""); 
            return checkString(uuid);
        }

        /// <summary>
        /// Sender strings are capped at 16 characters. A 20-character FQDN keeps its first 16. Null
        /// and empty values are returned as they are.
        /// </summary>
        internal static string checkString(string str)
        {
            if (!string.IsNullOrEmpty(str) && str.Length > 16)
            {
                str = str.Substring(0, 16);
            }
            return str;
        }

        /// <summary>
        /// Get the sender type according to community string
        /// even if freeText is set instead
        /// </summary>
        /// <param name="communityString">the community string</param>
        /// <returns>The sender id type</returns>
        internal SenderIDType GetSenderIDType(string communityString)
        {
            // Each candidate is truncated the same way as in SetSender, so a stored sender can
            // match. Checks run in the order UUID, FQDN, address, and the first match wins. Free
            // text that happens to equal one of them is reported as that type.
            string uuid = this.AMTInstance.HardwareAsset.ComputerSystem.UUID.ToString().Replace("-", "");
            if (communityString == checkString(uuid))
            {
                return SenderIDType.UUID;
            }
            string fqdn = this.AMTInstance.GeneralInfo.GetFQDN(FQDN.AMT);
            if (communityString == checkString(fqdn))
            {
                return SenderIDType.FQDN;
            }
            string address = this.AMTInstance.WsManClient.Connection.Host;
            if (communityString == checkString(address))
            {
                return SenderIDType.CurrentAddress;
            }
            return SenderIDType.None;
        }

        /// <summary>
        /// Fill the sender in the subscription
        /// </summary>
        /// <param name="subscription">the subscription to fill</param>
        /// <returns>the filled subscription</returns>
        internal PETSubscription SetSender(PETSubscription subscription)
        {
            if (((PETSubscription)null) != subscription)
            {
                //if the freeText was inserted
                if (null != subscription.FreeText)
                {
                    subscription.Sender = subscription.FreeText;
                }
                else  //fill the sender according to the sender id type in the subscription
                {
                    subscription.Sender = RetrunSenderFromEnum(subscription.SenderIDType);
                }
            }
            return subscription;
        }

        /// <summary>
        /// Get the filters
        /// </summary>
        /// <returns>Collection of the filters</returns>
        internal Collection<Filter> EnumerateFilters()
        {
            Collection<Filter> filters = _PETEventsInternal.EnumerateFilters();
            return filters;
        }

        /// <summary>
        /// Check if this filter ID can be deleted
        /// </summary>
        /// <param name="filter">The filter want to delete</param>
        /// <returns></returns>
        internal bool CheckIfFilterCanBeDeleted(Filter filter)
        {
            if (((Filter)null) != filter)
            {
                // Refused if another subscription uses the policy ID, or if the filter is logged
                // and its policy ID is above 17. Logged filters with policy IDs up to 17 may be
                // deleted.
                if ((this.CheckIfFilterUsedByOther(filter.PolicyID)) ||
                   ((true == filter.LogOnEvent) && (filter.PolicyID > 17)))
                {
                    //built in can be deleted.
                    //there may be cases that the event entry is registered to the AMT log. If so don't delete not built in filters
                    throw new PETEventsManageabilityException("Filter could not be deleted",
                        "DeleteFilter", this.machineAddress,
                        PETEventsFailures.GeneralError,
                        "To be able to delete this filter, first unregister this filter from the log or unsubscribe from the subscription that uses it");
                }
                return true;
            }
            else
            {
                throw new PETEventsManageabilityException("Cannot delete a null filter",
                    "DeleteFilter", this.machineAddress, PETEventsFailures.IllegalInput, string.Empty);
            }
        }
        /// <summary>
        /// The main Dispose method called by the interface Dispose and by the finalizer.
        /// Its job is to properly dispose (release resources of this manager)
        /// based on the client input
        /// </summary>
        /// <param name="disposing">Client input</param>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            // Only the EOI implementation is released. _disposed stays false when the
            // WS-Management implementation is in use or when disposing is false.
            if(disposing && _PETEventsInternal is PETEventsEOI)
            {
                ((PETEventsEOI)_PETEventsInternal).Dispose();
                _disposed = true;
            }

        }
        /// <summary>
        /// This Dispose defined in the IDispose
        /// Users of this class only have access to this dispose method
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
