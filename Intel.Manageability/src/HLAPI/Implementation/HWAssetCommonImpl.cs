/*
 * Turns raw hardware-inventory data from the management firmware into the toolkit's typed objects.
 * GetBatteries asks the HardwareAssetService for every portable-battery record, reads each
 * record's byte blob at fixed offsets, and uses ConvertToString to pull out the zero-terminated
 * text fields. The other static methods are stateless translators. Some are switch tables that map
 * integer codes to processor, memory, sensor and screen enums. Others unpack packed capability
 * words into flags, version numbers and PCI address fields on newly built capability objects. The
 * class keeps no static state, so the methods can be called in any order and from independent
 * callers.
 */
using Intel.Manageability.HardwareAssets;
using static Intel.Manageability.HardwareAssets.MemoryModule;
using static Intel.Manageability.HardwareAssets.Processor;
using static Intel.Manageability.HardwareAssets.Sensor;
using Intel.Manageability.Exceptions;
using System;
using System.Text;
using System.Globalization;

namespace HLAPI.Implementation
{
    /// <summary>
    /// All enumerations and constants to be used in native functions
    /// These are the AssetType enumeration and X_Size enumerations with values
    /// These values are defined by OHM HwAsset library
    /// </summary>
    internal class HWAssetCommonImpl
    {
        /// <summary>
        /// OHM HwAsset library has 2 strings used in its structures definitions
        /// sizes
        /// </summary>
        #region consts
        /// <summary>
        /// field of int8 is of size 1
        /// </summary>
        public enum CommonAssetSize
        {
            /// <summary>
            /// These byte counts are used as field widths when walking packed firmware records. In
            /// this class, only CommonByteArrayLength is read: GetBatteries uses it both as the
            /// string span passed to ConvertToString and as the stride to the next text slot.
            /// </summary>
            sizeOfInt8 = 1,
            /// <summary>
            /// length of int16 is 2 bytes
            /// </summary>
            SizeOfInt16 = 2,
            /// <summary>
            /// length of int32 is 4 bytes
            /// </summary>
            SizeOfInt32 = 4,
            /// <summary>
            /// length of int64 is 8 bytes
            /// </summary>
            SizeOfInt64 = 8,
            /// <summary>
            /// length of Max UUID size is 16 bytes
            /// </summary>
            MaxUUIDSize = 16,
            /// <summary>
            /// length of common byte array is 65 bytes must
            /// </summary>
            CommonByteArrayLength = 65,
            /// <summary>
            /// OHM HwAsset library's assumption
            /// each of this field begins at from multiple of 2, note2 padding at end
            /// </summary>
            CommonPaddingSize = 2
        };

        #endregion
        /// <summary>
        /// Members are numbered from zero in declaration order, so AssetType_PortableBattery is 9.
        /// GetBatteries casts that value to uint and sends it to GetAssetData, so the order here
        /// must match the firmware library's numbering. Inserting, removing or reordering a member
        /// would shift every later value and make the service return a different asset kind.
        /// </summary>
        public enum AssetType
        {
            AssetType_Invalid = 0,
            AssetType_All,
            AssetType_BIOS,
            AssetType_ComputerSystem,
            AssetType_Baseboard,
            AssetType_Processor,
            AssetType_MemoryModule,
            AssetType_FRU,
            AssetType_MediaDevice,
            AssetType_PortableBattery,
            AssetType_VproVerificationTable,
            AssetType_AmtInformation
        };

        /// <summary>
        /// stop reading at the expected end, or when data end is reached, or when "zero tag" is reached 
        /// this function will not read the end char
        /// </summary>
        /// <param name="data"></param>
        /// <param name="begin"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        public static string ConvertToString(Byte[] data, int begin, CommonAssetSize end)
        {
            // Builds the string one byte at a time, so the result is never longer than the bytes
            // it actually visited. An empty string comes back when the first byte visited is zero
            // or when begin is already past the end of the array.
            StringBuilder buildingString = new StringBuilder();
            // Three conditions stop the loop: the index passing begin plus the enum's numeric
            // value, running off the end of the array, or reaching a zero byte. The zero byte
            // itself is never appended. Because of the data.Length check, a short blob yields a
            // truncated string instead of an IndexOutOfRangeException. A negative begin is not
            // guarded and would throw on the first access.
            for (int i = begin; (i <= begin + (int)end) && (i < data.Length) && (data[i] != 0); ++i)
            {
                // Convert.ToChar on a byte maps each byte to the character with the same code.
                // Bytes 0x00 to 0x7F therefore come out as ASCII, and 0x80 to 0xFF become the
                // matching Latin-1 characters. No multi-byte decoding happens.
                buildingString.Append(Convert.ToChar(data[i]));
            }
            return buildingString.ToString();
        }

        /// <summary>
        /// stop reading at the expected end, or when data end is reached, or when "zero tag" is reached 
        /// this function will not read the end char
        /// </summary>
        /// <param name="data"></param>
        /// <param name="begin"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        public static string ConvertToString(Byte[] data, int begin, int end)
        {
            // Same scan as the CommonAssetSize overload, but the span is a plain int. Callers can
            // use it for fields whose width is not one of the enum's sizes.
            StringBuilder buildingString = new StringBuilder();
            // With end equal to 0, the condition allows only index begin, so at most one character
            // is returned. For example, begin 10 and end 0 return the single byte at index 10 if
            // it is non-zero.
            for (int i = begin; (i <= begin + end) && (i < data.Length) && (data[i] != 0); ++i)
            {
                // Appends byte by byte with the same byte-to-char mapping as the other overload,
                // so both overloads produce identical text for identical spans.
                buildingString.Append(Convert.ToChar(data[i]));
            }
            return buildingString.ToString();
        }

