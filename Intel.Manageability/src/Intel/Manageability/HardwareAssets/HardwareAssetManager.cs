/*
 * Reads the hardware inventory of one managed instance through one of two backends and forwards
 * every inventory property and the media-table setter to it. The backend is picked once in the
 * constructor from the firmware version. That backend reference is the only state the inventory
 * members share: each getter hands it a null local by ref and returns what comes back. Alongside
 * sit helpers that use no instance state: one turns hyphenated GUID text into bytes, two read
 * zero-terminated byte strings from raw records, and six switches turn numeric codes into library
 * enums. Dispose releases the backend only when it is the EOI kind.
 */
using System;
using System.Text;

using Intel.Manageability.Exceptions;
using Intel.Manageability.Utils;
using Intel.Manageability.Impl;
using Intel.Management;   
using Intel.Manageability;
using System.Globalization;

namespace Intel.Manageability.HardwareAssets
{
    /// <summary>
    /// Facade for reading hardware inventory from one managed machine. Every property makes a fresh
    /// call to the backend chosen in the constructor and returns whatever the backend wrote into
    /// its ref argument. A property can return null if the backend left its argument unset, and
    /// nothing is cached.
    /// </summary>
    internal class HardwareAssetManager : BaseImpl, IHardwareAsset, IDisposable
    {
        /// <summary>
        /// The backend switch point is compared through Utils.CompareVersions, so the result
        /// depends on that comparison, not on ordinal string order.
        /// </summary>
        private const string AMT_VERSION_3_2 = "3.2";

        /// <summary>
        /// Assigned only in the constructor and never reassigned in this class, so every call for
        /// the object's lifetime reaches the same backend. It is declared as the
        /// IHardwareAssetInternal interface, so the getters call it without knowing the concrete
        /// backend; only Dispose checks the runtime type.
        /// </summary>
        private IHardwareAssetInternal hardwareAssetInternal;

        internal ushort oemParam;
        internal ushort bootOptions;
        internal byte specialCommand;
        internal ushort specialCommandParameters;

        /// <summary>
        /// The base constructor runs before this body, so Version and AMTInstance, both read below
        /// and inherited from BaseImpl, are already set when the backend is picked.
        /// </summary>
        internal HardwareAssetManager(AMTInstanceManager amtInstanceManager)
            : base(amtInstanceManager)
        {
            // Firmware at version 3.2 or later is read through WS-Management, and anything older
            // through the EOI backend. Version must already be known when the base constructor
            // finishes, because the choice is made once here and never revisited.
            if (Utils.Utils.CompareVersions(Version, AMT_VERSION_3_2) >= 0)
            {
                // The WS-Management backend is not disposed in Dispose; only the EOI backend is.
                hardwareAssetInternal = new HardwareAssetWSMAN(AMTInstance);
            }
            else
            {
                // A negative result from CompareVersions lands here. The EOI backend is handed the
                // same AMTInstance that the WS-Management branch would get, so the two branches
                // differ in how data is read, not in which instance is queried.
                hardwareAssetInternal = new HardwareAssetEOI(AMTInstance);
            }
        }

        #region IHardwareAsset Members
        /// <summary>
        /// A null result is passed through as is rather than replaced with an empty array, so a
        /// caller must check for null before taking Length or looping. The same holds for every
        /// array-typed property below.
        /// </summary>
        public BIOSInfo[] BIOSesInfo
        {
            get
            {
                BIOSInfo[] bios = null;
                // Each getter starts from null and passes it by ref, so the caller sees exactly
                // what the backend assigned. An exception thrown by the backend propagates
                // unchanged.
                hardwareAssetInternal.GetBIOSInfo(ref bios);
                // The value returned is the local, so two reads, even from different threads, each
                // return the reference their own backend call produced; how the backend behaves
                // under concurrent calls is outside this getter.
                return bios;
            }
        }

        /// <summary>
        /// Unlike the array properties, this yields a single object, so null here means the backend
        /// assigned no ComputerSystem at all rather than an empty list.
        /// </summary>
        public ComputerSystem ComputerSystem
        {
            get
            {
                ComputerSystem compSys = null;
                hardwareAssetInternal.GetComputerSystem(ref compSys);
                return compSys;
            }
        }

        /// <summary>
        /// Follows the same pattern through GetBaseBoards; an empty array and null are different
        /// results, and the getter passes either one through unchanged.
        /// </summary>
        public BaseBoard[] BaseBoards
        {
            get
            {
                BaseBoard[] baseBoards = null;
                hardwareAssetInternal.GetBaseBoards(ref baseBoards);
                return baseBoards;
            }
        }
        
        /// <summary>
        /// The property is named CPUs but calls GetProcessors. Its elements are Processor objects,
        /// the type whose nested ProcessorStatus, ProcessorFamily and ProcessorUpgrade enums are
        /// what the three processor mappers further down return.
        /// </summary>
        public Processor[] CPUs
        {
            get
            {
                Processor[] cpus = null;
                hardwareAssetInternal.GetProcessors(ref cpus);
                return cpus;
            }
        }

        /// <summary>
        /// Elements are MemoryModule objects. That type's nested FormFactorEnum and MemoryType are
        /// the targets of FormFactorEnumFromInt and of the two memory type mappers below, which use
        /// different numberings for the same enum.
        /// </summary>
        public MemoryModule[] MemoryModules
        {
            get
            {
                MemoryModule[] memModules = null;
                hardwareAssetInternal.GetMemoryModules(ref memModules);
                return memModules;
            }
        }

        /// <summary>
        /// The short name FRUs reads through GetFieldReplaceableUnits; the result is an array of
        /// FieldReplaceableUnit and may be null like the others.
        /// </summary>
        public FieldReplaceableUnit[] FRUs
        {
            get
            {
                FieldReplaceableUnit[] fruInfo = null;
                hardwareAssetInternal.GetFieldReplaceableUnits(ref fruInfo);
                return fruInfo;
            }
        }
        
        /// <summary>
        /// Nothing in this getter ties it to SetUpdateMediaDeviceTableState; if toggling that state
        /// changes what is read here, the link lies wholly in the backend.
        /// </summary>
        public MediaDevice[] MediaDevices
        {
            get
            {
                MediaDevice[] mdDevices = null;
                hardwareAssetInternal.GetMediaDevices(ref mdDevices);
                return mdDevices;
            }
        }
        
