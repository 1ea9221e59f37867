/*
 * Reads processor details from WMI into a CpuInfo and derives the short CpuId string that
 * PlatformDetection matches against its family patterns.
 */
using System;
using System.Management;
using EvleviaCommon;

namespace EvleviaServiceCore.PlatformDetection
{
    public class WmiCpuInfo : ICpuInfo
    {
        public CpuInfo GetCpuInfo()
        {
            CpuInfo result;

            result = new CpuInfo();
            try
            {
                using (var cpuSearcher = new ManagementObjectSearcher("SELECT * FROM Win32_Processor"))
                {
                    ManagementObjectCollection cpuCollection = cpuSearcher.Get();

                    // NumCpus counts every processor, but all the other fields come from the first
                    // one returned.
                    result.NumCpus = cpuCollection.Count;
                    ManagementObjectCollection.ManagementObjectEnumerator allCpus = cpuCollection.GetEnumerator();
                    /* We return the information from the first processor -> works for all single CPUs */
                    allCpus.MoveNext();
                    var cpu = allCpus.Current;
                    result.ProcessorId = cpu["ProcessorId"].ToString();
                    result.CpuId = GetCpuId(result.ProcessorId);
                    result.Architecture = Convert.ToUInt16(cpu["Architecture"]);
                    result.Version = cpu["Version"].ToString();
                    result.Manufacturer = cpu["Manufacturer"].ToString();
                    result.ProcessorId = cpu["ProcessorId"].ToString();
                    result.ProcessorType = cpu["ProcessorType"].ToString();
                    result.Caption = cpu["Caption"].ToString();
                    result.NumCores = Convert.ToUInt32(cpu["NumberOfCores"]);
                    result.DataWidth = Convert.ToUInt16(cpu["DataWidth"]);
                    result.NumThreads = Convert.ToUInt32(cpu["NumberOfLogicalProcessors"]);
                }
            }
            catch (Exception e)
            {
                Logger.WriteDebug("PlatformDetection unable to get platform info, error: " + e.Message);
                // Any failure, such as no processor or a null property, discards the partly filled
                // fields and returns a CpuInfo with an empty CpuId, which PlatformDetection
                // classifies as SBC.
                result = new CpuInfo { CpuId = String.Empty };
            }
            return result;
        }

        /// <summary>
        /// Drops the first eight characters of the processor id and strips leading zeros from the
        /// rest. For example, "ABCD1234000A0B0C" becomes "000A0B0C" and then "A0B0C". Null or empty
        /// input returns an empty string, exactly eight characters gives an empty string, and fewer
        /// than eight makes Substring throw ArgumentOutOfRangeException.
        /// </summary>
        public static string GetCpuId(string processorId)
        {
            var result = String.Empty;
            if (String.IsNullOrEmpty(processorId))
            {
                return result;
            }
            result = processorId.Substring(8);
            result = result.TrimStart(new[] { '0' });
            return result;
        }
    }
}