        /// <summary>
        /// Get the OEM Batteries
        /// </summary>
        public static void GetBatteries(ref PortableBattery[] Batteries, HardwareAssetInterface.HardwareAssetService HWAsset)
        {
            // All retrieval and parsing sit inside one try. A failure while reading any battery
            // therefore leaves the method through the single catch below instead of part-way
            // through the loop with an unhandled exception.
            try
            {
                UInt32 NumberofAssetInstances;
                HardwareAssetInterface.AssetDataType[] AssetData;
                // Asks the service for asset kind 9, the portable-battery type. The service
                // returns the instance count and one raw record per instance through the two out
                // parameters.
                HWAsset.GetAssetData((uint)HWAssetCommonImpl.AssetType.AssetType_PortableBattery, out NumberofAssetInstances, out AssetData);
                // Replaces whatever array the caller passed by ref with a fresh one sized to the
                // reported count. A count of zero gives the caller an empty array and skips the
                // loop entirely.
                Batteries = new PortableBattery[NumberofAssetInstances];
                // Uses the same counter to index both the output array and AssetData. This relies
                // on the service returning at least as many AssetData entries as
                // NumberofAssetInstances reports.
                for (int i = 0; i < NumberofAssetInstances; i++)
                {
                    /*
					Assets
						AssetType_Invalid				= 0,
						AssetType_All					= 1,
						AssetType_BIOS					= 2,
						AssetType_ComputerSystem		= 3,
						AssetType_Baseboard				= 4,
						AssetType_Processor				= 5,
						AssetType_MemoryModule			= 6,
						AssetType_FRU					= 7,
						AssetType_MediaDevice			= 8,
						AssetType_PortableBattery		= 9,	
						AssetType_VproVerificationTable	= 10,	
						AssetType_AmtInformation		= 11

                    struct pack Battery data
                    UINT8				_reserved;			//field of int8 is of size 1
                    UINT8				_reserved[3];		//OHM HwAsset library's assumption this field begins at from multiple of 2
                    UINT32				OEMspecific;
                    UINT32				Chemistry;
                    UINT16				DesignCapacity;
                    UINT16				DesignVoltage;
                    UINT16				SBDSSerialNumber;
                    UINT8				DesignCapacityMultiplier;
                    UINT8				DeviceChemistryX;
                    UINT8				MaximumErrorInBatteryData;
                    UINT8				_reserved[3];		//OHM HwAsset library's assumption this field ends in multiple of 2
                    UINT8				SerialNumber[65];	// length 64 must take the end zero tag so 65
                    UINT8				SBDSVersionNumber[65];
                    UINT8				Location[65];
                    UINT8				Manufacturer[65];
                    UINT8				ManufactureDate[65];
                    UINT8				DeviceName[65];
                    UINT8				SBDSDeviceChemistry[65];
                    UINT8				_reserved[2];		//OHM HwAsset library's assumption this field begins at from multiple of 2, note2 padding at end
                    */

                    //0 1 2 3 => 1 byte extra reserved + 3 byte reserved
                    int position = sizeof(UInt32);
                    // Each instance's payload is a flat byte array in the packed layout described
                    // in the block above. Every field below is read at a running byte offset into
                    // it.
                    Byte[] binaryData = AssetData[i].AssetData;
                    // A new PortableBattery is created per record, so no field carries over from a
                    // previous battery.
                    Batteries[i] = new PortableBattery();
                    // The first four bytes are reserved and skipped, so OEMSpecific is read from
                    // offsets 4 to 7. BitConverter uses the machine's byte order, which is
                    // little-endian on the x86 hosts this .NET Framework code runs on.
                    Batteries[i].OEMSpecific = BitConverter.ToUInt32(binaryData, position);
                    position += sizeof(UInt32);

                    // The 32-bit word at offset 8 is kept raw here and decoded into
                    // SBDSManufactureDate only after all the strings are read. Decoding it later
                    // does not disturb the position bookkeeping.
                    UInt32 rawManuDate = BitConverter.ToUInt32(binaryData, position);
                    position += sizeof(UInt32);
                    // DesignCapacity is read unscaled from offsets 12 to 13. It is multiplied by
                    // DesignCapacityMultiplier only after that byte has been read further down.
                    Batteries[i].DesignCapacity = (UInt16)BitConverter.ToUInt16(binaryData, position);
                    position += sizeof(UInt16);

                    // DesignVoltage occupies offsets 14 to 15.
                    Batteries[i].DesignVoltage = (UInt16)BitConverter.ToUInt16(binaryData, position);
                    position += sizeof(UInt16);
                    // SBDSSerialNumber is a 16-bit numeric value at offsets 16 to 17, separate
                    // from the text SerialNumber read later.
                    Batteries[i].SBDSSerialNumber = (UInt16)BitConverter.ToUInt16(binaryData, position);
                    position += sizeof(UInt16);
                    // The multiplier byte sits at offset 18. It is stored as read and then applied
                    // to DesignCapacity at the end of this iteration.
                    Batteries[i].DesignCapacityMultiplier = binaryData[position];
                    position += sizeof(byte);
                    // DeviceChemistryX is the single byte at offset 19.
                    Batteries[i].DeviceChemistryX = binaryData[position];
                    position += sizeof(byte);
                    // MaximumErrorInBatteryData is the single byte at offset 20. After this
                    // increment, position is 21, which is where the first text slot is read.
                    Batteries[i].MaximumErrorInBatteryData = binaryData[position];
                    position += sizeof(byte);
                    // UINT8		_reserved[3];		//OHM HwAsset library's assumption this field ends in multiple of 2

                    Batteries[i].SerialNumber = ConvertToString(binaryData, position, CommonAssetSize.CommonByteArrayLength);
                    // Each text field owns a fixed 65-byte slot. Position therefore advances by
                    // the full slot length however short the string inside turned out to be, which
                    // keeps every following field aligned. Starting at 21, the seven slots begin
                    // at offsets 21, 86, 151, 216, 281, 346 and 411.
                    position += (int)CommonAssetSize.CommonByteArrayLength;
                    // SBDSVersionNumber is read from the second slot, at offset 86.
                    Batteries[i].SBDSVersionNumber = ConvertToString(binaryData, position, CommonAssetSize.CommonByteArrayLength);
                    position += (int)CommonAssetSize.CommonByteArrayLength;
                    // Location is read from the third slot, at offset 151.
                    Batteries[i].Location = ConvertToString(binaryData, position, CommonAssetSize.CommonByteArrayLength);
                    position += (int)CommonAssetSize.CommonByteArrayLength;
                    // Manufacturer is read from the fourth slot, at offset 216.
                    Batteries[i].Manufacturer = ConvertToString(binaryData, position, CommonAssetSize.CommonByteArrayLength);
                    position += (int)CommonAssetSize.CommonByteArrayLength;
                    // This is the textual manufacture date as stored in the record. It is separate
                    // from SBDSManufactureDate, which is decoded from the packed word read at
                    // offset 8.
                    Batteries[i].ManufactureDate = ConvertToString(binaryData, position, CommonAssetSize.CommonByteArrayLength);
                    position += (int)CommonAssetSize.CommonByteArrayLength;
                    // DeviceName is read from the sixth slot, at offset 346.
                    Batteries[i].DeviceName = ConvertToString(binaryData, position, CommonAssetSize.CommonByteArrayLength);
                    position += (int)CommonAssetSize.CommonByteArrayLength;
                    // SBDSDeviceChemistry is read from the last slot, at offset 411. After the
                    // increment below, position is 476, the end of the fields this parser reads.
                    Batteries[i].SBDSDeviceChemistry = ConvertToString(binaryData, position, CommonAssetSize.CommonByteArrayLength);
                    position += (int)CommonAssetSize.CommonByteArrayLength;
                    // Scales the raw capacity by the multiplier byte. For example, a raw 4800 with
                    // multiplier 1 stays 4800, a raw 480 with multiplier 10 becomes 4800, and a
                    // multiplier of 0 yields 0.
                    Batteries[i].DesignCapacity = Batteries[i].DesignCapacity * Batteries[i].DesignCapacityMultiplier;
                    // A raw word of zero means no packed date was supplied. In that case
                    // SBDSManufactureDate is left as the new PortableBattery initialised it, not
                    // set to an empty string.
                    if (rawManuDate != 0)
                    {
                        // test if valid

                        int year = (int)((rawManuDate >> 9) + 1980);
                        // The packed word holds the year offset from 1980 in bits 9 to 15, the month
                        // in bits 5 to 8 and the day in bits 0 to 4. For example, raw 0x5465 gives
                        // year 42 + 1980 = 2022, month 3 and day 5.
                        int month = (int)((rawManuDate & 0x01E0) >> 5);
                        int day = (int)(rawManuDate & 0x001F);
                        // The components come straight from firmware bits and can be out of range,
                        // such as month 0 or month 13. The DateTime constructor below is used only
                        // as a validity check.
                        try
                        {
                            // DateTime throws ArgumentOutOfRangeException for an impossible date,
                            // which sends control to the catch below. The constructed value d is
                            // not used further.
                            DateTime d = new DateTime(year, month, day);
                            // Formats the date as day/month/year without zero padding. The example
                            // raw 0x5465 becomes "5/3/2022".
                            Batteries[i].SBDSManufactureDate = day + "/" + month + "/" + year;
                        }
                        catch (Exception)
                        {
                            // An undecodable date, such as raw 0x2A05 with month 0, yields an
                            // empty string, and the rest of the battery record is still kept.
                            Batteries[i].SBDSManufactureDate = "";
                        }
                    }
                }
            }
            catch(Exception e)
            {
                // Only a failure whose message contains "Not Found" is turned into a
                // ManageabilityException for the caller. For any other exception the method
                // returns normally, and Batteries holds whatever array and entries had been
                // assigned before the failure.
                if (e.Message.Contains("Not Found"))
                {
                    // The original exception is not attached, so callers see only this fixed
                    // message.
                    throw new ManageabilityException("The information about the batteries cannot be retrieved");
                }
            }
        }