        /// <summary>
        /// Reads PortableBattery records through GetBatteries with no filtering or sorting applied
        /// here, so element order is whatever order the backend produced.
        /// </summary>
        public PortableBattery[] Batteries
        {
            get
            {
                PortableBattery[] batteries = null;
                hardwareAssetInternal.GetBatteries(ref batteries);
                return batteries;
            }
        }
        
        /// <summary>
        /// Code that needs one consistent set of sensor values should read this property once into
        /// a local, because every read is a separate backend call and two reads moments apart can
        /// differ.
        /// </summary>
        public Sensor[] Sensors
        {
            get
            {
                Sensor[] sensors = null;
                hardwareAssetInternal.GetSensors(ref sensors);
                return sensors;
            }
        }

        /// <summary>
        /// Returns one VproVerificationTable object through GetVproTable, not an array, so null
        /// means the backend assigned no table.
        /// </summary>
        public VproVerificationTable VproTable
        {
            get
            {
                VproVerificationTable vproTable = null;
                hardwareAssetInternal.GetVproTable(ref vproTable);
                return vproTable;
            }
        }

        /// <summary>
        /// Returns one AmtInformation object through GetAmtInfo. This queries the backend like any
        /// other property and does not reuse the Version string that picked the backend in the
        /// constructor.
        /// </summary>
        public AmtInformation AmtInfo
        {
            get
            {
                AmtInformation amtInfo = null;
                hardwareAssetInternal.GetAmtInfo(ref amtInfo);
                return amtInfo;
            }
        }

        /// <summary>
        /// The property is Fans but the backend method is GetFanInfo; the result is a Fan array
        /// passed through unchanged.
        /// </summary>
        public Fan[] Fans
        {
            get
            {
                Fan[] fans = null;
                hardwareAssetInternal.GetFanInfo(ref fans);
                return fans;
            }
        }

        /// <summary>
        /// Reads through GetPowerSupplyInfo and returns a PowerSupply array, with the same null
        /// handling as the other arrays.
        /// </summary>
        public PowerSupply[] PowerSupplies
        {
            get
            {
                PowerSupply[] powerSupplies = null;
                hardwareAssetInternal.GetPowerSupplyInfo(ref powerSupplies);
                return powerSupplies;
            }
        }
        
        /// <summary>
        /// Passed straight to the backend; the two flags have whatever meaning that backend gives
        /// them.
        /// </summary>
        public void SetUpdateMediaDeviceTableState(bool enable, bool isPersistent)
        {
            // Returns nothing and keeps no record of the two flags, so this class cannot report
            // the current state afterwards. Any exception thrown by the backend reaches the caller
            // unchanged.
            hardwareAssetInternal.SetUpdateMediaDeviceTableState(enable, isPersistent);
        }
        #endregion // IHardwareAsset Members

        #region Common
        /// <summary>
        /// Depends only on guidString and touches no field, so the same input gives the same output
        /// on any instance. Surrounding braces are not removed: "{" plus 32 hex digits plus "}"
        /// leaves 34 characters, so 17 bytes come out. Byte 0 is parsed from the brace and the
        /// first digit and stays zero, and every later pair is shifted by one character from where
        /// the digits would otherwise pair.
        /// </summary>
        public byte[] ConvertGUIDStringToByteArray(string guidString)
        {
            // Hyphens are stripped first so every pair of characters is one byte;
            // "12345678-9abc-..." becomes "123456789abc..." and byte 0 is parsed from "12". The
            // 36-character textual GUID form leaves 32 hex digits, which gives a 16-byte array.
            string guidNoHypenString = guidString.Replace("-", "");
            // An odd count of hex digits drops the last digit, because the length is divided by
            // two and rounded down. A null string throws on Replace, and an empty string yields an
            // empty array.
            byte[] bytes = new byte[guidNoHypenString.Length / 2];
            // Substring never runs past the end, because the last pair starts at (bytes.Length -
            // 1) * 2 and bytes.Length * 2 is at most the string length; for 33 characters, 16
            // pairs are read, the last from indexes 30 and 31. AllowHexSpecifier accepts upper and
            // lower case digits but no "0x" prefix, sign or spaces, so "9A" and "9a" both give
            // 154.
            for (int i = 0; i < bytes.Length; i++)
            {
                // TryParse is not checked: a pair that is not hex leaves that byte at zero with no
                // error raised. Bytes come out in text order, which is not the mixed-endian layout
                // that Guid.ToByteArray produces.
                byte.TryParse(guidNoHypenString.Substring(i * 2, 2), NumberStyles.AllowHexSpecifier, null, out bytes[i]);
            }
            // A new array is allocated on each call, so a caller may change it without affecting
            // any later result.
            return bytes;
        }

        /// <summary>
        /// Reads a string of single-byte characters from a raw record, starting at begin, and stops
        /// at the first zero byte. The size value is added to begin as an offset, so it marks the
        /// last index read, not a count.
        /// </summary>
        public string ConvertToString(byte[] data, int begin, CommonAssetSize end)
        {
            // Characters are collected one at a time and turned into a string once at the end. A
            // null data array throws when the loop tests data.Length, unless (int)end is negative;
            // then the first test already fails and an empty string comes back. A negative begin
            // passes both tests and throws on the index.
            StringBuilder sb = new StringBuilder();
            // The bound is inclusive, so up to (int)end + 1 bytes are read. With begin = 4 and end
            // = 8, indexes 4 through 12 are read, nine bytes. The data.Length check stops an
            // overrun on a short buffer, and a begin at or past the end returns an empty string.
            for (int i = begin; i <= (begin + (int)end) && i < data.Length; i++)
            {
                // A zero byte ends the text even if later bytes inside the range are non-zero, so
                // bytes 65, 66, 0, 67 give "AB". A zero at begin itself gives an empty string.
                if (data[i] == 0)
                {
                    break;
                }
                // Convert.ToChar maps each byte straight to the UTF-16 code point of the same
                // value. Bytes above 127 become Latin-1 characters, not decoded text.
                sb.Append(Convert.ToChar(data[i]));
            }

            // No trimming is done, so trailing spaces inside the range are kept; only a zero byte,
            // the computed bound or the array end stops the text.
            return sb.ToString();
               
        }

