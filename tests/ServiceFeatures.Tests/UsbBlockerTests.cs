/*
 * Tests the USB blocker's processing part through MEF. DeviceList is an in-memory
 * IUsbPinvokeLayer: it always reports the same three devices and records, by instance id, every
 * block and enable request. ConfiguredData supplies a policy that blocks mass storage and video
 * and whitelists the webcam. The tests cover a full scan, the import check, how a device's class
 * is determined, and the blocking rule for an unknown device.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Threading;
using Intel.EVLEVIA.Common.Contracts;
using Intel.EVLEVIA.ConfigurationData;
using Intel.EVLEVIA.ServiceManager.Common.Contracts;
using Intel.EVLEVIA.UsbBlocker.Common;
using Intel.EVLEVIA.UsbBlocker.Service;
using Intel.EVLEVIA.Utils;
using Moq;
using Xunit;

namespace ServiceFeatures.Tests
{
    /// <summary>
    /// The USB blocker's decisions, composed as the service host composes them. The SetupAPI layer
    /// is Windows only: the host hands in the real one, these tests a device list of their own.
    /// </summary>
    public class UsbBlockerTests
    {
        private static readonly UsbInfoObject FlashDrive = new UsbInfoObject(@"USB\VID_0781&PID_5567\4C530001", null, "USB Mass Storage Device", 8, "USB", "USBSTOR", false);
        private static readonly UsbInfoObject Webcam = new UsbInfoObject(@"USB\VID_046D&PID_0825\3F2A1B", null, "USB Video Device", 14, "Image", "usbvideo", false);
        private static readonly UsbInfoObject Keyboard = new UsbInfoObject(@"HID\VID_046D&PID_C31C\7&1", null, "USB Input Device", 3, "HIDClass", "HidUsb", false);

        /// <summary>
        /// Devices plugged in, and what the blocker asked of them.
        /// </summary>
        private sealed class DeviceList : IUsbPinvokeLayer
        {
            /// <summary>
            /// Instance ids in the order the blocker asked for them. The casts in BlockDevice and
            /// EnableDevice work because FindDevice stores the id string as DevInfoData.
            /// </summary>
            public readonly List<string> Blocked = new List<string>();
            public readonly List<string> Enabled = new List<string>();
            /// <summary>
            /// Set when a game-mode scan is enumerated to its end. The scan test waits on it, so
            /// the scan may finish after ScanUsbDevices returns.
            /// </summary>
            public readonly ManualResetEventSlim GameScanDone = new ManualResetEventSlim();
            /// <summary>
            /// Copied into every device FindDevice returns; 0 unless a test sets it.
            /// </summary>
            public uint Status;

            public List<UsbInfoObject> GetConnectedUsbDevices()
            {
                return new List<UsbInfoObject> { FlashDrive, Webcam, Keyboard };
            }

            public bool EnumUsbDevices()
            {
                return true;
            }

            /// <summary>
            /// A normal scan yields each connected device and then null; a game scan yields only
            /// null. The iterator is lazy, so GameScanDone is set only if the caller keeps
            /// enumerating after receiving the null.
            /// </summary>
            public IEnumerable<USBInstanceInfoData> ScanUsbDeviceList(bool game, bool connected)
            {
                if (!game)
                {
                    foreach (var device in GetConnectedUsbDevices())
                    {
                        yield return FindDevice(device.Device.DeviceInstanceId);
                    }
                }
                yield return null;
                if (game)
                {
                    GameScanDone.Set();
                }
            }

            /// <summary>
            /// Always reports success, so the blocker goes on to update its lists.
            /// </summary>
            public bool BlockDevice(IntPtr intPtr, object devInfoDataObject)
            {
                Blocked.Add((string)devInfoDataObject);
                return true;
            }

            public bool EnableDevice(IntPtr intPtr, object devInfoDataObject)
            {
                Enabled.Add((string)devInfoDataObject);
                return true;
            }

            /// <summary>
            /// Nothing to free: InitializeDeviceList hands out IntPtr.Zero.
            /// </summary>
            public void DestroyList(IntPtr intPtr)
            {
            }

            public IntPtr InitializeDeviceList(bool game)
            {
                return IntPtr.Zero;
            }

            /// <summary>
            /// Exact, case-sensitive id match; an unknown id gives null.
            /// </summary>
            public USBInstanceInfoData FindDevice(string deviceId)
            {
                var device = GetConnectedUsbDevices().FirstOrDefault(d => d.Device.DeviceInstanceId == deviceId);
                return device == null ? null : new USBInstanceInfoData { usbInfoObject = device, DevInfoData = deviceId, Status = Status, Connected = true };
            }

            /// <summary>
            /// Goes through EnableDevice, so enables on this path are recorded in Enabled too.
            /// </summary>
            public bool EnableDeviceWithKnownService(USBInstanceInfoData deviceInstance)
            {
                return EnableDevice(deviceInstance.DeviceInfoSet, deviceInstance.DevInfoData);
            }
        }

        /// <summary>
        /// The service data of a blocker set up earlier: storage and video blocked, the webcam
        /// allowed always.
        /// </summary>
        private static UsbBlockingData ConfiguredData()
        {
            // The webcam's UsbDevice is the only whitelist entry.
            var data = new UsbBlockingData(new UsbPolicy { MassStorage = true, Video = true }, new List<UsbDevice> { Webcam.Device }, true);
            data.SnapShotCompleted = true;
            return data;
        }

        /// <summary>
        /// Only UsbProcessing is a part. The tests ask it for both IUsbBlocker and
        /// IExporterImporter, so that one type must export both contracts.
        /// </summary>
        private static CompositionContainer Compose(DeviceList devices, UsbBlockingData data)
        {
            var container = new CompositionContainer(new TypeCatalog(typeof(UsbProcessing)));
            container.ComposeExportedValue<IUsbPinvokeLayer>(devices);
            container.ComposeExportedValue(data);
            container.ComposeExportedValue(new Mock<IMessages>().Object);
            container.ComposeExportedValue(new Mock<IServiceData>().Object);
            container.ComposeExportedValue(new Mock<IServiceCredentials>().Object);
            return container;
        }

        [Fact]
        public void AScanBlocksADeviceOfABlockedClassAndEnablesAWhitelistedOne()
        {
            // Both were disabled before: the webcam by an earlier policy that had it blocked.
            var devices = new DeviceList { Status = 22 };
            var data = ConfiguredData();
            // The webcam is now whitelisted yet listed as blocked, so the scan has a device to
            // re-enable.
            data.BlockedDevices.Add(Webcam.Device.DeviceInstanceId);

            Compose(devices, data).GetExportedValue<IUsbBlocker>().ScanUsbDevices(true);

            Assert.True(devices.GameScanDone.Wait(TimeSpan.FromSeconds(20)));
            // Trace: the flash drive falls under MassStorage and is blocked. The webcam is
            // whitelisted and re-enabled despite the Video policy. The keyboard is left alone.
            // BlockedDevices then holds only the flash drive.
            Assert.Equal(new[] { FlashDrive.Device.DeviceInstanceId }, devices.Blocked);
            Assert.Equal(new[] { Webcam.Device.DeviceInstanceId }, devices.Enabled);
            Assert.Equal(new[] { FlashDrive.Device.DeviceInstanceId }, data.BlockedDevices);
        }

        [Fact]
        public void AnImportThatWouldBlockAnAttachedDeviceIsRefused()
        {
            var data = ConfiguredData();
            // Under an Audio-only policy none of the three attached devices is blocked.
            data.Policy = new UsbPolicy { Audio = true };
            var importer = Compose(new DeviceList(), data).GetExportedValue<IExporterImporter>();

            // A policy that would block the attached flash drive is refused with the localized
            // message; an empty string means the import is accepted.
            Assert.Equal(LocalizedMessages.GetMessage(MessagesId.TEXT_INSTALLED_USB_ON_IMPORT), importer.CanImportData(new UsbPolicy { MassStorage = true }));
            // The webcam is whitelisted, and the keyboard is never blocked.
            Assert.Equal(string.Empty, importer.CanImportData(new UsbPolicy { Video = true, PhysicalInterfaceDev = true }));
        }

        /// <summary>
        /// Each row gives driver class, service, name, class code and the class expected. The last
        /// row, with "USB", "WinUSB" and 0xFF, matches nothing and comes out Unknown.
        /// </summary>
        [Theory]
        [InlineData("Image", "usbscan", "Scanner", 6, UsbDevice.DeviceClassId.Printer)]
        [InlineData("Net", "netusb", "Wireless LAN Adapter", 2, UsbDevice.DeviceClassId.WirelessController)]
        [InlineData("Bluetooth", "usbccgp", "Composite Radio", 224, UsbDevice.DeviceClassId.Hub)]
        [InlineData("USB", "WinUSB", "Unknown Gadget", 0xFF, UsbDevice.DeviceClassId.Unknown)]
        public void DevicesAreClassedByDriverClassThenServiceThenClassCode(string deviceClass, string service, string name, int classId, UsbDevice.DeviceClassId expected)
        {
            // The instance id plays no part in the class; only the other arguments vary.
            Assert.Equal(expected, new UsbInfoObject("USB\\X\\1", null, name, classId, deviceClass, service, false).Device.DeterminedId);
        }

        [Fact]
        public void AnUnknownDeviceIsBlockedByAnyPolicyButNoneAndOnlyAnExactIdIsWhitelisted()
        {
            var gadget = new UsbInfoObject(@"USB\VID_1234&PID_0001\A1", null, "Unknown Gadget", 0xFF, "USB", "WinUSB", false);

            // An unknown device is blocked as soon as any policy flag is set, here Audio, and not
            // at all by an empty policy.
            Assert.True(gadget.BlockThisDevice(new UsbPolicy { Audio = true }, new List<string>()));
            Assert.False(gadget.BlockThisDevice(new UsbPolicy(), new List<string>()));
            // The string list holds the id in lower case, which does not count as a match, so the
            // gadget stays blocked.
            Assert.True(gadget.BlockThisDevice(new UsbPolicy { Audio = true }, new List<string> { @"usb\vid_1234&pid_0001\a1" }));
            // A UsbDevice entry whose id matches exactly whitelists the gadget.
            Assert.False(gadget.BlockThisDevice(new UsbPolicy { Audio = true }, new List<UsbDevice> { new UsbDevice("Gadget", @"USB\VID_1234&PID_0001\A1", UsbDevice.DeviceClassId.Unknown) }));
        }
    }
}
