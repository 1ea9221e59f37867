/*
 * The requester's side of a USB unblock, for the device the window was opened for: it starts on
 * the main window (or the one for a user without a collaboration identity) and moves to the
 * unblock or request window the user chooses. Closing it ends a running request's conversation.
 */
using Intel.EVLEVIA.Common.UI;

namespace Intel.EVLEVIA.UsbBlocker.UI.ViewModel
{
    public class UsbUnblockViewModel : ViewModelBase
    {
        private readonly string _deviceName;
        private readonly string _deviceId;
        private object _currentViewModel;

        public UsbUnblockViewModel(string deviceName, string deviceId)
        {
            _deviceName = deviceName;
            _deviceId = deviceId;
            ShowWindow(EvleviaCcf.EvleviaCcf.Instance.MeAssociate() == null ? WindowCommand.MainNoIdWindow : WindowCommand.MainWindow);
        }

        /// <summary>
        /// The view model of the window shown now.
        /// </summary>
        public object CurrentViewModel
        {
            get { return _currentViewModel; }
            private set
            {
                _currentViewModel = value;
                NotifyPropertyChanged("CurrentViewModel");
            }
        }

        public void CloseConversation()
        {
            var request = CurrentViewModel as UsbUnblockRequesterRequestViewModel;
            if (request != null)
            {
                request.CloseConversation();
            }
        }

        private void ShowWindow(WindowCommand window)
        {
            switch (window)
            {
                case WindowCommand.MainWindow:
                    var main = new UsbUnblockRequesterMainViewModel(_deviceName, _deviceId);
                    main.WindowsHandler += ShowWindow;
                    CurrentViewModel = main;
                    break;
                case WindowCommand.MainNoIdWindow:
                    var mainNoId = new UsbUnblockRequesterMainNoIdViewModel();
                    mainNoId.WindowsHandler += ShowWindow;
                    CurrentViewModel = mainNoId;
                    break;
                case WindowCommand.UnblockWindow:
                    CurrentViewModel = new UsbUnblockRequesterUnblockViewModel(_deviceName, _deviceId);
                    break;
                case WindowCommand.RequestWindow:
                    CurrentViewModel = new UsbUnblockRequesterRequestViewModel(_deviceName, _deviceId);
                    break;
            }
        }
    }
}