        /// all from service/hostasset.cpp
        public static Intel.Manageability.HardwareAssets.Processor.ProcessorFamily ProcessorFamilyFromInt(int value)
        {
            // Maps the numeric processor-family code from the firmware onto ProcessorFamily. Codes
            // are sparse, and every value without a case, including 0, 22, 23 and anything above
            // 500, falls through to the default.
            switch (value)
            {
                // Codes 1 and 2 map to Other and Unknown respectively. Code 190 also returns
                // Other.
                case 1: return ProcessorFamily.Other;//Other 
                case 2: return ProcessorFamily.Unknown;//Unknown 
                case 3: return ProcessorFamily.Intel_8086;//8086 
                case 4: return ProcessorFamily.Intel_80286;//80286 
                case 5: return ProcessorFamily.Intel_386;//Intel386(TM) processor 
                case 6: return ProcessorFamily.Intel_486;//Intel486(TM) processor 
                case 7: return ProcessorFamily.Intel_8087;//8087 
                case 8: return ProcessorFamily.Intel_80287;//80287 
                case 9: return ProcessorFamily.Intel_80387;//80387 
                case 10: return ProcessorFamily.Intel_80487;//80487 
                case 11: return ProcessorFamily.Intel_Pentium_processor;//Intel Pentium(R) processor 
                case 12: return ProcessorFamily.Pentium_Pro_processor;//Pentium(R) Pro processor 
                case 13: return ProcessorFamily.Pentium_II_processor;//Pentium(R) II processor 
                case 14: return ProcessorFamily.Pentium_processor_with_MMX_technology;// Pentium(R) processor with MMX(TM) technology 
                case 15: return ProcessorFamily.Intel_Celeron_processor;//Intel(R) Celeron(TM) processor 
                case 16: return ProcessorFamily.Pentium_II_Xeon_processor;// Pentium(R) II Xeon(TM) processor 
                case 17: return ProcessorFamily.Pentium_III_processor;//	Pentium(R) III processor 
                case 18: return ProcessorFamily.M1_Family;//	Intel(R) M1 Family 
                case 19: return ProcessorFamily.M2_Family;	//Intel(R) M2 Family 
                case 20: return ProcessorFamily.Intel_Celeron_M_processor;//Intel(R) Celeron(TM) M processor 
                case 21: return ProcessorFamily.Intel_Pentium_4_HT_processor;//	Intel(R) Pentium(R) 4 HT processor 
                // Codes 22 and 23 have no case here, so they return Other through the default
                // branch.
                case 24: return ProcessorFamily.AMD_Duron_Processor_Family;	//AMD Duron(TM) Processor Family 
                case 25: return ProcessorFamily.K5_Family;//K5 Family 
                case 26: return ProcessorFamily.K6_Family;	//K6 Family 
                case 27: return ProcessorFamily.K6_2;//	K6-2 
                case 28: return ProcessorFamily.K6_3;//	K6-3 
                case 29: return ProcessorFamily.AMD_Athlon_Processor_Family;// AMD Athlon(TM) Processor Family 
                case 30: return ProcessorFamily.AMD29000_Family;// AMD29000 Family 
                case 31: return ProcessorFamily.K6_2_plus;//	K6-2+ 
                case 32: return ProcessorFamily.Power_PC_x704;	//Power PC Family 
                case 33: return ProcessorFamily.Power_PC_601;//	Power PC 601 
                case 34: return ProcessorFamily.Power_PC_603;// Power PC 603 
                case 35: return ProcessorFamily.Power_PC_603_plus;//	Power PC 603+ 
                case 36: return ProcessorFamily.Power_PC_604;	//	Power PC 604 
                case 37: return ProcessorFamily.Power_PC_620;//	Power PC 620 
                case 38: return ProcessorFamily.Power_PC_x704;//	Power PC x704 
                case 39: return ProcessorFamily.Power_PC_750;//	Power PC 750 
                case 40: return ProcessorFamily.Intel_Core_Duo_processor;	//Intel(R) Core(TM) Duo processor 
                case 41: return ProcessorFamily.Intel_Core_Duo_mobile_processor;//	Intel(R) CoreTM Duo mobile processor 
                case 42: return ProcessorFamily.Intel_Core_Solo_processor;	//Intel(R) CoreTM Solo mobile processor 
                case 43: return ProcessorFamily.Intel_Atom_processor;	//Intel(R) Atom(TM) processor 
                case 48: return ProcessorFamily.Alpha_Family;	//Alpha Family 
                case 49: return ProcessorFamily.Alpha_21064;//	Alpha 21064 
                case 50: return ProcessorFamily.Alpha_21066;//	Alpha 21066 
                case 51: return ProcessorFamily.Alpha_21164;//	Alpha 21164 
                case 52: return ProcessorFamily.Alpha_21164PC;//	Alpha 21164PC 
                case 53: return ProcessorFamily.Alpha_21164a;//	Alpha 21164a 
                case 54: return ProcessorFamily.Alpha_21264;	//Alpha 21264 
                case 55: return ProcessorFamily.Alpha_21364;	//Alpha 21364 
                case 56: return ProcessorFamily.AMD_Turion_II_Ultra_Dual_Core_Mobile_M_Processor_Family;	//AMD Turion(TM) II Ultra Dual-Core Mobile M Processor Family 
                case 57: return ProcessorFamily.AMD_Turion_II_Dual_Core_Mobile_M_Processor_Family;	//AMD Turion(TM) II Dual-Core Mobile M Processor Family 
                case 58: return ProcessorFamily.AMD_Athlon_II_Dual_Core_M_Processor_Family;//	AMD Athlon(TM) II Dual-Core M Processor Family 
                case 59: return ProcessorFamily.AMD_Opteron_6100__Series_Processor;//	AMD Opteron(TM) 6100 Series Processor 
                case 60: return ProcessorFamily.AMD_Opteron_4100__Series_Processor;//	AMD Opteron(TM) 4100 Series Processor 
                case 64: return ProcessorFamily.MIPS_Family;//	MIPS Family 
                case 65: return ProcessorFamily.MIPS_R4000;//	MIPS R4000 
                case 66: return ProcessorFamily.MIPS_R4200;//	MIPS R4200 
                case 67: return ProcessorFamily.MIPS_R4400;	//MIPS R4400 
                case 68: return ProcessorFamily.MIPS_R4600;//	MIPS R4600 
                case 69: return ProcessorFamily.MIPS_R10000;//	MIPS R10000 
                case 80: return ProcessorFamily.SPARC_Family;//	SPARC Family 
                case 81: return ProcessorFamily.SuperSPARC;	//SuperSPARC 
                case 82: return ProcessorFamily.microSPARC_II;//	microSPARC II 
                case 83: return ProcessorFamily.microSPARC_IIep;//	microSPARC IIep 
                case 84: return ProcessorFamily.UltraSPARC;	//UltraSPARC 
                case 85: return ProcessorFamily.UltraSPARC_II;	//UltraSPARC II 
                case 86: return ProcessorFamily.UltraSPARC_IIi;	//UltraSPARC IIi 
                case 87: return ProcessorFamily.UltraSPARC_III;//	UltraSPARC III 
                case 88: return ProcessorFamily.UltraSPARC_IIIi;//	UltraSPARC IIIi 
                case 96: return ProcessorFamily._68040_Family;//	68040 Family 
                case 97: return ProcessorFamily._68xxx;	//68xxx 
                case 98: return ProcessorFamily._68000;	//68000 
                case 99: return ProcessorFamily._68010;	//68010 
                case 100: return ProcessorFamily._68020;	//	68020 
                case 101: return ProcessorFamily._68030;	//68030 
                case 112: return ProcessorFamily.Hobbit_Family;	//Hobbit Family 
                case 120: return ProcessorFamily.Crusoe_TM5000_Family;	//Crusoe(TM) TM5000 Family 
                case 121: return ProcessorFamily.Crusoe_TM3000_Family;//	Crusoe(TM) TM3000 Family 
                case 122: return ProcessorFamily.Efficeon_TM8000_Family;//	Efficeon(TM) TM8000 Family 
                case 128: return ProcessorFamily.Weitek;	//Weitek 
                case 130: return ProcessorFamily.Itanium_processor;	//Itanium(TM) processor 
                case 131: return ProcessorFamily.AMD_Athlon_64_Processor_Family;//	AMD Athlon(TM) 64 Processor Family 
                case 132: return ProcessorFamily.AMD_Opteron_Processor_Family;	//AMD Opteron(TM) Processor Family 
                case 133: return ProcessorFamily.AMD_Sempron_Processor_Family;//	AMD Sempron(TM) Processor Family 
                case 134: return ProcessorFamily.AMD_Turion_64_X2_Mobile_Technology;//	AMD Turion(TM) 64 Mobile Technology 
                case 135: return ProcessorFamily.Quad_Core_AMD_Opteron_Processor_Family;//Dual-Core AMD Opteron(TM) Processor Family 
                case 136: return ProcessorFamily.AMD_Athlon_64_X2_Dual_Core_Processor_Family;	//AMD Athlon(TM) 64 X2 Dual-Core Processor Family 
                case 137: return ProcessorFamily.AMD_Turion_64_X2_Mobile_Technology;//AMD Turion(TM) 64 X2 Mobile Technology 
                case 138: return ProcessorFamily.Quad_Core_AMD_Opteron_Processor_Family;//	Quad-Core AMD Opteron(TM) Processor Family 
                case 139: return ProcessorFamily.Third_Generation_AMD_Opteron_Processor_Family;//	Third-Generation AMD Opteron(TM) Processor Family 
                case 140: return ProcessorFamily.AMD_Phenom_FX_Quad_Core_Processor_Family;	//AMD Phenom(TM) FX Quad-Core Processor Family 
                case 141: return ProcessorFamily.AMD_Phenom_X4_Quad_Core_Processor_Family;//	AMD Phenom(TM) X4 Quad-Core Processor Family 
                case 142: return ProcessorFamily.AMD_Phenom_X2_Dual_Core_Processor_Family;//	AMD Phenom(TM) X2 Dual-Core Processor Family 
                case 143: return ProcessorFamily.AMD_Athlon_X2_Dual_Core_Processor_Family;	//AMD Athlon(TM) X2 Dual-Core Processor Family 
                case 144: return ProcessorFamily.PA_RISC_Family;//	PA-RISC Family 
                case 145: return ProcessorFamily.PA_RISC_8500;	//PA-RISC 8500 
                case 146: return ProcessorFamily.PA_RISC_8000;	//PA-RISC 8000 
                case 147: return ProcessorFamily.PA_RISC_7300LC;//	PA-RISC 7300LC 
                case 148: return ProcessorFamily.PA_RISC_7200;	//PA-RISC 7200 
                case 149: return ProcessorFamily.PA_RISC_7100LC;	//PA-RISC 7100LC 
                case 150: return ProcessorFamily.PA_RISC_7100;	//PA-RISC 7100 
                case 160: return ProcessorFamily.V30_Family;	//V30 Family 
                case 161: return ProcessorFamily.Quad_Core_Intel_Xeon_processor_3200_Series;	//Quad-Core Intel(R) Xeon(R) processor 3200 Series 
                case 162: return ProcessorFamily.Dual_Core_Intel_Xeon_processor_3000_Series;//	Dual-Core Intel(R) Xeon(R) processor 3000 Series 
                case 163: return ProcessorFamily.Quad_Core_Intel_Xeon_processor_5300_Series;//	Quad-Core Intel(R) Xeon(R) processor 5300 Series 
                case 164: return ProcessorFamily.Dual_Core_Intel_Xeon_processor_5000_Series;//	Dual-Core Intel(R) Xeon(R) processor 5000 Series 
                case 165: return ProcessorFamily.Dual_Core_Intel_Xeon_processor_5100_Series;//	Dual-Core Intel(R) Xeon(R) processor 5100 Series 
                case 166: return ProcessorFamily.Dual_Core_Intel_Xeon_processor_LV;	//Dual-Core Intel(R) Xeon(R) processor 5000 Series 
                case 167: return ProcessorFamily.Dual_Core_Intel_Xeon_processor_ULV;//	Dual-Core Intel(R) Xeon(R) processor 5000 Series 
                case 168: return ProcessorFamily.Dual_Core_Intel_Xeon_processor_7100__Series;//	Dual-Core Intel(R) Xeon(R) processor 7100 Series 
                case 169: return ProcessorFamily.Quad_Core_Intel_Xeon_processor_5400__Series;//	Quad-Core Intel(R) Xeon(R) processor 5400 Series 
                case 170: return ProcessorFamily.Quad_Core_Intel_Xeon_processor;	//Quad-Core Intel(R) Xeon(R) processor 
                case 171: return ProcessorFamily.Dual_Core_Intel_Xeon_processor_5200__Series;	//Dual-Core Intel(R) Xeon(R) processor 5200 Series 
                case 172: return ProcessorFamily.Dual_Core_Intel_Xeon_processor_7200__Series;//	Dual-Core Intel(R) Xeon(R) processor 7200 Series 
                case 173: return ProcessorFamily.Quad_Core_Intel_Xeon_processor_7300__Series;//	Quad-Core Intel(R) Xeon(R) processor 7300 Series 
                case 174: return ProcessorFamily.Quad_Core_Intel_Xeon_processor_7400__Series;	//Quad-Core Intel(R) Xeon(R) processor 7400 Series 
                case 175: return ProcessorFamily.Multi_Core_Intel_Xeon_processor_7400__Series;//	Multi-Core Intel(R) Xeon(R) processor 7400 Series 
                case 176: return ProcessorFamily.Pentium_III_Xeon_processor;	//Pentium(R) III Xeon(TM) processor 
                case 177: return ProcessorFamily.Pentium_III_Processor_with_Intel_SpeedStep_Technology;	//Pentium III Processor with Intel(R) SpeedStep(TM) Technology 
                case 178: return ProcessorFamily.Pentium_4_Processor;	//Pentium(R) 4 Processor 
                case 179: return ProcessorFamily.Intel_Xeon_processor;	//Intel(R) Xeon(TM) processor 
                case 180: return ProcessorFamily.AS400_Family;//AS400 Family 
                case 181: return ProcessorFamily.Intel_Xeon_processor_MP;//	Intel(R) Xeon(TM) processor MP 
                case 182: return ProcessorFamily.AMD_Athlon_XP_Processor_Family;	//AMD Athlon(TM) XP Processor Family 
                case 183: return ProcessorFamily.AMD_Athlon_MP_Processor_Family;//AMD Athlon(TM) MP Processor Family 
                case 184: return ProcessorFamily.Intel_Itanium_2_processor;//	Intel(R) Itanium 2 processor 
                case 185: return ProcessorFamily.Intel_Pentium_M_processor;	//Intel(R) Pentium(R) M processor 
                case 186: return ProcessorFamily.Intel_Celeron_D_processor;	//	Intel(R) Celeron(R) D processor 
                case 187: return ProcessorFamily.Intel_Pentium_D_processor;	//Intel(R) Pentium(R) D processor 
                case 188: return ProcessorFamily.Intel_Pentium_Processor_Extreme_Edition;//	Intel(R) Pentium(R) Processor Extreme Edition 
                case 189: return ProcessorFamily.Intel_Core_Solo_Processor;//	Intel(R) Core(TM) Solo Processor 
                case 190: return ProcessorFamily.Other;//	Other 
                case 191: return ProcessorFamily.Intel_Core_2_Duo_Processor;//	Genuine Intel(R) processor 
                case 192: return ProcessorFamily.Intel_Core_2_Solo_processor;//	Intel(R) Core(TM)2 Solo processor 
                case 193: return ProcessorFamily.Intel_Core_2_Extreme_processor;//	Intel(R) Core(TM)2Extreme processor 
                case 194: return ProcessorFamily.Intel_Core_2_Quad_processor;//	Intel(R) Core(TM)2Quad processor 
                case 195: return ProcessorFamily.Intel_Core_2_Extreme_mobile_processor;	//Intel(R) Core(TM)2Extreme mobileb processor 
                case 196: return ProcessorFamily.Intel_Core_2_Duo_mobile_processor;	//Intel(R) Core(TM)2Duo mobile processor 
                case 197: return ProcessorFamily.Intel_Core_2_Solo_mobile_processor;	//Intel(R) Core(TM)2Solo mobile processor 
                case 198: return ProcessorFamily.Intel_Core_i7_processor;	//Intel(R) Core(TM) i7 processor 
                case 199: return ProcessorFamily.Dual_Core_Intel_Celeron_processor;//	Dual-Core Intel(R) Celeron(R) processor 
                case 200: return ProcessorFamily.IBM390_Family;	//IBM390 Family 
                case 201: return ProcessorFamily.G4;	//G4 
                case 202: return ProcessorFamily.G5;	//G5 
                case 203: return ProcessorFamily.ESA_390_G6;//	ESA/390 G6 
                case 204: return ProcessorFamily.z_Architecturbase;//	z/Architectur base 
                case 205: return ProcessorFamily.Intel_Core_i5_processor;//	Intel(R) Core(TM) i5 processor 
                case 206: return ProcessorFamily.Intel_Core_i3_processor;//	Intel(R) Core(TM) i3 processor 
                case 210: return ProcessorFamily.VIA_C7_M_Processor_Family;//	VIA C7(TM)-M Processor Family 
                case 211: return ProcessorFamily.VIA_C7_D_Processor_Family;//	VIA C7(TM)-D Processor Family 
                case 212: return ProcessorFamily.VIA_C7_Processor_Family;//	VIA C7(TM) Processor Family 
                case 213: return ProcessorFamily.VIA_Eden_Processor_Family;//	VIA Eden(TM) Processor Family 
                case 214: return ProcessorFamily.Multi_Core_Intel_Xeon_processor;//	Multi-Core Intel(R) Xeon(R) processor 
                case 215: return ProcessorFamily.Dual_Core_Intel_Xeon_processor_3xxx_Series;//	Dual-Core Intel(R) Xeon(R) processor 3xxx Series 
                case 216: return ProcessorFamily.Quad_Core_Intel_Xeon_processor_3xxx_Series;//	Quad-Core Intel(R) Xeon(R) processor 3xxx Series 
                case 217: return ProcessorFamily.VIA_Nano_Processor_Family;	//VIA Nano(TM) Processor Family 
                case 218: return ProcessorFamily.Dual_Core_Intel_Xeon_processor_5xxx_Series;//	Dual-Core Intel(R) Xeon(R) processor 5xxx Series 
                case 219: return ProcessorFamily.Quad_Core_Intel_Xeon_processor_5xxx_Series;//	Quad-Core Intel(R) Xeon(R) processor 5xxx Series 
                case 221:return ProcessorFamily.Dual_Core_Intel_Xeon_processor_7xxx_Series;//	Dual-Core Intel(R) Xeon(R) processor 7xxx Series 
                case 222: return ProcessorFamily.Quad_Core_Intel_Xeon_processor_7xxx_Series;//	Quad-Core Intel(R) Xeon(R) processor 7xxx Series 
                case 223: return ProcessorFamily.Multi_Core_Intel_Xeon_processor_7xxx_Series;//	Multi-Core Intel(R) Xeon(R) processor 7xxx Series 
                case 224: return ProcessorFamily.Multi_Core_Intel_Xeon_processor_3400_Series;//	Multi-Core Intel(R) Xeon(R) processor 3400 Series 
                case 230: return ProcessorFamily.Embedded_AMD_Opteron_Quad_Processor_Family;//	Embedded AMD Opteron(TM) Quad-Core Processor Family 
                case 231: return ProcessorFamily.AMD_Phenom_Triple_Processor_Family;//	AMD Phenom(TM) Triple-CorProcessor FamilyProcessor Family
                case 232: return ProcessorFamily.AMD_Turion_Ultra_Dual_Mobile_Processor_Family;//	AMD Turion(TM) Ultra Dual-Core Mobile Processor Family 
                case 233: return ProcessorFamily.AMD_Turion_Dual_Mobile_Processor_Family;//	AMD Turion(TM) Dual-Core Mobile Processor Family 
                case 234: return ProcessorFamily.AMD_Athlon_Dual_Processor_Family;//	AMD Athlon(TM) Dual-Core Processor Family 
                case 235: return ProcessorFamily.AMD_Sempron_SI_Processor_Family;//	AMD Sempron(TM) SI Processor Family 
                case 236: return ProcessorFamily.AMD_Phenom_II_Processor_Family;//	AMD Phenom(TM) II Processor Family 
                case 237: return ProcessorFamily.AMD_Athlon_II_Processor_Family;//	AMD Athlon(TM) II Processor Family 
                case 238: return ProcessorFamily.Six_Core_AMD_Opteron_Processor_Family;//	Six-CoreProcessor Family
                case 239: return ProcessorFamily.AMD_Sempron_M_Processor_Family;	//AMD Sempron(TM) M Processor Family 
                case 250: return ProcessorFamily.i860;	//i860 
                case 251: return ProcessorFamily.i960;	//i960 
                case 260: return ProcessorFamily.SH_3;	//SH-3 
                case 261: return ProcessorFamily.SH_4;	//SH-4 
                case 280: return ProcessorFamily.ARM;	//ARM 
                case 281: return ProcessorFamily.StrongARM;	//StrongARM 
                case 300: return ProcessorFamily._6x86;	//6x86 
                case 301: return ProcessorFamily.MediaGX;	//MediaGX 
                case 302: return ProcessorFamily.MII;	//MII 
                case 320: return ProcessorFamily.WinChip;	//WinChip 
                case 350: return ProcessorFamily.DSP;	//DSP 
                case 500: return ProcessorFamily.Video_Processor;	//Video Processor
                // Any unlisted or negative code yields Other, never an exception, so callers
                // always get a usable enum value.
                default: return ProcessorFamily.Other;
            }// of switch()
        }

