/*
 * Exposes hardware inventory to COM clients as a dual interface: read-only properties return BIOS,
 * system, board, processor, memory, device, battery, sensor, fan and power-supply data, as arrays
 * where several instances can exist. It also offers helpers that turn raw byte data into strings
 * and integer codes into processor and memory-module enum values.
 */
using System.Runtime.InteropServices;

namespace Intel.Manageability.HardwareAssets
{

    [Guid("6062FD82-FC58-4777-A73F-A52D032FA912")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    public interface IHardwareAsset
    {
        BIOSInfo[] BIOSesInfo { get;}
        ComputerSystem ComputerSystem { get; }
        BaseBoard[] BaseBoards { get; }
        Processor[] CPUs { get;}
        MemoryModule[] MemoryModules { get; }
        FieldReplaceableUnit[] FRUs { get;}
        MediaDevice[] MediaDevices { get;}
        PortableBattery[] Batteries { get;}
        Sensor[] Sensors { get;}
        VproVerificationTable VproTable { get;}
        AmtInformation AmtInfo { get;}
        Fan[] Fans { get;}
        PowerSupply[] PowerSupplies { get;}

        void SetUpdateMediaDeviceTableState(bool enable, bool isPersistent);

        byte[] ConvertGUIDStringToByteArray(string guidString);
        /// <summary>
        /// This overload takes a CommonAssetSize member as the end bound instead of a plain int.
        /// </summary>
        string ConvertToString(byte[] data, int begin, CommonAssetSize end);
        string ConvertToString(byte[] data, int begin, int end);
        Processor.ProcessorStatus ProcessorStatusFromInt(int value);
        Processor.ProcessorFamily ProcessorFamilyFromInt(int value);
        Processor.ProcessorUpgrade ProcessorUpgradeFromInt(int value);
        MemoryModule.FormFactorEnum FormFactorEnumFromInt(int value);
        MemoryModule.MemoryType MemoryTypeEOIEnumFromInt(int value);
    }
}
