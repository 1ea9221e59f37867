/*
 * Exposes the monitored software as a list of task view models and keeps the application status in
 * step with monitoring alerts. The constructor sets the initial status and starts a message
 * watcher; each alert updates the status and raises a Tasks change. Each read of Tasks queries the
 * service, reruns the catalog merge and builds fresh task view models, which also recomputes
 * NeedRepair. Dispose stops and releases the watcher.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Collections.ObjectModel;
using System.Linq;
using Intel.EVLEVIA.Common.Contracts;
using Intel.EVLEVIA.Common.UI;
using Intel.EVLEVIA.ServiceManager;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.SoftwareMonitor.Common;

namespace Intel.EVLEVIA.SoftwareMonitor.UI.ViewModel
{
    [Export]
    sealed internal class SoftwareMonitorTasksViewModel : ViewModelBase, IDisposable
    {
        private readonly MessageEventWatcherImpl _watcher;
        private bool _needRepair;

        [ImportingConstructor]
        public SoftwareMonitorTasksViewModel(ISoftwareMonitor service, ApplicationModel application)
        {
            Service = service;
            Application = application;
            Application.Status = GetApplicationSeverity(ServiceManager.SoftwareMonitor.SWMonitorId);

            _watcher = new MessageEventWatcherImpl(ServiceManager.SoftwareMonitor.SWMonitorId.ToString());
            _watcher.EventArrived += HandleAlert;
            _watcher.Start();
        }

        private void HandleAlert(EvleviaMessage alert)
        {
            // Only alerts for this application change its status, but every alert makes bindings
            // re-read Tasks, rebuilding the whole list.
            if (alert.ApplicationId == ServiceManager.SoftwareMonitor.SWMonitorId)
            {
                Application.Status = SeverityToStatusConverter(alert.ApplicationSeverityLevel);
            }

            NotifyPropertyChanged("Tasks");
        }

        public ObservableCollection<SoftwareMonitorTaskViewModel> Tasks
        { 
            get 
            {
                var tasksToShow = new ObservableCollection<SoftwareMonitorTaskViewModel>
                    (MonitoredSoftware.Select(software => new SoftwareMonitorTaskViewModel(software)));

                // Recomputed on every read of Tasks: true when any failed task is a service.
                NeedRepair =
                    tasksToShow.Any(task => task.IsFailed && task.SoftwareModel.Type == SoftwareType.Service);

                // When nothing is selected, the full list is shown; otherwise only selected
                // entries are returned and unselected ones are hidden.
                if (tasksToShow.All(task => task.SoftwareModel.IsSelected == null || !task.SoftwareModel.IsSelected.Value))
                    return tasksToShow;

                var visibleTasks = new ObservableCollection<SoftwareMonitorTaskViewModel>();
                var taskList = from task in tasksToShow where task.SoftwareModel.IsSelected != null 
                               && task.SoftwareModel.IsSelected.Value select task;
                foreach (SoftwareMonitorTaskViewModel task in taskList)
                {
                    visibleTasks.Add(task);
                }
                return visibleTasks;
            }
        }

        /// <summary>
        /// Each read calls the service and reloads the XML catalogs, and the xmlSucceeded result is
        /// discarded.
        /// </summary>
        public List<Software> MonitoredSoftware
        {
            get
            {
                IEnumerable<Software> monitoredApps;
                Service.GetMonitoredSoftwares(out monitoredApps);
                bool xmlSucceeded;
                return SoftwareMonitorCommonViewModel.GetAllSoftwares(monitoredApps.ToList(),
                    Service.GetSwMonitorData().ToList(), Service.UserConfiguredSoftwareMonitor, out xmlSucceeded);
            }
        }

        private ISoftwareMonitor Service { get; set; }
        private IApplicationModel Application { get; set; }

        #region Dispose

        public void Dispose()
        {
            _watcher.Stop();
            _watcher.Dispose();
        }

        #endregion Dispose

        /// <summary>
        /// Raises its own change notification so bindings see the value set during a Tasks read.
        /// </summary>
        public bool NeedRepair
        {
            get { return _needRepair; }
            set
            {
                _needRepair = value;
                NotifyPropertyChanged("NeedRepair");
            }
        }
        
    }
}
