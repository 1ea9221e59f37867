namespace Intel.Manageability.Events
{
    /// <summary>
    /// A subscription to WS-Management events, to PET events, or to both.
    /// </summary>
    public class GeneralSubscription
    {
        public GeneralSubscription(Subscription wsSubscription, PETSubscription petSubscription)
        {
            WSSubscription = wsSubscription;
            PETSubscription = petSubscription;
        }

        public Subscription WSSubscription { get; private set; }

        public PETSubscription PETSubscription { get; private set; }
    }
}