        /// <summary>
        /// Integer overload of the same reader. The same inclusive bound applies, so end is an
        /// offset from begin and up to end + 1 bytes are read.
        /// </summary>
        public string ConvertToString(byte[] data, int begin, int end)
        {
            // The body repeats the CommonAssetSize overload line for line, so passing (int)x here
            // gives the same string as passing x there. A change to either loop must be copied to
            // the other to keep that true.
            StringBuilder sb = new StringBuilder();
            // An end of 0 reads at most the single byte at begin, and a negative end fails the
            // first test at once and returns an empty string. With begin = 10, end = 3 and a
            // 12-byte array, indexes 10 and 11 are read, and 12 and 13 are cut off by the length
            // test.
            for (int i = begin; i <= (begin + end) && i < data.Length; i++)
            {
                if (data[i] == 0)
                {
                    break;
                }
                // As in the other overload, no Encoding is applied, so a UTF-8 record holding
                // bytes 195, 169 gives two characters here, not one decoded character.
                sb.Append(Convert.ToChar(data[i]));
            }

            return sb.ToString();

        }

        #endregion

        #region Convert to enums
        /// <summary>
        /// Maps the numeric processor status reported by the firmware to the library enum. Zero and
        /// any value outside 1 to 5 give Unknown.
        /// </summary>
        public Processor.ProcessorStatus ProcessorStatusFromInt(int value)
        {
            // Each case returns at once, so there is no fall-through and nothing is shared between
            // calls; the mapping is a pure lookup with no dependence on the instance or its
            // backend.
            switch (value)
            {
                case 1:
                    {
                        return Processor.ProcessorStatus.Enabled;
                    }
                case 2:
                    {
                        return Processor.ProcessorStatus.DisabledByUser;
                    }
                case 3:
                    {
                        return Processor.ProcessorStatus.DisabledByBIOS;
                    }
                case 4:
                    {
                        return Processor.ProcessorStatus.Idle;
                    }
                case 5:
                    {
                        return Processor.ProcessorStatus.Other;
                    }
                // Case 0 shares the default body, so an explicit 0 and any unlisted code produce
                // the same member and cannot be told apart afterwards.
                case 0:
                default:
                    {
                        return Processor.ProcessorStatus.Unknown;
                    }
            }
        }
        /// <summary>
        /// Maps the numeric processor family code to the library enum. Codes that are not listed
        /// fall back to Other, not Unknown, while code 2 maps to Unknown explicitly.
        /// </summary>
        public Processor.ProcessorFamily ProcessorFamilyFromInt(int value)
        {
            // Codes are listed in ascending order with gaps, and every gap goes to the default:
            // 22, 23, 44 to 47, 190, 220 and 240 to 249 are some of the codes that give Other.
            // Because code 1 gives Other too, a caller cannot tell from the result whether the
            // firmware sent 1 or an unlisted code.
            switch (value)
            {
                case 1:
                    {
                        return Processor.ProcessorFamily.Other;
                    }
                case 2:
                    {
                        // Zero has no case in this mapper, so 0 gives Other, while
                        // ProcessorStatusFromInt gives Unknown for 0; here only 2 reaches Unknown.
                        return Processor.ProcessorFamily.Unknown;
                    }
                case 3:
                    {
                        return Processor.ProcessorFamily.Intel_8086;
                    }
                case 4:
                    {
                        return Processor.ProcessorFamily.Intel_80286;
                    }
                case 5:
                    {
                        return Processor.ProcessorFamily.Intel_386;
                    }
                case 6:
                    {
                        return Processor.ProcessorFamily.Intel_486;
                    }
                case 7:
                    {
                        return Processor.ProcessorFamily.Intel_8087;
                    }
                case 8:
                    {
                        return Processor.ProcessorFamily.Intel_80287;
                    }
                case 9:
                    {
                        return Processor.ProcessorFamily.Intel_80387;
                    }
                case 10:
                    {
                        return Processor.ProcessorFamily.Intel_80487;
                    }
                case 11:
                    {
                        return Processor.ProcessorFamily.Intel_Pentium_processor;
                    }
                case 12:
                    {
                        return Processor.ProcessorFamily.Pentium_Pro_processor;
                    }
                case 13:
                    {
                        return Processor.ProcessorFamily.Pentium_II_processor;
                    }
                case 14:
                    {
                        return Processor.ProcessorFamily.Pentium_processor_with_MMX_technology;
                    }
                case 15:
                    {
                        return Processor.ProcessorFamily.Intel_Celeron_processor;
                    }
                case 16:
                    {
                        return Processor.ProcessorFamily.Pentium_II_Xeon_processor;
                    }
                case 17:
                    {
                        return Processor.ProcessorFamily.Pentium_III_processor;
                    }
                case 18:
                    {
                        return Processor.ProcessorFamily.M1_Family;
                    }
                case 19:
                    {
                        return Processor.ProcessorFamily.M2_Family;
                    }
                case 20:
                    {
                        return Processor.ProcessorFamily.Intel_Celeron_M_processor;
                    }
                case 21:
                    {
                        return Processor.ProcessorFamily.Intel_Pentium_4_HT_processor;
                    }
                case 24:
                    {
                        return Processor.ProcessorFamily.AMD_Duron_Processor_Family;
                    }
                case 25:
                    {
                        return Processor.ProcessorFamily.K5_Family;
                    }
                case 26:
                    {
                        return Processor.ProcessorFamily.K6_Family;
                    }
                case 27:
                    {
                        return Processor.ProcessorFamily.K6_2;
                    }
                case 28:
                    {
                        return Processor.ProcessorFamily.K6_3;
                    }
                case 29:
                    {
                        return Processor.ProcessorFamily.AMD_Athlon_Processor_Family;
                    }
                case 30:
                    {
                        return Processor.ProcessorFamily.AMD29000_Family;
                    }
                case 31:
                    {
                        return Processor.ProcessorFamily.K6_2_plus;
                    }
                // Codes 32 and 38 both map to Power_PC_x704.
                case 32:
                    {
                        return Processor.ProcessorFamily.Power_PC_x704;
                    }
                case 33:
                    {
                        return Processor.ProcessorFamily.Power_PC_601;
                    }
                case 34:
                    {
                        return Processor.ProcessorFamily.Power_PC_603;
                    }
                case 35:
                    {
                        return Processor.ProcessorFamily.Power_PC_603_plus;
                    }
                case 36:
                    {
                        return Processor.ProcessorFamily.Power_PC_604;
                    }
                case 37:
                    {
                        return Processor.ProcessorFamily.Power_PC_620;
                    }
                case 38:
                    {
                        return Processor.ProcessorFamily.Power_PC_x704;
                    }
                case 39:
                    {
                        return Processor.ProcessorFamily.Power_PC_750;
                    }
                case 40:
                    {
                        return Processor.ProcessorFamily.Intel_Core_Duo_processor;
                    }
                case 41:
                    {
                        return Processor.ProcessorFamily.Intel_Core_Duo_mobile_processor;
                    }
                case 42:
                    {
                        return Processor.ProcessorFamily.Intel_Core_Solo_processor;
                    }
                case 43:
                    {
                        return Processor.ProcessorFamily.Intel_Atom_processor;
                    }
                case 48:
                    {
                        return Processor.ProcessorFamily.Alpha_Family;
                    }
                case 49:
                    {
                        return Processor.ProcessorFamily.Alpha_21064;
                    }
                case 50:
                    {
                        return Processor.ProcessorFamily.Alpha_21066;
                    }
                case 51:
                    {
                        return Processor.ProcessorFamily.Alpha_21164;
                    }
                case 52:
                    {
                        return Processor.ProcessorFamily.Alpha_21164PC;
                    }
                case 53:
                    {
                        return Processor.ProcessorFamily.Alpha_21164a;
                    }
                case 54:
                    {
                        return Processor.ProcessorFamily.Alpha_21264;
                    }
                case 55:
                    {
                        return Processor.ProcessorFamily.Alpha_21364;
                    }
                case 56:
                    {
                        return Processor.ProcessorFamily.AMD_Turion_II_Ultra_Dual_Core_Mobile_M_Processor_Family;
                    }
                case 57:
                    {
                        return Processor.ProcessorFamily.AMD_Turion_II_Dual_Core_Mobile_M_Processor_Family;
                    }
                case 58:
                    {
                        return Processor.ProcessorFamily.AMD_Athlon_II_Dual_Core_M_Processor_Family;
                    }
                case 59:
                    {
                        return Processor.ProcessorFamily.AMD_Opteron_6100__Series_Processor;
                    }
                case 60:
                    {
                        return Processor.ProcessorFamily.AMD_Opteron_4100__Series_Processor;
                    }
                case 64:
                    {
                        return Processor.ProcessorFamily.MIPS_Family;
                    }
                case 65:
                    {
                        return Processor.ProcessorFamily.MIPS_R4000;
                    }
                case 66:
                    {
                        return Processor.ProcessorFamily.MIPS_R4200;
                    }
                case 67:
                    {
                        return Processor.ProcessorFamily.MIPS_R4400;
                    }
                case 68:
                    {
                        return Processor.ProcessorFamily.MIPS_R4600;
                    }
                case 69:
                    {
                        return Processor.ProcessorFamily.MIPS_R10000;
                    }
                // Codes 70 to 79 have no case, so they give Other before this block starts at 80.
                case 80:
                    {
                        return Processor.ProcessorFamily.SPARC_Family;
                    }
                case 81:
                    {
                        return Processor.ProcessorFamily.SuperSPARC;
                    }
                case 82:
                    {
                        return Processor.ProcessorFamily.microSPARC_II;
                    }
                case 83:
                    {
                        return Processor.ProcessorFamily.microSPARC_IIep;
                    }
                case 84:
                    {
                        return Processor.ProcessorFamily.UltraSPARC;
                    }
                case 85:
                    {
                        return Processor.ProcessorFamily.UltraSPARC_II;
                    }
                case 86:
                    {
                        return Processor.ProcessorFamily.UltraSPARC_IIi;
                    }
                case 87:
                    {
                        return Processor.ProcessorFamily.UltraSPARC_III;
                    }
                case 88:
                    {
                        return Processor.ProcessorFamily.UltraSPARC_IIIi;
                    }
                // Codes 89 to 95 have no case and give Other; 88 is the last code of the block
                // above.
                case 96:
                    {
                        return Processor.ProcessorFamily._68040_Family;
                    }
                case 97:
                    {
                        return Processor.ProcessorFamily._68xxx;
                    }
                case 98:
                    {
                        return Processor.ProcessorFamily._68000;
                    }
                case 99:
                    {
                        return Processor.ProcessorFamily._68010;
                    }
                case 100:
                    {
                        return Processor.ProcessorFamily._68020;
                    }
                case 101:
                    {
                        return Processor.ProcessorFamily._68030;
                    }
                case 112:
                    {
                        return Processor.ProcessorFamily.Hobbit_Family;
                    }
                case 120:
                    {
                        return Processor.ProcessorFamily.Crusoe_TM5000_Family;
                    }
                case 121:
                    {
                        return Processor.ProcessorFamily.Crusoe_TM3000_Family;
                    }
                case 122:
                    {
                        return Processor.ProcessorFamily.Efficeon_TM8000_Family;
                    }
                // Code 129 has no case, so it falls to Other between the entry at 128 and the one
                // at 130.
                case 128:
                    {
                        return Processor.ProcessorFamily.Weitek;
                    }
                case 130:
                    {
                        return Processor.ProcessorFamily.Itanium_processor;
                    }
                case 131:
                    {
                        return Processor.ProcessorFamily.AMD_Athlon_64_Processor_Family;
                    }
                case 132:
                    {
                        return Processor.ProcessorFamily.AMD_Opteron_Processor_Family;
                    }
                case 133:
                    {
                        return Processor.ProcessorFamily.AMD_Sempron_Processor_Family;
                    }
                // Codes 134 and 137 both map to AMD_Turion_64_X2_Mobile_Technology, and codes 135
                // and 138 both map to Quad_Core_AMD_Opteron_Processor_Family. A reverse lookup
                // from these enum values therefore cannot tell the two codes apart.
                case 134:
                    {
                        return Processor.ProcessorFamily.AMD_Turion_64_X2_Mobile_Technology;
                    }
                case 135:
                    {
                        return Processor.ProcessorFamily.Quad_Core_AMD_Opteron_Processor_Family;
                    }
                case 136:
                    {
                        return Processor.ProcessorFamily.AMD_Athlon_64_X2_Dual_Core_Processor_Family;
                    }
                case 137:
                    {
                        return Processor.ProcessorFamily.AMD_Turion_64_X2_Mobile_Technology;
                    }
                case 138:
                    {
                        return Processor.ProcessorFamily.Quad_Core_AMD_Opteron_Processor_Family;
                    }
                case 139:
                    {
                        return Processor.ProcessorFamily.Third_Generation_AMD_Opteron_Processor_Family;
                    }
                case 140:
                    {
                        return Processor.ProcessorFamily.AMD_Phenom_FX_Quad_Core_Processor_Family;
                    }
                case 141:
                    {
                        return Processor.ProcessorFamily.AMD_Phenom_X4_Quad_Core_Processor_Family;
                    }
                case 142:
                    {
                        return Processor.ProcessorFamily.AMD_Phenom_X2_Dual_Core_Processor_Family;
                    }
                case 143:
                    {
                        return Processor.ProcessorFamily.AMD_Athlon_X2_Dual_Core_Processor_Family;
                    }
                case 144:
                    {
                        return Processor.ProcessorFamily.PA_RISC_Family;
                    }
                case 145:
                    {
                        return Processor.ProcessorFamily.PA_RISC_8500;
                    }
                case 146:
                    {
                        return Processor.ProcessorFamily.PA_RISC_8000;
                    }
                case 147:
                    {
                        return Processor.ProcessorFamily.PA_RISC_7300LC;
                    }
                case 148:
                    {
                        return Processor.ProcessorFamily.PA_RISC_7200;
                    }
                case 149:
                    {
                        return Processor.ProcessorFamily.PA_RISC_7100LC;
                    }
                case 150:
                    {
                        return Processor.ProcessorFamily.PA_RISC_7100;
                    }
                // Codes 151 to 159 give Other; 150 is the last code of the block above.
                case 160:
                    {
                        return Processor.ProcessorFamily.V30_Family;
                    }
                case 161:
                    {
                        return Processor.ProcessorFamily.Quad_Core_Intel_Xeon_processor_3200_Series;
                    }
                case 162:
                    {
                        return Processor.ProcessorFamily.Dual_Core_Intel_Xeon_processor_3000_Series;
                    }
                case 163:
                    {
                        return Processor.ProcessorFamily.Quad_Core_Intel_Xeon_processor_5300_Series;
                    }
                case 164:
                    {
                        return Processor.ProcessorFamily.Dual_Core_Intel_Xeon_processor_5000_Series;
                    }
                case 165:
                    {
                        return Processor.ProcessorFamily.Dual_Core_Intel_Xeon_processor_5100_Series;
                    }
                case 166:
                    {
                        return Processor.ProcessorFamily.Dual_Core_Intel_Xeon_processor_LV;
                    }
                case 167:
                    {
                        return Processor.ProcessorFamily.Dual_Core_Intel_Xeon_processor_ULV;
                    }
                case 168:
                    {
                        return Processor.ProcessorFamily.Dual_Core_Intel_Xeon_processor_7100__Series;
                    }
                case 169:
                    {
                        return Processor.ProcessorFamily.Quad_Core_Intel_Xeon_processor_5400__Series;
                    }
                case 170:
                    {
                        return Processor.ProcessorFamily.Quad_Core_Intel_Xeon_processor;
                    }
                case 171:
                    {
                        return Processor.ProcessorFamily.Dual_Core_Intel_Xeon_processor_5200__Series;
                    }
                case 172:
                    {
                        return Processor.ProcessorFamily.Dual_Core_Intel_Xeon_processor_7200__Series;
                    }
                case 173:
                    {
                        return Processor.ProcessorFamily.Quad_Core_Intel_Xeon_processor_7300__Series;
                    }
                case 174:
                    {
                        return Processor.ProcessorFamily.Quad_Core_Intel_Xeon_processor_7400__Series;
                    }
                case 175:
                    {
                        return Processor.ProcessorFamily.Multi_Core_Intel_Xeon_processor_7400__Series;
                    }
                case 176:
                    {
                        return Processor.ProcessorFamily.Pentium_III_Xeon_processor;
                    }
                case 177:
                    {
                        return Processor.ProcessorFamily.Pentium_III_Processor_with_Intel_SpeedStep_Technology;
                    }
                case 178:
                    {
                        return Processor.ProcessorFamily.Pentium_4_Processor;
                    }
                case 179:
                    {
                        return Processor.ProcessorFamily.Intel_Xeon_processor;
                    }
                case 180:
                    {
                        return Processor.ProcessorFamily.AS400_Family;
                    }
                case 181:
                    {
                        return Processor.ProcessorFamily.Intel_Xeon_processor_MP;
                    }
                case 182:
                    {
                        return Processor.ProcessorFamily.AMD_Athlon_XP_Processor_Family;
                    }
                case 183:
                    {
                        return Processor.ProcessorFamily.AMD_Athlon_MP_Processor_Family;
                    }
                case 184:
                    {
                        return Processor.ProcessorFamily.Intel_Itanium_2_processor;
                    }
                case 185:
                    {
                        return Processor.ProcessorFamily.Intel_Pentium_M_processor;
                    }
                case 186:
                    {
                        return Processor.ProcessorFamily.Intel_Celeron_D_processor;
                    }
                case 187:
                    {
                        return Processor.ProcessorFamily.Intel_Pentium_D_processor;
                    }
                case 188:
                    {
                        return Processor.ProcessorFamily.Intel_Pentium_Processor_Extreme_Edition;
                    }
                // The member returned for 189 and the one returned for 42 differ only in the
                // letter case of their last word. C# treats them as separate enum members, so
                // results for 42 and 189 never compare equal.
                case 189:
                    {
                        return Processor.ProcessorFamily.Intel_Core_Solo_Processor;
                    }
                case 191:
                    {
                        return Processor.ProcessorFamily.Intel_Core_2_Duo_Processor;
                    }
                case 192:
                    {
                        return Processor.ProcessorFamily.Intel_Core_2_Solo_processor;
                    }
                case 193:
                    {
                        return Processor.ProcessorFamily.Intel_Core_2_Extreme_processor;
                    }
                case 194:
                    {
                        return Processor.ProcessorFamily.Intel_Core_2_Quad_processor;
                    }
                case 195:
                    {
                        return Processor.ProcessorFamily.Intel_Core_2_Extreme_mobile_processor;
                    }
                case 196:
                    {
                        return Processor.ProcessorFamily.Intel_Core_2_Duo_mobile_processor;
                    }
                case 197:
                    {
                        return Processor.ProcessorFamily.Intel_Core_2_Solo_mobile_processor;
                    }
                case 198:
                    {
                        return Processor.ProcessorFamily.Intel_Core_i7_processor;
                    }
                case 199:
                    {
                        return Processor.ProcessorFamily.Dual_Core_Intel_Celeron_processor;
                    }
                case 200:
                    {
                        return Processor.ProcessorFamily.IBM390_Family;
                    }
                case 201:
                    {
                        return Processor.ProcessorFamily.G4;
                    }
                case 202:
                    {
                        return Processor.ProcessorFamily.G5;
                    }
                case 203:
                    {
                        return Processor.ProcessorFamily.ESA_390_G6;
                    }
                case 204:
                    {
                        return Processor.ProcessorFamily.z_Architecturbase;
                    }
                case 205:
                    {
                        return Processor.ProcessorFamily.Intel_Core_i5_processor;
                    }
                case 206:
                    {
                        return Processor.ProcessorFamily.Intel_Core_i3_processor;
                    }
                // Codes 207 to 209 have no case and give Other; 206 is the last code before this
                // block.
                case 210:
                    {
                        return Processor.ProcessorFamily.VIA_C7_M_Processor_Family;
                    }
                case 211:
                    {
                        return Processor.ProcessorFamily.VIA_C7_D_Processor_Family;
                    }
                case 212:
                    {
                        return Processor.ProcessorFamily.VIA_C7_Processor_Family;
                    }
                case 213:
                    {
                        return Processor.ProcessorFamily.VIA_Eden_Processor_Family;
                    }
                case 214:
                    {
                        return Processor.ProcessorFamily.Multi_Core_Intel_Xeon_processor;
                    }
                case 215:
                    {
                        return Processor.ProcessorFamily.Dual_Core_Intel_Xeon_processor_3xxx_Series;
                    }
                case 216:
                    {
                        return Processor.ProcessorFamily.Quad_Core_Intel_Xeon_processor_3xxx_Series;
                    }
                case 217:
                    {
                        return Processor.ProcessorFamily.VIA_Nano_Processor_Family;
                    }
                case 218:
                    {
                        return Processor.ProcessorFamily.Dual_Core_Intel_Xeon_processor_5xxx_Series;
                    }
                case 219:
                    {
                        return Processor.ProcessorFamily.Quad_Core_Intel_Xeon_processor_5xxx_Series;
                    }
                case 221:
                    {
                        return Processor.ProcessorFamily.Dual_Core_Intel_Xeon_processor_7xxx_Series;
                    }
                case 222:
                    {
                        return Processor.ProcessorFamily.Quad_Core_Intel_Xeon_processor_7xxx_Series;
                    }
                case 223:
                    {
                        return Processor.ProcessorFamily.Multi_Core_Intel_Xeon_processor_7xxx_Series;
                    }
                case 224:
                    {
                        return Processor.ProcessorFamily.Multi_Core_Intel_Xeon_processor_3400_Series;
                    }
                // Codes 225 to 229 have no case and give Other; 224 is the last code before this
                // block.
                case 230:
                    {
                        return Processor.ProcessorFamily.Embedded_AMD_Opteron_Quad_Processor_Family;
                    }
                case 231:
                    {
                        return Processor.ProcessorFamily.AMD_Phenom_Triple_Processor_Family;
                    }
                case 232:
                    {
                        return Processor.ProcessorFamily.AMD_Turion_Ultra_Dual_Mobile_Processor_Family;
                    }
                case 233:
                    {
                        return Processor.ProcessorFamily.AMD_Turion_Dual_Mobile_Processor_Family;
                    }
                case 234:
                    {
                        return Processor.ProcessorFamily.AMD_Athlon_Dual_Processor_Family;
                    }
                case 235:
                    {
                        return Processor.ProcessorFamily.AMD_Sempron_SI_Processor_Family;
                    }
                case 236:
                    {
                        return Processor.ProcessorFamily.AMD_Phenom_II_Processor_Family;
                    }
                case 237:
                    {
                        return Processor.ProcessorFamily.AMD_Athlon_II_Processor_Family;
                    }
                case 238:
                    {
                        return Processor.ProcessorFamily.Six_Core_AMD_Opteron_Processor_Family;
                    }
                case 239:
                    {
                        return Processor.ProcessorFamily.AMD_Sempron_M_Processor_Family;
                    }
                case 250:
                    {
                        return Processor.ProcessorFamily.i860;
                    }
                case 251:
                    {
                        return Processor.ProcessorFamily.i960;
                    }
                // The codes from 260 up do not fit in a byte, so the parameter is int and callers
                // must not narrow the value before the call.
                case 260:
                    {
                        return Processor.ProcessorFamily.SH_3;
                    }
                case 261:
                    {
                        return Processor.ProcessorFamily.SH_4;
                    }
                // Codes 262 to 279 give Other, as do the gaps between the remaining cases up to
                // 500.
                case 280:
                    {
                        return Processor.ProcessorFamily.ARM;
                    }
                case 281:
                    {
                        return Processor.ProcessorFamily.StrongARM;
                    }
                case 300:
                    {
                        return Processor.ProcessorFamily._6x86;
                    }
                case 301:
                    {
                        return Processor.ProcessorFamily.MediaGX;
                    }
                case 302:
                    {
                        return Processor.ProcessorFamily.MII;
                    }
                case 320:
                    {
                        return Processor.ProcessorFamily.WinChip;
                    }
                case 350:
                    {
                        return Processor.ProcessorFamily.DSP;
                    }
                // 500 is the highest listed code; anything above it, and every negative value,
                // returns Other through the default.
                case 500:
                    {
                        return Processor.ProcessorFamily.Video_Processor;
                    }
                default:
                    {
                        return Processor.ProcessorFamily.Other;
                    }
            }
        }
        /// <summary>
        /// Maps the numeric processor socket or upgrade code to the library enum. Code 1, code 0
        /// and any code that is not listed give Other, while code 2 gives Unknown.
        /// </summary>
        public Processor.ProcessorUpgrade ProcessorUpgradeFromInt(int value)
        {
            // The listed cases run without gaps from 2 to 24, so apart from 1, only a value below
            // 1 or above 24 reaches Other; 25 already does.
            switch (value)
            {
                case 2:
                    {
                        return Processor.ProcessorUpgrade.Unknown;
                    }
                case 3:
                    {
                        return Processor.ProcessorUpgrade.DaughterBoard;
                    }
                case 4:
                    {
                        return Processor.ProcessorUpgrade.ZIF_Socket;
                    }
                case 5:
                    {
                        return Processor.ProcessorUpgrade.Replacement_Piggyback;
                    }
                // Code 6 gives None, a member distinct from both Unknown (code 2) and Other, so
                // these three results stay distinguishable to the caller.
                case 6:
                    {
                        return Processor.ProcessorUpgrade.None;
                    }
                case 7:
                    {
                        return Processor.ProcessorUpgrade.LIF_Socket;
                    }
                case 8:
                    {
                        return Processor.ProcessorUpgrade.Slot_1;
                    }
                case 9:
                    {
                        return Processor.ProcessorUpgrade.Slot_2;
                    }
                case 10:
                    {
                        return Processor.ProcessorUpgrade.Socket_370_Pin;
                    }
                case 11:
                    {
                        return Processor.ProcessorUpgrade.Slot_A;
                    }
                case 12:
                    {
                        return Processor.ProcessorUpgrade.Slot_M;
                    }
                case 13:
                    {
                        return Processor.ProcessorUpgrade.Socket_423;
                    }
                case 14:
                    {
                        return Processor.ProcessorUpgrade.Socket_A;
                    }
                case 15:
                    {
                        return Processor.ProcessorUpgrade.Socket_478;
                    }
                case 16:
                    {
                        return Processor.ProcessorUpgrade.Socket_754;
                    }
                case 17:
                    {
                        return Processor.ProcessorUpgrade.Socket_940;
                    }
                case 18:
                    {
                        return Processor.ProcessorUpgrade.Socket_939;
                    }
                case 19:
                    {
                        return Processor.ProcessorUpgrade.Socket_mPGA604;
                    }
                case 20:
                    {
                        return Processor.ProcessorUpgrade.Socket_LGA771;
                    }
                case 21:
                    {
                        return Processor.ProcessorUpgrade.Socket_LGA775;
                    }
                case 22:
                    {
                        return Processor.ProcessorUpgrade.Socket_S1;
                    }
                case 23:
                    {
                        return Processor.ProcessorUpgrade.Socket_AM2;
                    }
                case 24:
                    {
                        return Processor.ProcessorUpgrade.Socket_F;
                    }
                // Case 1 shares the default body, so an explicit Other code and a code this switch
                // does not know give the same member.
                case 1:
                default:
                    {
                        return Processor.ProcessorUpgrade.Other;
                    }
            }
        }

