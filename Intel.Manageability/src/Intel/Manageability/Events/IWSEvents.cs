using System.Xml;
using System.Collections.ObjectModel;

namespace Intel.Manageability.Events
{
    /// <summary>
    /// Provides methods for working with WS-Event subscription.
    /// </summary>
    public interface IWSEvents
    {
        /// <summary>
        /// Subscribes a subscription.
        /// </summary>
        /// <param name="subscription">A WS-Event subscription.</param>
        /// <remarks>
        /// Subscribes a subscription on Platform.
        /// </remarks>
        void Subscribe(Subscription subscription);
        /// <summary>
        /// Subscribes a WS-Event subscription with Digest authentication and an optional reference parameter.
        /// </summary>
        /// <param name="subscription">A WS-Event subscription.</param>
        /// <param name="digest">Digest authentication.</param>
        /// <param name="referenceParameters">An xml representation of the reference parameters</param>
        void Subscribe(Subscription subscription, DigestAuthentication digest, XmlDocument referenceParameters);
        /// <summary>
        /// UnSubscribes a subscription.
        /// </summary>
        /// <param name="subscription">A WS-Event subscription.</param>
        /// <remarks>
        /// UnSubscribes a subscription from Platform.
        /// </remarks>
        void UnSubscribe(Subscription subscription);
        /// <summary>
        /// UnSubscribes all subscriptions.
        /// </summary>
        void UnSubscribeAll();
        /// <summary>
        /// Enumerates of the current WS-Event subscription.
        /// </summary>
        Collection<Subscription> EnumerateSubscriptions();
        /// <summary>
        /// Gets the number of WS-Event subscriptions.
        /// </summary>
        uint GetNumOfSubscriptions();
        /// <summary>
        /// Returns a collection of supported filters.
        /// </summary>
        Collection<FilterName> supportedFilters { get; }
    }
}