        /// <summary>
        /// Translates the processor status code. Codes 0 to 5 map one-to-one, and anything else,
        /// such as 6 or -1, also becomes Unknown, so 0 and an out-of-range value are
        /// indistinguishable to callers.
        /// </summary>
        public static ProcessorStatus ProcessorStatusFromInt(int value)
        {
            switch (value)
            {
                case 0: return ProcessorStatus.Unknown;
                case 1: return ProcessorStatus.Enabled;
                case 2: return ProcessorStatus.DisabledByUser;
                case 3: return ProcessorStatus.DisabledByBIOS;
                case 4: return ProcessorStatus.Idle;
                case 5: return ProcessorStatus.Other;
                default: return ProcessorStatus.Unknown;
            }
        }

        /// <summary>
        /// Maps the processor socket or upgrade code, valid from 1 to 24. Code 0 and anything above
        /// 24 return Other, the same result as code 1.
        /// </summary>
        public static ProcessorUpgrade ProcessorUpgradeFromInt(int value)
        {
            switch (value)
            {
                case 1: return ProcessorUpgrade.Other;
                case 2: return ProcessorUpgrade.Unknown;
                case 3: return ProcessorUpgrade.DaughterBoard;
                case 4: return ProcessorUpgrade.ZIF_Socket;
                case 5: return ProcessorUpgrade.Replacement_Piggyback;
                case 6: return ProcessorUpgrade.None;
                case 7: return ProcessorUpgrade.LIF_Socket;
                case 8: return ProcessorUpgrade.Slot_1;
                case 9: return ProcessorUpgrade.Slot_2;
                case 10: return ProcessorUpgrade.Socket_370_Pin;
                case 11: return ProcessorUpgrade.Slot_A;
                case 12: return ProcessorUpgrade.Slot_M;
                case 13: return ProcessorUpgrade.Socket_423;
                case 14: return ProcessorUpgrade.Socket_A;
                case 15: return ProcessorUpgrade.Socket_478;
                case 16: return ProcessorUpgrade.Socket_754;
                case 17: return ProcessorUpgrade.Socket_940;
                case 18: return ProcessorUpgrade.Socket_939;
                case 19: return ProcessorUpgrade.Socket_mPGA604;
                case 20: return ProcessorUpgrade.Socket_LGA771;
                case 21: return ProcessorUpgrade.Socket_LGA775;
                case 22: return ProcessorUpgrade.Socket_S1;
                case 23: return ProcessorUpgrade.Socket_AM2;
                case 24: return ProcessorUpgrade.Socket_F;
                default: return ProcessorUpgrade.Other;
            }
        }

