/*
 * One entry of HybridFiltering: whether the application with this id may pop up.
 */
using System;

namespace Intel.EVLEVIA.Common.Configuration
{
    public class HybridApplicationFiltering
    {
        public Guid ApplicationId { get; set; }

        public bool ShowPopup { get; set; }
    }
}
