/*
 * Wraps one maintenance task's configuration item for display as a row in the task list. The
 * constructor first collapses the item's stored status into a single display status with
 * GetTaskStatus and writes it back onto the item. Then, for scheduled tasks only, it picks the
 * status colour, icon and font style from that value. Most other properties read or write straight
 * through to the configuration item. The settable ones raise property-change notifications so that
 * bound views refresh.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using Intel.EVLEVIA.Common.UI;
using Intel.EVLEVIA.Common.UI.Controls;
using Intel.EVLEVIA.PCHealthCenter.Common;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.PCHealthCenter.UI.ViewModel
{
    internal class HealthCenterTaskViewModel : NotifyPropertyChangedViewModel
    {
        private readonly TaskStatus _initialConfigurationState;
        private SolidColorBrush _statusColor;
        private BitmapImage _statusIcon;
        private FontStyle _lastRunFontStyle;
        private bool _isDefault;

        /// <summary>
        /// The parameterless constructor builds on a fresh configuration item, so whatever status
        /// that item starts with goes through the same normalisation and styling path.
        /// </summary>
        public HealthCenterTaskViewModel() : this(new HealthCenterConfigurationItem()) { }

        public HealthCenterTaskViewModel(HealthCenterConfigurationItem configurationItem)
        {
            // The item passed in is changed in place: its Status is replaced by the collapsed
            // value. From then on, the caller's object and every later read of Status see the
            // display status rather than the raw flags.
            configurationItem.Status = GetTaskStatus(configurationItem.Status, configurationItem.Ignore);
            ConfigurationItem = configurationItem;
            _initialConfigurationState = ConfigurationItem.Status;

            // Unscheduled tasks skip styling entirely. StatusColor and StatusIcon stay null, the
            // font style keeps its default and IsDefault stays false.
            if (IsScheduled)
            {
                IsDefault = false;
                Uri uri;
                Color color;
                switch (ConfigurationItem.Status)
                {
                    case TaskStatus.Success:
                    case TaskStatus.AlreadyRepaired:
                        color = Colors.Green;
                        uri = new Uri("/Intel.EVLEVIA.Common.UI;component/Controls/Images/successful_small.png",
                                      UriKind.Relative);
                        LastRunFontStyle = FontStyles.Normal;
                        break;

                    case TaskStatus.NonCriticalFail:
                    case TaskStatus.AdminRequired:
                        color = Colors.Red;
                        uri = new Uri("/Intel.EVLEVIA.Common.UI;component/Controls/Images/non_critical_small.png",
                                      UriKind.Relative);
                        LastRunFontStyle = FontStyles.Italic;
                        break;

                    case TaskStatus.Failed:
                    case TaskStatus.CriticalFail:
                        color = Colors.Red;
                        uri = new Uri("/Intel.EVLEVIA.Common.UI;component/Controls/Images/critical_small.png",
                                      UriKind.Relative);
                        LastRunFontStyle = FontStyles.Italic;
                        break;

                    case TaskStatus.Repairing:
                        color = Colors.Gray;
                        uri = new Uri("/Intel.EVLEVIA.Common.UI;component/Controls/Images/repairing_Icon.png",
                                      UriKind.Relative);
                        LastRunFontStyle = FontStyles.Normal;
                        break;

                    // Statuses outside the listed cases end up here, such as NotConfigured, which
                    // GetTaskStatus gives to ignored tasks. They get black text, no icon and
                    // IsDefault true.
                    default:
                        color = Colors.Black;
                        uri = null;
                        LastRunFontStyle = FontStyles.Normal;
                        IsDefault = true;
                        break;
                }

                StatusColor = new SolidColorBrush(color);

                // Only the default case leaves the URI null, so only that case goes without an
                // icon. The relative pack URIs point into the resources of the Intel.EVLEVIA.Common.UI
                // assembly.
                if (uri != null)
                {
                    StatusIcon = new BitmapImage(uri);
                }
            }

            // Each task gets a radio-button group named after itself, so choosing a frequency in
            // one row does not uncheck the choices in another row; two tasks with the same name
            // would share a group.
            RadioButtonGroupName = string.Format("{0}RadioButtonGroups", ConfigurationItem.Name);
        }

        /// <summary>
        /// Collapses a status that may carry several flags into one display value, with the first
        /// match in a fixed priority order winning. An exact NotExecuted passes through even when
        /// ignored, and an ignored task becomes NotConfigured unless Repairing is set. Next come
        /// AdminRequired, Optional, Repairing, Failed, AlreadyRepaired, CriticalFail and
        /// NonCriticalFail. Failed is passed over when Skipped is set, CriticalFail when Cancelled
        /// is set, and NonCriticalFail when HangDection is set. Anything else becomes Success, so
        /// Failed with Skipped and no other listed flag ends as Success.
        /// </summary>
        private static TaskStatus GetTaskStatus(TaskStatus taskStatus, bool ignore)
        {
            if (taskStatus == TaskStatus.NotExecuted) return TaskStatus.NotExecuted;

            if (ignore && !TaskStatusExtensions.HasFlag(taskStatus, TaskStatus.Repairing)) return TaskStatus.NotConfigured;

            if (TaskStatusExtensions.HasFlag(taskStatus, TaskStatus.AdminRequired)) return TaskStatus.AdminRequired;

            if (TaskStatusExtensions.HasFlag(taskStatus, TaskStatus.Optional)) return TaskStatus.Optional;

            if (TaskStatusExtensions.HasFlag(taskStatus, TaskStatus.Repairing)) return TaskStatus.Repairing;

            if (TaskStatusExtensions.HasFlag(taskStatus, TaskStatus.Failed) && !TaskStatusExtensions.HasFlag(taskStatus, TaskStatus.Skipped))
                return TaskStatus.Failed;

            if (TaskStatusExtensions.HasFlag(taskStatus, TaskStatus.AlreadyRepaired)) return TaskStatus.AlreadyRepaired;

            if (TaskStatusExtensions.HasFlag(taskStatus, TaskStatus.CriticalFail) && !TaskStatusExtensions.HasFlag(taskStatus, TaskStatus.Cancelled))
                return TaskStatus.CriticalFail;

            if (TaskStatusExtensions.HasFlag(taskStatus, TaskStatus.NonCriticalFail) && !TaskStatusExtensions.HasFlag(taskStatus, TaskStatus.HangDection))
                return TaskStatus.NonCriticalFail;

            return TaskStatus.Success;
        }

        public HealthCenterConfigurationItem ConfigurationItem { get; private set; }
        public bool IsScheduled
        {
            get { return !IsNotScheduled; }
        }

        /// <summary>
        /// A null selection on the item reads as false. The setter always stores a concrete value.
        /// </summary>
        public bool IsSelected
        {
            get { return ConfigurationItem.IsSelected ?? false; }
            set
            {
                ConfigurationItem.IsSelected = value;
                NotifyPropertyChanged("IsSelected");
            }
        }
        /// <summary>
        /// True for None, NotExecuted and, through the third clause, Optional; such rows get no
        /// colour, icon or font style in the constructor.
        /// </summary>
        public bool IsNotScheduled
        {
            get
            {
                return ConfigurationItem.Status == TaskStatus.None ||
                       ConfigurationItem.Status == TaskStatus.NotExecuted ||
                       (ConfigurationItem.Status == TaskStatus.Optional &&
                        ConfigurationItem.Status != TaskStatus.AdminRequired);
            }
        }
        /// <summary>
        /// Only Optional tasks are disabled; every other status, including NotConfigured, leaves
        /// the row editable.
        /// </summary>
        public bool IsEnabled
        {
            get { return ConfigurationItem.Status != TaskStatus.Optional; }
        }
        public string TaskName
        {
            get { return ConfigurationItem.Name; }
        }

        public DateTime? LastRun
        {
            get { return ConfigurationItem.LastTimeTaskRun; }
        }

        public DateTime? NextRun
        {
            get { return ConfigurationItem.NextTimeScheduled; }
        }

        /// <summary>
        /// Reads the status normalised in the constructor, so it shows the single value
        /// GetTaskStatus chose rather than a raw flag combination, unless Status is changed
        /// afterwards.
        /// </summary>
        public string LastRunStatus
        {
            get { return ConfigurationItem.Status.ToDisplayName(); }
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

        public string RadioButtonGroupName { get; set; }

        public TaskFrequency RunInterval
        {
            get { return ConfigurationItem.RunInterval; }
            set
            {
                ConfigurationItem.RunInterval = value;
                NotifyPropertyChanged("RunInterval");
            }
        }

        public string TaskHelp
        {
            get { return ConfigurationItem.Help; }
        }

        /// <summary>
        /// Returns a new command on each read. The command shows the parameter's text in an
        /// information box and does nothing when the parameter is null.
        /// </summary>
        public ICommand HelpLinkCommand
        {
            get
            {
                return new RelayCommand(
                    param =>
                        {
                            if (param != null)
                            {
                                MessageBoxView.Inform(param.ToString());
                            }
                        });
            }
        }

        /// <summary>
        /// Also raises IsNotDefault, because that property is computed from this one and bindings
        /// to it would otherwise go stale.
        /// </summary>
        public bool IsDefault
        {
            get { return _isDefault; }
            set
            {
                _isDefault = value;
                NotifyPropertyChanged("IsDefault");
                NotifyPropertyChanged("IsNotDefault");
            }
        }

        public bool IsNotDefault
        {
            get { return !IsDefault; }
        }

        public FontStyle LastRunFontStyle
        {
            get { return _lastRunFontStyle; }
            set
            {
                _lastRunFontStyle = value;
                NotifyPropertyChanged("LastRunFontStyle");
            }
        }

        public Guid Guid
        {
            get { return ConfigurationItem.Guid; }
        }
    }
}
