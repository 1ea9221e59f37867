/*
 * Holds the icon, title, body text and response text shown in a notification details view. Each
 * setter stores the value and then calls NotifyPropertyChanged with the property's own name so
 * that bound controls can refresh.
 */
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Intel.EVLEVIA.Common.UI;
using Intel.EVLEVIA.Common.UI.ViewModels;

namespace Intel.EVLEVIA.UI.ViewModels
{
    public class NotificationDetailsViewModel : ViewModelBase
    {
        private BitmapImage _notificationIcon;
        public BitmapImage NotificationIcon
        {
            get
            {
                return _notificationIcon;
            }
            set
            {
                _notificationIcon = value;
                // The string passed must match the property name exactly, or bindings to
                // NotificationIcon will not see the change.
                NotifyPropertyChanged("NotificationIcon");
            }
        }
        private string _notificationTitle;
        public string NotificationTitle
        {
            get
            {
                return _notificationTitle;
            }
            set
            {
                _notificationTitle = value;
                NotifyPropertyChanged("NotificationTitle");
            }
        }
        private string _notificationResponseText;
        public string NotificationResponseText
        {
            get
            {
                return _notificationResponseText;
            }
            set
            {
                _notificationResponseText = value;
                // The setter has no equality check, so assigning the same text again still raises
                // a change notification.
                NotifyPropertyChanged("NotificationResponseText");
            }
        }

        public ICommand ResponseCommand
        {
            get { return new RelayCommand(param => { }); }
        }
        private string _notificationText;
        public string NotificationText
        {
            get
            {
                return _notificationText;
            }
            set
            {

                // Null or empty text is stored and announced like any other value; no check is
                // made here.
                _notificationText = value;
                NotifyPropertyChanged("NotificationText");
            }
        }
    }
}
