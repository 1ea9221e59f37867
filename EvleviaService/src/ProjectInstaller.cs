/*
 * Registers EvleviaService with the installer tooling so it runs under the LocalSystem account and
 * starts automatically at boot.
 */
using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;

namespace EvleviaService
{
    [RunInstaller(true)]
    public partial class ProjectInstaller : Installer
    {
        public ProjectInstaller()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Username and Password stay null because the LocalSystem account takes no credentials.
        /// </summary>
        private void InitializeComponent()
        {
            this.ServiceProcessInstaller = new ServiceProcessInstaller();
            this.ServiceInstaller = new ServiceInstaller();

            // ServiceProcessInstaller
            this.ServiceProcessInstaller.Account = ServiceAccount.LocalSystem;
            this.ServiceProcessInstaller.Password = null;
            this.ServiceProcessInstaller.Username = null;

            // ServiceInstaller;
            this.ServiceInstaller.ServiceName = "EvleviaService";
            this.ServiceInstaller.StartType = ServiceStartMode.Automatic;

            // Add the installers to the Installers collection
            this.Installers.AddRange(
                new Installer[] { 
                this.ServiceProcessInstaller, 
                this.ServiceInstaller});
        }
    }
}
