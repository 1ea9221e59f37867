/*
 * Reads hardware inventory records from an AMT-managed machine through a SOAP hardware asset
 * service and turns each raw byte record into typed BIOS, system, board, processor, memory, device
 * and battery objects. The constructor binds the service to the connection of the given
 * AMTInstanceManager. Each Get method then fetches an array of records, mostly through GetData,
 * and walks every record with a running byte offset that starts at 4. String fields are decoded
 * through the manager's HardwareAsset helpers, and any failure surfaces as a
 * HardwareAssetManagabilityException tagged with the method name and host address. Sensor, fan,
 * power supply, vPro table and AMT info queries return placeholders flagged as invalid, and
 * Dispose releases the service.
 */
using System;
using System.Text;
using System.Globalization;
using Intel.Manageability;
using HLAPI.General;
using Intel.Manageability.HardwareAssets;
using static HardwareAssetInterface.HardwareAssetService;
using static Intel.Manageability.HardwareAssets.HardwareAssetManager;

namespace Intel.Manageability.HardwareAssets
{
    /// <summary>
    /// Implements IHardwareAssetInternal by parsing fixed-layout byte records; each instance owns
    /// one service proxy, which Dispose releases.
    /// </summary>
    internal class HardwareAssetEOI : IHardwareAssetInternal, IDisposable
    {
        string version;
        Intel.Manageability.Impl.AMTInstanceManager amt;
        /// <summary>
        /// Host of the target, used only as the machine origin in the exceptions thrown below.
        /// </summary>
        string machineAddress = "";

        /// <summary>
        /// Service proxy shared by every query; GetData and GetBatteries call GetAssetData on it.
        /// </summary>
        private HardwareAssetInterface.HardwareAssetService _HWAssetService;

        public HardwareAssetEOI(Intel.Manageability.Impl.AMTInstanceManager amtInstanceManager)
        {
            amt = amtInstanceManager;
            // Version text is "major.minor", so major 11 and minor 0 give "11.0".
            version = amt.MajorVersion + "." + amt.MinorVersion;
            machineAddress = amt.ConnectionInfoEX.Host;
            _HWAssetService = new HardwareAssetInterface.HardwareAssetService();
            // Configures the new proxy with the manager's connection info; this must happen before
            // any Get method sends a request, which is why it runs here.
            SOAPConnection.SOAPServiceInit(_HWAssetService, amtInstanceManager.ConnectionInfoEX);
        }


