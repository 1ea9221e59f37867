/*
 * Manages PET filters and subscriptions on the firmware over WS-Management. A filter's InstanceID
 * is built from its policy ID, so Fill, Updatefilter and DeleteFilter all address the same
 * instance, while a subscription is found by its listener address and filter ID. Every operation
 * that talks to the device runs through Run, which turns any failure into a
 * PETEventsManageabilityException but passes ones already of that type unchanged, so nested calls
 * keep their original failure kind. CreateFilter checks capacity against MaxFilters before
 * creating, and ReplaceUnusedFilterBytheNew makes room by deleting a filter that no subscription
 * uses and that has LogOnEvent off.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using HLAPI.Events.PETEvents;
using Intel.Management.Wsman;
using Intel.Manageability.CimFrameworkSPIImpl;
using Intel.Manageability.Exceptions;
using Intel.Manageability.Impl;

namespace Intel.Manageability.Events
{
    /// <summary>
    /// PET filters and subscriptions over WS-Management: each filter is an AMT_PETFilterSetting
    /// keyed by its policy ID, each subscription an AMT_PETSubscription naming its listener, sender
    /// and filter.
    /// </summary>
    internal class PETEventsWSMAN : CimFrameworkBase, IPETEventsInternal
    {
        private const string FILTER = "AMT_PETFilterSetting";
        private const string SUBSCRIPTION = "AMT_PETSubscription";
        private const string FILTER_SQL = "SELECT * FROM AMT_PETFilterSetting WHERE InstanceID='{0}'";
        /// <summary>
        /// The listener address and filter ID pair identifies one subscription for deletion.
        /// </summary>
        private const string SUBSCRIPTION_SQL = "SELECT * FROM AMT_PETSubscription WHERE ListenerAddress='{0}' AND FilterID='{1}'";

        /// <summary>
        /// Policy IDs 18 to 49 are free for user filters.
        /// </summary>
        private const int MaxFilters = 32;

        private readonly string machineAddress;

        public PETEventsWSMAN(AMTInstanceManager amtInstance)
        {
            Client = amtInstance.WsManClient;
            Connection = amtInstance.WsManConnection;
            machineAddress = amtInstance.WsManConnection.Address;
        }

        public void Subscribe(PETSubscription subscription, bool isNewSubscription, bool isUpdated, Filter oldFilter)
        {
            Run("Subscribe", () =>
            {
                // With isUpdated set, the subscription's filter is written back to the firmware
                // first.
                if (isUpdated)
                    Updatefilter(subscription.Filter);
                // For an existing subscription no new instance is created, so only the filter
                // update applies.
                if (!isNewSubscription)
                    return;
                IManagedInstance instance = Connection.NewInstance(SUBSCRIPTION);
                instance.SetProperty("ListenerAddress", subscription.ListenerAddress);
                instance.SetProperty("FilterID", subscription.Filter.PolicyID.ToString());
                // A null sender is stored as an empty string.
                instance.SetProperty("Sender", subscription.Sender ?? string.Empty);
                Connection.NewReference(SUBSCRIPTION).Create(instance);
            });
        }

        /// <summary>
        /// Removes the subscription; true when no other subscription uses its filter.
        /// </summary>
        public bool UnSubscribe(PETSubscription subscription)
        {
            bool unused = false;
            Run("UnSubscribe", () =>
            {
                // The deletion comes first so the check below no longer sees this subscription.
                Connection.NewReference(string.Format(SUBSCRIPTION_SQL, subscription.ListenerAddress, subscription.FilterID)).Delete();
                // For example, with two listeners on filter 20, removing the first returns false
                // and removing the second returns true.
                unused = !EnumerateSubscriptions().Any(s => s.FilterID == subscription.FilterID);
            });
            return unused;
        }

        public void UnSubscribeAll()
        {
            Run("UnSubscribeAll", () =>
            {
                // Deletes go one by one over a list read first; a failing delete stops the rest
                // and leaves them in place.
                foreach (PETSubscription subscription in EnumerateSubscriptions())
                    Connection.NewReference(string.Format(SUBSCRIPTION_SQL, subscription.ListenerAddress, subscription.FilterID)).Delete();
            });
        }

        public Collection<PETSubscription> EnumerateSubscriptions()
        {
            Collection<PETSubscription> subscriptions = new Collection<PETSubscription>();
            Run("EnumerateSubscriptions", () =>
            {
                foreach (IWsmanItem item in Connection.NewReference(SUBSCRIPTION).Enumerate(null, null))
                {
                    // FilterID must parse as a byte, so a value above 255 or non-numeric text
                    // fails the whole enumeration as a general error.
                    PETSubscription subscription = new PETSubscription(item.Object.GetProperty("ListenerAddress").ToString(), byte.Parse(item.Object.GetProperty("FilterID").ToString()));
                    subscription.Sender = item.Object.GetProperty("Sender").ToString();
                    subscriptions.Add(subscription);
                }
            });
            return subscriptions;
        }

        public uint GetNumOfSubscriptions()
        {
            // Runs a full enumeration of subscriptions on each call.
            return (uint)EnumerateSubscriptions().Count;
        }

        public void CreateFilter(Filter filter)
        {
            Run("CreateFilter", () =>
            {
                // With 31 filters creation goes ahead; with 32 or more it is refused with
                // FiltersMaxLimitReached, which Run passes through unchanged.
                if (ExistingTooManyFilters())
                    throw new PETEventsManageabilityException("The firmware holds the maximum number of filters.", "CreateFilter", machineAddress, PETEventsFailures.FiltersMaxLimitReached, "Delete an unused filter first.");
                IManagedInstance instance = Connection.NewInstance(FILTER);
                Fill(instance, filter);
                Connection.NewReference(FILTER).Create(instance);
            });
        }

        public bool ExistingTooManyFilters()
        {
            return EnumerateFilters().Count >= MaxFilters;
        }

        /// <summary>
        /// Deletes a filter that no subscription uses and the log does not need, then creates the
        /// new one.
        /// </summary>
        public void ReplaceUnusedFilterBytheNew(Filter filter)
        {
            // Policy IDs that at least one subscription refers to.
            var used = EnumerateSubscriptions().Select(s => (uint)s.FilterID).ToList();
            // Picks the first filter in enumeration order that no subscription refers to and that
            // is not set to log its events.
            Filter unused = EnumerateFilters().FirstOrDefault(f => !used.Contains(f.PolicyID) && !f.LogOnEvent);
            if (unused == null)
                throw new PETEventsManageabilityException("Every filter is in use.", "ReplaceUnusedFilterBytheNew", machineAddress, PETEventsFailures.FiltersMaxLimitReached, string.Empty);
            // Deleting first frees a slot so CreateFilter's limit check passes; if creation then
            // fails, the old filter stays deleted.
            DeleteFilter(unused);
            CreateFilter(filter);
        }

        public void Updatefilter(Filter filter)
        {
            Run("Updatefilter", () =>
            {
                // Reads the existing instance, overwrites its properties and writes it back, so a
                // filter with this policy ID must already exist.
                IManagedReference reference = Connection.NewReference(string.Format(FILTER_SQL, InstanceId(filter.PolicyID)));
                IManagedInstance instance = reference.Get();
                Fill(instance, filter);
                reference.Put(instance);
            });
        }

        public void DeleteFilter(Filter filter)
        {
            // Finds the instance by policy ID alone; the other filter fields are not compared.
            Run("DeleteFilter", () => Connection.NewReference(string.Format(FILTER_SQL, InstanceId(filter.PolicyID))).Delete());
        }

        public Filter GetFilterByID(uint policyID)
        {
            // Searches the full enumeration; a missing ID raises FilterDoesNotExist.
            Filter filter = EnumerateFilters().FirstOrDefault(f => f.PolicyID == policyID);
            if (filter == null)
                throw new PETEventsManageabilityException("There is no filter with policy ID " + policyID, "GetFilterByID", machineAddress, PETEventsFailures.FilterDoesNotExist, string.Empty);
            return filter;
        }

        public Collection<Filter> EnumerateFilters()
        {
            Collection<Filter> filters = new Collection<Filter>();
            Run("EnumerateFilters", () =>
            {
                foreach (IWsmanItem item in Connection.NewReference(FILTER).Enumerate(null, null))
                {
                    IManagedInstance f = item.Object;
                    // Each property read this way must parse as a byte, or the enumeration fails
                    // as a general error.
                    Func<string, byte> b = name => byte.Parse(f.GetProperty(name).ToString());
                    // LogOnEvent and SendAlert become true only for the exact text "true".
                    filters.Add(new Filter(b("DeviceAddress"), b("EventSensorType"), b("EventOffset"), b("EventSourceType"), b("EventSeverity"),
                        b("SensorNumber"), b("Entity"), b("EntityInstance"), b("PolicyID"), b("EventType"),
                        true, f.GetProperty("LogOnEvent").ToString() == "true", f.GetProperty("SendAlert").ToString() == "true"));
                }
            });
            return filters;
        }

        private static string InstanceId(uint policyID)
        {
            // For example, policy ID 20 gives "Intel(r) AMT:PET Filter 20", the key that
            // FILTER_SQL queries by.
            return "Intel(r) AMT:PET Filter " + policyID;
        }

        private static void Fill(IManagedInstance instance, Filter filter)
        {
            // InstanceID comes from the policy ID, so it matches the key that Updatefilter and
            // DeleteFilter query with.
            instance.SetProperty("InstanceID", InstanceId(filter.PolicyID));
            instance.SetProperty("PolicyID", filter.PolicyID.ToString());
            instance.SetProperty("DeviceAddress", filter.DeviceAddress.ToString());
            instance.SetProperty("EventSensorType", filter.EventSensorType.ToString());
            instance.SetProperty("EventOffset", filter.EventOffset.ToString());
            instance.SetProperty("EventSourceType", filter.EventSourceType.ToString());
            instance.SetProperty("EventSeverity", filter.EventSeverity.ToString());
            instance.SetProperty("SensorNumber", filter.SensorNumber.ToString());
            instance.SetProperty("Entity", filter.Entity.ToString());
            instance.SetProperty("EntityInstance", filter.EntityInstance.ToString());
            instance.SetProperty("EventType", filter.EventType.ToString());
            // Booleans are written as lowercase "true" and "false", the same text EnumerateFilters
            // reads back.
            instance.SetProperty("LogOnEvent", filter.LogOnEvent ? "true" : "false");
            instance.SetProperty("SendAlert", filter.SendAlert ? "true" : "false");
        }

        /// <summary>
        /// Errors already of type PETEventsManageabilityException pass unchanged; anything else
        /// becomes a general error naming the operation and the machine, with the cause attached.
        /// </summary>
        private void Run(string operation, Action action)
        {
            try
            {
                action();
            }
            catch (PETEventsManageabilityException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new PETEventsManageabilityException(operation + " failed: " + e.Message, operation, machineAddress, PETEventsFailures.GeneralError, string.Empty, e);
            }
        }
    }
}
