using System.Collections.Generic;

namespace Intel.Manageability.Events
{
    /// <summary>
    /// Named PET event filters: the values a filter created by name starts with.
    /// </summary>
    internal static class EventsValues
    {
        internal static readonly Dictionary<string, NamedEvent> EventsList = new Dictionary<string, NamedEvent>();

        internal class NamedEvent
        {
            public Filter FilterValues { get; set; }
        }
    }
}
