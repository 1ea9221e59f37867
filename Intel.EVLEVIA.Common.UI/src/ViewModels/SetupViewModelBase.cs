/*
 * Base of an applet's setup window: the titles and the information panel beside the details
 * view model that holds the settings, the applet's icon, and the save, restore-defaults and
 * cancel buttons. Each applet says what saving and restoring its defaults do.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Intel.EVLEVIA.Common.UI.ViewModels
{
    public abstract class SetupViewModelBase<T> : ViewModelBase
    {
        private T _detailsViewModel;
        private string _setupTitle;
        private string _setupSubTitle1;
        private string _setupSubTitle2;
        private string _setupInformation;
        private object _setupInformationViewModel;
        private ImageSource _appletIcon;
        private bool _appletIconIsVisible = true;
        private bool _restoreDefaultsIsVisible;
        private bool _saveEnabled;

        public T DetailsViewModel
        {
            get { return _detailsViewModel; }
            set
            {
                _detailsViewModel = value;
                NotifyPropertyChanged("DetailsViewModel");
            }
        }

        public string SetupTitle
        {
            get { return _setupTitle; }
            set
            {
                _setupTitle = value;
                NotifyPropertyChanged("SetupTitle");
            }
        }

        public string SetupSubTitle1
        {
            get { return _setupSubTitle1; }
            set
            {
                _setupSubTitle1 = value;
                NotifyPropertyChanged("SetupSubTitle1");
            }
        }

        public string SetupSubTitle2
        {
            get { return _setupSubTitle2; }
            set
            {
                _setupSubTitle2 = value;
                NotifyPropertyChanged("SetupSubTitle2");
            }
        }

        /// <summary>
        /// The text of the information panel.
        /// </summary>
        public string SetupInformation
        {
            get { return _setupInformation; }
            set
            {
                _setupInformation = value;
                NotifyPropertyChanged("SetupInformation");
            }
        }

        /// <summary>
        /// A view model shown in the information panel in place of the text, such as a help topic.
        /// </summary>
        public object SetupInformationViewModel
        {
            get { return _setupInformationViewModel; }
            set
            {
                _setupInformationViewModel = value;
                NotifyPropertyChanged("SetupInformationViewModel");
            }
        }

        public ImageSource AppletIcon
        {
            get { return _appletIcon; }
            set
            {
                _appletIcon = value;
                NotifyPropertyChanged("AppletIcon");
            }
        }

        public bool AppletIconIsVisible
        {
            get { return _appletIconIsVisible; }
            set
            {
                _appletIconIsVisible = value;
                NotifyPropertyChanged("AppletIconIsVisible");
            }
        }

        public bool RestoreDefaultsIsVisible
        {
            get { return _restoreDefaultsIsVisible; }
            set
            {
                _restoreDefaultsIsVisible = value;
                NotifyPropertyChanged("RestoreDefaultsIsVisible");
            }
        }

        public bool SaveEnabled
        {
            get { return _saveEnabled; }
            set
            {
                _saveEnabled = value;
                NotifyPropertyChanged("SaveEnabled");
            }
        }

        /// <summary>
        /// Saves the settings; the parameter is the setup window.
        /// </summary>
        public abstract ICommand SaveCommand { get; }

        public abstract ICommand RestoreDefaultsCommand { get; }

        /// <summary>
        /// Closes the setup window without saving.
        /// </summary>
        public ICommand CancelCommand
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
