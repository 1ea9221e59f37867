/*
 * MEF-exported application model that takes its display name and short description from shared
 * resources, uses the fixed command-line identifier "SWMonitor" and starts in the Disabled status.
 */
using System.ComponentModel.Composition;
using Intel.EVLEVIA.Common;
using Intel.EVLEVIA.Common.Configuration;
using Intel.EVLEVIA.Common.Contracts;
using Intel.EVLEVIA.Common.UI.Properties;
using Intel.EVLEVIA.Common.UI.Contracts;

namespace Intel.EVLEVIA.SoftwareMonitor.UI
{
    [Export]
    internal class ApplicationModel : ApplicationModelBase
    {
        public ApplicationModel()
        {
            this.ApplicationName = Intel.EVLEVIA.Common.UI.Properties.Resources.Software_Monitor;
            this.CommandLineIdentifier = "SWMonitor";
            this.ShortDescription = Intel.EVLEVIA.Common.UI.Properties.Resources.swiNFOtEXT;
            // Nothing in this class changes the status afterwards, so the application stays
            // Disabled unless something outside this constructor sets it.
            this.Status = ApplicationStatus.Disabled; 
        }
    }
}
