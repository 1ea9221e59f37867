/*
 * Exposes the WS-Management event subscriptions of an AMT instance by forwarding each call to a
 * WSEventsWSMAN built over that instance; the class keeps no other state than that object.
 */
using System.Collections.ObjectModel;
using System.Xml;
using HLAPI.Implementation.CimFrameworkSPIImpl;
using Intel.Manageability.Events;
using Intel.Manageability.Impl;

namespace HLAPI.Events.WSEvents
{
    /// <summary>
    /// WS-Management event subscriptions of an AMT instance.
    /// </summary>
    internal class WSEventsManager : IWSEvents
    {
        private readonly IWSEventsInternal wsEvents;

        public WSEventsManager(AMTInstanceManager amtInstance)
        {
            wsEvents = new WSEventsWSMAN(amtInstance);
        }

        public void Subscribe(Subscription subscription)
        {
            // Subscribing without digest credentials or reference parameters is the same as
            // calling the three-argument overload with both set to null.
            wsEvents.Subscribe(subscription, null, null);
        }

        public void Subscribe(Subscription subscription, DigestAuthentication digest, XmlDocument referenceParameters)
        {
            wsEvents.Subscribe(subscription, digest, referenceParameters);
        }

        public void UnSubscribe(Subscription subscription)
        {
            wsEvents.UnSubscribe(subscription);
        }

        public void UnSubscribeAll()
        {
            wsEvents.UnSubscribeAll();
        }

        public Collection<Subscription> EnumerateSubscriptions()
        {
            return wsEvents.EnumerateSubscriptions();
        }

        public uint GetNumOfSubscriptions()
        {
            // Counts by enumerating all subscriptions, so each call makes a full enumeration; the
            // Count is never negative, so the cast to uint keeps its value.
            return (uint)wsEvents.EnumerateSubscriptions().Count;
        }

        public Collection<FilterName> supportedFilters
        {
            get { return wsEvents.GetSupportedFilters(); }
        }
    }
}
