/*
 * Describes the health-check application to the host. The class is exported through MEF, and its
 * constructor fills in the name, the command-line identifier, a localized short description and
 * the starting status.
 */
using System.Windows;
using System.ComponentModel.Composition;
using Intel.EVLEVIA.Common.Contracts;
using Intel.EVLEVIA.Utils;
using Intel.EVLEVIA.Common.Configuration;
using Intel.EVLEVIA.ServiceManager.Common;

namespace Intel.EVLEVIA.PCHealthCenter.Common
{
    [Export]
    class ApplicationModel : ApplicationModelBase
    {
        public ApplicationModel()
        {
            ApplicationName = GlobalApplicationInfo.PcHealthAppName;
            CommandLineIdentifier = "PCHealth";
            ShortDescription = LocalizedMessages.GetMessage(MessagesId.PID_PCHealthCenter_AppDisplayName);
            Status = ApplicationStatus.BaseConfiguration;
        }
    }
}