        /// <summary>
        /// Fills BIOSInfo with one entry per returned record. In each record three 65-byte strings
        /// sit at offsets 4, 69 and 134, one byte at 199 is skipped, and the 32-bit characteristics
        /// word is read at 200. Each listed bit sets one boolean and unset bits leave the default;
        /// flags 0x8880, for example, set PCI (0x80), BIOS_upgradeable (0x800) and CD_Boot
        /// (0x8000).
        /// </summary>
        public void GetBIOSInfo(ref BIOSInfo[] BIOSInfo)
        {
            try
            {
                uint count;
                HardwareAssetInterface.AssetDataType[] assetDataType;

                GetData(AssetType.AssetType_BIOS, out count, out assetDataType);
                // The service's count sizes the result, so zero records give an empty array and no
                // error.
                BIOSInfo = new BIOSInfo[count];
                for (int i = 0; i < count; i++)
                {
                    // A record's fields start after its first four bytes; the offset is reset for
                    // every record because each is parsed on its own.
                    int dataIndex = 4;
                    BIOSInfo[i] = new BIOSInfo();
                    BIOSInfo[i].Vendor = amt.HardwareAsset.ConvertToString(assetDataType[i].AssetData, dataIndex, CommonAssetSize.CommonByteArrayLength);
                    // Each string field takes 65 bytes in the record, so the offset moves by 65
                    // however long the decoded text is.
                    dataIndex += 65;

                    BIOSInfo[i].Version = amt.HardwareAsset.ConvertToString(assetDataType[i].AssetData, dataIndex, CommonAssetSize.CommonByteArrayLength);
                    dataIndex += 65;

                    BIOSInfo[i].ReleaseDate = amt.HardwareAsset.ConvertToString(assetDataType[i].AssetData, dataIndex, CommonAssetSize.CommonByteArrayLength);
                    dataIndex += 65;

                    // skip Roms size
                    dataIndex++;

                    // Characteristics
                    uint flags = BitConverter.ToUInt32(assetDataType[i].AssetData, dataIndex);
                    if ((flags & 0x8u) != 0) //BIOS_characteristics_not_supported
                        BIOSInfo[i].BIOS_characteristics_not_supported = true;
                    if ((flags & 0x10u) != 0) //ISA
                        BIOSInfo[i].ISA = true;
                    if ((flags & 0x20u) != 0) //MCA
                        BIOSInfo[i].MCA = true;
                    if ((flags & 0x40u) != 0) //EISA
                        BIOSInfo[i].EISA = true;
                    if ((flags & 0x80u) != 0) //PCI
                        BIOSInfo[i].PCI = true;
                    if ((flags & 0x100u) != 0) //PC_card
                        BIOSInfo[i].PC_card = true;
                    if ((flags & 0x200u) != 0) //PnP
                        BIOSInfo[i].PnP = true;
                    if ((flags & 0x400u) != 0) //APM
                        BIOSInfo[i].APM = true;
                    if ((flags & 0x800u) != 0) //BIOS_upgradeable
                        BIOSInfo[i].BIOS_upgradeable = true;
                    if ((flags & 0x1000u) != 0) //BIOS_shadowing_allowed
                        BIOSInfo[i].BIOS_shadowing_allowed = true;
                    if ((flags & 0x2000u) != 0) //VL_VESA
                        BIOSInfo[i].VL_VESA = true;
                    if ((flags & 0x4000u) != 0) //ESCD
                        BIOSInfo[i].ESCD = true;
                    if ((flags & 0x8000u) != 0) //CD_Boot
                        BIOSInfo[i].CD_Boot = true;
                    if ((flags & 0x10000u) != 0) //Selectable_boot
                        BIOSInfo[i].Selectable_boot = true;
                    if ((flags & 0x20000u) != 0) //BIOS_ROM_socketed
                        BIOSInfo[i].BIOS_ROM_socketed = true;
                    if ((flags & 0x40000u) != 0) //Boot_from_PC_card
                        BIOSInfo[i].Boot_from_PC_card = true;
                    if ((flags & 0x80000u) != 0) //EDD_spec
                        BIOSInfo[i].EDD_spec = true;
                    // Bit 31 is tested alone; bits 0 to 2 and 20 to 30 map to no property.
                    if ((flags & 0x80000000u) != 0) //NEC_PC_98
                        BIOSInfo[i].NEC_PC_98 = true;
                }
            }
            catch (Exception e)
            {
                // Every failure, including one wrapped by GetData, is rethrown with only its
                // message, so the original exception is not attached.
                throw new HardwareAssetManagabilityException(e.Message, "GetBIOSInfo", machineAddress, HardwareAssetFailure.GeneralError, "");
            }
        }

