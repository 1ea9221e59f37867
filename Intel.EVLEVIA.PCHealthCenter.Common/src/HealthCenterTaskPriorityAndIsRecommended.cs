using System;

namespace Intel.EVLEVIA.PCHealthCenter.Common
{
    /// <summary>
    /// One entry of the order and default data file: the sort order of a bundled task, found by its
    /// Guid, and whether it is recommended. Entries sort by priority, the lowest first.
    /// </summary>
    public class HealthCenterTaskPriorityAndIsRecommended : IComparable<HealthCenterTaskPriorityAndIsRecommended>
    {
        public Guid TaskGuid { get; set; }

        public int Priority { get; set; }

        public bool IsRecommended { get; set; }

        public int CompareTo(HealthCenterTaskPriorityAndIsRecommended other)
        {
            return other == null ? 1 : Priority.CompareTo(other.Priority);
        }
    }
}
