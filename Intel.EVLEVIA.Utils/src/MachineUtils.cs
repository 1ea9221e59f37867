/*
 * Returns the first non-empty WMI Win32_ComputerSystemProduct UUID, or an empty string if no
 * instance has one.
 */
using System;
using System.Management;

namespace Intel.EVLEVIA.Utils
{
    public class MachineUtils
    {
        public static string GetUUID()
        {
            string uuid = "";

            ////WMI
            SelectQuery sQuery = new SelectQuery("Win32_ComputerSystemProduct");
            using (ManagementObjectSearcher mgmtSearcher = new ManagementObjectSearcher(sQuery))
            using (ManagementObjectCollection moc = mgmtSearcher.Get())
            {
                foreach (ManagementObject mo in moc)
                {
                    using (mo)
                    {
                        // A null UUID becomes an empty string here, so the loop moves on to the next
                        // instance.
                        uuid = Convert.ToString(mo["UUID"]);
                        if (uuid.Length > 0)
                            break;
                    }
                }
            }
            return uuid;
        }
    }
}
