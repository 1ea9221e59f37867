/*
 * Describes the processor as one value-type record that ICpuInfo.GetCpuInfo returns whole.
 */
using System;
using System.Management;
using EvleviaCommon;

namespace EvleviaServiceCore.PlatformDetection
{
    public struct CpuInfo
    {
        public ushort Architecture;
        /// <summary>
        /// NumCpus, NumCores and NumThreads are separate fields; nothing here keeps them consistent
        /// with each other.
        /// </summary>
        public int    NumCpus;
        public string ProcessorId;
        public string Manufacturer;
        public string Caption;
        public ushort DataWidth;
        public uint   NumCores;
        public uint   NumThreads;
        public string ProcessorType;
        public string Version;
        public string CpuId;
    }

    public interface ICpuInfo
    {
        CpuInfo GetCpuInfo();
    }
}
