/*
 * Backs the software monitor view. It reads the monitored software list and the monitoring data
 * from the ISoftwareMonitor service and merges them through
 * SoftwareMonitorCommonViewModel.GetAllSoftwares. Each merged entry is wrapped in a
 * SoftwareMonitorTaskViewModel and held in Tasks. If the merge reports failure, the user gets a
 * warning box and an error is logged. Setting TabsSelectedIndex turns the index into a tab name
 * and passes it to the SelectedTabChanged callback, which the owning view model supplies.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Intel.EVLEVIA.Common.Configuration;
using Intel.EVLEVIA.Common.Contracts;
using Intel.EVLEVIA.Common.UI.Contracts;
using Intel.EVLEVIA.Common.UI.Controls;
using Intel.EVLEVIA.Common.UI.Extentions;
using Intel.EVLEVIA.Common.UI.ViewModels;
using Intel.EVLEVIA.SoftwareMonitor.Common;
using Intel.EVLEVIA.SoftwareMonitor.UI.ViewModel;
using Intel.EVLEVIA.Utils;
using Resources = Intel.EVLEVIA.Common.UI.Properties.Resources;
using System.Security;
using Intel.EVLEVIA.ServiceManager.Common;

namespace Intel.EVLEVIA.SoftwareMonitor.UI
{
    // Main view for sw monitor applet
    internal class SetupDetailsViewModel : Intel.EVLEVIA.Common.UI.ViewModelBase
    {
        private IEnumerable<Software> _monitoredSoftware;
        private ObservableCollection<SoftwareMonitorTaskViewModel> _tasks;
        private int _tabsSelectedIndex;

        // Constructor/s:
        public SetupDetailsViewModel(ISoftwareMonitor service, IApplicationSettings applicationSettings)
        {
            // Set the Service
            Service = service;
            // The constructor does not query the service. The first read of Tasks triggers that
            // query.
            AlertsViewModel = new AlertsViewModel(SoftwareMonitorImpl.ApplicationId)
            {
                GenerateNewApplicationSettingsView = applicationSettings.GenerateNewApplicationSettingsView()
            };
        }

        #region Properties
        //Properties
        public AlertsViewModel AlertsViewModel { get; set; }

        public ObservableCollection<SoftwareMonitorTaskViewModel> Tasks
        {
            get
            {
                // Tasks is built on its first read and then cached. Later reads return the same
                // collection and do not call the service again, even though MonitoredSoftware
                // itself is not cached.
                return _tasks ?? (_tasks =
                    new ObservableCollection<SoftwareMonitorTaskViewModel>(
                        MonitoredSoftware.Select(software => new SoftwareMonitorTaskViewModel(software))));
            }

        }

        public IEnumerable<Software> MonitoredSoftware
        {
            get
            {
                // Each read of this property calls the service twice and overwrites
                // _monitoredSoftware, so every read can also raise the warning box again.
                IEnumerable<Software> monitoredSw;
                Service.GetMonitoredSoftwares(out monitoredSw);

                IEnumerable<SoftwareData> serviceSwData = Service.GetSwMonitorData();
                bool ret = true;
                // The initial value of ret is always replaced by the out argument. A false result
                // still leaves _monitoredSoftware set to whatever GetAllSoftwares returned.
                _monitoredSoftware = SoftwareMonitorCommonViewModel.GetAllSoftwares(monitoredSw.ToList(), serviceSwData.ToList(), Service.UserConfiguredSoftwareMonitor, out ret);
                if (!ret)
                {
                    // The user sees the localized text with ProductName, while the log gets the
                    // unlocalized text with the non-localized product name.
                    string errMsg = string.Format(LocalizedMessages.GetMessage(MessagesId.SwMonitorCantReadData), ProductName);
                    EvleviaLogger.Instance.Error(string.Format(LocalizedMessages.GetUnlocalizedMessage(MessagesId.SwMonitorCantReadData), GlobalApplicationInfo.NonLocalizedProductName));
                    MessageBoxView.Warn(errMsg);
                }


                return _monitoredSoftware;
            }
        }

        public Action<string> SelectedTabChanged { get; set; }

        public int TabsSelectedIndex
        {
            get { return _tabsSelectedIndex; }
            set
            {
                // The field is stored before the callback runs so that a callback reading
                // TabsSelectedIndex sees the new value, which SetupViewModel's callback relies on.
                _tabsSelectedIndex = value;
                // Notify ViewModel lear about tab change
                if (SelectedTabChanged != null)
                {
                    string tabName;
                    // Index 0 maps to MONITORING and 1 maps to ALERTS_. Any other value, for
                    // example 2 or -1, maps to SETUP.
                    switch (_tabsSelectedIndex)
                    {
                        case 0: tabName = Resources.MONITORING;
                            break;
                        case 1: tabName = Resources.ALERTS_;
                            break;
                        default: tabName = Resources.SETUP;
                            break;

                    }
                    SelectedTabChanged(tabName);
                }
            }
        }
        #endregion Properties

        #region Private Properties
        private ISoftwareMonitor Service { get; set; }
        #endregion Private Properties
    }
}