        /// <summary>
        /// Builds one ComputerSystem from the first record only; extra records are ignored, and an
        /// empty result makes the index throw, which becomes a HardwareAssetManagabilityException.
        /// Four strings sit at offsets 4, 69, 134 and 199, and the 16 UUID bytes start at 264.
        /// </summary>
        public void GetComputerSystem(ref ComputerSystem ComputerSystem)
        {
            try
            {
                uint count;
                HardwareAssetInterface.AssetDataType[] assetDataType;
                GetData(AssetType.AssetType_ComputerSystem, out count, out assetDataType);

                ComputerSystem = new ComputerSystem();
                int dataIndex = 4;
                ComputerSystem.Manufacturer = amt.HardwareAsset.ConvertToString(assetDataType[0].AssetData, dataIndex, CommonAssetSize.CommonByteArrayLength);
                dataIndex += 65;

                ComputerSystem.Product = amt.HardwareAsset.ConvertToString(assetDataType[0].AssetData, dataIndex, CommonAssetSize.CommonByteArrayLength);
                dataIndex += 65;

                ComputerSystem.Version = amt.HardwareAsset.ConvertToString(assetDataType[0].AssetData, dataIndex, CommonAssetSize.CommonByteArrayLength);
                dataIndex += 65;

                ComputerSystem.SerialNumber = amt.HardwareAsset.ConvertToString(assetDataType[0].AssetData, dataIndex, CommonAssetSize.CommonByteArrayLength);
                dataIndex += 65;

                StringBuilder uuid = new StringBuilder();

                // Writes the 16 bytes in record order as lowercase two-digit hex, so bytes 0x0A
                // and 0xFF give "0aff", producing a 32-character string that
                // ConvertGUIDStringToByteArray turns into the bytes for the Guid.
                for (int i = 0; i < 16; i++)
                {
                    uuid.Append(assetDataType[0].AssetData[dataIndex + i].ToString("x2"));
                }

                ComputerSystem.UUID = new Guid(amt.HardwareAsset.ConvertGUIDStringToByteArray(uuid.ToString()));
            }
            catch (Exception e)
            {
                throw new HardwareAssetManagabilityException(e.Message, "GetComputerSystem", machineAddress, HardwareAssetFailure.GeneralError, "");
            }

        }

        /// <summary>
        /// One BaseBoard per record: five 65-byte strings at offsets 4, 69, 134, 199 and 264, then
        /// the replaceable byte at 329.
        /// </summary>
        public void GetBaseBoards(ref BaseBoard[] BaseBoards)
        {
            try
            {
                uint count;
                HardwareAssetInterface.AssetDataType[] assetDataType;
                GetData(AssetType.AssetType_Baseboard, out count, out assetDataType);

                BaseBoards = new BaseBoard[count];
                for (int i = 0; i < count; i++)
                {
                    int dataIndex = 4;
                    BaseBoards[i] = new BaseBoard();
                    BaseBoards[i].Manufacturer = amt.HardwareAsset.ConvertToString(assetDataType[i].AssetData, dataIndex, CommonAssetSize.CommonByteArrayLength);
                    dataIndex += 65;

                    BaseBoards[i].Product = amt.HardwareAsset.ConvertToString(assetDataType[i].AssetData, dataIndex, CommonAssetSize.CommonByteArrayLength);
                    dataIndex += 65;

                    BaseBoards[i].Version = amt.HardwareAsset.ConvertToString(assetDataType[i].AssetData, dataIndex, CommonAssetSize.CommonByteArrayLength);
                    dataIndex += 65;

                    BaseBoards[i].SerialNumber = amt.HardwareAsset.ConvertToString(assetDataType[i].AssetData, dataIndex, CommonAssetSize.CommonByteArrayLength);
                    dataIndex += 65;

                    BaseBoards[i].AssetTag = amt.HardwareAsset.ConvertToString(assetDataType[i].AssetData, dataIndex, CommonAssetSize.CommonByteArrayLength);
                    dataIndex += 65;

                    // True only for the exact value 0x01; any other byte, including other non-zero
                    // values, reads as false.
                    BaseBoards[i].Replaceable = (assetDataType[i].AssetData[dataIndex] == 0x01);
                }
            }
            catch (Exception e)
            {
                throw new HardwareAssetManagabilityException(e.Message, "GetBaseBoards", machineAddress, HardwareAssetFailure.GeneralError, "");
            }
        }

