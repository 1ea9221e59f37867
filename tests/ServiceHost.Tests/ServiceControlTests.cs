using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Intel.EVLEVIA.BackupRecover.Service.WMI;
using Intel.EVLEVIA.Common.Configuration;
using Intel.EVLEVIA.Common.Contracts;
using Intel.EVLEVIA.EnergySaver.Service.WMI;
using Intel.EVLEVIA.PCHealthCenter.Service.WMI;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.ServiceManager.Service.WMI;
using Intel.EVLEVIA.SoftwareMonitor.Service.WMI;
using Intel.EVLEVIA.SynoLorService;
using Intel.EVLEVIA.UsbBlocker.Service.WMI;
using Xunit;

namespace ServiceHost.Tests
{
    /// <summary>
    /// The service host composed over the real service assemblies, with the product's data folder
    /// pointed at a temporary folder. A process hosts the service once (MefWmiAdapter is initialized
    /// once), so the tests share one host, which stops when they are done; its stop must undo the
    /// start in reverse, else the cleanup fails. Under Mono the service manager's hidden window needs
    /// an X display: where there is none, the host gets a virtual one (Xvfb, which .ci/run installs),
    /// which ends with its last client, the test process (at the latest after ten minutes).
    /// </summary>
    public sealed class HostedService : IDisposable
    {
        public const string Password = "Service#1";