        /// <summary>
        /// Maps the sensor type code 0 to 15 onto SensorTypeEnum. Unlisted values such as 16 return
        /// Unknown, matching code 0.
        /// </summary>
        public static SensorTypeEnum SensorTypeEnumFromInt(int value)
        {
            switch (value)
            {
                case 0: return SensorTypeEnum.Unknown;
                case 1: return SensorTypeEnum.Other;
                case 2: return SensorTypeEnum.Temperature;
                case 3: return SensorTypeEnum.Voltage;
                case 4: return SensorTypeEnum.Current;
                case 5: return SensorTypeEnum.Tachometer;
                case 6: return SensorTypeEnum.Counter;
                case 7: return SensorTypeEnum.Switch;
                case 8: return SensorTypeEnum.Lock;
                case 9: return SensorTypeEnum.Humidity;
                case 10: return SensorTypeEnum.Smoke_Detection;
                case 11: return SensorTypeEnum.Presence;
                case 12: return SensorTypeEnum.Air_Flow;
                case 13: return SensorTypeEnum.Power_Consumption;
                case 14: return SensorTypeEnum.Power_Production;
                case 15: return SensorTypeEnum.Pressure;
                default: return SensorTypeEnum.Unknown;
            }
        }

        /// <summary>
        /// Maps the memory module form-factor code. The order of the case labels does not matter in
        /// C#; only the values do.
        /// </summary>
        public static FormFactorEnum FormFactorEnumFromInt(int value)
        {
            switch (value)
            {
                case 1: return FormFactorEnum.Other;
                // Code 2 has no body of its own and shares the default section, so 2, 0, 16 and
                // every other unlisted code all return Unknown.
                case 2:
                default: return FormFactorEnum.Unknown;
                // Codes 3 to 15 each map to one named form factor. For example, 9 gives DIMM and
                // 13 gives SODIMM.
                case 3: return FormFactorEnum.SIMM;
                case 4: return FormFactorEnum.SIP;
                case 5: return FormFactorEnum.CHIP;
                case 6: return FormFactorEnum.DIP;
                case 7: return FormFactorEnum.ZIP;
                case 8: return FormFactorEnum.Proprietary;
                case 9: return FormFactorEnum.DIMM;
                case 10: return FormFactorEnum.TSOP;
                case 11: return FormFactorEnum.RowOfChips;
                case 12: return FormFactorEnum.RIMM;
                case 13: return FormFactorEnum.SODIMM;
                case 14: return FormFactorEnum.SRIMM;
                case 15: return FormFactorEnum.FB_DIMM;
            }
        }

