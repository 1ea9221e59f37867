/*
 * Base of an applet as the main window lists it: the applet's model and icon, its identity and
 * place in the list, and the indicator that marks the selected applet. Selecting the applet calls
 * back the main window through ItemSelected.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using System.Windows.Media;
using Intel.EVLEVIA.Common.Contracts;

namespace Intel.EVLEVIA.Common.UI.ViewModels
{
    public class ApplicationViewModelBase : ViewModelBase
    {
        private IApplicationModel _application;
        private ImageSource _appletIcon;
        private double _selectedItemIndicatorOpacity;
        private double _nonSelectedItemIndicatorOpacity = 1.0;

        public IApplicationModel Application
        {
            get { return _application; }
            set
            {
                _application = value;
                NotifyPropertyChanged("Application");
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

        public Guid Guid { get; set; }

        /// <summary>
        /// Position of the applet in the main window's list.
        /// </summary>
        public int SortOrder { get; set; }

        /// <summary>
        /// Called with this applet when the user selects it.
        /// </summary>
        public Action<object> ItemSelected { get; set; }

        public ICommand SelectCommand
        {
            get
            {
                return new RelayCommand(param =>
                {
                    if (ItemSelected != null)
                    {
                        ItemSelected(this);
                    }
                });
            }
        }

        public double SelectedItemIndicatorOpacity
        {
            get { return _selectedItemIndicatorOpacity; }
            set
            {
                _selectedItemIndicatorOpacity = value;
                NotifyPropertyChanged("SelectedItemIndicatorOpacity");
            }
        }

        public double NonSelectedItemIndicatorOpacity
        {
            get { return _nonSelectedItemIndicatorOpacity; }
            set
            {
                _nonSelectedItemIndicatorOpacity = value;
                NotifyPropertyChanged("NonSelectedItemIndicatorOpacity");
            }
        }

        /// <summary>
        /// A change of the application model (its status, name or image) refreshes the views bound
        /// to it.
        /// </summary>
        protected void ApplicationOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("Application");
        }
    }
}
