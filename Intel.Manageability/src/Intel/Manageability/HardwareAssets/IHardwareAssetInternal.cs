/*
 * Declares the internal retrieval methods behind hardware inventory: each fills a caller-supplied
 * ref variable, either an array or a single object, with one asset category.
 * SetUpdateMediaDeviceTableState has the same signature as the public method.
 */
namespace Intel.Manageability.HardwareAssets
{
    internal interface IHardwareAssetInternal     
    {
        /// <summary>
        /// Because the parameters are ref, callers must pass an assigned variable, which the method
        /// may replace.
        /// </summary>
        void GetBIOSInfo(ref BIOSInfo[] BIOSInfo);
        void GetComputerSystem(ref ComputerSystem ComputerSystem);
        void GetBaseBoards(ref BaseBoard[] BaseBoards);
        void GetProcessors(ref Processor[] Processors);
        void GetMemoryModules(ref MemoryModule[] MemoryModules);
        void GetFieldReplaceableUnits(ref FieldReplaceableUnit[] FieldReplaceableUnits);
        void GetMediaDevices(ref MediaDevice[] MediaDevices);
        void GetBatteries(ref PortableBattery[] Batteries);
        void GetVproTable(ref VproVerificationTable VproTable);
        void GetAmtInfo(ref AmtInformation AmtInfo);
        void GetSensors(ref Sensor[] Sensors);
        void GetFanInfo(ref Fan[] Fan);
        void GetPowerSupplyInfo(ref PowerSupply[] powerSupply);
        void SetUpdateMediaDeviceTableState(bool enable, bool isPersistent);
    }

}
