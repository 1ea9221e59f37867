/*
 * Wraps the terms details in a dialog titled with the licence agreement resource and passes the
 * supplied licence text on.
 */
namespace Intel.EVLEVIA.UI.ViewModels
{
    using Common.UI;
    using Common.UI.ViewModels;
    using Common.UI.Properties;

    class TermsAndConditionsViewModel : DialogViewViewModel<TermsAndConditionsDetailsViewModel>
    {
        public TermsAndConditionsViewModel(string eula)
        {
            Title = Resources.TermsAndConditionsViewModel_License_Agreement;
            // The licence text is assigned once here; the details view model has nothing else that
            // sets it.
            DetailsViewModel = new TermsAndConditionsDetailsViewModel(){Eula = eula};
        }
    }
}
