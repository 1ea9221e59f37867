using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Intel.EVLEVIA.BackupRecover.Service.WMI;
using Intel.EVLEVIA.Common.Configuration;
using Intel.EVLEVIA.Common.Contracts;
using Intel.EVLEVIA.EnergySaver.Service.WMI;
using Intel.EVLEVIA.PCHealthCenter.Service.WMI;
using Intel.EVLEVIA.ServiceManager.Service.WMI;
using Intel.EVLEVIA.SoftwareMonitor.Service.WMI;
using Intel.EVLEVIA.SynoLorService;
using Intel.EVLEVIA.UsbBlocker.Service.WMI;
using Xunit;

namespace ServiceHost.Tests
{
    /// <summary>
    /// The service host composed over the real service assemblies, with the product's data folder
    /// pointed at a temporary folder. Under Mono the service manager's hidden window needs an X
    /// display: where there is none, the test gives it a virtual one (Xvfb, which .ci/run installs),
    /// which ends with its last client, the test process (at the latest after ten minutes).
    /// </summary>
    public class ServiceControlTests : IDisposable
    {
        private static readonly string DataFolder = Path.Combine(Path.GetTempPath(), "ServiceHostTests_" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;

        private static readonly string[] Pieces =
        {
            "ServiceManager", "MailClient", "Messages", "WindowsPowerManagement", "EnergySaverServicePiece",
            "BackupRecoverServicePiece", "HealthCenterServicePiece", "SotwareMonitorServicePiece", "UsbBlockerServicePiece"
        };

        public ServiceControlTests()
        {
            GlobalApplicationInfo.ApplicationDataPath = DataFolder;
            if (Path.DirectorySeparatorChar == '/' && string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY")))
            {
                var display = Process.Start(new ProcessStartInfo("timeout", "600 Xvfb -displayfd 1 -nolisten tcp -terminate") { UseShellExecute = false, RedirectStandardOutput = true });
                Environment.SetEnvironmentVariable("DISPLAY", ":" + display.StandardOutput.ReadLine());
            }
        }

        public void Dispose()
        {
            if (Directory.Exists(DataFolder))
            {
                Directory.Delete(DataFolder, true);
            }
        }

        private static string[] Steps(string[] lines, string prefix)
        {
            return lines.Where(line => line.StartsWith(prefix)).Select(line => line.Substring(prefix.Length, line.IndexOf(": ") - prefix.Length)).ToArray();
        }

        [Fact]
        public void EveryPieceAndProviderStartsInOrderAndStopsInReverse()
        {
            var console = new StringWriter();
            using (var service = new ServiceControl(console))
            {
                service.Start();

                // The WMI classes of every part find their imports in the service's container, and
                // the service answers them: it is ready.
                bool configured;
                Assert.Equal(0, EVLEVIA_ServiceManager.IsServiceConfigured(out configured));
                Assert.False(configured);
                MefWmiAdapter.SatisfyImportsOnce(new WmiImportedBase<EnergySaverWmiImports>());
                MefWmiAdapter.SatisfyImportsOnce(new WmiImportedBase<BackupRecoverWmiImports>());
                MefWmiAdapter.SatisfyImportsOnce(new WmiImportedBase<HealthCenterWmiImports>());
                MefWmiAdapter.SatisfyImportsOnce(new WmiImportedBase<SoftwareMonitorImports>());
                MefWmiAdapter.SatisfyImportsOnce(new WmiImportedBase<UsbBlockingImports>());

                service.Stop();
            }

            var lines = console.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal(Pieces, Steps(lines, "Start "));
            Assert.Equal(Enumerable.Reverse(Pieces), Steps(lines, "Stop "));
            var providers = Steps(lines, "Register WMI provider ");
            Assert.Equal(7, providers.Length);
            Assert.Equal(Enumerable.Reverse(providers), Steps(lines, "Unregister WMI provider "));
            Assert.Equal("The service is ready", lines[providers.Length + Pieces.Length]);
        }
    }
}
