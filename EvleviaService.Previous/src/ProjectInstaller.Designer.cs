// <summary>
// Project Installer class for Service.
// </summary>
using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;

namespace EvleviaService
{
    /// <summary>
    /// Project installer class for EvleviaService.
    /// </summary>
    [RunInstaller(true)]
    public class ProjectInstaller : Installer
    {
        private IContainer components;

        private System.ServiceProcess.ServiceProcessInstaller ServiceProcessInstaller;

        private System.ServiceProcess.ServiceInstaller ServiceInstaller;

        public ProjectInstaller()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.ServiceProcessInstaller = new System.ServiceProcess.ServiceProcessInstaller();
            this.ServiceInstaller = new System.ServiceProcess.ServiceInstaller();
            this.ServiceProcessInstaller.Account = ServiceAccount.LocalSystem;
            this.ServiceProcessInstaller.Password = null;
            this.ServiceProcessInstaller.Username = null;
            this.ServiceInstaller.ServiceName = "EvleviaService";
            this.ServiceInstaller.StartType = ServiceStartMode.Automatic;

            this.Installers.AddRange(
                new System.Configuration.Install.Installer[]
                    {
                        this.ServiceProcessInstaller, this.ServiceInstaller
                    });
        }
    }
}
