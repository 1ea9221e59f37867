using System.Collections.Generic;
using System.ComponentModel.Composition;

namespace Intel.EVLEVIA.EnergySaver.Common
{
    /// <summary>
    /// Defines presentation layer model for EnergySaver configuration data.
    /// </summary>
    public class EnergySaverConfiguration
    {
        /// <summary>
        /// Represents task configuration
        /// </summary>
        public IEnumerable<EnergySaverConfigurationItem> Items { get; set; }

        /// <summary>
        /// Check that Energy Saver is configured
        /// </summary>
        public bool IsConfigured { get; set; }

        /// <summary>
        /// Gets or sets time increments applied in configuration UI.
        /// </summary>
        /// <value>The minute increments.</value>
        public int TimeOfDayMinuteIncrements { get; set; }
    }
}
