/*
 * Window-level view model that creates the details view model for a conversation.
 * EvleviaConversation reads DetailsViewModel and uses it as its conversation handler.
 * WindowsHeight is fixed at 300.
 */
using Intel.EVLEVIA.Common.UI;
using Intel.EVLEVIA.Common.UI.ViewModels;
using Intel.EVLEVIA.Utils;
using Intel.EVLEVIA.ServiceManager.Common;
using System.Security;
using Intel.EVLEVIA.UsbBlocker.UI.Properties;
using System.Windows;
using Intel.EVLEVIA.UsbBlocker.UI.ViewModel;
using Intel.EVLEVIA.EvleviaCcf;

namespace Intel.EVLEVIA.UsbBlocker.UI.ViewModel
{
    public class AuthorizationRequestViewModel : ViewModelBase
    {
        private AuthorizationRequestDetailsViewModel _detailsViewModel;

        public AuthorizationRequestViewModel(EvleviaConversation evleviaConversation)
        {
            // Building the details view model reads the conversation's associate, so the associate
            // must be set before this constructor runs.
            DetailsViewModel = new AuthorizationRequestDetailsViewModel(evleviaConversation);
        }

        public AuthorizationRequestDetailsViewModel DetailsViewModel
        {
            get
            {
                return _detailsViewModel;
            }

            set
            {
                _detailsViewModel = value;
                NotifyPropertyChanged("DetailsViewModel");
            }
        }

        public int WindowsHeight
        {
            get
            {
                return 300;
            }
        }


    }
}
