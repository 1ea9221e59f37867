namespace Intel.Manageability.Events
{
    /// <summary>
    /// A WS-Management event subscription: the listener address, the filter of events it gets,
    /// how events are delivered and how the sender identifies itself.
    /// </summary>
    public class Subscription
    {
        public Subscription(string listenerAddress, FilterName filter, string sender, DeliveryMode deliveryMode)
        {
            ListenerAddress = listenerAddress;
            Filter = filter;
            Sender = sender;
            DeliveryMode = deliveryMode;
            SenderIDType = SenderIDType.None;
            SenderIDPlacing = SenderIDPlacing.HTTPHeader;
            PresenceInterval = -1;
        }

        public string ListenerAddress { get; private set; }

        public FilterName Filter { get; private set; }

        public DeliveryMode DeliveryMode { get; private set; }

        public string Sender { get; internal set; }

        public SenderIDType SenderIDType { get; set; }

        public SenderIDPlacing SenderIDPlacing { get; set; }

        /// <summary>
        /// Minutes between presence notifications; -1 leaves the device's interval as it is.
        /// </summary>
        public int PresenceInterval { get; set; }

        /// <summary>
        /// A sender given as text; it takes the place of the one SenderIDType names.
        /// </summary>
        internal string SenderString { get; set; }
    }
}
