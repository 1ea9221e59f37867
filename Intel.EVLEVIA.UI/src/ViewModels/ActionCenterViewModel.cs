/*
 * Builds the troubleshooting view, which lists alerts whose message needs repair and is not
 * ignored, each with a chosen action. The constructor loads those alerts into AllAlerts and fills
 * the filter lists. It then uses the inherited ApplyFilter(string) to show one row per distinct
 * message, newest first. The Ignore All and Repair All commands only set each row's Action.
 * Nothing reaches the service manager until SaveCommand runs, which repairs or ignores each
 * message and then closes the window.
 */
using System.Linq;
using System.Windows;
using Intel.EVLEVIA.Common.UI;
using Intel.EVLEVIA.ServiceManager.Common;

namespace Intel.EVLEVIA.UI.ViewModels
{
    using Properties = Intel.EVLEVIA.Common.UI.Properties;

    internal class ActionCenterDetailsViewModel : AlertCenterDetailsViewModel
    {
        public ActionCenterDetailsViewModel(string applicationFilterSetting)
        {
            Alerts = new System.Collections.ObjectModel.ObservableCollection<AlertTaskViewModel>();
            AllAlerts = new System.Collections.ObjectModel.Collection<AlertTaskViewModel>();
            AppFilterList = new System.Collections.ObjectModel.ObservableCollection<string>();
            StatusFilterList = new System.Collections.ObjectModel.ObservableCollection<string>();
            TimeFilterList = new System.Collections.ObjectModel.ObservableCollection<string>();
            LoadErrorAlerts();
            // A null or empty setting means all applications.
            ApplyFilter(string.IsNullOrEmpty(applicationFilterSetting) ? AllAppsString : applicationFilterSetting);
        }

        private void LoadErrorAlerts()
        {
            // Only messages that need repair and are not already ignored are loaded, so AllAlerts
            // here is narrower than the alert center's full list.
            foreach (
                var item in
                    ServiceManager.Common.ServiceManager.GetMessageList().Where(msg => msg.NeedRepair && !msg.Ignore).Select(
                        message => new AlertTaskViewModel(message)))
            {
                AllAlerts.Add(item);
            }

            UpdateAppFilter();
            UpdateStatusFilter();
            UpdateTimeFilter();
        }

        public System.Windows.Input.ICommand SaveCommand
        {
            get
            {
                return new RelayCommand<Window>(
                    param =>
                        {
                            var svcMgr = new ServiceManager.Common.ServiceManager();
                            // Rows are deduplicated by message with AlertsComparer, so a message
                            // shown on several rows is repaired or ignored only once.
                            foreach (var item in Alerts.Distinct(new AlertsComparer()))
                            {
                                // A row whose action equals the message's repair action is
                                // repaired. An Ignore row calls the service only when its ignore
                                // flag differs from the message's, so unchanged rows cause no
                                // call.
                                if (item.Action.Equals(item.Message.RepairAction))
                                {
                                    svcMgr.Repair(item.Message);
                                }
                                else if (item.Action.Equals(Ignore) && (item.Ignore != item.Message.Ignore))
                                {
                                    svcMgr.IgnoreMessage(item.Message, item.Ignore);
                                }
                            }
                            // The window passed as the command parameter may be null; the changes
                            // are still saved but nothing is closed.
                            if (param != null)
                                param.Close();

                        });
            }
        }

        public System.Windows.Input.ICommand IgnoreAllCommand
        {
            get
            {
                return new RelayCommand<Window>(
                    param =>
                        {
                            foreach (var item in Alerts.Distinct(new AlertsComparer()).ToList())
                            {
                                item.Action = Ignore;
                            }
                        });
            }
        }

        public System.Windows.Input.ICommand RepairAllCommand
        {
            get
            {
                return new RelayCommand<Window>(
                    param =>
                    {
                        foreach (var item in Alerts.Distinct(new AlertsComparer()).ToList())
                        {
                            item.Action = item.Message.RepairAction;
                        }
                    });
            }
        }
    }

    internal class ActionCenterViewModel : ViewModelBase
    {
        public ActionCenterViewModel(string applicationFilterSetting)
        {
            DetailsViewModel = new ActionCenterDetailsViewModel(applicationFilterSetting);
        }

        public string Title
        {
            get { return Properties.Resources.Troubleshoot_Center; }
        }

        public ActionCenterDetailsViewModel DetailsViewModel { get; set; }
    }
}