        /// <summary>
        /// Maps the numeric memory form factor code to the library enum. Code 2 has no case, so it
        /// falls to the default, Unknown, as do 0 and any value above 15.
        /// </summary>
        public MemoryModule.FormFactorEnum FormFactorEnumFromInt(int value)
        {
            // The default here is Unknown, unlike ProcessorFamilyFromInt and
            // ProcessorUpgradeFromInt, where unlisted codes give Other. A change to any default
            // must therefore be judged per mapper, not copied across.
            switch (value)
            {
                case 1:
                    {
                        return MemoryModule.FormFactorEnum.Other;
                    }
                case 3:
                    {
                        return MemoryModule.FormFactorEnum.SIMM;
                    }
                case 4:
                    {
                        return MemoryModule.FormFactorEnum.SIP;
                    }
                case 5:
                    {
                        return MemoryModule.FormFactorEnum.CHIP;
                    }
                case 6:
                    {
                        return MemoryModule.FormFactorEnum.DIP;
                    }
                case 7:
                    {
                        return MemoryModule.FormFactorEnum.ZIP;
                    }
                case 8:
                    {
                        return MemoryModule.FormFactorEnum.Proprietary;
                    }
                case 9:
                    {
                        return MemoryModule.FormFactorEnum.DIMM;
                    }
                case 10:
                    {
                        return MemoryModule.FormFactorEnum.TSOP;
                    }
                case 11:
                    {
                        return MemoryModule.FormFactorEnum.RowOfChips;
                    }
                case 12:
                    {
                        return MemoryModule.FormFactorEnum.RIMM;
                    }
                case 13:
                    {
                        return MemoryModule.FormFactorEnum.SODIMM;
                    }
                case 14:
                    {
                        return MemoryModule.FormFactorEnum.SRIMM;
                    }
                case 15:
                    {
                        return MemoryModule.FormFactorEnum.FB_DIMM;
                    }
                default:
                    {
                        return MemoryModule.FormFactorEnum.Unknown;
                    }
            }
        }

