/*
 * Wraps one EvleviaMessage for an alert list, turning its severity into a status string, an icon
 * and an error flag, and its title and message text into one event line. The user's chosen repair
 * option is held in Action, and choosing the Ignore option also sets the Ignore flag, which shares
 * one backing field with IsIgnoredInTheUi. Equality and hashing go through the wrapped message, so
 * two view models over equal messages compare equal.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Intel.EVLEVIA.Common.UI;
using Intel.EVLEVIA.ServiceManager.Common;
using System.Windows.Media.Imaging;

namespace Intel.EVLEVIA.UI.ViewModels
{
    internal class AlertTaskViewModel : ViewModelBase
    {
        /// <summary>
        /// Set once in the constructor; every display property reads from it.
        /// </summary>
        readonly EvleviaMessage _message;
        private bool _ignore;
        private string _action;
        /// <summary>
        /// Shared by all instances, so each AutomationId read draws the next value from one
        /// sequence.
        /// </summary>
        private static readonly Random _random = new Random();

        public AlertTaskViewModel(EvleviaMessage message)
        {
            _message = message;
            // Action is assigned before Ignore, so whatever the Action setter does to the flag,
            // the message's own stored Ignore value is what remains.
            Action = AlertCenterDetailsViewModel.NoAction;
            Ignore = message.Ignore;
        }
        public EvleviaMessage Message
        {
            get
            {
                return _message;
            }
        }

        public ObservableCollection<string> RepairOptions
        {
            get
            {
                // A new collection is built on every read, in the order no action, the message's
                // repair action, ignore; changes made to it are not kept.
                var repairOptions = new ObservableCollection<string>
                {
                    AlertCenterDetailsViewModel.NoAction,
                    Message.RepairAction,
                    AlertCenterDetailsViewModel.Ignore
                };


                return repairOptions;
            }

        }
        public string Application
        {
            get
            {
                return _message.ApplicationName;
            }
        }

        public string Event
        {
            get
            {
                // For these two event ids the title and message are joined, e.g. title "Disk" and
                // message "Full" give "Disk - Full"; the separator appears only when both are
                // non-empty.
                if (_message.EventId == 178 || _message.EventId == 48)
                {
                    StringBuilder eventMsg = new StringBuilder();
                    eventMsg.Append(_message.EventTitle);
                    if (!string.IsNullOrEmpty(_message.EventTitle) && !string.IsNullOrEmpty(_message.Message))
                    {
                        eventMsg.Append(" - ");
                    }
                    eventMsg.Append(_message.Message);
                    return eventMsg.ToString();
                }
                // Every other id shows the message alone, falling back to the title when the
                // message is null or empty.
                return string.IsNullOrEmpty(_message.Message) ? _message.EventTitle : _message.Message;
            }
        }

        public string Status
        {
            get
            {
                if (_message.EventSeverityLevel == SeverityLevel.Critical)
                {
                    return AlertCenterDetailsViewModel.Erroneous;
                }
                else if (_message.EventSeverityLevel == SeverityLevel.NonCritical)
                {
                    return AlertCenterDetailsViewModel.Warning;
                }
                else if (_message.EventSeverityLevel == SeverityLevel.Successful)
                {
                    return AlertCenterDetailsViewModel.Successful;
                }
                else if (_message.EventSeverityLevel == SeverityLevel.Info)
                {
                    return AlertCenterDetailsViewModel.None;
                }

                // Reached only for a severity level not matched above.
                return String.Empty;
            }
        }

        public BitmapImage StatusIcon
        {
            get
            {
                Uri resourceUri;

                // Info and any other unlisted level take the default branch, which shows the same
                // image as Successful.
                switch (_message.EventSeverityLevel)
                {
                    case SeverityLevel.Critical:
                        resourceUri = new Uri("/Intel.EVLEVIA.Common.UI;component/Controls/Images/critical_small.png", UriKind.Relative);
                        break;
                    case SeverityLevel.NonCritical:
                        resourceUri = new Uri("/Intel.EVLEVIA.Common.UI;component/Controls/Images/non_critical_small.png", UriKind.Relative);
                        break;
                    case SeverityLevel.Successful:
                        resourceUri = new Uri("/Intel.EVLEVIA.Common.UI;component/Controls/Images/successful_small.png", UriKind.Relative);
                        break;
                    default:
                        resourceUri = new Uri("/Intel.EVLEVIA.Common.UI;component/Controls/Images/successful_small.png", UriKind.Relative);
                        break;
                }
                // A new image is created on each read.
                return new BitmapImage(resourceUri);
            }
        }

        public DateTime Time
        {
            get
            {
                return _message.Timestamp;
            }
        }

        /// <summary>
        /// Returns the same full timestamp as Time; nothing here strips the time of day.
        /// </summary>
        public DateTime Date
        {
            get
            {
                return _message.Timestamp;
            }
        }
        public bool Ignore
        {
            get
            {
                return _ignore;
            }
            set
            {
                // Both names are raised because IsIgnoredInTheUi reads the same field.
                _ignore = value;
                NotifyPropertyChanged("Ignore");
                NotifyPropertyChanged("IsIgnoredInTheUi");
            }

        }
        public bool IsIgnoredInTheUi
        {
            get { return _ignore; }
            // Writes the field shared with Ignore but raises the notification for Ignore only.
            set
            {
                _ignore = value;
                NotifyPropertyChanged("Ignore");
            }
        }

        public string Action
        {
            get { return _action; }
            set
            {
                _action = value;
                // Choosing the Ignore option forces the flag to true; any other option leaves it
                // as it is, so this setter never clears it.
                if (_action.Equals(AlertCenterDetailsViewModel.Ignore))
                {
                    Ignore = true; //ignore is always checked
                }
                NotifyPropertyChanged("Action");
            }
        }

        public bool CanIgnore
        {
            get { return ErrorAlert; }
        }

        public bool ErrorAlert
        {
            // Compares the enum's underlying values, so every level ordered at or above
            // NonCritical counts as an error.
            get { return _message.EventSeverityLevel >= SeverityLevel.NonCritical; }
        }

        public bool NeedRepair
        {
            get
            {
                return _message.NeedRepair;
            }
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Exact type match, so an instance of a derived type is never equal.
            if (obj.GetType() != typeof(AlertTaskViewModel)) return false;
            return Equals((AlertTaskViewModel)obj);
        }

        private bool Equals(AlertTaskViewModel other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            // The static object.Equals returns true when both messages are null, otherwise defers
            // to the message's own Equals.
            return Equals(other.Message, Message);
        }

        public override int GetHashCode()
        {
            // Zero for a missing message keeps the hash consistent with Equals, which treats two
            // null messages as equal.
            if (_message == null) return 0;
            return _message.GetHashCode();
        }

        public static bool operator ==(AlertTaskViewModel left, AlertTaskViewModel right)
        {
            // The static object.Equals copes with null on either side, so the operators accept
            // null operands.
            return Equals(left, right);
        }

        public static bool operator !=(AlertTaskViewModel left, AlertTaskViewModel right)
        {
            return !Equals(left, right);
        }
        //need to set random ID for generating random controls to pass UI Automation for OneClickDealing test 
        public string AutomationId
        {
            get
            {
                // A fresh value on every read, formatted with the current culture, so two reads
                // almost never give the same string.
                return _random.NextDouble().ToString();
            }
        }

    }
}
