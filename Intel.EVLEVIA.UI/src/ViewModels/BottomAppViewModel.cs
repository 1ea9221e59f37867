/*
 * Describes one launch tile whose settable properties each raise a change notification under their
 * own name, so bound controls refresh. The setup command runs the stored command and arguments
 * through CommandLauncher when it is invoked.
 */
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Intel.EVLEVIA.Common.UI;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.UI.ViewModels
{
    public class BottomAppViewModel : ViewModelBase
    {
        private BitmapImage _icon;
        private string _tooltip;
        private string _launchCommand;
        private string _launchCommandArguments;

        public BitmapImage Icon
        {
            get
            {
                return _icon;
            }
            set
            {
                _icon = value;
                NotifyPropertyChanged("Icon");
            }
        }

        public string Tooltip
        {
            get
            {
                return _tooltip;
            }
            set
            {
                _tooltip = value;
                NotifyPropertyChanged("Tooltip");
                NotifyPropertyChanged("ShowTooltip");
            }
        }

        public string LaunchCommand
        {
            get
            {
                return _launchCommand;
            }
            set
            {
                _launchCommand = value;
                NotifyPropertyChanged("LaunchCommand");
            }
        }

        public string LaunchCommandArguments
        {
            get
            {
                return _launchCommandArguments;
            }
            set
            {
                _launchCommandArguments = value;
                NotifyPropertyChanged("LaunchCommandArguments");
            }
        }

        /// <summary>
        /// Computed on each read from the current Tooltip through StringUtils rather than stored,
        /// so it has no setter; Tooltip's setter raises its change notice.
        /// </summary>
        public bool ShowTooltip
        {
            get
            {
                return !Intel.EVLEVIA.Utils.StringUtils.IsTrimmedStringNullOrEmpty(Tooltip);
            }
        }

        /// <summary>
        /// A new command is built on each read. The lambda reads the fields only when it executes,
        /// so changes to LaunchCommand or its arguments made after binding still take effect.
        /// </summary>
        public ICommand SetupCommand
        {
            get
            {
                return new RelayCommand(param => CommandLauncher.Launch(_launchCommand, _launchCommandArguments, null, false, false, true));
            }
        }

        public string AutomationId { get; set; }
    }
}