        /// <summary>
        /// Maps the memory type numbering used on the WS-Management path. Zero and any unlisted
        /// value give Unknown. This numbering differs from the one in MemoryTypeEOIEnumFromInt, so
        /// the two mappers are not interchangeable.
        /// </summary>
        public MemoryModule.MemoryType MemoryTypeEnumFromInt(int value)
        {
            // Every code from 0 to 25 has its own case, so only negative values and values above
            // 25 reach the default.
            switch (value)
            {
                case 0:
                    {
                        return MemoryModule.MemoryType.Unknown;
                    }
                case 1:
                    {
                        return MemoryModule.MemoryType.Other;
                    }
                case 2:
                    {
                        return MemoryModule.MemoryType.DRAM;
                    }
                case 3:
                    {
                        return MemoryModule.MemoryType.Synchronous_DRAM;
                    }
                case 4:
                    {
                        return MemoryModule.MemoryType.Cache_DRAM;
                    }
                case 5:
                    {
                        return MemoryModule.MemoryType.EDO;
                    }
                case 6:
                    {
                        return MemoryModule.MemoryType.EDRAM;
                    }
                case 7:
                    {
                        return MemoryModule.MemoryType.VRAM;
                    }
                case 8:
                    {
                        return MemoryModule.MemoryType.SRAM;
                    }
                case 9:
                    {
                        return MemoryModule.MemoryType.RAM;
                    }
                case 10:
                    {
                        return MemoryModule.MemoryType.ROM;
                    }
                case 11:
                    {
                        return MemoryModule.MemoryType.FLASH;
                    }
                case 12:
                    {
                        return MemoryModule.MemoryType.EEPROM;
                    }
                case 13:
                    {
                        return MemoryModule.MemoryType.FEPROM;
                    }
                case 14:
                    {
                        return MemoryModule.MemoryType.EPROM;
                    }
                case 15:
                    {
                        return MemoryModule.MemoryType.CDRAM;
                    }
                case 16:
                    {
                        return MemoryModule.MemoryType.ThreeD_RAM;
                    }
                case 17:
                    {
                        return MemoryModule.MemoryType.SDRAM;
                    }
                case 18:
                    {
                        return MemoryModule.MemoryType.SGRAM;
                    }
                case 19:
                    {
                        return MemoryModule.MemoryType.RDRAM;
                    }
                case 20:
                    {
                        return MemoryModule.MemoryType.DDR;
                    }
                case 21:
                    {
                        return MemoryModule.MemoryType.DDR2;
                    }
                case 22:
                    {
                        return MemoryModule.MemoryType.BRAM;
                    }
                // Codes 23 and 24 both map to FB_DIMM.
                case 23:
                    {
                        return MemoryModule.MemoryType.FB_DIMM;
                    }
                case 24:
                    {
                        return MemoryModule.MemoryType.FB_DIMM;
                    }
                case 25:
                    {
                        return MemoryModule.MemoryType.FBD2;
                    }
                // This returns the same member as the explicit case 0, so a result of Unknown
                // cannot show whether the code was 0 or out of range.
                default:
                    {
                        return MemoryModule.MemoryType.Unknown; 
                    }
            }
            
        }
    
