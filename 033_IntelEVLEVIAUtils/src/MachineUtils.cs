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
            ManagementObjectSearcher mgmtSearcher = new ManagementObjectSearcher(sQuery);
            ManagementObjectCollection moc = mgmtSearcher.Get();
            foreach (ManagementObject mo in moc)
            {
                // A null UUID becomes an empty string here, so the loop moves on to the next
                // instance.
                uuid = Convert.ToString(mo["UUID"]);
                if (uuid.Length > 0)
                    break;
            }
            return uuid;
        }
    }
}
