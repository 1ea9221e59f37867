/*
 * Declares the subscription operations WSEventsManager forwards every call to; WSEventsWSMAN
 * implements it.
 */
using System.Collections.ObjectModel;
using System.Xml;
using Intel.Manageability.Events;

namespace HLAPI.Events.WSEvents
{
    /// <summary>
    /// WS-Management event subscriptions over one firmware interface.
    /// </summary>
    internal interface IWSEventsInternal
    {
        /// <summary>
        /// WSEventsManager passes null for digest and reference parameters when its caller gives
        /// neither.
        /// </summary>
        void Subscribe(Subscription subscription, DigestAuthentication digest, XmlDocument ReferenceParameters);

        void UnSubscribe(Subscription subscription);

        void UnSubscribeAll();

        Collection<Subscription> EnumerateSubscriptions();

        Collection<FilterName> GetSupportedFilters();
    }
}
