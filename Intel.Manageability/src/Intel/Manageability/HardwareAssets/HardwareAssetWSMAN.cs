/*
 * Implements IHardwareAssetInternal for the WS-Management transport by rejecting every call. Each
 * getter and the media-table setter throws the ManageabilityFeatureNotSupportedException that
 * NotSupported builds, and its message names the firmware version captured at construction. No ref
 * argument is ever written, so callers keep whatever they passed in.
 */
using System;
using System.Collections.Generic;
using Intel.Manageability.Exceptions;
using Intel.Manageability.Impl;

namespace Intel.Manageability.HardwareAssets
{
    /// <summary>
    /// Hardware assets over WS-Management. This library has no client for the firmware's CIM asset classes, so every operation reports the feature as not supported.
    /// </summary>
    internal class HardwareAssetWSMAN : IHardwareAssetInternal
    {
        private readonly string version;

        /// <summary>
        /// Reads the version once, so a null amtInstance fails here with NullReferenceException
        /// rather than at the first call.
        /// </summary>
        public HardwareAssetWSMAN(AMTInstanceManager amtInstance)
        {
            // For example, MajorVersion 9 and MinorVersion 5 give "9.5"; this string is used only
            // in the error message.
            version = amtInstance.MajorVersion + "." + amtInstance.MinorVersion;
        }

        /// <summary>
        /// Each method throws the exception that NotSupported returns, so the stack trace starts in
        /// the method the caller reached.
        /// </summary>
        public void GetBIOSInfo(ref BIOSInfo[] BIOSInfo) { throw NotSupported(); }
        public void GetComputerSystem(ref ComputerSystem ComputerSystem) { throw NotSupported(); }
        public void GetBaseBoards(ref BaseBoard[] BaseBoards) { throw NotSupported(); }
        public void GetProcessors(ref Processor[] Processors) { throw NotSupported(); }
        public void GetMemoryModules(ref MemoryModule[] MemoryModules) { throw NotSupported(); }
        public void GetFieldReplaceableUnits(ref FieldReplaceableUnit[] FieldReplaceableUnits) { throw NotSupported(); }
        public void GetMediaDevices(ref MediaDevice[] MediaDevices) { throw NotSupported(); }
        public void GetBatteries(ref PortableBattery[] Batteries) { throw NotSupported(); }
        public void GetVproTable(ref VproVerificationTable VproTable) { throw NotSupported(); }
        public void GetAmtInfo(ref AmtInformation AmtInfo) { throw NotSupported(); }
        public void GetSensors(ref Sensor[] Sensors) { throw NotSupported(); }
        public void GetFanInfo(ref Fan[] Fan) { throw NotSupported(); }
        public void GetPowerSupplyInfo(ref PowerSupply[] powerSupply) { throw NotSupported(); }
        public void SetUpdateMediaDeviceTableState(bool enable, bool isPersistent) { throw NotSupported(); }

        private ManageabilityFeatureNotSupportedException NotSupported()
        {
            return new ManageabilityFeatureNotSupportedException("Hardware asset inventory over WS-Management is not supported by this library for Intel AMT " + version + ".");
        }
    }
}
