using Intel.EVLEVIA.Common.Contracts;
using System;
using System.Collections.Generic;
using System.Management.Instrumentation;

namespace Intel.EVLEVIA.UsbBlocker.Service.WMI
{
    /// <summary>
    /// class represent UsbBlocker management object type in root\EVLEVIA name space
    /// </summary>
    [ManagementEntity(Name = "EVLEVIA_UsbBlockingConnectedDevices", Singleton = false)]
    public class EVLEVIA_UsbBlockingConnectedDevices : WmiImportedBase<UsbBlockingImports>
    {
        [ManagementBind]
        public EVLEVIA_UsbBlockingConnectedDevices([ManagementName("DeviceInstanceId")] string deviceInstanceId)
        {
            DeviceInstanceId = deviceInstanceId;
        }

        /// <summary>
        /// Will enumerate the connected USB devices
        /// </summary>
        /// <returns>IEnumerable of connected USB devices</returns>
        [ManagementEnumerator]
        public static IEnumerable<EVLEVIA_UsbBlockingConnectedDevices> Enumerate()
        {
            List<EVLEVIA_UsbBlockingConnectedDevices> list = new List<EVLEVIA_UsbBlockingConnectedDevices>();
            try
            {
                var result = Imports.Processing.GetConnectedDevices();

                foreach (var item in result)
                {
                    EVLEVIA_UsbBlockingConnectedDevices m = new EVLEVIA_UsbBlockingConnectedDevices(item.DeviceInstanceId)
                    {
                        DeviceName = item.DeviceName,
                        DeviceId = (int) item.DeterminedId
                    };
                    list.Add(m);
                }
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }

            return list;
        }


        /// <summary>
        /// Name of the device.
        /// </summary>
        [ManagementProbe]
        public string DeviceName { get; private set; }

        /// <summary>
        /// Determined class id of the device.
        /// </summary>
        [ManagementProbe]
        public int DeviceId { get; private set; }

        /// <summary>
        /// Management key.
        /// </summary>
        [ManagementKey]
        public string DeviceInstanceId { get; private set; }
    }
}
