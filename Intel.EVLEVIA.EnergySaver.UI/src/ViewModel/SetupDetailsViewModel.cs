/*
 * Holds the list of day task view models shown by the setup details view. Tasks are loaded from
 * the service on first read: the saved configuration when it is marked as configured, otherwise
 * the service defaults. RestoreDefaults replaces the list with a fresh default list and raises a
 * change notification so the view rebinds.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Intel.EVLEVIA.Common.UI;
using Intel.EVLEVIA.EnergySaver.Common;

namespace Intel.EVLEVIA.EnergySaver.UI.ViewModel
{
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    [SuppressMessage("Microsoft.StyleCop.CSharp.DocumentationRules", "SA1600:ElementsMustBeDocumented", Justification = "This element does not require documentation.")]
    [SuppressMessage("Microsoft.StyleCop.CSharp.DocumentationRules", "SA1601:PartialElementsMustBeDocumented", Justification = "This element does not require documentation.")]
    class SetupDetailsViewModel : ViewModelBase
    {
        private IEnergySaverService _service;
        private ObservableCollection<EnergySaverTaskViewModel> _tasks;

        #region [Constructors]
        public SetupDetailsViewModel(IEnergySaverService service)
        {
            Service = service;
        }

        #endregion

        #region [Properties]
        public ObservableCollection<EnergySaverTaskViewModel> Tasks
        {
            get
            {
                if (_tasks == null)
                {
                    // The loaded configuration is kept in Configuration; it must not be null,
                    // because IsConfigured is read right after.
                    Configuration = Service.Load();
               
                    if (Configuration.IsConfigured)
                    {
                        _tasks = new ObservableCollection<EnergySaverTaskViewModel>(
                            from configurationItem in Configuration.Items
                            select new EnergySaverTaskViewModel(configurationItem, Configuration.TimeOfDayMinuteIncrements));
                        
                    }
                    else
                    {
                        // Default items are wrapped using the loaded configuration's minute
                        // increment, whereas RestoreDefaults uses the defaults' own increment.
                        _tasks = new ObservableCollection<EnergySaverTaskViewModel>(
                            from configurationItem in Service.LoadDefaults().Items
                            select new EnergySaverTaskViewModel(configurationItem, Configuration.TimeOfDayMinuteIncrements));
                    }
                }

                return _tasks;
            }
            set
            {
                _tasks = value;
                NotifyPropertyChanged("Tasks");
            }
        }

        private IEnergySaverService Service
        {
            get
            {
                // Reading the service before a non-null one has been assigned throws instead of
                // returning null.
                if (_service == null)
                {
                    throw new InvalidOperationException("The service has not been set.");
                }

                return _service;
            }

            set { _service = value; }
        }

        private EnergySaverConfiguration Configuration { get; set; }

        /// <summary>
        /// Assigned by SetupViewModel together with this view model.
        /// </summary>
        public EnergySaverTasksViewModel TasksViewModel { get; set; }

        #endregion

        #region [Methods]

        /// <summary>
        /// Replaces the bound list instead of editing items in place, so edits on the old task view
        /// models are dropped. Nothing reaches the service until the setup save command runs.
        /// </summary>
        public void RestoreDefaults()
        {
            var defaultConfiguration = Service.LoadDefaults();
            var tasks = new ObservableCollection<EnergySaverTaskViewModel>();

            foreach (var item in defaultConfiguration.Items)
            {
                var task = new EnergySaverTaskViewModel(item, defaultConfiguration.TimeOfDayMinuteIncrements);
                tasks.Add(task);
            }

            Tasks = tasks;
        }

        #endregion
    }
}
