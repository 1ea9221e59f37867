/*
 * Outer view model for the responder window: it creates the details view model for the given
 * conversation, which handles all messages, and exposes it with a fixed window height of 500.
 */
using Intel.EVLEVIA.Common.UI;

namespace Intel.EVLEVIA.UsbBlocker.UI.ViewModel {
  public class UsbUnblockResponderViewModel : ViewModelBase {
    private UsbUnblockResponderDetailsViewModel _detailsViewModel;

    public UsbUnblockResponderViewModel(EvleviaConversation evleviaConversation) {
      DetailsViewModel = new UsbUnblockResponderDetailsViewModel(evleviaConversation);
    }

    public UsbUnblockResponderDetailsViewModel DetailsViewModel {
      get {
        return _detailsViewModel;
      }
      set {
        _detailsViewModel = value;
        NotifyPropertyChanged("DetailsViewModel");
      }
    }

    public int WindowsHeight {
      get {
        return 500;
      }
    }
  }
}
