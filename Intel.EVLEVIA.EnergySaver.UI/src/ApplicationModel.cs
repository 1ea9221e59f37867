/*
 * Exported application model that sets the display name, a localized short description and a
 * Normal status for the energy saver application when it is constructed.
 */
using System.ComponentModel.Composition;
using Intel.EVLEVIA.Common.Contracts;
using Intel.EVLEVIA.Common.UI.Properties;

namespace Intel.EVLEVIA.EnergySaver.UI
{
    [Export]
    class ApplicationModel : ApplicationModelBase
    {
        #region [ Constructors ]

        public ApplicationModel()
        {
            ApplicationName = Resources.EnergySaver;
            ShortDescription = Utils.LocalizedMessages.GetMessage(Utils.MessagesId.EnergySaver_ShortDescription);
            Status = ApplicationStatus.Normal;
        }

        #endregion
    }
}
