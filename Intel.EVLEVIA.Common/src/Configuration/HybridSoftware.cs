using System;

namespace Intel.EVLEVIA.Common.Configuration
{
    /// <summary>
    /// The computer maker's desk band that the UI asks, every Timeout seconds, whether it shows.
    /// </summary>
    public class HybridSoftware
    {
        public Guid ComClassId { get; set; }

        public int Timeout { get; set; }
    }
}
