/*
 * Opens the help dialog with the contact-support title and a help details view model.
 */
namespace Intel.EVLEVIA.UI.ViewModels
{
    using Common.UI;
    using Common.UI.ViewModels;
    using Common.UI.Properties;
    using Utils;

    class HelpViewModel : DialogViewViewModel<HelpDetailsViewModel>
    {
        public HelpViewModel()
        {
            DetailsViewModel = new HelpDetailsViewModel();
            Title = Resources.MainWindow_Contact; // Contact Support
        }
    }
}