        /// <summary>
        /// enum Type for Memmory Module
        /// </summary>
        public static MemoryType MemoryTypeEnumFromInt(int value)
        {
            // Decodes a memory-type code in a numbering where 0 is Unknown, 1 is Other and 2 is
            // DRAM. Unlisted codes above 25 also return Unknown.
            switch (value)
            {
                case 0: return MemoryType.Unknown;
                case 1: return MemoryType.Other;
                case 2: return MemoryType.DRAM;
                case 3: return MemoryType.Synchronous_DRAM;
                case 4: return MemoryType.Cache_DRAM;
                case 5: return MemoryType.EDO;
                case 6: return MemoryType.EDRAM;
                case 7: return MemoryType.VRAM;
                case 8: return MemoryType.SRAM;
                case 9: return MemoryType.RAM;
                case 10: return MemoryType.ROM;
                case 11: return MemoryType.FLASH;
                case 12: return MemoryType.EEPROM;
                case 13: return MemoryType.FEPROM;
                case 14: return MemoryType.EPROM;
                case 15: return MemoryType.CDRAM;
                case 16: return MemoryType.ThreeD_RAM;
                case 17: return MemoryType.SDRAM;
                case 18: return MemoryType.SGRAM;
                case 19: return MemoryType.RDRAM;
                case 20: return MemoryType.DDR;
                case 21: return MemoryType.DDR2;
                case 22: return MemoryType.BRAM;
                // Codes 23 and 24 both return FB_DIMM, so a caller cannot tell them apart from the
                // result.
                case 23: return MemoryType.FB_DIMM;
                case 24: return MemoryType.FB_DIMM;
                case 25: return MemoryType.FBD2;
                default: return MemoryType.Unknown;
            }
        }

        /// <summary>
        /// enum Type for Memmory Module
        /// </summary>
        public static MemoryType MemoryTypeEOIEnumFromInt(int value)
        {
            // Decodes memory type in a second numbering scheme that differs from
            // MemoryTypeEnumFromInt. Here 1 is Other, 2 is Unknown and 3 is DRAM, so code 3 gives
            // DRAM here but Synchronous_DRAM in the other method. Callers must pick the method
            // that matches where the code came from.
            switch (value)
            {
                case 1: return MemoryType.Other;
                case 2: return MemoryType.Unknown;
                case 3: return MemoryType.DRAM;
                case 4: return MemoryType.EDRAM;
                case 5: return MemoryType.VRAM;
                case 6: return MemoryType.SRAM;
                case 7: return MemoryType.RAM;
                case 8: return MemoryType.ROM;
                case 9: return MemoryType.FLASH;
                case 10: return MemoryType.EEPROM;
                case 11: return MemoryType.FEPROM;
                case 12: return MemoryType.EPROM;
                case 13: return MemoryType.CDRAM;
                case 14: return MemoryType.ThreeD_RAM;
                case 15: return MemoryType.SDRAM;
                case 16: return MemoryType.SGRAM;
                case 17: return MemoryType.RDRAM;
                case 18: return MemoryType.DDR;
                case 19: return MemoryType.DDR2;
                // Codes 20 to 23 have no case in this scheme and fall to the default, which here
                // returns Other rather than Unknown.
                case 24: return MemoryType.FB_DIMM;
                case 25: return MemoryType.FBD2;
                default: return MemoryType.Other;
            }
        }

        /// <summary>
        /// enum Type for BIOS types
        /// </summary>
        public static AmtInformation.BIOS_ScreenEnum BIOSScreenEnumFromInt(int value)
        {
            // Maps the BIOS screen/terminal code 0 to 4. Any other value returns Unknown, the same
            // as 0.
            switch (value)
            {
                case 0: return AmtInformation.BIOS_ScreenEnum.Unknown;
                case 1: return AmtInformation.BIOS_ScreenEnum.VT52;
                case 2: return AmtInformation.BIOS_ScreenEnum.VT100;
                case 3: return AmtInformation.BIOS_ScreenEnum.VT_UTF8;
                case 4: return AmtInformation.BIOS_ScreenEnum.PC_ANSI;
                default: return AmtInformation.BIOS_ScreenEnum.Unknown;
            }
        }


        /// <summary>
        /// fill the cpucapabilities
        /// </summary>
        /// <param name="cpuCapabilitiesINT"></param>
        /// <returns></returns>

        public static Intel.Manageability.HardwareAssets.VproVerificationTable.CpuCapabilities FillCpuCapabilities(uint cpuCapabilitiesINT)
        {
            // Starts from a freshly constructed object, so any flag whose bit is clear keeps the
            // default the constructor gives it. The loop only ever sets flags to true.
            Intel.Manageability.HardwareAssets.VproVerificationTable.CpuCapabilities tempCpuCapabilities = 
                new Intel.Manageability.HardwareAssets.VproVerificationTable.CpuCapabilities();
            // The mask doubles through 1, 2, 4, 8, 16 and 32, so only bits 0 to 5 are examined and
            // higher bits are ignored.
            for (int i = 1; i <= 32; i *= 2)
            {
                // Masking with a single power of two yields either 0 or the mask itself. A set bit
                // therefore matches exactly one case, and a clear bit gives 0, which matches none.
                // For example, 0x31 has bits 0, 4 and 5 set, so VMX_enabled, VTx_available and
                // VTx_enabled become true.
                switch ((int)cpuCapabilitiesINT & i)
                {
                    case 1:
                        tempCpuCapabilities.VMX_enabled = true;
                        break;
                    case 2:
                        tempCpuCapabilities.SMX_enabled = true;
                        break;
                    case 4:
                        tempCpuCapabilities.LT_TXT_available = true;
                        break;
                    case 8:
                        tempCpuCapabilities.LT_TXT_enabled = true;
                        break;
                    case 16:
                        tempCpuCapabilities.VTx_available = true;
                        break;
                    case 32:
                        tempCpuCapabilities.VTx_enabled = true;
                        break;
                }//switch
            }
            // The returned object is new on every call, so callers share nothing between results.
            return tempCpuCapabilities;
        }

