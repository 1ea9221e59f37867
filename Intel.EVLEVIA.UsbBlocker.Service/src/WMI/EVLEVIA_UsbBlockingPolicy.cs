using Intel.EVLEVIA.Common.Contracts;
using System;
using System.Collections.Generic;
using System.Management.Instrumentation;

namespace Intel.EVLEVIA.UsbBlocker.Service.WMI
{
    /// <summary>
    /// class represent UsbBlockingPolicy management object type in root\EVLEVIA name space
    /// </summary>
    [ManagementEntity(Name = "EVLEVIA_UsbBlockingPolicy", Singleton = false)]
    public class EVLEVIA_UsbBlockingPolicy : WmiImportedBase<UsbBlockingImports>
    {
        [ManagementBind]
        public EVLEVIA_UsbBlockingPolicy([ManagementName("Id")]int id)
        {
            Id = id;
        }

        /// <summary>
        /// Will enumerate UsbBlockingPolicy information
        /// </summary>
        /// <returns>IEnumerable of UsbBlockingPolicy</returns>
        [ManagementEnumerator]
        public static IEnumerable<EVLEVIA_UsbBlockingPolicy> Enumerate()
        {
            EVLEVIA_UsbBlockingPolicy item = null;
            try
            {
                item = new EVLEVIA_UsbBlockingPolicy(0);
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }

            yield return item;
        }

        /// <summary>
        /// Audio setting field.
        /// </summary>
        [ManagementProbe]
        public bool Audio => Imports.Processing.Policy.Audio;

        /// <summary>
        /// Communications setting field.
        /// </summary>
        [ManagementProbe]
        public bool Communications => Imports.Processing.Policy.Communications;

        /// <summary>
        /// Physical interface device setting field.
        /// </summary>
        [ManagementProbe]
        public bool PhysicalInterfaceDev => Imports.Processing.Policy.PhysicalInterfaceDev;

        /// <summary>
        /// Image setting field.
        /// </summary>
        [ManagementProbe]
        public bool Image => Imports.Processing.Policy.Image;

        /// <summary>
        /// Printer setting field.
        /// </summary>
        [ManagementProbe]
        public bool Printer => Imports.Processing.Policy.Printer;

        /// <summary>
        /// Mass storage setting field.
        /// </summary>
        [ManagementProbe]
        public bool MassStorage => Imports.Processing.Policy.MassStorage;

        /// <summary>
        /// Smart card setting field.
        /// </summary>
        [ManagementProbe]
        public bool SmartCard => Imports.Processing.Policy.SmartCard;

        /// <summary>
        /// Content security setting field.
        /// </summary>
        [ManagementProbe]
        public bool ContentSecurity => Imports.Processing.Policy.ContentSecurity;

        /// <summary>
        /// Video setting field.
        /// </summary>
        [ManagementProbe]
        public bool Video => Imports.Processing.Policy.Video;

        /// <summary>
        /// Personal healthcare setting field.
        /// </summary>
        [ManagementProbe]
        public bool PersonalHealthcare => Imports.Processing.Policy.PersonalHealthcare;

        /// <summary>
        /// Wireless controller setting field.
        /// </summary>
        [ManagementProbe]
        public bool WirelessController => Imports.Processing.Policy.WirelessController;

        /// <summary>
        /// Miscellaneous setting field.
        /// </summary>
        [ManagementProbe]
        public bool Miscellaneous => Imports.Processing.Policy.Miscellaneous;

        /// <summary>
        /// Application specific setting field.
        /// </summary>
        [ManagementProbe]
        public bool ApplicationSpecific => Imports.Processing.Policy.ApplicationSpecific;

        /// <summary>
        /// Management key.
        /// </summary>
        [ManagementKey]
        public int Id { get; private set; }
    }
}
