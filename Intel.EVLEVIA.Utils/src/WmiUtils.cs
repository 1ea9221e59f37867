using System;
using System.Management;

namespace Intel.EVLEVIA.Utils
{
    public static class WmiUtils
    {
        /// <summary>
        /// Reads a WMI (DMTF) date and time such as "20240131120000.000000+000" as local time.
        /// </summary>
        public static DateTime ToDateTime(string dmtfDate)
        {
            return ManagementDateTimeConverter.ToDateTime(dmtfDate);
        }
    }
}
