/*
 * The carousel entry of a partner's application. The main program creates one for each
 * application it accepts and hands it the entry's summary.
 */
using Intel.EVLEVIA.Common.UI.ViewModels;

namespace Intel.EVLEVIA.ThirdPartyApp.UI.ViewModel
{
    public class ApplicationViewModel : ApplicationViewModelBase
    {
        public ApplicationViewModel(ApplicationModel application)
        {
            Application = application;
            Application.PropertyChanged += ApplicationOnPropertyChanged;
            Guid = application.Guid;
        }

        public SummaryViewModel SummaryViewModel { get; set; }
    }
}
