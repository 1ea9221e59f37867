using Intel.EVLEVIA.Common.Contracts;
using System;
using System.Collections.Generic;
using System.Management.Instrumentation;

namespace Intel.EVLEVIA.UsbBlocker.Service.WMI
{
    /// <summary>
    /// class represent UsbBlocker management object type in root\EVLEVIA name space
    /// </summary>
    [ManagementEntity(Name = "EVLEVIA_UsbBlockingWhiteList", Singleton = false)]
    public class EVLEVIA_UsbBlockingWhiteList : WmiImportedBase<UsbBlockingImports>
    {
        [ManagementBind]
        public EVLEVIA_UsbBlockingWhiteList([ManagementName("DeviceInstanceId")]string deviceInstanceId)
        {
            DeviceInstanceId  = deviceInstanceId;
        }

        /// <summary>
        /// Will enumerate the white listed USB devices
        /// </summary>
        /// <returns>IEnumerable of white listed USB devices</returns>
        [ManagementEnumerator]
        public static IEnumerable<EVLEVIA_UsbBlockingWhiteList> Enumerate()
        {
            List<EVLEVIA_UsbBlockingWhiteList> list = new List<EVLEVIA_UsbBlockingWhiteList>();
            try
            { 
            var result = Imports.Processing.WhiteList;

            foreach (var item in result)
            {
                EVLEVIA_UsbBlockingWhiteList m = new EVLEVIA_UsbBlockingWhiteList(item.DeviceInstanceId)
                {
                    DeviceName = item.DeviceName,
                    DeviceId = (int)item.DeterminedId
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