        /// <summary>
        /// Per record: a 32-bit word at offset 4, four skipped bytes, max and current clock as
        /// 16-bit values at 12 and 14, single bytes for status, role, family and upgrade at 16 to
        /// 19, two skipped bytes, then 65-byte strings for position, manufacturer and version at
        /// 22, 87 and 152. ExternalBusClockSpeed is always set to 0.
        /// </summary>
        public void GetProcessors(ref Processor[] Processors)
        {
            try
            {
                uint count;
                HardwareAssetInterface.AssetDataType[] assetDataType;
                GetData(AssetType.AssetType_Processor, out count, out assetDataType);

                Processors = new Processor[count];
                for (int i = 0; i < count; i++)
                {
                    int dataIndex = 4;
                    Processors[i] = new Processor();

                    // Step
                    uint typeVendorVersion = BitConverter.ToUInt32(assetDataType[i].AssetData, dataIndex);
                    // Keeps only the low four bits of the word, so 0x000306A9 gives 9, stored as
                    // the string "9".
                    Processors[i].Stepping = (typeVendorVersion & 0x0F).ToString();
                    dataIndex += 4;

                    // skip core stepping
                    dataIndex += 4;

                    //MaxClockSpeed
                    Processors[i].MaxClockSpeed = BitConverter.ToUInt16(assetDataType[i].AssetData, dataIndex);
                    dataIndex += 2;

                    //CurrentClockSpeed
                    Processors[i].CurrentClockSpeed = BitConverter.ToUInt16(assetDataType[i].AssetData, dataIndex);
                    dataIndex += 2;

                    //Status
                    Processors[i].Status = amt.HardwareAsset.ProcessorStatusFromInt(assetDataType[i].AssetData[dataIndex]);
                    dataIndex++;

                    //Role
                    ProccesorType assetType = (ProccesorType)assetDataType[i].AssetData[dataIndex];
                    // Casting the raw byte to the local enum makes values 1 to 6 print as names,
                    // such as "Central" for 3, while any other byte prints as its number, so 0
                    // gives "0".
                    Processors[i].Role = assetType.ToString();
                    dataIndex++;

                    // Family
                    Processors[i].Family = amt.HardwareAsset.ProcessorFamilyFromInt(assetDataType[i].AssetData[dataIndex]);
                    dataIndex++;

                    // Upgrade
                    Processors[i].UpgradeInformation = amt.HardwareAsset.ProcessorUpgradeFromInt(assetDataType[i].AssetData[dataIndex]);
                    dataIndex++;

                    // skip reserved, enabled
                    dataIndex += 2;

                    //PhysicalPosition
                    Processors[i].PhysicalPosition = amt.HardwareAsset.ConvertToString(assetDataType[i].AssetData, dataIndex, CommonAssetSize.CommonByteArrayLength);
                    dataIndex += 65;

                    //ExternalBusClockSpeed
                    Processors[i].ExternalBusClockSpeed = 0;

                    //Processor Manuacturer
                    Processors[i].Manufacturer = amt.HardwareAsset.ConvertToString(assetDataType[i].AssetData, dataIndex, CommonAssetSize.CommonByteArrayLength);
                    dataIndex += 65;

                    //Processor Version
                    Processors[i].Version = amt.HardwareAsset.ConvertToString(assetDataType[i].AssetData, dataIndex, CommonAssetSize.CommonByteArrayLength);
                }
            }
            catch (Exception e)
            {
                throw new HardwareAssetManagabilityException(e.Message, "GetProcessors", machineAddress, HardwareAssetFailure.GeneralError, "");
            }
        }


