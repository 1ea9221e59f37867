/*
 * Declares the PET operations an implementation over one firmware interface provides: adding,
 * removing and listing subscriptions, and creating, changing, deleting, finding and listing
 * filters.
 */
using System.Collections.ObjectModel;
using Intel.Manageability.Events;

namespace HLAPI.Events.PETEvents
{
    /// <summary>
    /// PET (platform event trap) filters and subscriptions over one firmware interface.
    /// </summary>
    internal interface IPETEventsInternal
    {
        /// <summary>
        /// Callers also pass whether the subscription is new or updated, and the filter it had
        /// before.
        /// </summary>
        void Subscribe(PETSubscription subscription, bool isNewSubscription, bool isUpdated, Filter oldFilter);

        bool UnSubscribe(PETSubscription subscription);

        void UnSubscribeAll();

        Collection<PETSubscription> EnumerateSubscriptions();

        uint GetNumOfSubscriptions();

        void CreateFilter(Filter filter);

        bool ExistingTooManyFilters();

        void ReplaceUnusedFilterBytheNew(Filter filter);

        void Updatefilter(Filter filter);

        void DeleteFilter(Filter filter);

        Filter GetFilterByID(uint policyID);

        Collection<Filter> EnumerateFilters();
    }
}
