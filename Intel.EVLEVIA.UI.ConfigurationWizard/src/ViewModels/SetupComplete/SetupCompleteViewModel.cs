/*
 * The last steps of putting a customization in place, which the package's setup tool runs:
 * stopping the product's program and service before their files change (remembering which ran,
 * so they can be started again), the reseller's WMI namespace and the package's certificates.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Management;
using System.ServiceProcess;
using Intel.EVLEVIA.Common;
using Intel.EVLEVIA.Common.Configuration;
using Intel.EVLEVIA.Common.UI;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.UI.ConfigurationWizard.ViewModels.SetupComplete
{
    public class SetupCompleteViewModel : ConfigurationWizardViewModelBase
    {
        private const string WmiRoot = @"root\SynoLor";

        public static bool GuiWasWorking { get; private set; }

        public static bool ServiceWasStarted { get; private set; }

        /// <summary>
        /// The product keeps its default name.
        /// </summary>
        public static bool DefaultProductName
        {
            get { return StringUtils.ToLowerReplaceCopyrights(GlobalApplicationInfo.ProductName) == StringUtils.ToLowerReplaceCopyrights(GlobalApplicationInfo.DefaultIntelProductName); }
        }

        /// <summary>
        /// Ends the product's program, then stops its service.
        /// </summary>
        public static void StopAll()
        {
            var dashboards = Process.GetProcessesByName(pipes.DASHBOARD_PROCESS);
            GuiWasWorking = dashboards.Length > 0;
            foreach (var dashboard in dashboards)
            {
                dashboard.Kill();
                dashboard.WaitForExit();
            }

            using (var service = new ServiceController(EvleviaServiceController.ServiceName))
            {
                try
                {
                    ServiceWasStarted = service.Status != ServiceControllerStatus.Stopped;
                }
                catch (InvalidOperationException ex)
                {
                    // The service is not installed.
                    EvleviaLogger.Instance.Warning(ex);
                    ServiceWasStarted = false;
                }

                if (ServiceWasStarted)
                {
                    service.Stop();
                    service.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromMinutes(1));
                }
            }
        }

        /// <summary>
        /// Adds the namespace named by the reseller's string under the product's WMI namespace.
        /// </summary>
        public static void CreateResellerWmiNamespace(string resellerUniqueString)
        {
            using (var namespaceClass = new ManagementClass(new ManagementScope(WmiRoot), new ManagementPath("__NAMESPACE"), null))
            using (var resellerNamespace = namespaceClass.CreateInstance())
            {
                resellerNamespace["Name"] = resellerUniqueString;
                resellerNamespace.Put();
            }
        }

        /// <summary>
        /// Adds the folder's certificates to the machine's trusted roots; false when the package
        /// has no certificates folder.
        /// </summary>
        public static bool InstallCertificates(string certificatesFolderPath)
        {
            if (!Directory.Exists(certificatesFolderPath))
            {
                return false;
            }

            foreach (var certificateFile in Directory.GetFiles(certificatesFolderPath, "*.cer"))
            {
                CertificateUtils.InstallCertificate(certificateFile);
            }
            return true;
        }
    }
}