        /// <summary>
        /// Maps the memory type numbering used on the EOI path, where 1 is Other and 2 is Unknown.
        /// Unlisted values, including 20 to 23, fall back to Other. Passing a WS-Management code
        /// here gives the wrong type; for example, 20 is DDR on that path but Other here.
        /// </summary>
        public MemoryModule.MemoryType MemoryTypeEOIEnumFromInt(int value)
        {
            // Zero has no case here and gives Other, while the WS-Management mapper gives Unknown
            // for 0. Among listed codes, the two mappers agree only for 1, 24 and 25.
            switch (value)
            {
                case 1:
                    {
                        return MemoryModule.MemoryType.Other;
                    }
                case 2:
                    {
                        return MemoryModule.MemoryType.Unknown;
                    }
                case 3:
                    {
                        return MemoryModule.MemoryType.DRAM;
                    }
                // From here through 19, the same type has a WS-Management code two higher: EOI 4
                // and WS-Management 6 both give EDRAM, and EOI 19 and WS-Management 21 both give
                // DDR2. DRAM breaks the pattern, at 3 here and 2 there.
                case 4:
                    {
                        return MemoryModule.MemoryType.EDRAM;
                    }
                case 5:
                    {
                        return MemoryModule.MemoryType.VRAM;
                    }
                case 6:
                    {
                        return MemoryModule.MemoryType.SRAM;
                    }
                case 7:
                    {
                        return MemoryModule.MemoryType.RAM;
                    }
                case 8:
                    {
                        return MemoryModule.MemoryType.ROM;
                    }
                case 9:
                    {
                        return MemoryModule.MemoryType.FLASH;
                    }
                case 10:
                    {
                        return MemoryModule.MemoryType.EEPROM;
                    }
                case 11:
                    {
                        return MemoryModule.MemoryType.FEPROM;
                    }
                case 12:
                    {
                        return MemoryModule.MemoryType.EPROM;
                    }
                case 13:
                    {
                        return MemoryModule.MemoryType.CDRAM;
                    }
                case 14:
                    {
                        return MemoryModule.MemoryType.ThreeD_RAM;
                    }
                case 15:
                    {
                        return MemoryModule.MemoryType.SDRAM;
                    }
                case 16:
                    {
                        return MemoryModule.MemoryType.SGRAM;
                    }
                case 17:
                    {
                        return MemoryModule.MemoryType.RDRAM;
                    }
                case 18:
                    {
                        return MemoryModule.MemoryType.DDR;
                    }
                case 19:
                    {
                        return MemoryModule.MemoryType.DDR2;
                    }
                // After 19, the next listed code is 24. This mapper never returns
                // Synchronous_DRAM, Cache_DRAM, EDO or BRAM, which only the WS-Management mapper
                // produces.
                case 24:
                    {
                        return MemoryModule.MemoryType.FB_DIMM;
                    }
                case 25:
                    {
                        return MemoryModule.MemoryType.FBD2;
                    }
                // Negative values and values above 25 also land here, so they give Other rather
                // than the Unknown that the WS-Management mapper returns for the same input.
                default:
                    {
                        return MemoryModule.MemoryType.Other;
                    }

            }

        }
        #endregion