        /// <summary>
        /// fill the MCHCapabilities
        /// </summary>
        /// <param name="mchCapabilities0"></param>
        /// <param name="mchCapabilities1"></param>
        /// <returns></returns>

        public static Intel.Manageability.HardwareAssets.VproVerificationTable.MchCapabilities FillMchCapabilities(uint mchCapabilities0, uint mchCapabilities1)
        {
            // Unpacks the MCH word pair. The first word carries a PCI address and device ID, and
            // the second carries feature flags.
            Intel.Manageability.HardwareAssets.VproVerificationTable.MchCapabilities tempMchCapabilities = 
                new Intel.Manageability.HardwareAssets.VproVerificationTable.MchCapabilities();
            // Layout of the first word: bits 8 to 15 are the bus, bits 3 to 7 the device, bits 0
            // to 2 the function, and bits 16 to 31 the ID. For example, 0x29A00010 gives bus 0,
            // device 0x10 >> 3 = 2, function 0 and ID 0x29A0.
            tempMchCapabilities.PCI_Device_Bus_Number = ((mchCapabilities0 & 0x0000FF00) >> 8);
            tempMchCapabilities.PCI_Device_Device_Number = ((mchCapabilities0 & 0x000000F8) >> 3);
            tempMchCapabilities.PCI_Device_Function_Number = (mchCapabilities0 & 0x00000007);
            // Masking the top half before shifting keeps exactly the 16 ID bits. Because the
            // operands are uint, the right shift brings in zeros, not sign bits.
            tempMchCapabilities.PCI_Device_ID_Number = ((mchCapabilities0 & 0xFFFF0000) >> 16);

            // Tests bits 0 to 3 of the second word with the same single-bit switch technique used
            // for CPU capabilities. Any higher bits are ignored.
            for (int i = 1; i <= 8; i *= 2)
            {
                // Here i is an int and mchCapabilities1 a uint, so the expression is evaluated as
                // long. Each case still matches only when its single bit is set.
                switch (mchCapabilities1 & i)
                {
                    case 1:
                        tempMchCapabilities.VTd_available = true;
                        break;
                    case 2:
                        tempMchCapabilities.VTd_enabled = true;
                        break;
                    case 4:
                        tempMchCapabilities.TXT_available = true;
                        break;
                    case 8:
                        tempMchCapabilities.TXT_enabled = true;
                        break;
                }//switch
            }
            // Any flag whose bit is clear is left at the value the constructor gave it.
            return tempMchCapabilities;
        }

        /// <summary>
        /// fill the ICHCapabilities
        /// </summary>
        /// <param name="ichCapabilities0"></param>
        /// <param name="ichCapabilities1"></param>
        /// <returns></returns>

        public static Intel.Manageability.HardwareAssets.VproVerificationTable.IchCapabilities FillICHCapabilities(uint ichCapabilities0, uint ichCapabilities1)
        {
            // Decodes the PCI address and ID from the first ICH word using the same bit layout as
            // the MCH and network-device words.
            Intel.Manageability.HardwareAssets.VproVerificationTable.IchCapabilities tempIchCapabilities = 
                new Intel.Manageability.HardwareAssets.VproVerificationTable.IchCapabilities();
            // Bits 8 to 15 are the bus number. For example, 0x27B80F00 yields bus 0x0F, device 0,
            // function 0 and ID 0x27B8.
            tempIchCapabilities.PCI_Device_Bus_Number = ((ichCapabilities0 & 0x0000FF00) >> 8);
            tempIchCapabilities.PCI_Device_Device_Number = ((ichCapabilities0 & 0x000000F8) >> 3);
            tempIchCapabilities.PCI_Device_Function_Number = (ichCapabilities0 & 0x00000007);
            tempIchCapabilities.PCI_Device_ID_Number = ((ichCapabilities0 & 0xFFFF0000) >> 16);
            // Only the address fields are written here, so every other member of the returned
            // object keeps its constructor default.
            return tempIchCapabilities;
        }

        /// <summary>
        /// fill MECapabilities
        /// </summary>
        /// <param name="meCapabilities0"></param>
        /// <param name="meCapabilities1"></param>
        /// <param name="meCapabilities2"></param>
        /// <returns></returns>

        public static Intel.Manageability.HardwareAssets.VproVerificationTable.MeCapabilities FillMECapabilities(
            uint meCapabilities0, uint meCapabilities1, uint meCapabilities2)
        {
            // All three words are decoded only when bit 0 of the first word is set. Otherwise the
            // returned object keeps its constructor defaults, and the version words are not read
            // at all.
            Intel.Manageability.HardwareAssets.VproVerificationTable.MeCapabilities tempMeCapabilities = 
                new Intel.Manageability.HardwareAssets.VproVerificationTable.MeCapabilities();
            if ((meCapabilities0 & 0x00000001) == 0x00000001)
            {
                tempMeCapabilities.MeEnabled = true;
                // The mask runs 2, 4, 8, so bits 1 to 3 of the first word select QST, ASF and AMT
                // support. Bit 0 has already been consumed as the enable flag.
                for (int i = 2; i <= 8; i *= 2)
                {
                    switch (meCapabilities0 & i)
                    {
                        case 2:
                            tempMeCapabilities.QST_FW_supported = true;
                            break;
                        case 4:
                            tempMeCapabilities.ASF_FW_supported = true;
                            break;
                        case 8:
                            tempMeCapabilities.AMT_FW_supported = true;
                            break;
                    }//switch
                }
                // The second word packs the firmware version as major in the high 16 bits and
                // minor in the low 16 bits. For example, 0x00060002 gives version 6.2.
                tempMeCapabilities.FWVersion.MinorVersion = (meCapabilities1 & 0x0000FFFF);
                tempMeCapabilities.FWVersion.MajorVersion = ((meCapabilities1 & 0xFFFF0000) >> 16);
                // The third word packs hotfix in the high half and build in the low half. For
                // example, 0x00031234 gives build 0x1234 and hotfix 3.
                tempMeCapabilities.FWVersion.Build = (meCapabilities2 & 0x0000FFFF);
                tempMeCapabilities.FWVersion.Hotfix = ((meCapabilities2 & 0xFFFF0000) >> 16);
            }
            return tempMeCapabilities;
        }

        /// <summary>
        /// fill TMPCapabilities
        /// </summary>
        /// <param name="tpmCapabilities"></param>
        /// <returns></returns>

        public static Intel.Manageability.HardwareAssets.VproVerificationTable.TpmCapabilities FillTmpCapabilities(uint tpmCapabilities)
        {
            // The TPM word holds two flag bits at the bottom and two version bytes at the top.
            // Bits 2 to 15 are not examined.
            Intel.Manageability.HardwareAssets.VproVerificationTable.TpmCapabilities tempTpmCapabilities = 
                new Intel.Manageability.HardwareAssets.VproVerificationTable.TpmCapabilities();
            // Each flag is tested independently, so any combination of on-board and enabled can be
            // reported.
            if ((tpmCapabilities & 0x00000001) != 0)
            {
                tempTpmCapabilities.TPM_on_board = true;
            }
            if ((tpmCapabilities & 0x00000002) != 0)
            {
                tempTpmCapabilities.TPM_enabled = true;
            }

            // Bits 16 to 23 hold the major version and bits 24 to 31 the minor version. For
            // example, 0x01020003 gives TPM_on_board, TPM_enabled, major 2 and minor 1.
            tempTpmCapabilities.TCG_Spec_Major_Version = (tpmCapabilities & 0x00FF0000) >> 16;
            tempTpmCapabilities.TCG_Spec_Minor_Version = (tpmCapabilities & 0xFF000000) >> 24;
            return tempTpmCapabilities;
        }

        /// <summary>
        ///  fil the netdev
        /// </summary>
        /// <param name="networkDevice0"></param>
        /// <param name="networkDevice1"></param>
        /// <param name="networkDevice2"></param>
        /// <returns></returns>

