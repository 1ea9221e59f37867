/*
 * Tests how IumProcessor sends the EULA-accepted event to an IumReceiver listening at the URI
 * configured under IumServerUriSetting. An in-memory registry holds the EULA status. The processor
 * moves that status from NotAccepted to Sent once the event reaches a receiver. It sets
 * ModeNotSupported on an SBC processor. It leaves AcceptedNotSent while no server answers, and a
 * later retry of its timer sends the event.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Threading;
using EvleviaServiceCore.IumEvents;
using EvleviaServiceCore.PlatformDetection;
using EvleviaServiceCore.WebSocket;
using IumEventReceiver;
using Microsoft.Win32;
using Xunit;
using EulaStatus = EvleviaServiceCore.IumEvents.IumProcessor.EulaStatus;

namespace EvleviaService.Tests
{
    public class IumEventTests
    {
        [Fact]
        public void EulaAcceptanceReachesTheReceiverOnce()
        {
            using (var receiver = new IumReceiver(ConfigurationManager.AppSettings[IumProcessor.IumServerUriSetting]))
            {
                receiver.Start();
                var registry = new MemoryRegistry(EulaStatus.NotAccepted);
                var processor = NewProcessor(registry, "906E9", 30000);

                processor.EulaAccepted();
                // WaitFor polls the in-memory status, which the processor writes from its own
                // thread.
                Assert.True(registry.WaitFor(EulaStatus.Sent));
                // A second acceptance and a restarted timer after Sent must not post again; the
                // sleep gives any late post time to arrive before the count is checked.
                processor.EulaAccepted();
                processor.StartEulaAcceptedTimer();
                Thread.Sleep(1000);

                Assert.Equal(new[] { "EULA_ACCEPTED" }, receiver.ReceivedEvents);
            }
        }

        [Fact]
        public void EulaWaitsForTheServerAndIsNeverSentOnSbc()
        {
            var sbc = new MemoryRegistry(EulaStatus.NotAccepted);
            // 306A9 detects as SBC, so the status is set without any receiver running.
            NewProcessor(sbc, "306A9", 1000).EulaAccepted();
            Assert.True(sbc.WaitFor(EulaStatus.ModeNotSupported));

            var registry = new MemoryRegistry(EulaStatus.NotAccepted);
            // No receiver is running yet, so after 2.5 s, more than one 2 s retry period, the
            // event is still unsent.
            NewProcessor(registry, "506E3", 2000).EulaAccepted();
            Thread.Sleep(2500);
            Assert.Equal(EulaStatus.AcceptedNotSent, registry.Status);

            using (var receiver = new IumReceiver(ConfigurationManager.AppSettings[IumProcessor.IumServerUriSetting]))
            {
                receiver.Start();
                // Up to 10 s of polling covers several 2 s retries once the receiver listens.
                Assert.True(registry.WaitFor(EulaStatus.Sent));
                // Exactly one event despite the repeated retries.
                Assert.Single(receiver.ReceivedEvents);
            }
        }

        /// <summary>A retry period shorter than one POST lets two timer callbacks overlap; the real period is an hour.</summary>
        private static IumProcessor NewProcessor(IRegistryReader registry, string cpuId, int retryPeriod)
        {
            var platformDetection = new PlatformDetection(new FixedCpu(cpuId), new LegacyEvleviaDetector());
            var processor = new IumProcessor(registry, new HttpSendAndRecieve(), EventWebSocket.Instance, platformDetection);
            // The retry period is in milliseconds.
            processor.SetEulaTimeout(retryPeriod);
            return processor;
        }

        private class MemoryRegistry : IRegistryReader
        {
            private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

            public MemoryRegistry(EulaStatus status)
            {
                _values[IumProcessor.EulaRegKey] = (int)status;
            }

            public EulaStatus Status
            {
                // The lock is shared with GetValue and SetValue because the processor's timer
                // thread writes while the test polls. The stored value is a boxed int, so it is
                // unboxed as int before the enum cast.
                get { lock (_values) return (EulaStatus)(int)_values[IumProcessor.EulaRegKey]; }
            }

            public bool WaitFor(EulaStatus status)
            {
                // Up to 100 polls 100 ms apart, about 10 s.
                for (var i = 0; i < 100 && Status != status; i++)
                {
                    Thread.Sleep(100);
                }
                return Status == status;
            }

            public object GetValue(RegistryHive hKey, RegistryView view, string keyName, string valueName, object defaultValue)
            {
                // Values are keyed by value name alone; hive, view and key name are ignored.
                lock (_values) return _values.TryGetValue(valueName, out var value) ? value : defaultValue;
            }

            public void SetValue(RegistryHive hKey, RegistryView view, string keyName, string valueName, object newValue)
            {
                lock (_values) _values[valueName] = newValue;
            }
        }
    }

    internal class FixedCpu : ICpuInfo
    {
        private readonly string _cpuId;

        public FixedCpu(string cpuId)
        {
            _cpuId = cpuId;
        }

        public CpuInfo GetCpuInfo()
        {
            // Only CpuId is set; PlatformDetectionTests uses this class too.
            return new CpuInfo { CpuId = _cpuId };
        }
    }
}