        #region IDisposable Members
        /// <summary>
        /// Set only when an EOI backend was disposed. With a WS-Management backend the flag stays
        /// false and a repeat call to Dispose does nothing.
        /// </summary>
        bool _disposed = false;
        /// <summary>
        /// Only the EOI backend is disposed here. The WS-Management backend is never disposed by
        /// this class. The disposing flag is false only if a finalizer calls this method, and in
        /// that case no managed object is touched.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Nothing else in the class reads _disposed, so it guards only this method against a
            // second release of the EOI backend.
            if (_disposed == true)
            {
                return;
            }

            // When disposing is false, the body below is skipped and _disposed keeps its value, so
            // a later Dispose(true) can still release the EOI backend.
            if (disposing == true)
            {
                // Dispose all managed resources.
                if (hardwareAssetInternal is HardwareAssetEOI)
                {
                    ((HardwareAssetEOI)hardwareAssetInternal).Dispose();
                    // Set only after the backend's Dispose returns. If that call throws, the flag
                    // stays false, and a later Dispose call tries the release again.
                    _disposed = true;
                }
            }
            
        }

        /// <summary>
        /// The public entry that IDisposable requires. It forwards with disposing set to true, so
        /// only this path reaches the branch that releases the EOI backend.
        /// </summary>
        public void Dispose()
        {
            // Calling Dispose twice on an EOI-backed object releases the backend once, because the
            // flag set on the first call makes the second return early.
            Dispose(true);
            // Called after Dispose(true) so that the finalizer is suppressed only once cleanup has
            // run. If Dispose throws, the finalizer is still suppressed only if this line is
            // reached.
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
