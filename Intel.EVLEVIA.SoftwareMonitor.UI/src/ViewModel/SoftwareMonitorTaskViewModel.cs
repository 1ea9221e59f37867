/*
 * Wraps one Software model for display in the task list, deriving a status color, icon, font, text
 * and failure flag from its state and selection. Color, icon, font and IsFailed are computed once
 * in the constructor. Status and StatusString read the model live, so a later state change updates
 * only the text. Selection is exposed twice, as IsSelected and its inverse IsNotSelected, both
 * writing the same model field.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Intel.EVLEVIA.Common.UI;
using Intel.EVLEVIA.Common.UI.Properties;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.SoftwareMonitor.Common;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.SoftwareMonitor.UI.ViewModel
{
    internal class SoftwareMonitorTaskViewModel : ViewModelBase
    {
        private SolidColorBrush _statusColor;
        private BitmapImage _statusIcon;
        private FontStyle _statusFont;
        
        /// <summary>
        /// The constructor writes to the model it receives: an ignored entry has its State
        /// overwritten with SoftwareIgnored, and the shared object keeps that state afterwards.
        /// </summary>
        public SoftwareMonitorTaskViewModel(Software monitoredSoftware)
        {
            SoftwareModel = monitoredSoftware;

            Uri statusIconUri = null;

            if (SoftwareModel.Ignore)
            {
                SoftwareModel.State = SoftwareState.SoftwareIgnored;
            }
  
            Color color;
            // Only entries with IsSelected true get state-based styling; null or false selections
            // are gray with no icon and never set IsFailed.
            if (SoftwareModel.IsSelected != null && SoftwareModel.IsSelected.Value)
                switch (SoftwareModel.State)
                {
                    case SoftwareState.HealthyAndEnabled:
                        color = Colors.Green;
                        statusIconUri = new Uri("/Intel.EVLEVIA.Common.UI;component/Controls/Images/successful_small.png",
                            UriKind.Relative);
                        break;

                    case SoftwareState.CorruptedPcHealth:
                    case SoftwareState.ExtensionNotFoundOrDisabled:
                        color = Colors.Red;
                        statusIconUri = new Uri("/Intel.EVLEVIA.Common.UI;component/Controls/Images/critical_small.png",
                            UriKind.Relative);
                        break;

                    case SoftwareState.NotActivated:
                        color = Colors.Gray;
                        break;

                    case SoftwareState.NotMonitored:
                    case SoftwareState.SoftwareIgnored:
                        color = Colors.Gray;
                        break;

                    case SoftwareState.NotFound:
                    case SoftwareState.OutdatedDriverOrService:
                    // NotFound, OutdatedDriverOrService and any state not listed above mark the
                    // task failed; the tasks list checks IsFailed on services to set NeedRepair.
                    default:
                        color = Colors.Red;
                        statusIconUri = new Uri("/Intel.EVLEVIA.Common.UI;component/Controls/Images/critical_small.png",
                            UriKind.Relative);
                        IsFailed = true;
                        break;
                }
            else
            {
                color = Colors.Gray;
            }

            StatusColor = new SolidColorBrush(color);
            if (statusIconUri != null)
                StatusIcon = new BitmapImage(statusIconUri);

            // Goes through the Status mapping, so only a HealthyAndEnabled entry is upright;
            // everything else, including unselected entries reported as NotMonitored, is italic.
            StatusFont = Status == SoftwareState.HealthyAndEnabled ? FontStyles.Normal : FontStyles.Italic;
        }

        #region Properties

        public Software SoftwareModel { get; set; }
        public string Name { get { return SoftwareModel.ApplicationName; } }
        public Guid Guid { get { return SoftwareModel.Guid; } }
        public bool IsTaskRecommended { get { return SoftwareModel.IsTaskRecommended; } }
        /// <summary>
        /// The two selection properties share one model field, so each raises notifications for
        /// both; null stays null in both views.
        /// </summary>
        public bool? IsSelected
        {
            get { return SoftwareModel.IsSelected; }
            set
            {
                SoftwareModel.IsSelected = value;
                NotifyPropertyChanged("IsNotSelected");
                NotifyPropertyChanged("IsSelected");
            }
        }
        public bool? IsNotSelected
        {
            get { return SoftwareModel.IsSelected == null ? (bool?) null : !SoftwareModel.IsSelected; }
            set
            {
                SoftwareModel.IsSelected = value == null ? (bool?) null : !value;
                NotifyPropertyChanged("IsSelected");
                NotifyPropertyChanged("IsNotSelected");
            }
        }
        public SoftwareState Status
        {
            get
            {
                // Healthy and ExtensionNotFoundOrDisabled states are reported whatever the
                // selection. Any other state on an unselected entry reads as NotMonitored; for
                // example, NotFound with IsSelected null gives NotMonitored.
                if (SoftwareModel.State != SoftwareState.HealthyAndEnabled &&
                    SoftwareModel.State != SoftwareState.ExtensionNotFoundOrDisabled &&
                    (SoftwareModel.IsSelected == null || !SoftwareModel.IsSelected.Value))
                    return SoftwareState.NotMonitored;

                return SoftwareModel.State;
            }
            set
            {
                SoftwareModel.State = value;
                // Only StatusString is notified; color, icon and font keep their constructor
                // values.
                NotifyPropertyChanged("StatusString");
            }
        }
        public bool IsFailed { get; set; }
        public string StatusString
        {
            // The order of checks decides precedence. A healthy entry reads Enabled even when
            // unselected, and ExtensionNotFoundOrDisabled yields the ignored message before
            // selection is considered. Other states read Disabled when unselected, and an
            // unmatched state such as NotFound falls through to the not-installed text.
            get
            {
                if (SoftwareModel.State == SoftwareState.HealthyAndEnabled)
                    return LocalizedMessages.GetMessage(MessagesId.STR_ENABLED);

                if (SoftwareModel.State == SoftwareState.ExtensionNotFoundOrDisabled)
                    return LocalizedMessages.GetMessage(MessagesId.STR_SWM_IGNORED);

                if (SoftwareModel.IsSelected == null || !SoftwareModel.IsSelected.Value)
                    return LocalizedMessages.GetMessage(MessagesId.STR_DISABLED);

                if (SoftwareModel.State == SoftwareState.NotActivated)
                    return LocalizedMessages.GetMessage(MessagesId.STR_SWM_NOT_ACTIVATED);

                if (SoftwareModel.State == SoftwareState.CorruptedPcHealth)
                    return Resources.PcHealthCorruptedStatusString;

                if (SoftwareModel.State == SoftwareState.SoftwareIgnored)
                    return Resources.SoftwareMonitorTaskViewModel_StatusString_Ignored;

                return LocalizedMessages.GetMessage(MessagesId.STR_NOT_INSTALLED);
            }
        }
        public SolidColorBrush StatusColor
        {
            get { return _statusColor; }
            set
            {
                _statusColor = value;
                NotifyPropertyChanged("StatusColor");
            }
        }
        public BitmapImage StatusIcon
        {
            get { return _statusIcon; }
            set
            {
                _statusIcon = value;
                NotifyPropertyChanged("StatusIcon");
            }
        }
        public FontStyle StatusFont
        {
            get { return _statusFont; }
            set
            {
                _statusFont = value;
                NotifyPropertyChanged("StatusFont");
            }
        }

        #endregion //Properties

    }



}
