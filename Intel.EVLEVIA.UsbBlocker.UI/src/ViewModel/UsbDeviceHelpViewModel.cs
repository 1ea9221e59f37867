/*
 * The help panel of the USB blocker setup for the device category the user asked about; closing it
 * returns the panel to the setup's instructions.
 */
using System;
using System.Windows.Input;
using Intel.EVLEVIA.Common.UI;

namespace Intel.EVLEVIA.UsbBlocker.UI.ViewModel
{
    internal class UsbDeviceHelpViewModel : ViewModelBase
    {
        private string _categoryTitle;

        public event EventHandler HelpClose;

        public string CategoryTitle
        {
            get { return _categoryTitle; }
            set
            {
                _categoryTitle = value;
                NotifyPropertyChanged("CategoryTitle");
            }
        }

        public ICommand CloseCommand
        {
            get
            {
                return new RelayCommand(param =>
                {
                    var handler = HelpClose;
                    if (handler != null)
                    {
                        handler(this, EventArgs.Empty);
                    }
                });
            }
        }
    }
}
