/*
 * Tests the USB blocker applet's view models against a hand-made IUsbBlocker double. The summary
 * rows are derived from the policy's class flags. A setup row's two radio properties write into a
 * category's blocked state and raise change notifications. An exception row names its device and
 * hands it to a removal callback. The unblock chat sends typed lines and shows both sides of the
 * conversation. The double keeps one policy in a field that GetPolicy returns and SetPolicy
 * replaces, and every other member answers a fixed value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using Intel.EVLEVIA.Common.Contracts;
using Intel.EVLEVIA.Common.UI.Properties;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.UsbBlocker;
using Intel.EVLEVIA.UsbBlocker.Common;
using Intel.EVLEVIA.UsbBlocker.UI.ViewModel;
using Xunit;

namespace UI.Tests
{
    /// <summary>
    /// The USB blocker applet. The service is reached through IUsbBlocker, which the main program
    /// hands in through MEF; here a double of it holds the policy. The setup window's save and its
    /// device lists run through WPF and WMI, which Mono lacks: these tests take the policy through
    /// the category rows that the summary shows and the setup edits, and the devices through the
    /// rows of the exception list.
    /// </summary>
    public class UsbBlockerUiTests
    {
        private class UsbBlockerDouble : IUsbBlocker
        {
            /// <summary>
            /// The field is public so a test can seed the policy in an object initializer before
            /// any view model reads it. SetPolicy overwrites this same field, so a later GetPolicy
            /// sees what was saved.
            /// </summary>
            public UsbPolicy Policy = new UsbPolicy();

            public IApplicationModel Application
            {
                get { return null; }
            }

            public bool IsSearchForDriversUpdatesEnabled
            {
                get { return false; }
            }

            public UsbPolicy GetPolicy()
            {
                return Policy;
            }

            /// <summary>
            /// Both device lists come back empty, so no view model built here meets a whitelisted
            /// or connected device.
            /// </summary>
            public List<UsbDevice> GetWhiteList()
            {
                return new List<UsbDevice>();
            }

            public List<UsbDevice> GetConnectedDevices()
            {
                return new List<UsbDevice>();
            }

            /// <summary>
            /// Accepts any policy and password, null included, and always reports success.
            /// </summary>
            public Status SetPolicy(UsbPolicy policy, SecureString password)
            {
                Policy = policy;
                return Status.Success;
            }

            public Status SetWhiteList(List<UsbDevice> whiteList, SecureString password)
            {
                return Status.Success;
            }

            public bool CheckUsbDeviceInstalled(UsbPolicy policy, List<UsbDevice> whiteList)
            {
                return false;
            }

            public void DisableSearchForDriversUpdates(SecureString password)
            {
            }

            public bool AllowUsbOnce(SecureString password, string deviceId)
            {
                return true;
            }

            public bool AllowUsbAlways(SecureString password, string deviceId)
            {
                return true;
            }
        }

        [Fact]
        public void SummaryShowsACategoryBlockedWhenAnyClassOfItIsBlocked()
        {
            // Video falls under audio/video and Printer under office devices. Those two rows
            // therefore read NO, and the other three, which have no blocked class, read YES.
            var service = new UsbBlockerDouble { Policy = new UsbPolicy { Video = true, Printer = true } };

            // The rows are built from the service's policy, which the initializer above has
            // already seeded.
            var tasks = new UsbBlockerTasksViewModel(service).Tasks;

            Assert.Equal(new[] { Resources.AudioVideoDevices, Resources.Entertainment, Resources.StorageDevices, Resources.OfficeDevices, Resources.OtherDevices },
                         tasks.Select(task => task.UsbDeviceCategory));
            // Allowed is compared position by position, so this assertion relies on the category
            // order checked just above.
            Assert.Equal(new[] { Resources.NO, Resources.YES, Resources.YES, Resources.NO, Resources.YES }, tasks.Select(task => task.Allowed));
        }

        [Fact]
        public void ASetupRowAllowsOrBlocksItsCategory()
        {
            var service = new UsbBlockerDouble { Policy = new UsbPolicy { MassStorage = true } };
            // Single throws unless exactly one category carries the storage name. Because
            // MassStorage is set, that category starts out blocked.
            var storage = new UsbBlockerConfiguration(service).UsbDeviceCategories.Single(category => category.Name == Resources.StorageDevices);
            // The row wraps the same category object, so its setters change storage directly, as
            // the assertions on storage show.
            var row = new UsbDeviceAllowedCategoriesViewModel(storage);
            var changed = new List<string>();
            row.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);
            Assert.True(row.IsDeviceCategoryNotAllowed);

            row.IsDeviceCategoryAllowed = true;
            Assert.False(storage.IsDeviceCategoryBlocked);
            // Allowing the category clears its block and announces both radio properties, the
            // not-allowed one first.
            Assert.Equal(new[] { "IsDeviceCategoryNotAllowed", "IsDeviceCategoryAllowed" }, changed);

            // The other radio button of the row, checked again, changes nothing.
            changed.Clear();
            row.IsDeviceCategoryNotAllowed = false;
            Assert.False(storage.IsDeviceCategoryBlocked);
            // The state stays the same, but the property that was set is still announced once.
            Assert.Equal(new[] { "IsDeviceCategoryNotAllowed" }, changed);

            row.IsDeviceCategoryNotAllowed = true;
            Assert.True(storage.IsDeviceCategoryBlocked);

            // The row's help button asks the setup for the category's help.
            string topic = null;
            row.HelpTopic += (sender, e) => topic = e.Value;
            row.HelpCommand.Execute(null);
            // With no parameter, topic stays null. Passing the row's name makes the topic the
            // storage category's name, so the command's parameter decides which help is asked for.
            Assert.Null(topic);
            row.HelpCommand.Execute(row.Name);
            Assert.Equal(Resources.StorageDevices, topic);
        }

        [Fact]
        public void AnExceptionRowNamesItsDeviceAndRemovesIt()
        {
            // The device has an empty friendly name and a CDC data class. The row falls back to
            // the unknown-device name and files the class under office devices.
            var device = new UsbDevice(string.Empty, @"USB\VID_0BDA&PID_8153\0001", UsbDevice.DeviceClassId.CDCData);
            var row = new UsbDetectedDevicesViewModel(device);

            Assert.Equal(Resources.UnknownDevice, row.Name);
            Assert.Equal(Resources.UsbDetectedDevicesViewModel_DeviceID + device.DeviceInstanceId, row.DeviceId);
            Assert.Equal(Resources.OfficeDevice, row.Description);
            // A hub keeps the unknown-device description even though it has a name, so the
            // description follows the class id rather than the name.
            Assert.Equal(Resources.UnknownDevice, new UsbDetectedDevicesViewModel(new UsbDevice("Hub", "USB\\ROOT", UsbDevice.DeviceClassId.Hub)).Description);

            // Without the list's callback the remove button does nothing.
            row.RemoveFromWhiteListCommand.Execute(row);
            UsbDevice removed = null;
            row.RemoveFromWhiteListAction = d => removed = d;
            row.RemoveFromWhiteListCommand.Execute(row);
            // The callback receives the very instance the row was built from, not a copy.
            Assert.Same(device, removed);
        }

        [Fact]
        public void TheUnblockChatSendsTheTypedLineAndShowsBothSides()
        {
            var sent = new List<string>();
            // The first associate labels the lines sent from this side and the second labels the
            // replies. sent.Add receives each line the chat sends out.
            var chat = new ChatViewModel(new EvleviaAssociate { CcfAssociateName = "Front desk" }, new EvleviaAssociate { CcfAssociateName = "Manager" }, sent.Add);

            chat.Message = "May I use my drive?";
            chat.SendCommand.Execute(null);
            chat.AddTheirMessage("Yes, once.");

            Assert.Equal(new[] { "May I use my drive?" }, sent);
            Assert.Equal(string.Empty, chat.Message);
            // Sending passed the text to the callback, cleared Message and added the line under
            // the first associate's name, and the reply follows it in arrival order.
            Assert.Equal(new[] { "Front desk: May I use my drive?", "Manager: Yes, once." }, chat.Messages);

            // A closed conversation sends nothing.
            chat.IsChatEnabled = false;
            chat.Message = "Thanks";
            chat.SendCommand.Execute(null);
            // Only the first line ever reached the callback.
            Assert.Single(sent);
        }
    }
}
