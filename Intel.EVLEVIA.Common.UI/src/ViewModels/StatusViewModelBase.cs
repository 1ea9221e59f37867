/*
 * Base of an applet's summary tile in the main window: the title, the text and the tasks view
 * model it summarises, the setup button and up to two more buttons. The setup button reads
 * "Setup" until the applet is configured and "Edit settings" after, unless the applet gives its
 * own text; clearing that text returns to the default. A user may edit an applet that needs no
 * administrator, or when the user is one.
 */
using System.Windows.Input;
using Intel.EVLEVIA.Common.UI.Properties;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.Common.UI.ViewModels
{
    public abstract class StatusViewModelBase<T> : ViewModelBase
    {
        private T _tasksViewModel;
        private bool _isConfigured;
        private string _summaryTitleText;
        private string _summaryText;
        private string _summaryViewSecondaryButtonText;
        private string _summaryViewTertiaryButtonText;
        private string _secondaryButtonToolTipText;
        private string _setupEditSettingsText;
        private bool _showSecondarySummaryViewButton;
        private bool _showTertiarySummaryViewButton;
        private bool _showSetupButton;

        public virtual T TasksViewModel
        {
            get { return _tasksViewModel; }
            set
            {
                _tasksViewModel = value;
                NotifyPropertyChanged("TasksViewModel");
            }
        }

        public virtual bool IsConfigured
        {
            get { return _isConfigured; }
            set
            {
                _isConfigured = value;
                NotifyPropertyChanged("IsConfigured");
                NotifyPropertyChanged("SetupEditSettingsText");
            }
        }

        public virtual bool IsAdminRequired
        {
            get { return false; }
        }

        public virtual bool IsUserLocalAdmin
        {
            get { return WindowsUtils.IsUserAdmin(); }
        }

        public virtual bool CanUserEdit
        {
            get { return !IsAdminRequired || IsUserLocalAdmin; }
        }

        /// <summary>
        /// Whether the tile shows the applet's description in place of its tasks.
        /// </summary>
        public virtual bool ShowApplicationSummary
        {
            get { return false; }
        }

        public string SummaryTitleText
        {
            get { return _summaryTitleText; }
            set
            {
                _summaryTitleText = value;
                NotifyPropertyChanged("SummaryTitleText");
            }
        }

        public string SummaryText
        {
            get { return _summaryText; }
            set
            {
                _summaryText = value;
                NotifyPropertyChanged("SummaryText");
            }
        }

        public string SetupEditSettingsText
        {
            get { return _setupEditSettingsText ?? (IsConfigured ? Resources.SummaryViewModel_EditSettings : Resources.SETUP); }
            set
            {
                _setupEditSettingsText = value;
                NotifyPropertyChanged("SetupEditSettingsText");
            }
        }

        public bool ShowSetupButton
        {
            get { return _showSetupButton; }
            set
            {
                _showSetupButton = value;
                NotifyPropertyChanged("ShowSetupButton");
            }
        }

        public string SummaryViewSecondaryButtonText
        {
            get { return _summaryViewSecondaryButtonText; }
            set
            {
                _summaryViewSecondaryButtonText = value;
                NotifyPropertyChanged("SummaryViewSecondaryButtonText");
            }
        }

        public string SecondaryButtonToolTipText
        {
            get { return _secondaryButtonToolTipText; }
            set
            {
                _secondaryButtonToolTipText = value;
                NotifyPropertyChanged("SecondaryButtonToolTipText");
            }
        }

        public bool ShowSecondarySummaryViewButton
        {
            get { return _showSecondarySummaryViewButton; }
            set
            {
                _showSecondarySummaryViewButton = value;
                NotifyPropertyChanged("ShowSecondarySummaryViewButton");
            }
        }

        public string SummaryViewTertiaryButtonText
        {
            get { return _summaryViewTertiaryButtonText; }
            set
            {
                _summaryViewTertiaryButtonText = value;
                NotifyPropertyChanged("SummaryViewTertiaryButtonText");
            }
        }

        public bool ShowTertiarySummaryViewButton
        {
            get { return _showTertiarySummaryViewButton; }
            set
            {
                _showTertiarySummaryViewButton = value;
                NotifyPropertyChanged("ShowTertiarySummaryViewButton");
            }
        }

        /// <summary>
        /// Opens the applet's setup window.
        /// </summary>
        public abstract ICommand SetupCommand { get; }

        public virtual ICommand SecondaryButtonCommand
        {
            get { return null; }
        }

        public virtual ICommand TertiaryButtonCommand
        {
            get { return null; }
        }
    }
}
