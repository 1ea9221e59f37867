using System;

namespace Intel.EVLEVIA.Common.Configuration
{
    /// <summary>
    /// The place of an application in the order that the UI shows; lower priorities come first.
    /// </summary>
    public class ApplicationPriority : IComparable
    {
        public Guid ApplicationGUID { get; set; }

        public int Priority { get; set; }

        public int CompareTo(object obj)
        {
            var other = obj as ApplicationPriority;
            return other == null ? 1 : Priority.CompareTo(other.Priority);
        }
    }
}
