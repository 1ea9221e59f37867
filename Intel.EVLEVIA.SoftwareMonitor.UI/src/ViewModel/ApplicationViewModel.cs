/*
 * Registers the software-monitor application with the shell through MEF. The importing constructor
 * receives the shared application model and gives it this assembly's icon and the monitor's
 * identifier.
 */
namespace Intel.EVLEVIA.SoftwareMonitor.UI.ViewModel
{
    using System.ComponentModel.Composition;

    using Intel.EVLEVIA.Common.Configuration;
    using Intel.EVLEVIA.Common.Contracts;
    using Intel.EVLEVIA.Common.UI.Contracts;
    using Intel.EVLEVIA.Common.UI.Extentions;
    using Intel.EVLEVIA.Common.UI.ViewModels;

    [ApplicationViewModel]
    internal class ApplicationViewModel : ApplicationViewModelBase
    {
        [ImportingConstructor]
        public ApplicationViewModel(ApplicationModel application)
        {
            this.Application = application;
            this.Application.PropertyChanged += this.ApplicationOnPropertyChanged;
            this.Application.LargeImage = this.GetType().Assembly.SetBitmap("/View/Images/app-icon_security_120.png");
            this.Guid = GlobalApplicationInfo.SwMonitorGuid;
        }

        /// <summary>
        /// MEF sets this property after the constructor runs, so it is still null inside the
        /// constructor.
        /// </summary>
        [Import]
        public SummaryViewModel SummaryViewModel { get; set; }

        public string ShortName
        {
            get { return this.Application != null ? this.Application.ApplicationName : "Runtime Error: Application Short Name"; }
        }

        public override string ToString()
        {
            return "SoftwareMonitor";
        }
    }
}