        private readonly string _dataFolder = Path.Combine(Path.GetTempPath(), "ServiceHostTests_" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
        private readonly StringWriter _console = new StringWriter();
        private readonly ServiceControl _service;
        private int? _enrolment;

        public static readonly string[] Pieces =
        {
            "ServiceManager", "MailClient", "Messages", "WindowsPowerManagement", "EnergySaverServicePiece",
            "BackupRecoverServicePiece", "HealthCenterServicePiece", "SotwareMonitorServicePiece", "UsbBlockerServicePiece"
        };

        public HostedService()
        {
            GlobalApplicationInfo.ApplicationDataPath = _dataFolder;
            if (Path.DirectorySeparatorChar == '/' && string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY")))
            {
                var display = Process.Start(new ProcessStartInfo("timeout", "600 Xvfb -displayfd 1 -nolisten tcp -terminate") { UseShellExecute = false, RedirectStandardOutput = true });
                Environment.SetEnvironmentVariable("DISPLAY", ":" + display.StandardOutput.ReadLine());
            }

            _service = new ServiceControl(_console);
            _service.Start();
            bool configured;
            ConfiguredStatusAtStart = EVLEVIA_ServiceManager.IsServiceConfigured(out configured);
            ConfiguredAtStart = configured;
            StartLines = Lines();
        }

        public int ConfiguredStatusAtStart { get; private set; }

        public bool ConfiguredAtStart { get; private set; }

        public string[] StartLines { get; private set; }

        /// <summary>
        /// Enrols the service as the UI's helper does, once; the status of that enrolment.
        /// </summary>
        public int Enrol()
        {
            if (_enrolment == null)
            {
                _enrolment = EVLEVIA_ServiceManager.EnrollServiceFull(Password.ToCharArray(), "Pet?", "Rex".ToCharArray(), true, true, "PC-1");
            }
            return _enrolment.Value;
        }

        public static string[] Steps(string[] lines, string prefix)
        {
            return lines.Where(line => line.StartsWith(prefix)).Select(line => line.Substring(prefix.Length, line.IndexOf(": ") - prefix.Length)).ToArray();
        }

        private string[] Lines()
        {
            return _console.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
        }

        public void Dispose()
        {
            _service.Stop();
            _service.Dispose();
            if (Directory.Exists(_dataFolder))
            {
                Directory.Delete(_dataFolder, true);
            }

            var lines = Lines();
            Assert.Equal(Enumerable.Reverse(Pieces), Steps(lines, "Stop "));
            Assert.Equal(Enumerable.Reverse(Steps(lines, "Register WMI provider ")), Steps(lines, "Unregister WMI provider "));
        }
    }

    public class ServiceControlTests : IClassFixture<HostedService>
    {
        private readonly HostedService _host;

        public ServiceControlTests(HostedService host)
        {
            _host = host;
        }

        [Fact]
        public void EveryPieceAndProviderStartsInOrder()
        {
            // The WMI classes of every part find their imports in the service's container, and
            // the service answers them: it is ready.
            Assert.Equal(0, _host.ConfiguredStatusAtStart);
            Assert.False(_host.ConfiguredAtStart);
            MefWmiAdapter.SatisfyImportsOnce(new WmiImportedBase<EnergySaverWmiImports>());
            MefWmiAdapter.SatisfyImportsOnce(new WmiImportedBase<BackupRecoverWmiImports>());
            MefWmiAdapter.SatisfyImportsOnce(new WmiImportedBase<HealthCenterWmiImports>());
            MefWmiAdapter.SatisfyImportsOnce(new WmiImportedBase<SoftwareMonitorImports>());
            MefWmiAdapter.SatisfyImportsOnce(new WmiImportedBase<UsbBlockingImports>());

            Assert.Equal(HostedService.Pieces, HostedService.Steps(_host.StartLines, "Start "));
            var providers = HostedService.Steps(_host.StartLines, "Register WMI provider ");
            Assert.Equal(7, providers.Length);
            Assert.Equal("The service is ready", _host.StartLines[providers.Length + HostedService.Pieces.Length]);
        }

        [Fact]
        public void EnrolmentConfiguresEveryPiece()
        {
            // Each piece is configured in turn: the enrolment succeeds only when all of them are.
            Assert.Equal(0, _host.Enrol());
            bool configured;
            Assert.Equal(0, EVLEVIA_ServiceManager.IsServiceConfigured(out configured));
            Assert.True(configured);

            // Every piece gives its settings to a profile, the energy saver among them.
            string appsStatus;
            Assert.Equal(0, EVLEVIA_ExportImport.GetExpImpAppsStatus(out appsStatus));
            byte[] profile;
            Assert.Equal(0, EVLEVIA_ExportImport.ExportProfile(HostedService.Password.ToCharArray(), out profile));
            Assert.NotEmpty(profile);
        }

        [Fact]
        public void ATamperedCcfMessageIsRefused()
        {
            Assert.Equal(0, _host.Enrol());
            var message = new CcfMessage { CcfMessageType = CcfMessageType.Chat, MsgData = Encoding.UTF8.GetBytes("Hello") };
            string signed;
            Assert.Equal(0, EVLEVIA_CcfOperations.SignMessage(HostedService.Password.ToCharArray(), message.BuildTheMessage(), out signed));

            string clean;
            bool trusted;
            Assert.Equal(0, EVLEVIA_CcfOperations.ValidateSignature(Guid.NewGuid().ToString(), signed, out clean, out trusted));
            string tampered = signed.Replace(Convert.ToBase64String(Encoding.UTF8.GetBytes("Hello")), Convert.ToBase64String(Encoding.UTF8.GetBytes("Hellp")));
            Assert.NotEqual(signed, tampered);
            Assert.Equal((int)Status.Failed, EVLEVIA_CcfOperations.ValidateSignature(Guid.NewGuid().ToString(), tampered, out clean, out trusted));
            Assert.Equal(string.Empty, clean);
            // A USB unblock answer that fails the check is refused as corrupted, before it is read.
            int actionResult;
            Assert.Equal((int)Status.Failed, EVLEVIA_CcfOperations.RemoteUsbUnblockDevice(Guid.NewGuid().ToString(), tampered, HostedService.Password.ToCharArray(), out actionResult));
            Assert.Equal((int)CcfUsbUnblockResult.CantDecryptMessage, actionResult);
        }
    }
}
