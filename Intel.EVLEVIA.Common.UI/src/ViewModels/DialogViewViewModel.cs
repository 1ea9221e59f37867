/*
 * Base of the view models of the plain dialog windows (about, help, update, terms): a title over
 * a details view model, and a close command for the window the button sits in.
 */
using System.Windows;
using System.Windows.Input;

namespace Intel.EVLEVIA.Common.UI.ViewModels
{
    public class DialogViewViewModel<T> : ViewModelBase
    {
        private T _detailsViewModel;
        private string _title;

        public T DetailsViewModel
        {
            get { return _detailsViewModel; }
            set
            {
                _detailsViewModel = value;
                NotifyPropertyChanged("DetailsViewModel");
            }
        }

        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                NotifyPropertyChanged("Title");
            }
        }

        public ICommand CloseCommand
        {
            get
            {
                return new RelayCommand<Window>(window =>
                {
                    if (window != null)
                    {
                        window.Close();
                    }
                });
            }
        }
    }
}
