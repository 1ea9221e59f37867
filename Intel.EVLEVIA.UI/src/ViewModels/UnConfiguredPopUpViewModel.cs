/*
 * Builds the incomplete-setup popup, with a title formatted with the product name and the
 * unconfigured-popup details.
 */
namespace Intel.EVLEVIA.UI.ViewModels
{
    using Common.UI.ViewModels;
    using Utils;

    /// <summary>
    /// View model for the unconfigured popup.
    /// </summary>
    class UnConfiguredPopUpViewModel : DialogViewViewModel<UnConfiguredPopUpDetailsViewModel>
    {
        public UnConfiguredPopUpViewModel()
        {
            // The product name fills the first placeholder of the localized setup message.
            Title = string.Format(LocalizedMessages.GetMessage(MessagesId.SetupMessage), ProductName);
            DetailsViewModel = new UnConfiguredPopUpDetailsViewModel();
        }
    }
}