        public static Intel.Manageability.HardwareAssets.VproVerificationTable.NetworkDevices FillNetDevCapabilities(
            uint networkDevice0, uint networkDevice1, uint networkDevice2)
        {
            // Three words are decoded. The first carries the PCI address and ID, the second two
            // 16-bit NIC values, and the third a full 32-bit value.
            Intel.Manageability.HardwareAssets.VproVerificationTable.NetworkDevices tempNetDev = 
                new Intel.Manageability.HardwareAssets.VproVerificationTable.NetworkDevices();
            // The first word uses the same layout as the MCH and ICH words: bus in bits 8 to 15,
            // device in bits 3 to 7, function in bits 0 to 2, and ID in bits 16 to 31.
            tempNetDev.PCI_Device_Bus_Number = ((networkDevice0 & 0x0000FF00) >> 8);
            tempNetDev.PCI_Device_Device_Number = ((networkDevice0 & 0x000000F8) >> 3);
            tempNetDev.PCI_Device_Function_Number = (networkDevice0 & 0x00000007);
            tempNetDev.PCI_Device_ID_Number = ((networkDevice0 & 0xFFFF0000) >> 16);
            // The second word splits in half: WiredNIC takes the low 16 bits and WirelessNIC1 the
            // high 16 bits. For example, 0x10F51502 gives WiredNIC 0x1502 and WirelessNIC1 0x10F5.
            tempNetDev.WiredNIC = (networkDevice1 & 0x0000FFFF);
            tempNetDev.WirelessNIC1 = ((networkDevice1 & 0xFFFF0000) >> 16);
            // Masking with all 32 bits leaves the value unchanged, so WirelessNIC2 receives
            // networkDevice2 exactly as passed.
            tempNetDev.WirelessNIC2 = (networkDevice2 & 0xFFFFFFFF);
            return tempNetDev;
        }

        /// <summary>
        /// The BIOS word holds seven flag bits at positions 0 to 6 and a three-bit version field at
        /// positions 7 to 9. Bits 10 and up are ignored.
        /// </summary>
        public static Intel.Manageability.HardwareAssets.VproVerificationTable.BiosCapabilities FillBIOSCapabilities(uint biosCapabilities)
        {
            Intel.Manageability.HardwareAssets.VproVerificationTable.BiosCapabilities biosCap = 
                new Intel.Manageability.HardwareAssets.VproVerificationTable.BiosCapabilities();
            // The mask runs 1, 2, 4, ..., 64, covering bits 0 to 6. Bit 7 is part of the version
            // field, so stopping at 64 keeps flags and version apart.
            for (int i = 1; i <= 64; i *= 2)
            {
                // As in the other unpackers, a clear bit yields 0, which matches no case, so flags
                // are only ever set to true.
                switch ((int)biosCapabilities & i)
                {
                    case 1:
                        biosCap.Can_Setup_VTx = true;
                        break;
                    case 2:
                        biosCap.Can_Setup_VTd = true;
                        break;
                    case 4:
                        biosCap.Can_Setup_TXT = true;
                        break;
                    case 8:
                        biosCap.Can_Setup_TPM = true;
                        break;
                    case 16:
                        biosCap.Can_Setup_ME = true;
                        break;
                    case 32:
                        biosCap.VA_Extensions = true;
                        break;
                    case 64:
                        biosCap.SPI_Flash_Reserves_Platform_Data_Region = true;
                        break;
                }//switch
            }
            // Extracts bits 7 to 9 as a number from 0 to 7. For example, 0x00000085 sets
            // Can_Setup_VTx and Can_Setup_TXT from bits 0 and 2, and (0x85 & 0x380) >> 7 = 1 gives
            // VA_3_0.
            uint vaVersion = (biosCapabilities & 0x00000380) >> 7;
            switch (vaVersion)
            {
                case 0x00:
                    biosCap.VA_Version = Intel.Manageability.HardwareAssets.VproVerificationTable.BiosCapabilities.VA_VersionEnum.VA_2_6;
                    break;
                case 0x01:
                    biosCap.VA_Version = Intel.Manageability.HardwareAssets.VproVerificationTable.BiosCapabilities.VA_VersionEnum.VA_3_0;
                    break;
                // Version values 2 to 7 have no named member. They become Other, and the raw
                // number is kept in Raw_VA_Version so it is not lost. For versions 0 and 1,
                // Raw_VA_Version is not written.
                default:
                    biosCap.VA_Version = Intel.Manageability.HardwareAssets.VproVerificationTable.BiosCapabilities.VA_VersionEnum.Other;
                    biosCap.Raw_VA_Version = vaVersion;
                    break;
            }//switch
            return biosCap;
        }

        /// <summary>
        ///  fill BIOSScreens
        /// </summary>
        /// <param name="AmtInfo"></param>
        /// <param name="capabilities"></param>

        public static void FillAmtInfo(ref Intel.Manageability.HardwareAssets.AmtInformation AmtInfo, uint capabilities)
        {
            //MANAGEABILITY_ATTRIBUTES_BIOS_BOOT_FROM_FLOPPY_AVAILABLE
            //MANAGEABILITY_ATTRIBUTES_IDE_REDIRECTION_AVAILABLE
            //MANAGEABILITY_ATTRIBUTES_SOL_AVAILABLE
            //MANAGEABILITY_ATTRIBUTES_BIOS_REFLASH
            //MANAGEABILITY_ATTRIBUTES_BIOS_BOOT_INTOSETUPSCREEN
            //MANAGEABILITY_ATTRIBUTES_BIOS_PAUSE
            //MANAGEABILITY_ATTRIBUTES_BIOS_BOOT_FROM_CD

            for (uint i = 1; i <= 128; i *= 2)
            {
                // The object arrives by ref and is written in place. The updates therefore reach
                // the caller's variable whether AmtInformation is a class or a value type. The
                // mask walks 1 through 128 as a uint, so bits 0 to 7 are tested.
                switch (capabilities & i)
                {
                    // Bits 0 to 4 each set one availability flag to true when present. A clear bit
                    // leaves that flag as it already was on the caller's object, so nothing is
                    // reset.
                    case 1:
                        AmtInfo.IDE_Redirection_available = true;
                        break;
                    case 2:
                        AmtInfo.SOL_available = true;
                        break;
                    case 4:
                        AmtInfo.BIOS_Reflash_available = true;
                        break;
                    case 8:
                        AmtInfo.BIOS_Boot_Into_Setup_Screen_available = true;
                        break;
                    case 16:
                        AmtInfo.BIOS_Pause_Before_Booting_available = true;
                        break;
                    // Bits 5 and 6 write to the floppy and CD boot fields. Bit 7, with value 128,
                    // matches no case and goes to the default branch.
                    case 32:
                        AmtInfo.BIOS_Boot_From_Floppy_available = true;
                        break;
                    case 64:
                        AmtInfo.BIOS_Boot_From_CD_available = true;
                        break;
                    // Reached for bit 7 when it is set. A zero result from a clear bit matches no
                    // case either and also ends up here.
                    default:
                        break;
                }//switch
            }
        }

        /// <summary>
        ///  from a GUID string value to Byte[16] from MSB to LSB.
        /// 
        /// </summary>
        public static byte[] ConvertGUIDStringToByteArray(String guidString)
        {
            // Removes every dash, so the standard 8-4-4-4-12 text form becomes 32 hex characters.
            // A null guidString throws NullReferenceException here.
            String raw = guidString.Replace("-", "");
            // Integer division means an odd-length string drops its last character. For example,
            // 32 characters give a 16-byte array, and 31 characters give 15 bytes.
            byte[] retDataArray = new byte[raw.Length / 2];
            for (int cnt = 0; cnt < retDataArray.Length; cnt++)
            {
                // Parses each pair of characters as hex, in text order, so "00112233-..." produces
                // 0x00, 0x11, 0x22, 0x33 and so on. When a pair is not valid hex, such as a brace
                // or "0x", TryParse fails and stores 0 in that slot without any error being
                // reported. A null format provider means the current culture is used.
                byte.TryParse(raw.Substring(cnt * 2, 2),NumberStyles.AllowHexSpecifier,null, out retDataArray[cnt]);
            }
            return retDataArray;
        } 

    }
}