        /// <summary>
        /// One MemoryModule per record: capacity at offset 4, form factor at 6, type at 7, two
        /// skipped bytes, speed at 10, then four 65-byte strings at 12, 77, 142 and 207. BankLabel
        /// is always set to "Unknown".
        /// </summary>
        public void GetMemoryModules(ref MemoryModule[] MemoryModules)
        {
            try
            {
                uint count;
                HardwareAssetInterface.AssetDataType[] assetDataType;
                GetData(AssetType.AssetType_MemoryModule, out count, out assetDataType);

                MemoryModules = new MemoryModule[count];
                for (int i = 0; i < count; i++)
                {
                    int dataIndex = 4;
                    MemoryModules[i] = new MemoryModule();
                    //Module capacity
                    MemoryModules[i].Capacity = BitConverter.ToUInt16(assetDataType[i].AssetData, dataIndex);

                    // bit 15 set => size is given in KB units, otherwise in MB units
                    if ((MemoryModules[i].Capacity & 0x8000) != 0)
                    {
                        // KB case: the low 15 bits are scaled by 1024, so raw 0x8400 means 1024 KB
                        // and is stored as 1048576 bytes.
                        MemoryModules[i].Capacity = (MemoryModules[i].Capacity & 0x7fff) * 1024;
                    }
                    else
                    {
                        // MB case: scaled by 1024 twice, so raw 0x0800 means 2048 MB and is stored
                        // as 2147483648; both branches end in bytes.
                        MemoryModules[i].Capacity = (MemoryModules[i].Capacity & 0x7fff) * 1024 * 1024;
                    }
                    dataIndex += 2;

                    //FormFactor
                    MemoryModules[i].FormFactor = amt.HardwareAsset.FormFactorEnumFromInt(assetDataType[i].AssetData[dataIndex]);
                    dataIndex++;

                    //MemoryModules Type
                    MemoryModules[i].Type = amt.HardwareAsset.MemoryTypeEOIEnumFromInt(assetDataType[i].AssetData[dataIndex]);
                    dataIndex++;

                    // Skip BusWidth
                    dataIndex += 2;

                    //MemoryModules Speed
                    MemoryModules[i].Speed = BitConverter.ToUInt16(assetDataType[i].AssetData, dataIndex);
                    dataIndex += 2;

                    //Manufacture
                    MemoryModules[i].Manufacturer = amt.HardwareAsset.ConvertToString(assetDataType[i].AssetData, dataIndex, CommonAssetSize.CommonByteArrayLength);
                    dataIndex += 65;

                    //SerialNumber
                    MemoryModules[i].SerialNumber = amt.HardwareAsset.ConvertToString(assetDataType[i].AssetData, dataIndex, CommonAssetSize.CommonByteArrayLength);
                    dataIndex += 65;

                    //AssetTag
                    MemoryModules[i].AssetTag = amt.HardwareAsset.ConvertToString(assetDataType[i].AssetData, dataIndex, CommonAssetSize.CommonByteArrayLength);
                    dataIndex += 65;

                    //PartNumber
                    MemoryModules[i].PartNumber = amt.HardwareAsset.ConvertToString(assetDataType[i].AssetData, dataIndex, CommonAssetSize.CommonByteArrayLength);

                    MemoryModules[i].BankLabel = "Unknown";
                }
            }
            catch (Exception e)
            {
                throw new HardwareAssetManagabilityException(e.Message, "GetMemoryModules", machineAddress, HardwareAssetFailure.GeneralError, "");
            }
        }
        /// <summary>
        /// One FieldReplaceableUnit per record, read as a packed run from offset 4: 16-bit vendor
        /// and device IDs, single bytes for revision, ProgIf, subclass and class code at 8 to 11,
        /// then 16-bit subvendor, subsystem and location values at 12, 14 and 16.
        /// </summary>
        public void GetFieldReplaceableUnits(ref FieldReplaceableUnit[] FieldReplaceableUnits)
        {
            try
            {
                uint count;
                HardwareAssetInterface.AssetDataType[] assetDataType;
                GetData(AssetType.AssetType_FRU, out count, out assetDataType);

                FieldReplaceableUnits = new FieldReplaceableUnit[count];
                for (int i = 0; i < count; i++)
                {
                    int dataIndex = 4;
                    FieldReplaceableUnits[i] = new FieldReplaceableUnit();

                    FieldReplaceableUnits[i].VendorID = BitConverter.ToUInt16(assetDataType[i].AssetData, dataIndex);
                    dataIndex += 2;
                    // DeviceID alone is kept as text, the decimal form of the 16-bit value; on a
                    // little-endian host bytes 0x34 0x12 give "4660".
                    FieldReplaceableUnits[i].DeviceID = BitConverter.ToUInt16(assetDataType[i].AssetData, dataIndex).ToString();
                    dataIndex += 2;
                    FieldReplaceableUnits[i].RevisionID = assetDataType[i].AssetData[dataIndex];
                    dataIndex++;
                    FieldReplaceableUnits[i].ProgIf = assetDataType[i].AssetData[dataIndex];
                    dataIndex++;
                    FieldReplaceableUnits[i].Subclass = assetDataType[i].AssetData[dataIndex];
                    dataIndex++;
                    FieldReplaceableUnits[i].ClassCode = assetDataType[i].AssetData[dataIndex];
                    dataIndex++;
                    FieldReplaceableUnits[i].SubvendorID = BitConverter.ToUInt16(assetDataType[i].AssetData, dataIndex);
                    dataIndex += 2;
                    FieldReplaceableUnits[i].SubsystemID = BitConverter.ToUInt16(assetDataType[i].AssetData, dataIndex);
                    dataIndex += 2;
                    FieldReplaceableUnits[i].DeviceLocation = BitConverter.ToUInt16(assetDataType[i].AssetData, dataIndex);
                }
            }
            catch (Exception e)
            {
                throw new HardwareAssetManagabilityException(e.Message, "GetFieldReplaceableUnits", machineAddress, HardwareAssetFailure.GeneralError, "");
            }
        }
        /// <summary>
        /// Unlike the other record types, model and serial strings here take 40 and 20 bytes, at
        /// offsets 4 and 44; three 16-bit capability words follow at 64, 66 and 68, and the 64-bit
        /// size at 70. MaxMediaSize is that size divided by 1000 with truncation, so 500107862016
        /// becomes 500107862.
        /// </summary>
        public void GetMediaDevices(ref MediaDevice[] MediaDevices)
        {
            try
            {
                uint count;
                HardwareAssetInterface.AssetDataType[] assetDataType;
                GetData(AssetType.AssetType_MediaDevice, out count, out assetDataType);

                MediaDevices = new MediaDevice[count];
                for (int i = 0; i < count; i++)
                {
                    MediaDevices[i] = new MediaDevice();
                    int dataIndex = 4;

                    //ModelNumber
                    MediaDevices[i].ModelNumber = amt.HardwareAsset.ConvertToString(assetDataType[i].AssetData, dataIndex, 40);
                    dataIndex += 40;

                    //SerialNumber
                    MediaDevices[i].SerialNumber = amt.HardwareAsset.ConvertToString(assetDataType[i].AssetData, dataIndex, 20);
                    dataIndex += 20;

                    //DevCap
                    UInt16 DevCap = BitConverter.ToUInt16(assetDataType[i].AssetData, dataIndex);
                    dataIndex += 2;

                    //Smart1Cap
                    UInt16 Smart1Cap = BitConverter.ToUInt16(assetDataType[i].AssetData, dataIndex);
                    dataIndex += 2;

                    //Smart2Cap
                    UInt16 Smart2Cap = BitConverter.ToUInt16(assetDataType[i].AssetData, dataIndex);
                    dataIndex += 2;

                    // A SMART capability counts if either SMART word has the bit; the removable
                    // check reads only DevCap bit 0x0080.
                    if ((Smart1Cap & 0x0001) != 0 || (Smart2Cap & 0x0001) != 0)
                    {
                        MediaDevices[i].Capabilities.SMART_Notification = true;
                    }

                    if ((Smart1Cap & 0x1000) != 0 || (Smart2Cap & 0x1000) != 0)
                    {
                        MediaDevices[i].Capabilities.Writable = true;
                    }

                    if ((DevCap & 0x0080) != 0)
                    {
                        MediaDevices[i].Capabilities.Removable_Media = true;
                    }

                    //MaxMediaSize
                    MediaDevices[i].MaxMediaSize = BitConverter.ToUInt64(assetDataType[i].AssetData, dataIndex) / 1000;
                }
            }
            catch (Exception e)
            {
                throw new HardwareAssetManagabilityException(e.Message, "GetMediaDevices", machineAddress, HardwareAssetFailure.GeneralError, "");
            }
        }
        public void GetBatteries(ref PortableBattery[] Batteries)
        {
            try
            {
                uint count;
                HardwareAssetInterface.AssetDataType[] assetDataType;
                // Passes 9 straight to the service instead of going through GetData, so the
                // service's return code is not checked here.
                _HWAssetService.GetAssetData(9, out count, out assetDataType);

                Batteries = new PortableBattery[count];
                for (int i = 0; i < count; i++)
                {
                    // Per record: 32-bit OEM value at 4, packed date at 8, 16-bit capacity,
                    // voltage and SBDS serial at 12, 14 and 16, single bytes for multiplier,
                    // chemistry and maximum error at 18 to 20, then seven 65-byte strings from 21.
                    int index = 4;
                    byte[] data = assetDataType[i].AssetData;

                    Batteries[i] = new PortableBattery();
                    Batteries[i].OEMSpecific = System.BitConverter.ToUInt32(data, index);
                    index += 4;

                    uint ManuDate;
                    ManuDate = System.BitConverter.ToUInt32(data, index);

                    index += 4;

                    Batteries[i].DesignCapacity = System.BitConverter.ToUInt16(data, index);
                    index += 2;

                    Batteries[i].DesignVoltage = System.BitConverter.ToUInt16(data, index);
                    index += 2;

                    Batteries[i].SBDSSerialNumber = System.BitConverter.ToUInt16(data, index);
                    index += 2;

                    Batteries[i].DesignCapacityMultiplier = data[index];
                    index++;

                    Batteries[i].DeviceChemistryX = data[index];
                    index++;

                    Batteries[i].MaximumErrorInBatteryData = data[index];
                    index++;

                    Batteries[i].SerialNumber = amt.HardwareAsset.ConvertToString(data, index, CommonAssetSize.CommonByteArrayLength);
                    index += 65;

                    Batteries[i].SBDSVersionNumber = amt.HardwareAsset.ConvertToString(data, index, CommonAssetSize.CommonByteArrayLength);
                    index += 65;

                    Batteries[i].Location = amt.HardwareAsset.ConvertToString(data, index, CommonAssetSize.CommonByteArrayLength);
                    index += 65;

                    Batteries[i].Manufacturer = amt.HardwareAsset.ConvertToString(data, index, CommonAssetSize.CommonByteArrayLength);
                    index += 65;

                    Batteries[i].ManufactureDate = amt.HardwareAsset.ConvertToString(data, index, CommonAssetSize.CommonByteArrayLength);
                    index += 65;

                    Batteries[i].DeviceName = amt.HardwareAsset.ConvertToString(data, index, CommonAssetSize.CommonByteArrayLength);
                    index += 65;

                    Batteries[i].SBDSDeviceChemistry = amt.HardwareAsset.ConvertToString(data, index, CommonAssetSize.CommonByteArrayLength);

                    // Capacity is scaled only after all reads, so raw 440 with multiplier 10
                    // becomes 4400; a multiplier of 0 gives 0.
                    Batteries[i].DesignCapacity *= Batteries[i].DesignCapacityMultiplier;

                    // A zero date word leaves SBDSManufactureDate untouched. Otherwise bits 9 and
                    // up count years after 1980, bits 5 to 8 hold the month and bits 0 to 4 the
                    // day; low nine bits of 111 give month (111 & 0x1E0) >> 5 = 3 and day 111 &
                    // 0x1F = 15.
                    if (ManuDate != 0)
                    {
                        int year = (int)(ManuDate >> 9) + 1980;
                        int month = (int)((ManuDate & 0x1E0) >> 5);
                        int day = (int)(ManuDate & 0x1F);

                        // A zero day or month is raised to 1 so the text can still parse; months
                        // 13 to 15 or a day past the month's end still fail and leave the field
                        // empty.
                        day = day == 0 ? 1 : day;
                        month = month == 0 ? 1 : month;
                        try
                        {
                            // The string is built as day/month/year, and DateTime.ParseExact reads it
                            // in that fixed order with the invariant culture. The string is stored only if parsing does
                            // not throw FormatException; otherwise the field is set to empty.
                            DateTime date = DateTime.ParseExact(day + "/" + month + "/" + year, "d/M/yyyy", CultureInfo.InvariantCulture);
                            // The stored text is built again from the same numbers, so a
                            // single-digit day or month stays unpadded.
                            Batteries[i].SBDSManufactureDate = day + "/" + month + "/" + year;
                        }
                        catch (FormatException)
                        {
                            Batteries[i].SBDSManufactureDate = "";
                        }
                    }
                }
            }
            catch (Exception we)
            {
                // For some reason AMT stack return an error if there was no battery 
                // information than a general Web exception that cannot be avoided 
                // into catching this kind of code specific errors.
                if (we.Message.Contains("Not Found")) // catching HTTP specific error code
                {
                    throw new HardwareAssetManagabilityException("The information about the batteries cannot be retrieved", "GetBatteries", machineAddress, HardwareAssetFailure.GeneralError, "");
                }
                // All other failures keep the service's message but drop the original exception.
                throw new HardwareAssetManagabilityException(we.Message, "GetBatteries", machineAddress, HardwareAssetFailure.GeneralError, "");
            }
        }
        /// <summary>
        /// Queries not served by this class return new objects flagged invalid; the array variants
        /// below return one invalid entry rather than an empty array, so callers must test
        /// DataValid, not the length.
        /// </summary>
        public void GetVproTable(ref VproVerificationTable VproTable) { VproTable = new VproVerificationTable(); VproTable.TableValid = false; }

