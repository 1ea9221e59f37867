using System.Collections.ObjectModel;


namespace Intel.Manageability.Events
{
    /// <summary>
    /// Provides methods for working with PET subscription.
    /// </summary>
    public interface IPETEvents
    {
        /// <summary>
        /// Subscribes a subscription.
        /// </summary>
        /// <param name="subscription">A PET subscription.</param>
        /// <remarks>
        /// Subscribes a subscription on Platform.
        /// </remarks>
        void Subscribe(PETSubscription subscription);
        /// <summary>
        /// UnSubscribes a subscription.
        /// </summary>
        /// <param name="subscription">A PET subscription.</param>
        /// <remarks>
        /// UnSubscribes a subscription from Platform.
        /// </remarks>
        void UnSubscribe(PETSubscription subscription);
        /// <summary>
        /// UnSubscribes all subscriptions.
        /// </summary>
        void UnSubscribeAll();
        /// <summary>
        /// Enumerates of the current PET subscription.
        /// </summary>
        Collection<PETSubscription> EnumerateSubscriptions();
        /// <summary>
        /// Gets the number of PET subscriptions.
        /// </summary>
        uint GetNumOfSubscriptions();
    }
}
