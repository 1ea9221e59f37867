/*
 * Tests the software monitor part alone in a MEF container. The container also holds mocked
 * messages, credentials that report a configured service, default data, and monitor data with a
 * Timeout of 1. Each test hands the monitor one entry through SetObjectsToMonitor and checks the
 * call it makes on IMessages. The process test copies a system program under a unique name, runs
 * it, kills it, and waits for the critical report. The service test names a service that cannot
 * exist and expects the report and the Zombie state at once.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Intel.EVLEVIA.Common;
using Intel.EVLEVIA.ConfigurationData;
using Intel.EVLEVIA.IsvSdk.Common;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.ServiceManager.Common.Contracts;
using Intel.EVLEVIA.SoftwareMonitor.Common;
using Intel.EVLEVIA.SoftwareMonitor.Service;
using Intel.EVLEVIA.SoftwareMonitor.Service.WMI;
using Intel.EVLEVIA.Utils;
using Moq;
using SynoLor;
using Xunit;
using ISoftwareMonitor = Intel.EVLEVIA.SoftwareMonitor.Service.ISoftwareMonitor;
using SoftwareMonitor = Intel.EVLEVIA.SoftwareMonitor.Service.SoftwareMonitor;

namespace ServiceFeatures.Tests
{
    /// <summary>
    /// The software monitor on the firmware manager of the STUB platform (App.config), composed as the
    /// service host composes it, checking its software every second.
    /// </summary>
    public class SoftwareMonitorTests
    {
        /// <summary>
        /// Windows uses a backslash separator and Unix-like systems a slash; this picks the
        /// program, extension and arguments.
        /// </summary>
        private static readonly bool OnWindows = Path.DirectorySeparatorChar == '\\';

        /// <summary>
        /// The caller owns and disposes the returned container.
        /// </summary>
        private static CompositionContainer Compose(IMessages messages)
        {
            var credentials = new Mock<IServiceCredentials>();
            credentials.Setup(c => c.ServiceConfigured).Returns(true);
            credentials.Setup(c => c.Credentials).Returns(new ServiceCredentials { FwCredentials = new Credentials(ServiceCredentials.EvleviaFwUsername, "Fw#Pass1".ConvertToSecureString()) });

            // Only SoftwareMonitor is a part, so each of its imports must be one of the values
            // exported below, or GetExportedValue throws.
            var container = new CompositionContainer(new TypeCatalog(typeof(SoftwareMonitor)));
            container.ComposeExportedValue(new SoftwareMonitorData { Timeout = 1 });
            container.ComposeExportedValue(new IsvSwMonitorData());
            container.ComposeExportedValue(messages);
            container.ComposeExportedValue<ILogger>(EvleviaLogger.Instance);
            container.ComposeExportedValue(credentials.Object);
            container.ComposeExportedValue(new Mock<IServiceData>().Object);
            return container;
        }

        /// <summary>
        /// A one-entry list with a fresh GUID id and a single executable name.
        /// </summary>
        private static List<EVLEVIA_MonitoredSoftware> Monitored(string applicationName, SoftwareType type, string executableName)
        {
            return new List<EVLEVIA_MonitoredSoftware>
            {
                new EVLEVIA_MonitoredSoftware(Guid.NewGuid().ToString()) { ApplicationName = applicationName, Type = (int)type, ExecutableName = new[] { executableName } }
            };
        }

        [Fact]
        public void AMonitoredProcessThatStopsIsReported()
        {
            // A program of its own name, so that no other process is taken for it.
            var folder = Path.Combine(Path.GetTempPath(), "SoftwareMonitorTests_" + Guid.NewGuid().ToString("N"));
            // "smtest" plus six hex digits, for example "smtest3f9a1c".
            var name = "smtest" + Guid.NewGuid().ToString("N").Substring(0, 6);
            var program = Path.Combine(folder, name + (OnWindows ? ".exe" : string.Empty));
            Directory.CreateDirectory(folder);
            // A copy of ping.exe or /bin/sleep, under the unique name, gives a process the monitor
            // can find by name. Its arguments at 374 keep it running for about 60 seconds.
            File.Copy(OnWindows ? Path.Combine(Environment.SystemDirectory, "ping.exe") : "/bin/sleep", program);

            var messages = new Mock<IMessages>();
            var reported = new ManualResetEventSlim();
            // Matches only the Critical/Critical report for "Monitored program" with no repair
            // message, whatever message id it carries. The callback may run on the monitor's
            // thread, hence the event.
            messages.Setup(m => m.AddMessageWithRepairOption(SoftwareMonitorImpl.ApplicationId, MessagesId.SoftwareMonitorTitle, It.IsAny<MessagesId>(), MessagesId.None,
                SeverityLevel.Critical, SeverityLevel.Critical, "Monitored program", MessagesId.None, It.IsAny<object[]>())).Callback(() => reported.Set());

            using (var container = Compose(messages.Object))
            using (var process = Process.Start(program, OnWindows ? "-n 60 127.0.0.1" : "60"))
            {
                var monitor = container.GetExportedValue<ISoftwareMonitor>();
                monitor.SetObjectsToMonitor(Monitored("Monitored program", SoftwareType.Process, name));
                // The process is running, so setting it as monitored must not report it.
                Assert.False(reported.IsSet);

                // WaitForExit ensures the process is gone before the monitor's next check.
                process.Kill();
                process.WaitForExit();

                // Wait returns false after 10 seconds without a report, failing the test.
                Assert.True(reported.Wait(TimeSpan.FromSeconds(10)));
                // The exported monitor object also implements IApplication; the cast would throw
                // otherwise.
                Assert.Equal(SeverityLevel.Critical, ((IApplication)monitor).SeverityLevel);
            }
            // Runs after the process has exited and been disposed.
            Directory.Delete(folder, true);
        }

        [Fact]
        public void AMonitoredServiceThatDoesNotRunIsReportedWithItsRestart()
        {
            // Without setups the loose mock just records calls for Verify.
            var messages = new Mock<IMessages>();

            using (var container = Compose(messages.Object))
            {
                var monitor = container.GetExportedValue<ISoftwareMonitor>();
                // A name with a random suffix that no installed service has.
                monitor.SetObjectsToMonitor(Monitored("Monitored service", SoftwareType.Service, "smtestsvc" + Guid.NewGuid().ToString("N").Substring(0, 6)));

                // Checked right after SetObjectsToMonitor with no waiting, so the report must be
                // made during that call, with the restart-service repair message, exactly once.
                messages.Verify(m => m.AddMessageWithRepairOption(SoftwareMonitorImpl.ApplicationId, MessagesId.SoftwareMonitorTitle, MessagesId.SoftwareMonitorSwHasNotRun, MessagesId.None,
                    SeverityLevel.Critical, SeverityLevel.Critical, "Monitored service", MessagesId.SoftwareMonitorRestartServiceMessage, It.IsAny<object[]>()), Times.Once());
                // Single throws unless exactly one entry is monitored.
                Assert.Equal(SoftwareState.Zombie, (SoftwareState)monitor.EnumerateSoftwaresToMonitor().Single().State);
            }
        }
    }
}
