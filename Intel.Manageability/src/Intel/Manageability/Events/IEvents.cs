namespace Intel.Manageability.Events
{
    /// <summary>
    /// Provides an interface for working with events logic
    /// in general 
    /// </summary>
    public interface IEvents
    {
        /// <summary>
        /// Gets object that allows working with WS-Event subscriptions.
        /// </summary>
        IWSEvents WSEvents { get; }
        /// <summary>
        /// Gets an object that allows working with Platform Event Traps
        /// (PET) subscriptions.
        /// </summary>
        IPETEvents PETEvents { get; }
        /// <summary>
        /// Gets an object that allows working with Platform log.
        /// </summary>
        IEventLog Log { get; }
        /// <summary>
        /// Subscribes a subscription.
        /// </summary>
        /// <param name="subscription"> A subscription.</param>
        /// <remarks>
        /// Subscribes a subscription on Platform.
        /// </remarks>
        void Subscribe(GeneralSubscription subscription);
        /// <summary>
        /// UnSubscribes a subscription.
        /// </summary>
        /// <param name="subscription"> A subscription.</param>
        /// <remarks>
        /// UnSubscribes a subscription from Platform.
        /// </remarks>
        void UnSubscribe(GeneralSubscription subscription);
        /// <summary>
        /// UnSubscribes all subscriptions.
        /// </summary>
        void UnSubscribeAll();
        /// <summary>
        /// Enable/Disable CILA support for FastHelpCall mode.
        /// </summary>
        /// <param name="flag">FastCallForHelp flag.</param>
        void EnableCILA(FastCallForHelp flag);
    }
}