        public void GetAmtInfo(ref AmtInformation AmtInfo) { AmtInfo = new AmtInformation(); AmtInfo.DataValid = false; }

        public void GetSensors(ref Sensor[] Sensors) { Sensors = new Sensor[1]; Sensors[0] = new Sensor(); Sensors[0].DataValid = false; }

        public void GetFanInfo(ref Fan[] Fan) { Fan = new Fan[1]; Fan[0] = new Fan(); Fan[0].DataValid = false; }

        public void GetPowerSupplyInfo(ref PowerSupply[] powerSupply) { powerSupply = new PowerSupply[1]; powerSupply[0] = new PowerSupply(); powerSupply[0].DataValid = false; }

        /// <summary>
        /// Accepts both arguments and has no effect in this class.
        /// </summary>
        public void SetUpdateMediaDeviceTableState(bool enable, bool isPersistent) { }

        /// <summary>
        /// Shared fetch for the typed queries. A non-zero return code raises an exception naming
        /// the second underscore-separated part of the enum name, so AssetType_BIOS gives "BIOS".
        /// That exception is thrown inside the try, so the catch rewraps it as "Failed to get the
        /// data" with the specific one as inner, and the public callers keep only that outer
        /// message.
        /// </summary>
        void GetData(AssetType type, out uint count, out HardwareAssetInterface.AssetDataType[] assetDataType)
        {
            try
            {
                uint code = _HWAssetService.GetAssetData((uint)type, out count, out assetDataType);
                if (code != 0)
                {
                    string assetName = type.ToString().Split('_')[1];
                    throw new Intel.Manageability.Exceptions.ManageabilityException("Failed to get the information about the " + assetName);
                }
            }
            catch (Exception e)
            {
                throw new Intel.Manageability.Exceptions.ManageabilityException("Failed to get the data", e);
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Set by the first Dispose so later calls do nothing.
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// Releases the service proxy only when disposing is true; the flag is set in either case.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed) return;
            if (disposing)
            {
                // Managed code
                _HWAssetService.Dispose();
            }
            _disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        /// <summary>
        /// Local names for the processor role byte: Other is 1 and the rest follow as 2 to 6, so a
        /// byte of 0 or above 6 has no name.
        /// </summary>
        enum ProccesorType
        {
            Other = 1,
            Unknown,
            Central,
            Math,
            DSP,
            Video
        }
    }
}
