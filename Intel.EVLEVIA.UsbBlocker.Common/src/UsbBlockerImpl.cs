/*
 * The client side of the USB blocker: reads the policy, the whitelist and the connected devices
 * from the service's EVLEVIA_UsbBlocking* WMI classes (root\SynoLor) and calls their methods, each
 * call through the service restarter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Management;
using System.Security;
using Intel.EVLEVIA.Common;
using Intel.EVLEVIA.Common.Configuration;
using Intel.EVLEVIA.Common.Contracts;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.ServiceManager.Common.WMI;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.UsbBlocker.Common
{
    /// <summary>
    /// MEF exports this class under the interface type, so a part that imports IUsbBlocker receives
    /// an instance of it.
    /// </summary>
    [Export(typeof(IUsbBlocker))]
    public class UsbBlockerImpl : IUsbBlocker
    {
        /// <summary>
        /// The same Guid as GlobalApplicationInfo.UsbBlockerGuid; the constructor puts it into the
        /// application model that Application returns.
        /// </summary>
        public static readonly Guid ApplicationId = GlobalApplicationInfo.UsbBlockerGuid;

        private const string UsbBlockingClass = "EVLEVIA_UsbBlocking";
        /// <summary>
        /// Path of the single blocking instance, keyed Id=0, that InvokeOnInstance binds to; static
        /// methods are called through the class name UsbBlockingClass instead.
        /// </summary>
        private const string UsbBlockingInstance = "EVLEVIA_UsbBlocking.Id=0";

        /// <summary>
        /// Shared by every call in this class and built once, from
        /// WmiClassBase.CreatedWmiNamespace.
        /// </summary>
        private static readonly ManagementScope Scope = new ManagementScope(WmiClassBase.CreatedWmiNamespace);

        private readonly IApplicationModel _application;

        public UsbBlockerImpl()
        {
            // The localized name is read once here and stored, so the model keeps that text for
            // the life of this object.
            _application = new ApplicationModelBase
            {
                ApplicationName = LocalizedMessages.GetMessage(MessagesId.USB_BLOCKER_NAME),
                Guid = ApplicationId
            };
        }

        public IApplicationModel Application
        {
            get { return _application; }
        }

        public bool IsSearchForDriversUpdatesEnabled
        {
            // When the class returns no instance, the read yields the default true.
            get { return ReadFirst(UsbBlockingClass, obj => (bool)obj["IsSearchForDriversUpdatesEnabled"], true); }
        }

        public UsbPolicy GetPolicy()
        {
            // Only the first policy instance is read; when there is none the result is a new
            // UsbPolicy, which blocks nothing.
            return ReadFirst("EVLEVIA_UsbBlockingPolicy", obj => new UsbPolicy
            {
                Audio = (bool)obj["Audio"],
                Communications = (bool)obj["Communications"],
                PhysicalInterfaceDev = (bool)obj["PhysicalInterfaceDev"],
                Image = (bool)obj["Image"],
                Printer = (bool)obj["Printer"],
                MassStorage = (bool)obj["MassStorage"],
                SmartCard = (bool)obj["SmartCard"],
                ContentSecurity = (bool)obj["ContentSecurity"],
                Video = (bool)obj["Video"],
                PersonalHealthcare = (bool)obj["PersonalHealthcare"],
                WirelessController = (bool)obj["WirelessController"],
                Miscellaneous = (bool)obj["Miscellaneous"],
                ApplicationSpecific = (bool)obj["ApplicationSpecific"]
            }, new UsbPolicy());
        }

        public List<UsbDevice> GetWhiteList()
        {
            // An empty WMI class gives an empty list, not null.
            return ReadDevices("EVLEVIA_UsbBlockingWhiteList");
        }

        public List<UsbDevice> GetConnectedDevices()
        {
            return ReadDevices("EVLEVIA_UsbBlockingConnectedDevices");
        }

        public Status SetPolicy(UsbPolicy policy, SecureString password)
        {
            // The WMI in-parameters are passed as one flat array of name/value pairs: the 13
            // policy pairs give 26 entries, and the password pair makes 28, with the password sent
            // as a char array.
            var parameters = PolicyParameters(policy).Concat(new object[] { "servicePassword", password.ToCharArray() }).ToArray();
            // The status is cast and returned to the caller rather than thrown, unlike
            // CheckUsbDeviceInstalled and the Allow methods.
            return (Status)EvleviaServiceController.ServiceRestarter(() => WmiClassBase.ReturnValue(InvokeOnInstance("SetPolicy", parameters)));
        }

        public Status SetWhiteList(List<UsbDevice> whiteList, SecureString password)
        {
            // The three device arrays come first, then the password pair; "SetWhitelist" is the
            // WMI method name as the service exposes it.
            var parameters = DeviceParameters(whiteList).Concat(new object[] { "servicePassword", password.ToCharArray() }).ToArray();
            return (Status)EvleviaServiceController.ServiceRestarter(() => WmiClassBase.ReturnValue(InvokeOnInstance("SetWhitelist", parameters)));
        }

        public bool CheckUsbDeviceInstalled(UsbPolicy policy, List<UsbDevice> whiteList)
        {
            // No password is sent here: 26 policy entries followed by 6 device entries make 32.
            var parameters = PolicyParameters(policy).Concat(DeviceParameters(whiteList)).ToArray();
            return EvleviaServiceController.ServiceRestarter(() =>
            {
                // ThrowOnError runs before deviceInstalled is read, so the out-parameter is only
                // used when the call succeeded.
                var outParams = InvokeOnInstance("CheckUsbDeviceInstalled", parameters);
                ((Status)WmiClassBase.ReturnValue(outParams)).ThrowOnError();
                return (bool)outParams["deviceInstalled"];
            });
        }

        public void DisableSearchForDriversUpdates(SecureString password)
        {
            EvleviaServiceController.ServiceRestarter(() =>
            {
                // A static WMI method, so no instance path is bound.
                var outParams = WmiClassBase.InvokeStaticMethod(Scope, UsbBlockingClass, "DisableSearchForDriversUpdates", "servicePassword", password.ToCharArray());
                ((Status)WmiClassBase.ReturnValue(outParams)).ThrowOnError();
            });
        }

        public bool AllowUsbOnce(SecureString password, string deviceId)
        {
            return Allow("AllowUsbOnce", password, deviceId);
        }

        public bool AllowUsbAlways(SecureString password, string deviceId)
        {
            return Allow("AllowUsbAlways", password, deviceId);
        }

        /// <summary>
        /// Shared by AllowUsbOnce and AllowUsbAlways; methodName picks the WMI method, and the
        /// answer comes from its "result" out-parameter after a failing status has thrown.
        /// </summary>
        private static bool Allow(string methodName, SecureString password, string deviceId)
        {
            return EvleviaServiceController.ServiceRestarter(() =>
            {
                var outParams = WmiClassBase.InvokeStaticMethod(Scope, UsbBlockingClass, methodName,
                    "servicePassword", password.ToCharArray(), "deviceId", deviceId);
                ((Status)WmiClassBase.ReturnValue(outParams)).ThrowOnError();
                return (bool)outParams["result"];
            });
        }

        private static ManagementBaseObject InvokeOnInstance(string methodName, object[] parameters)
        {
            // The ManagementObject is disposed when the call returns; only the out-parameters
            // object is handed back.
            using (var instance = new ManagementObject(Scope, new ManagementPath(UsbBlockingInstance), null))
            {
                return WmiClassBase.InvokeMethod(instance, methodName, parameters);
            }
        }

        private static T ReadFirst<T>(string className, Func<ManagementBaseObject, T> read, T defaultValue)
        {
            return EvleviaServiceController.ServiceRestarter(() =>
            {
                // The loop returns inside its first pass, so any further instances are ignored,
                // and an empty result falls through to defaultValue.
                foreach (ManagementBaseObject obj in WmiClassBase.GetInstances(Scope, className, null))
                {
                    return read(obj);
                }
                return defaultValue;
            });
        }

        private static List<UsbDevice> ReadDevices(string className)
        {
            // ToList runs the query inside the lambda, so the instances are enumerated during the
            // ServiceRestarter call and not later by the caller. DeviceId is read as an int and
            // cast to DeviceClassId; for example, 8 becomes MassStorage.
            return EvleviaServiceController.ServiceRestarter(() =>
                WmiClassBase.GetInstances(Scope, className, null).Cast<ManagementBaseObject>()
                    .Select(obj => new UsbDevice((string)obj["DeviceName"], (string)obj["DeviceInstanceId"], (UsbDevice.DeviceClassId)(int)obj["DeviceId"]))
                    .ToList());
        }

        private static object[] PolicyParameters(UsbPolicy policy)
        {
            // The names are the service's camelCase in-parameter names, and each name is followed
            // by its value, so the pairs must stay together.
            return new object[]
            {
                "audio", policy.Audio,
                "communications", policy.Communications,
                "physicalInterfaceDev", policy.PhysicalInterfaceDev,
                "image", policy.Image,
                "printer", policy.Printer,
                "massStorage", policy.MassStorage,
                "smartCard", policy.SmartCard,
                "contentSecurity", policy.ContentSecurity,
                "video", policy.Video,
                "personalHealthcare", policy.PersonalHealthcare,
                "wirelessController", policy.WirelessController,
                "miscellaneous", policy.Miscellaneous,
                "applicationSpecific", policy.ApplicationSpecific
            };
        }

        private static object[] DeviceParameters(List<UsbDevice> devices)
        {
            // Three parallel arrays, in which index i of each describes the same device: two
            // devices give three arrays of length 2. DeterminedId is sent as its class code, such
            // as 8 for MassStorage.
            return new object[]
            {
                "deviceInstanceIds", devices.Select(device => device.DeviceInstanceId).ToArray(),
                "deviceNames", devices.Select(device => device.DeviceName).ToArray(),
                "deviceTypes", devices.Select(device => (int)device.DeterminedId).ToArray()
            };
        }
    }
}
