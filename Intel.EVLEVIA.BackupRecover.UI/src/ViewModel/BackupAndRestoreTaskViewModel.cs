/*
 * One row of the backup task list: a name, detail text and an optional status, each raising change
 * notifications for data binding. The behaviors fill it through object initializers. There, the
 * write-only TaskStatus and FileHistoryEnabled setters turn a status or an on/off flag into text,
 * colour and icon. Setting Details after FileHistoryEnabled would therefore overwrite its ON/OFF
 * text.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Intel.EVLEVIA.Common;
using Intel.EVLEVIA.Common.Configuration;
using Intel.EVLEVIA.Common.UI;
using Intel.EVLEVIA.ServiceManager.Common;
using Resources = Intel.EVLEVIA.Common.UI.Properties.Resources;

namespace Intel.EVLEVIA.BackupRecover.UI.ViewModel
{
    internal class BackupAndRestoreTaskViewModel : ViewModelBase
    {
        private string _details;
        private string _name;
        private string _status;
        private SolidColorBrush _statusColor;
        private FontStyle _statusFontStyle;
        private BitmapImage _statusIcon;
        private string _taskId;
        /// <summary>
        /// The default detail text colour follows the theme: black on the white-and-transparent
        /// background, white on every other.
        /// </summary>
        public SolidColorBrush _detailsColor = new SolidColorBrush(GlobalApplicationInfo.BackgroundColor == BackgroundColorTheme.WhiteAndTransparent ? Colors.Black : Colors.White);

        public BackupAndRestoreTaskViewModel()
        {

        }

        public TaskStatus TaskStatus
        {
            // Write-only; the status itself is not stored, only its display form.
            set
            {
                Uri imageUri = null;
                // Default color
                Color color = Colors.Black;
                // Only Incomplete and Successful set text and icon. Any other status leaves Status
                // and StatusIcon as they were and just resets the colour to black.
                switch (value)
                {
                    case TaskStatus.Incomplete:
                        Status = Resources.Incomplete;
                        color = Colors.Red;
                        // Relative pack URI to an image resource in the shared UI assembly.
                        imageUri = new Uri("/Intel.EVLEVIA.Common.UI;component/Controls/Images/non_critical_small.png", UriKind.Relative);
                        break;
                    case TaskStatus.Successful:
                        Status = Resources.Successful;
                        color = Colors.Green;
                        imageUri = new Uri("/Intel.EVLEVIA.Common.UI;component/Controls/Images/successful_small.png", UriKind.Relative);
                        break;

                }

                StatusColor = new SolidColorBrush(color);

                if (imageUri != null)
                {
                    StatusIcon = new BitmapImage(imageUri);
                }
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
                NotifyPropertyChanged("Name");
            }
        }

        public SolidColorBrush StatusColor
        {
            get
            {
                return _statusColor;
            }
            set
            {
                _statusColor = value;
                NotifyPropertyChanged("StatusColor");
            }
        }

        public BitmapImage StatusIcon
        {
            get
            {
                return _statusIcon;
            }
            set
            {
                _statusIcon = value;
                NotifyPropertyChanged("StatusIcon");
            }
        }

        public string Status
        {
            get
            {
                return _status;
            }
            set
            {
                _status = value;
                NotifyPropertyChanged("Status");
            }
        }

        public string Details
        {
            get
            {
                return _details;
            }
            set
            {
                _details = value;
                NotifyPropertyChanged("Details");
            }
        }

        public SolidColorBrush DetailsColor
        {
            get
            {
                return _detailsColor;
            }
            set
            {
                _detailsColor = value;
                NotifyPropertyChanged("DetailsColor");
            }
        }

        public FontStyle StatusFontStyle
        {
            get {  return _statusFontStyle; }
            set {
                    _statusFontStyle = value;
                    NotifyPropertyChanged("StatusFontStyle");
                }  
        }

        public bool FileHistoryEnabled
        {
            // Write-only; only the resulting Details and DetailsColor are kept.
            set
            {
                // Green ON or red OFF, replacing the theme default in DetailsColor.
                if (value)
                {
                    Details = Resources.ON;
                    DetailsColor = new SolidColorBrush(Colors.Green);
                }
                else
                {
                    Details = Resources.OFF;
                    DetailsColor = new SolidColorBrush(Colors.Red);
                }

            }
        }
        /// <summary>
        /// Identifier such as LastBackup or FileHistory; unlike the other properties, it raises no
        /// change notification.
        /// </summary>
        public string TaskId { get { return _taskId; } set { _taskId = value; } }
    }
}
