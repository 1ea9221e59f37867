namespace SynoLor
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;
    using System.Management;
    using System.Runtime.ConstrainedExecution;
    using System.Runtime.InteropServices;
    using System.Security.Principal;
    using System.ServiceProcess;
    using System.Text;
    using System.Threading;
    using SynoLor;
    using Intel.Manageability;
    using Intel.Manageability.ACL;
    using Intel.Manageability.AgentPresence;
    using Intel.Manageability.AlarmClock;
    using Intel.Manageability.Events;
    using Intel.Manageability.Exceptions;
    using Intel.Manageability.PowerPackages;
    using Intel.EVLEVIA.Common.Unsafe;
    using Intel.EVLEVIA.Utils;

    /// <summary>
    /// Static class that encapsulates the instantiation and control of the stubbed or real IEvleviaFwManager instance
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords",
        MessageId = "Evlevia", Justification = "EVLEVIA - Software Based Application; This is a service name")]
    public static class EvleviaFwManagerFactory
    {
        #region Data Members

        /// <summary>
        /// Shared singleton member - Non static constructor, but parallel instantiation is handled through lock instead of relying on BeforeFieldInit
        /// </summary>
        private static volatile IEvleviaFwManager _instance = null;

        /// <summary>
        /// Sync object for protecting singleton access (thread safety)
        /// </summary>
        private static readonly object SyncObject = new object();

        #endregion

        #region Enums and Structs

        /// <summary>
        /// Part of the EVLEVIA machine detection process - provide info about the ME sku brand
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1717:OnlyFlagsEnumsShouldHavePluralNames")]
        [SuppressMessage("SonarQube.CSharp.UnderscoreInEnumName:RefactorThisName", "S2344")]
        private enum AmtBrands
        {
            /// <summary>
            /// EVLEVIA computer cannot have an AMT brand value of "no brand"
            /// </summary>
            NoBrand = 0,
            /// <summary>
            /// AMT has less features in this version - not in use
            /// </summary>
            Full = 1,
            /// <summary>
            /// EVLEVIA computer brand is not exactly supported - not in use
            /// </summary>
            StandardMng = 2,
            /// <summary>
            /// EVLEVIA computer brand is not exactly supported - not in use
            /// </summary>
            L3Mng = 3,
            /// <summary>
            /// AMT has less features in this version - not in use
            /// </summary>
            LocalMng = 4
        }

        /// <summary>
        /// Part of the EVLEVIA machine detection process - provide info about the cpu sku brand
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1717:OnlyFlagsEnumsShouldHavePluralNames")]
        [SuppressMessage("SonarQube.CSharp.UnderscoreInEnumName:RefactorThisName", "S2344")]
        private enum AmtCpuBrands
        {
            /// <summary>
            /// EVLEVIA computer cannot have an uninitialized cpu brand before checking this value
            /// </summary>
            Unidentified = 0,
            /// <summary>
            /// The cpu brand is core - not CPU vendor sku base
            /// </summary>
            Core = 1,
            /// <summary>
            /// The cpu brand is vPro - It can be used for EVLEVIA provisioning
            /// </summary>
            Vpro = 2,
            /// <summary>
            /// Not supported - pre EVLEVIA era (<=QS77) - not in use
            /// </summary>
            Pentium = 3,
            /// <summary>
            /// Not supported - pre EVLEVIA era (<=QS77) - not in use
            /// </summary>
            Celeron = 4,
            /// <summary>
            /// Not supported - pre EVLEVIA era (<=QS77) - not in use
            /// </summary>
            Xeon = 5,
            /// <summary>
            /// Not supported - pre EVLEVIA era (<=QS77) - not in use
            /// </summary>
            Xeon_vpro = 6,
            /// <summary>
            /// Not supported - pre EVLEVIA era (<=QS77) - not in use
            /// </summary>
            type_dont_care = 7
        }

        /// <summary>
        /// Establish what is the provisioning mode (Admin/Client) into the AMT
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1717:OnlyFlagsEnumsShouldHavePluralNames")]
        [SuppressMessage("SonarQube.CSharp.UnderscoreInEnumName:RefactorThisName", "S2344")]
        private enum AmtProvisioningModes
        {
            /// <summary>
            /// The provisioning mode is None what lead to unprovisioning
            /// </summary>
            None = 0,
            /// <summary>
            /// The provisioning mode is Client Control mode which is also known as Enterprise Mode
            /// </summary>
            Enterprise = 1,
            /// <summary>
            /// The provisioning mode is Admin Control mode which is also known as Small Business Mode 
            /// </summary>
            Smb = 2
        }

        /// <summary>
        /// Establish what is the FW state in the process of provisioning (Idle/InProgress/FW Configured) into the AMT
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1717:OnlyFlagsEnumsShouldHavePluralNames")]
        [SuppressMessage("SonarQube.CSharp.UnderscoreInEnumName:RefactorThisName", "S2344")]
        private enum AmtProvisioningStates
        {
            /// <summary>
            /// FW state is before the provisioning process - state Idle
            /// </summary>
            Pre = 0,
            /// <summary>
            /// FW state is in the middle of provisioning process - state InProgress
            /// </summary>
            In = 1,
            /// <summary>
            /// FW is configured what means that the provisioning process has ended
            /// </summary>
            Post = 2
        }

        /// <summary>
        /// Return Status for MEI API
        /// </summary>
        [SuppressMessage("SonarQube.CSharp.UnderscoreInEnumName:RefactorThisName", "S2344")]
        private enum MeiDllStatus
        {
            /// <summary>
            /// Return code for successful action
            /// </summary>
            Success = 0x00000000,
            /// <summary>
            /// Action failed - InvalidParameter
            /// </summary>
            InvalidParameter = 0x00008001,
            /// <summary>
            /// Action failed - MemoryAllocationError
            /// </summary>
            MemoryAllocationError = 0x00008002,
            /// <summary>
            /// Action failed - FwConnectionError
            /// </summary>
            AmtConnectionError = 0x00008003,
            /// <summary>
            /// Action failed - InternalError
            /// </summary>
            AmtInternalError = 0x00008004,
            /// <summary>
            /// Action failed - ReturnMalformedData
            /// </summary>
            AmtReturnMalformedData = 0x00008005,
            /// <summary>
            /// Action failed - ReturnStatusNotFound
            /// </summary>
            AmtReturnStatusNotFound = 0x00008006,
            /// <summary>
            /// Action failed - ReturnStatusNotReady
            /// </summary>
            AmtReturnStatusNotReady = 0x00008007,
            /// <summary>
            /// Action failed - ReturnStatusBlockingComponent
            /// </summary>
            AmtReturnStatusBlockingComponent = 0x00008008,
        }
        
        /// <summary>
        /// Managing interoperability calls to the native MEI Lib
        /// </summary>
        private static class NativeMethods
        {
            /// <summary>
            /// The name of the dll with respect to this architecture
            /// </summary>
            private const string MeiLibDll = ".\\MEILib.dll";

            /// <summary>
            /// MEI API - To retrieve local system account credentials
            /// </summary>
            /// <param name="username">Returned username</param>
            /// <param name="password">Returned password</param>
            /// <returns>Function return Code</returns>
            [DllImport(MeiLibDll, EntryPoint = "MEI_GetLocalSystemAccount")]
            internal static extern uint MEI_GetLocalSystemAccount(StringBuilder username, StringBuilder password);

            /// <summary>
            /// MEI API - To unprovision mei 
            /// </summary>
            /// <param name="provisioningMode">The provisioning mode to unprovision (Eps/Smb)</param>
            /// <returns>Function return Code</returns>
            [DllImport(MeiLibDll, EntryPoint = "MEI_UnProvision")]
            internal static extern uint MEI_UnProvision(uint provisioningMode);

            /// <summary>
            /// MEI API - To check if alarm clock is supported
            /// </summary>
            /// <param name="supported">Returned supported value</param>
            /// <returns>Function return Code</returns>
            [DllImport(MeiLibDll, EntryPoint = "MEI_IsAlarmClockSupported")]
            internal static extern uint MEI_IsAlarmClockSupported(ref bool supported);

            /// <summary>
            /// MEI API - To Get System SKU
            /// </summary>
            /// <param name="sku">System Sku</param>
            /// <param name="cpu">System Cpu</param>
            /// <returns>Function return Code</returns>
            [DllImport(MeiLibDll, EntryPoint = "MEI_GetSystemSku")]
            internal static extern uint MEI_GetSystemSku(ref uint sku, ref uint cpu);

            /// <summary>
            /// MEI API - To Get Fw Provisioning State
            /// </summary>
            /// <param name="state">Fw provisioning State</param>
            /// <returns>Function return Code</returns>
            [DllImport(MeiLibDll, EntryPoint = "MEI_GetProvisioningState")]
            internal static extern uint MEI_GetProvisioningState(ref uint state);

            /// <summary>
            /// MEI API - To Get Major Core Version
            /// </summary>
            /// <param name="majorCoreVersion"> ME Core version</param>
            /// <returns>Function return Code</returns>
            [DllImport(MeiLibDll, EntryPoint = "MEI_GetSystemMajorCoreVersion")]
            internal static extern uint MEI_GetSystemMajorCoreVersion(ref uint majorCoreVersion);

            /// <summary>
            /// MEI API - To Get Fw Provisioning Mode
            /// </summary>
            /// <param name="mode">Provisioning Mode</param>
            /// <returns>Function return Code</returns>
            [DllImport(MeiLibDll, EntryPoint = "MEI_GetProvisioningMode")]
            internal static extern uint MEI_GetProvisioningMode(ref uint mode);

            /// <summary>
            /// MEI API - To Get Heci Version
            /// </summary>
            /// <param name="heciMajorVersion">Heci Version - Major</param>
            /// <param name="heciMinorVersion">Heci Version - Minor</param>
            /// <param name="heciHotfixNumber">Heci Version - Hotfix</param>
            /// <param name="heciBuildNumber">Heci Version - Build</param>
            /// <returns>Function return Code</returns>
            [DllImport(MeiLibDll, EntryPoint = "MEI_GetHeciVersion")]
            internal static extern uint MEI_GetHeciVersion(ref uint heciMajorVersion, ref uint heciMinorVersion, ref uint heciHotfixNumber, ref uint heciBuildNumber);
        }

        #endregion

        /// <summary>
        /// Stub which declares common variables and methods that are used with any functionality regardless the platform
        /// </summary>
        private class BaseFwManager
        {
            #region Data Members

            /// <summary>
            /// One of the Bios SMBIOS structures - provide ME/FW Brand (Fq/STD/Corporate)
            /// </summary>
            protected const int SmbiosIntelOemType130 = 130;

            /// <summary>
            /// One of the Bios SMBIOS structures - provide Vendor Type (vPro/Core)
            /// </summary>
            protected const int SmbiosIntelOemType131 = 131;

            /// <summary>
            /// Bios SMBIOS structure - Marks the SMBIOS end of table 
            /// </summary>
            protected const int SmbiosEndOfTableType = 127;

            /// <summary>
            /// Vpro Version Signature Location in smbios table - Vpro location
            /// </summary>
            protected const int VproSigLocation = 56;

            /// <summary>
            /// Indicates the Size of table to get the Vpro Version
            /// </summary>
            protected const int IntelVproTableSize = 60;

            /// <summary>
            /// Max number of Agents that might be created
            /// </summary>
            protected const int MaxAgents = 16;

            /// <summary>
            /// Max value for a Timeout in Agent
            /// </summary>
            protected const int MaxIdleTimeout = 65535;

            /// <summary>
            /// Retries to get Lms Service status
            /// </summary>
            protected const int CheckForLmsRetries = 10;

            /// <summary>
            /// Lms service name
            /// </summary>
            protected const string LmServiceName = "LMS";

            /// <summary>
            /// Supported Vendors
            /// </summary>
            protected static readonly Dictionary<string, ChipsetSKU> SkuDic = new Dictionary<string, ChipsetSKU>(StringComparer.OrdinalIgnoreCase)
            {
                    {"&DEV_8C4E&", ChipsetSKU.Q87},
                    {"&DEV_8C4F&", ChipsetSKU.QM87},
                    {"&DEV_8C4C&", ChipsetSKU.Q85},
                    {"&DEV_8C50&", ChipsetSKU.B85},
                    {"&DEV_8C4A&", ChipsetSKU.H87},
                    {"&DEV_8C4B&", ChipsetSKU.HM87},
                    {"&DEV_8C41&", ChipsetSKU.MobileSuperSKU},
                    {"&DEV_8C42&", ChipsetSKU.DesktopSuperSKU},
                    {"&DEV_1E47&", ChipsetSKU.Q77},
                    {"&DEV_1E49&", ChipsetSKU.B75},
                    {"&DEV_1E55&", ChipsetSKU.QM77},
                    {"&DEV_1E56&", ChipsetSKU.QS77},
                    {"&DEV_1E57&", ChipsetSKU.HM77},
                    {"&DEV_1E58&", ChipsetSKU.UM77},
                    {"&DEV_9C43&", ChipsetSKU.LPT_Premium},
                    {"&DEV_9C45&", ChipsetSKU.LPT_Mainstream},
                    {"&DEV_1C", ChipsetSKU.CougarPoint}
            };

            /// <summary>
            /// Keys that represent supported vendors
            /// </summary>
            protected static readonly List<string> SkuKeys = new List<string>(SkuDic.Keys);

            /// <summary>
            /// Logger instance
            /// </summary>
            protected static readonly EvleviaLogger Logger = EvleviaLogger.Instance;

            /// <summary>
            /// Timeout in seconds to Retry Lms Service status
            /// </summary>
            protected static readonly TimeSpan CheckForLmsTimeout = TimeSpan.FromSeconds(15);

            #endregion

            #region Enums and Structs

            /// <summary>
            /// Chipset Supported - Acording to the Vid
            /// </summary>
            protected enum ChipsetSKU
            {
                /// <summary>
                /// SKU that represent a Q77 Chipset
                /// </summary>
                Q77 = 0,

                /// <summary>
                /// SKU that represent B75 Chipset
                /// </summary>
                B75 = 1,

                /// <summary>
                /// SKU that represent a QM77 Chipset
                /// </summary>
                QM77 = 2,

                /// <summary>
                /// SKU that represent a HM77 Chipset
                /// </summary>
                HM77 = 3,

                /// <summary>
                ///  SKU that represent a UM77 Chipset
                /// </summary>
                UM77 = 4,

                /// <summary>
                /// SKU that represent a QS77 Chipset
                /// </summary>
                QS77 = 5,

                /// <summary>
                /// SKU that represent a MobileSuperSKU Chipset
                /// </summary>
                MobileSuperSKU = 6,

                /// <summary>
                /// SKU that represent a DesktopSuperSKU Chipset
                /// </summary>
                DesktopSuperSKU = 7,

                /// <summary>
                /// SKU that represent a QM87 Chipset
                /// </summary>
                QM87 = 8,

                /// <summary>
                /// SKU that represent a Q87 Chipset
                /// </summary>
                Q87 = 9,

                /// <summary>
                /// SKU that represent a Q85 Chipset
                /// </summary>
                Q85 = 10,

                /// <summary>
                /// SKU that represent a B85 Chipset
                /// </summary>
                B85 = 11,

                /// <summary>
                /// SKU that represent a H87 Chipset
                /// </summary>
                H87 = 12,

                /// <summary>
                /// SKU that represent a HM87 Chipset
                /// </summary>
                HM87 = 13,

                /// <summary>
                /// SKU that represent a Lynx Point - Premium Chipset
                /// </summary>
                LPT_Premium = 14,

                /// <summary>
                /// SKU that represent a Lynx Point - Mainstream Chipset
                /// </summary>
                LPT_Mainstream = 15,

                /// <summary>
                /// Not Supported - platform is not essencsial evlevia
                /// </summary>
                NotSupported = 16,

                /// <summary>
                /// SKU that indicates the Chipset is a Cougar Point Device
                /// </summary>
                CougarPoint = 17
            }

            /// <summary>
            /// Processor type supported, according with the processor model number, family code and extended model
            /// </summary>
            public enum Core
            {
                /// <summary>
                /// Core i3 Processor
                /// </summary>
                i3,

                /// <summary>
                /// Core i5 Processor
                /// </summary>
                i5,

                /// <summary>
                /// Core i7 Processor
                /// </summary>
                i7,

                /// <summary>
                /// Not supported - pre EVLEVIA era (<=QS77)
                /// </summary>
                LessThani3,

                /// <summary>
                /// Engineering Processor
                /// </summary>
                PreProduction
            }

            /// <summary>
            /// CPU Information structure
            /// </summary>
            public struct CPUInfo
            {
                /// <summary>
                /// Member containing the CPU ProcessorId
                /// </summary>
                public string ID;

                /// <summary>
                /// Member containing the CPU Name
                /// </summary>
                public string Name;

                /// <summary>
                /// Member containing the Cores User
                /// </summary>
                public Core core;
            }

            #endregion

            #region Public Methods

            /// <summary>
            /// Checks if the Management and Security Status Application is Installed
            /// </summary>
            /// <returns>The Status is a 32 bits unsigned number</returns>
            public static bool IsLmsInstalled()
            {
                // from win services list
                var serviceController = ServiceController.GetServices().Where(s => s.ServiceName == LmServiceName).FirstOrDefault();

                if (serviceController == null)
                {
                    return false;
                }

                return true;
            }

            /// <summary>
            /// Get Processor (Cpu) core type from the cpu information: 
            /// i3/i5/i7/LessThani3/PreProduction
            /// </summary>
            /// <param name="cpuInfo">CPU information that includes the string that defines the core type</param>
            /// <returns>The 8 Series processor type</returns>
            protected static Core GetCoreType(CPUInfo cpuInfo)
            {
                // Order matters here. A name containing "genuine" is classed as PreProduction
                // before any i3/i5/i7 test. Because each test is a substring match, a name
                // containing several of these tokens takes the first one checked.
                if (cpuInfo.Name.ToLower().Contains("genuine"))
                {
                    return Core.PreProduction;
                }
                // The enum names are already lowercase ("i3"), so they match against the
                // lowercased processor name.
                if (cpuInfo.Name.ToLower().Contains(Core.i3.ToString()))
                {
                    return Core.i3;
                }
                if (cpuInfo.Name.ToLower().Contains(Core.i5.ToString()))
                {
                    return Core.i5;
                }
                if (cpuInfo.Name.ToLower().Contains(Core.i7.ToString()))
                {
                    return Core.i7;
                }

                // Any name without one of the tokens falls through to LessThani3. IsEvleviaMachine
                // then requires a Vpro or Core CPU brand from the firmware.
                return Core.LessThani3;
            }

            /// <summary>
            /// Get the Chipset SKU from ID passed as parameter
            /// </summary>
            /// <param name="id">Chipset ID</param>
            /// <returns>The device SKU</returns>
            protected static ChipsetSKU GetSpecificSKU(string id)
            {
                // Ids without a "&DEV_" segment are rejected before the key scan.
                if (id.IndexOf("&DEV_", StringComparison.OrdinalIgnoreCase) < 0)
                    return ChipsetSKU.NotSupported;

                // Returns the first key found anywhere in the id, taken in SkuKeys order.
                // "&DEV_1C" is a bare prefix, so any device id that starts with 1C maps to
                // CougarPoint. For example, "PCI\VEN_8086&DEV_1E47&SUBSYS_..." yields Q77.
                foreach (var key in SkuKeys.Where(k => id.IndexOf(k, StringComparison.OrdinalIgnoreCase) >= 0))
                {
                    return SkuDic[key];
                }

                return ChipsetSKU.NotSupported;
            }

            /// <summary>
            /// Get the Chipset SKU from the PnP devices
            /// </summary>
            /// <returns>The device SKU</returns>
            protected static ChipsetSKU GetChipset()
            {
                // Enumerates every PnP entity and returns on the first one whose device id maps to
                // a known chipset. If none matches, the result is NotSupported.
                var objList = new ManagementObjectSearcher("Select * from Win32_PnPEntity").Get().Cast<ManagementObject>();

                var sk = ChipsetSKU.NotSupported;
                foreach (var obj in objList)
                {
                    var caption = obj["Caption"] as string;
                    var id = obj["PNPDeviceID"] as string;

                    // Entities without a caption or a device id are skipped, even if the id alone
                    // would match a key.
                    if (caption == null || id == null)
                    {                        
                        continue;
                    }

                    sk = GetSpecificSKU(id);
                    if (sk != ChipsetSKU.NotSupported)
                    {
                        Logger.SupportInfo("The chipset is " + sk);
                        return sk;
                    }
                }

                return ChipsetSKU.NotSupported;
            }

            /// <summary>
            /// Is Vpro() - Check if system is vpro
            /// </summary>
            /// <returns>whether the system is vpro or not</returns>
            protected bool IsVpro()
            {
                try
                {
                    var searcher = new ManagementObjectSearcher("root\\WMI", "SELECT * FROM MSSMBios_RawSMBiosTables");
                    var queryCollection = searcher.Get();

                    foreach (ManagementObject m in queryCollection)
                    {
                        var smbiosData = (byte[])(m["SMBiosData"]);

                        if (GetSmbiosFlags(SmbiosIntelOemType131, smbiosData))
                        {
                            return true;
                        }                       
                    }

                    return false;
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                    return false;
                }
            }

            /// <summary>
            /// Get Cpu Information
            /// </summary>
            /// <returns>CPU Information object</returns>
            [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
            public static CPUInfo GetCpuInfo()
            {
                CPUInfo cpuInfo;
                using (var searcher = new ManagementObjectSearcher("select * from Win32_Processor"))
                using (var collection = searcher.Get())
                {
                    var objList = collection.Cast<ManagementObject>();
                    // Uses only the first Win32_Processor instance. First() throws if WMI returns no
                    // processor.
                    using (var mo = objList.First())
                    {
                        cpuInfo = new CPUInfo()
                        {
                            ID = (string)mo["ProcessorId"],
                            Name = (string)mo["Name"],
                        };
                    }
                }
                cpuInfo.core = GetCoreType(cpuInfo);

                Logger.SupportInfo("The CPU core is " + cpuInfo.core);                
                return cpuInfo;
            }
            
            /// <summary>
            /// Get the EAX
            /// </summary>
            /// <param name="cpuInfo">CPU information</param>
            /// <returns>The cpu model + family</returns>
            protected static int GetEax(CPUInfo cpuInfo)
            {
                // ProcessorId is a hex string that is parsed as a 64-bit value. The cast to int
                // keeps only the low 32 bits, the EAX part. For example, "BFEBFBFF00030651" gives
                // 0x00030651.
                var value = long.Parse(cpuInfo.ID, NumberStyles.AllowHexSpecifier);
                var eax = (int)value;
                return eax;
            }

            /// <summary>
            /// Checks if CPU is supported - Family code, Model Number and Extended Model
            /// </summary>
            /// <param name="cpuInfo">Cpu info</param>
            /// <param name="otherModelNumber">Model number</param>
            /// <param name="otherFamilyCode">Family code</param>
            /// <param name="otherExtendedModel">Extended model</param>
            /// <returns>Bool value indicating if its the Cpu</returns>
            protected static bool IsCpu(CPUInfo cpuInfo, int otherModelNumber, int otherFamilyCode, int otherExtendedModel)
            {
                var cpuValue = GetEax(cpuInfo);
                // Takes bits 4-7 for the model, bits 8-11 for the family and bits 16-19 for the
                // extended model. For 0x00030651 that gives model 5, family 6 and extended model
                // 3.
                var modelNumber = (cpuValue >> 4) & 0x0F;
                var familyCode = (cpuValue >> 8) & 0x0F;
                var extendedModel = (cpuValue >> 16) & 0x0F;
                if (modelNumber == otherModelNumber && familyCode == otherFamilyCode && extendedModel == otherExtendedModel)
                    return true;
                else
                    return false;
            }

            /// <summary>
            /// Check if CloverTrail is vPro
            /// </summary>
            /// <param name="smbiosFlags">SMBIOS flags</param>
            /// <returns>A value indicating whether or not the platform is vpro</returns>
            private bool IsVpro(byte[] smbiosFlags)
            {
                try
                {
                    bool isVproMachine = false;

                    // Only slices of at least IntelVproTableSize (60) bytes are inspected. The
                    // four bytes at offsets 56..59 must read exactly "vPro" in ASCII, with
                    // case-sensitive ordinal comparison.
                    if (smbiosFlags != null && smbiosFlags.Length >= IntelVproTableSize)
                    {
                        string val = Encoding.ASCII.GetString(new byte[] { smbiosFlags[VproSigLocation], smbiosFlags[VproSigLocation + 1], smbiosFlags[VproSigLocation + 2], smbiosFlags[VproSigLocation + 3] });
                        if (val.Equals("vPro"))
                        {
                            isVproMachine = true;
                        }
                    }

                    return isVproMachine;
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                    return false;
                }
            }

            /// <summary>
            /// Get OOB flags
            /// </summary>
            /// <param name="type">SMBIOS type</param>
            /// <param name="smbiosTableData">SMBIOS table data</param>
            /// <returns>Flags indicating if OOB it was found</returns>
            private bool GetSmbiosFlags(int type, byte[] smbiosTableData)
            {
                // Walks the raw SMBIOS table structure by structure. In each structure, byte 0 is
                // the type and byte 1 is the length of the formatted part. The formatted part is
                // followed by a string area that ends with two zero bytes.
                var idx = 0;
                var nextIdx = 0;

                // Loop Until End of table
                while (nextIdx < smbiosTableData.Length)
                {
                    // Skip Structure formatted part
                    var formattedLength = smbiosTableData[idx + 1];

                    // Find end of Structure double-null
                    var unformattedLength = 0;
                    int numBytesInStruct;

                    while (true)
                    {
                        // Skip Structure unformatted part
                        if (smbiosTableData[idx + formattedLength + unformattedLength] == 0 && smbiosTableData[idx + formattedLength + unformattedLength + 1] == 0)
                        {
                            // Set index to next Structure in the table
                            nextIdx += formattedLength + unformattedLength + 2;

                            // The copied slice covers the formatted part, the strings and the
                            // first terminating zero. The second zero is skipped by the extra +1
                            // when idx advances, which keeps idx equal to nextIdx.
                            numBytesInStruct = formattedLength + unformattedLength + 1;
                            break;
                        }

                        unformattedLength++;
                    }

                    // The end-of-table check runs only after the structure's length has been
                    // measured, so the end marker's own bytes are still scanned.
                    if (smbiosTableData[idx] == SmbiosEndOfTableType)
                    {
                        break;
                    }

                    if (smbiosTableData[idx] == type)
                    {
                        var structureBytes = new byte[numBytesInStruct];
                        Array.Copy(smbiosTableData, idx, structureBytes, 0, numBytesInStruct);
                        if (IsVpro(structureBytes))
                        {
                            return true;
                        }
                    }
                   
                    // Advances by numBytesInStruct + 1, which is the same step as nextIdx
                    // (formatted + unformatted + 2).
                    idx += (numBytesInStruct + 1);
                }

                return false;
            }

            #endregion
        }

        /// <summary>
        /// Instantiation point for Core (EVLEVIA) stubbed logic
        /// </summary>
        private class StubbedFwManager : BaseFwManager, IEvleviaFwManager
        {
            /// <summary>
            /// The alarm clocks set through this manager: without firmware, only memory keeps them.
            /// </summary>
            private readonly List<AlarmClockSettings> _alarmClocks = new List<AlarmClockSettings>();

            #region IEvleviaFwManager Members

            /// <summary>
            /// Determines whether this computer has supported POST
            /// </summary>
            /// <param name="isEvleviaMachine">A value indicating whether [is post machine].</param>
            /// <returns>
            /// A Check status result
            /// </returns>
            public virtual Status IsEvleviaMachine(out bool isEvleviaMachine)
            {
                // The stub reports an EVLEVIA machine with configured firmware, so callers take the
                // fully-enabled paths without any hardware.
                isEvleviaMachine = true;
                return Status.Success;
            }

            /// <summary>
            /// Determines if this is a vPro platform
            /// </summary>
            /// <param name="isVProMachine">Value indicating whether system is vPro or not</param>
            /// <returns>Status of machine platform capability</returns>
            public virtual Status IsVProMachine(out bool isVProMachine)
            {
                isVProMachine = false;
                return Status.Success;
            }

            /// <summary>
            /// Determines if the firmware is already configured
            /// </summary>
            /// <param name="isFwConfigured">if set to <c>true</c> [is fw configured].</param>
            /// <returns>
            /// Status of the check
            /// </returns>
            public virtual Status IsFwConfigured(out bool isFwConfigured)
            {
                isFwConfigured = true;
                return Status.Success;
            }

            /// <summary>
            /// Determines if the service processor client controlled mode c is configured and operational
            /// </summary>
            /// <param name="evleviaCred">The client credentials.</param>
            /// <returns>
            /// Status of the operation
            /// </returns>
            public virtual Status IsWsmanConfigured(Credentials evleviaCred)
            {
                return Status.Success;
            }

            /// <summary>
            /// Enrolls the specified evlevia FW user to the server controlled FW component due to EVLEVIA design decision that the FW should not be tampered
            /// </summary>
            /// <param name="adminCred">The admin cred.</param>
            /// <param name="evleviaCred">The EVLEVIA cred.</param>
            /// <returns>
            /// Enrollment Status
            /// </returns>
            public virtual Status Enroll(Credentials adminCred, Credentials evleviaCred)
            {
                return Status.Success;
            }

            /// <summary>
            /// Unenrolls the firmware
            /// </summary>
            /// <returns>
            /// Status
            /// </returns>
            public virtual Status UnConfigure()
            {
                return Status.Success;
            }

            /// <summary>
            /// Get Required Realms
            /// </summary>
            /// <param name="realms">Out parameter - realms</param>
            /// <returns>
            /// status of the check
            /// </returns>
            public virtual Status GetRequiredRealms(out List<Realm> realms)
            {
                realms = null;
                return Status.Success;
            }

            /// <summary>
            /// Verifies the account - Security Identifiers are set correctly
            /// </summary>
            /// <param name="evleviaCred">The admin cred.</param>
            /// <param name="requieredPowerPackage">The requiered power package.</param>
            /// <returns>
            /// status of the check
            /// </returns>
            public Status VerifyAccount(Credentials evleviaCred, PowerPackage requieredPowerPackage)
            {
                return IsWsmanConfigured(evleviaCred);
            }
            
            /// <summary>
            ///  Synchronizes the UTC network time
            /// </summary> 
            /// <param name="evleviaCred">The credentials.</param>
            /// <returns>
            /// Status of the operation
            /// </returns>
            public virtual Status SynchNetworkTime(Credentials evleviaCred)
            {
                return Status.Success;
            }

            /// <summary>
            /// Creates or update alarm clock settings
            /// </summary>
            /// <param name="evleviaCred">The wsman credentials.</param>
            /// <param name="alarmClockSettings">Alarm Clock settings - AlarmNextTime, AlarmInterval, Name, AlarmIsEnabled</param>
            /// <returns>
            /// Status of the operation
            /// </returns>
            public virtual Status CreateOrUpdateAlarmClockSettings(Credentials evleviaCred, AlarmClockSettings alarmClockSettings)
            {
                lock (_alarmClocks)
                {
                    _alarmClocks.RemoveAll(alarm => alarm.Name == alarmClockSettings.Name);
                    _alarmClocks.Add(alarmClockSettings);
                }
                return Status.Success;
            }

            /// <summary>
            /// Updates the alarm clock settings names to the latest for versions before 2.1
            /// </summary>
            /// <param name="evleviaCred">The wsman credentials.</param>
            /// <param name="prevVersion">The previous installed version string.</param>
            /// <returns>
            /// Status of the operation
            /// </returns>
            public virtual Status UpgradeEvleviaAlarmClockNames(Credentials evleviaCred, Version prevVersion)
            {
                return Status.Success;
            }

            /// <summary>
            /// Disables the alarm clock settings by delete it
            /// </summary>
            /// <param name="evleviaCred">The wsman credentials.</param>
            /// <param name="alarmClockSettingsName">Alarm Clock settings Name</param>
            /// <returns>
            /// Status of the operation
            /// </returns>
            public virtual Status DisableAlarmClockSettings(Credentials evleviaCred, string alarmClockSettingsName)
            {
                lock (_alarmClocks)
                {
                    _alarmClocks.RemoveAll(alarm => alarm.Name == alarmClockSettingsName);
                }
                return Status.Success;
            }

            /// <summary>
            /// Gets the power package
            /// </summary>
            /// <param name="evleviaCred">The wsman credentials.</param>
            /// <param name="powerPackage">Out parameter - power package.</param>
            /// <returns>
            /// Status of the operation
            /// </returns>
            public virtual Status GetPowerPackage(Credentials evleviaCred, out PowerPackage powerPackage)
            {
                powerPackage = PowerPackage.Sx;
                return Status.Success;
            }

            /// <summary>
            /// Gets the All Alarm clock settings
            /// </summary>            
            /// <param name="evleviaCred">The wsman credentials.</param>            
            /// <param name="allAlarmClockSettings">Out param - All alarm clock settings</param>
            /// <returns>
            /// Status of the operation
            /// </returns>
            public virtual Status GetAllAlarmClockSettings(Credentials evleviaCred, out List<AlarmClockSettings> allAlarmClockSettings)
            {
                lock (_alarmClocks)
                {
                    allAlarmClockSettings = new List<AlarmClockSettings>(_alarmClocks);
                }
                return Status.Success;
            }

            /// <summary>
            /// Creates or update Agent Definition
            /// </summary>
            /// <param name="evleviaCred">The wsman credentials.</param>
            /// <param name="agentData">Agent definition data - AgentName, StartupTimeout, HeartbeatTimeout</param>
            /// <param name="selfMonitoring">True if Self-Monitoring is requierd</param>
            /// <returns>
            /// Status of the operation
            /// </returns>
            public virtual Status CreateOrUpdateAgentDefinition(Credentials evleviaCred, Agent agentData, bool selfMonitoring)
            {
                // The stub still validates inputs the same way the real manager does, so
                // invalid-input paths can be exercised without firmware.
                if (evleviaCred == null || evleviaCred.Ready == false || agentData == null || agentData.Valid == false)
                    return Status.WsManInvalidInput;
                return Status.Success;
            }

            /// <summary>
            /// Deletes Agent
            /// </summary>            
            /// <param name="evleviaCred">The wsman credentials.</param>
            /// <param name="applicationName">Application name</param>
            /// <returns>
            /// Status of the operation
            /// </returns>
            public virtual Status DeleteAgent(Credentials evleviaCred, string applicationName)
            {
                // Application names are limited to MaxAgents (16) characters. The same constant
                // also bounds the agent count.
                if (evleviaCred == null || evleviaCred.Ready == false || String.IsNullOrEmpty(applicationName) || applicationName.Length > MaxAgents)
                    return Status.WsManInvalidInput;
                return Status.Success;
            }


            /// <summary>
            /// Deletes All Agents
            /// </summary>
            /// <param name="evleviaCred">The wsman credentials.</param>
            /// <returns>
            /// Status of the operation
            /// </returns>
            public virtual Status DeleteAllAgents(Credentials evleviaCred)
            {
                if (evleviaCred == null || evleviaCred.Ready == false)
                    return Status.WsManInvalidInput;
                return Status.Success;
            }

            /// <summary>
            /// Gets the All Agents
            /// </summary>            
            /// <param name="evleviaCred">The wsman credentials.</param>            
            /// <param name="agents">Out param - All Agents</param>
            /// <returns>
            /// Status of the operation
            /// </returns>
            public virtual Status GetAllAgents(Credentials evleviaCred, out List<Agent> agents)
            {
                agents = new List<Agent>();
                return Status.Success;
            }

            /// <summary>
            /// Starts the Presence 
            /// </summary>            
            /// <param name="evleviaCred">The wsman credentials.</param>            
            /// <param name="applicationName">Application name</param>
            /// <returns>
            /// Status of the operation
            /// </returns>
            public virtual Status StartPresence(Credentials evleviaCred, string applicationName)
            {
                if (evleviaCred == null || evleviaCred.Ready == false || String.IsNullOrEmpty(applicationName) || applicationName.Length > MaxAgents)
                    return Status.WsManInvalidInput;
                return Status.Success;
            }

            /// <summary>
            /// Get FW Log
            /// </summary>
            /// <param name="evleviaCred">The wsman credentials.</param>
            /// <param name="records">Returned records</param>
            /// <returns>
            /// Status of the operation
            /// </returns>
            public Status GetFwLogs(Credentials evleviaCred, out List<Record> records)
            {
                records = new List<Record>();
                return Status.Success;
            }

            /// <summary>
            /// Shutdown Presence
            /// </summary>
            /// <param name="evleviaCred">The wsman credentials.</param>
            /// <param name="applicationName">Application name</param>
            /// <returns>
            /// Status of the operation
            /// </returns>
            public virtual Status ShutdownPresence(Credentials evleviaCred, string applicationName)
            {
                if (evleviaCred == null || evleviaCred.Ready == false || String.IsNullOrEmpty(applicationName) || applicationName.Length > MaxAgents)
                    return Status.WsManInvalidInput;
                return Status.Success;
            }

            /// <summary>
            /// Get the firmware enrollment mode
            /// </summary>
            /// <param name="provisioningMode">The provisioning mode.</param>
            /// <returns>
            /// Status of the operation.
            /// </returns>
            public virtual Status GetProvisioningMode(out ProvisioningMode provisioningMode)
            {
                provisioningMode = ProvisioningMode.None;
                return Status.Success;
            }

            /// <summary>
            /// Get Heci Version info: Major, Minor, Hotfix and Build version
            /// </summary>
            /// <param name="majorHeciVersion">Heci Version - Major</param>
            /// <param name="minorHeciVersion">Heci Version - Minor</param>
            /// <param name="heciHotfixVersion">Heci Version - Hotfix</param>
            /// <param name="heciBuildVersion">Heci Version - Build</param>
            /// <returns>Status Success or Fail</returns>
            public Status GetHeciVersion(ref uint majorHeciVersion, ref uint minorHeciVersion, ref uint heciHotfixVersion, ref uint heciBuildVersion)
            {
                majorHeciVersion = 0;
                minorHeciVersion = 0;
                heciHotfixVersion = 0;
                heciBuildVersion = 0;
                // The stub always returns LmsIsNotInstalled with all parts zeroed, so callers
                // treat the HECI version as unavailable.
                return Status.LmsIsNotInstalled;
            }
            #endregion
        }

        /// <summary>
        /// Instantiation point for CloverTrail specific logic
        /// </summary>
        private class CvtFwManager : StubbedFwManager
        {
            #region Data Members

            /// <summary>
            /// On tablets the EVLEVIA check is a CPU-signature test only. Every other member keeps the
            /// stubbed success behaviour, apart from GetPowerPackage.
            /// </summary>
            public override Status IsEvleviaMachine(out bool isEvleviaMachine)
            {
                isEvleviaMachine = IsCloverTrail();
                return Status.Success;
            }

            /// <summary>
            /// Cpu Model Number
            /// </summary>
            private const int CvtModelNumber = 5;

            /// <summary>
            /// Cpu Family Code
            /// </summary>
            private const int CvtFamilyCode = 6;

            /// <summary>
            /// Cpu Extended Model
            /// </summary>
            private const int CvtExtendedModel = 3;

            #endregion

            /// <summary>
            /// Check if CloverTrail current process (not thread safe - inherently)
            /// </summary>
            /// <returns>A value indicating whether or not [is](Description) [clover trail]</returns>
            public static bool IsCloverTrail()
            {
                // Test mode short-circuits the CPU check, so no WMI query runs.
                if (PlatformFeatureManager.Instance.TabletTesting())
                    return true;

                var cpuInfo = GetCpuInfo();
                // Matches the CPU signature model 5, family 6, extended model 3, which is the EAX
                // layout decoded in IsCpu.
                return IsCpu(cpuInfo, CvtModelNumber, CvtFamilyCode, CvtExtendedModel);
            }

            /// <summary>
            /// Get the platform power package (Cvt)
            /// </summary>
            /// <param name="evleviaCred">The wsman credentials.</param>
            /// <param name="powerPackage">Out parameter - power package.</param>
            /// <returns>
            /// Status of the operation
            /// </returns>
            public override Status GetPowerPackage(Credentials evleviaCred, out PowerPackage powerPackage)
            {
                // This platform always reports S0ix and never contacts the firmware.
                powerPackage = PowerPackage.S0ix;
                return Status.Success;
            }         
        }

        /// <summary>
        /// Instantiation point for SBT specific logic
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
        private class SbtFwManager : BaseFwManager, IEvleviaFwManager
        {
            #region Private Const

            /// <summary>
            /// Error expected return when trying to access unauthorized resource
            /// </summary>
            private const string UnauthorizedWsMan = "HTTP status 401";

            /// <summary>
            /// Additional Error expected return when trying to access unauthorized resource
            /// </summary>
            private const string AdditionalUnauthorizedWsMan = "Unauthorized";

            /// <summary>
            /// Error expected return when CredentialsException occurs
            /// </summary>
            private const string CredentialsProblem = "Problem with credentials";

            /// <summary>
            /// Error expected return when Invalid Alarm Clock input
            /// </summary>
            private const string InvalidAlarmClockInput = "please ensure the time and the interval are valid";

            /// <summary>
            /// Error expected return when the password is invalid
            /// </summary>
            private const string InvalidPassword = "InvalidPassword";

            #endregion

            #region Members

            /// <summary>
            /// Default Alarm Clock Id
            /// </summary>
            private const int DefaultAlarmClockId = 0;

            /// <summary>
            /// Max Retries on FW operations
            /// </summary>
            private const int FwNumOfRetries = 5;
            
            /// <summary>
            /// WS Man Connection data
            /// </summary>
            private ConnectionInfoEX _ci;

            /// <summary>
            /// Instance to AMT data
            /// </summary>
            private IAMTInstance _amt;

            /// <summary>
            /// Indicated if the wsman initial connect has been performed
            /// </summary>
            private bool _wsmanInitiated;

            /// <summary>
            /// Credentials with which the wsman performs - has been configured with
            /// </summary>
            private Credentials _connectionCredentials;

            #endregion

            #region Props

            /// <summary>
            /// The Evlevia OOB Connection transitions - for self monitoring
            /// </summary>
            private static List<AgentAction> SelfMonitoringAgentTransitions
            {
                get
                {
                    return new List<AgentAction>
                    {                        
                        new AgentAction(Intel.Manageability.AgentPresence.AgentState.Cs0Active, Intel.Manageability.AgentPresence.AgentState.Cs0Idle, true)
                    };
                }
            }

            /// <summary>
            /// The Evlevia OOB Connection transitions - for regular agent
            /// </summary>
            private static List<AgentAction> RegularAgentTransitions
            {
                get
                {
                    return new List<AgentAction>
                    {                        
                        new AgentAction(Intel.Manageability.AgentPresence.AgentState.Cs0Active, Intel.Manageability.AgentPresence.AgentState.Sx, true)
                    };
                }
            }

            /// <summary>
            /// The required realms for operation
            /// </summary>
            private static List<Intel.Manageability.ACL.Realm> RequiredRealms
            {
                get
                {
                    return new List<Intel.Manageability.ACL.Realm>
                    {
                        Intel.Manageability.ACL.Realm.RestrictedPrimitivesKvm,
                        Intel.Manageability.ACL.Realm.RestrictedPrimitivesOobOpenCloseTransitions,
                        Intel.Manageability.ACL.Realm.RestrictedPrimitivesAlarmClock,
                        Intel.Manageability.ACL.Realm.PowerManagementOobGoCs3AndCs5,
                        Intel.Manageability.ACL.Realm.PowerManagementOobGoCs0,
                        Intel.Manageability.ACL.Realm.GeneralReadPublicAndPrivateHeader,
                        Intel.Manageability.ACL.Realm.AgentPresencePresenceManagement
                    };
                }
            }

            /// <summary>
            /// Dictionary for Mei-Evlevia errors mapping
            /// </summary>
            private static readonly Dictionary<MeiDllStatus, Status> Mei2Evlevia = new Dictionary<MeiDllStatus, Status>
            {
                { MeiDllStatus.Success, Status.Success},
                { MeiDllStatus.InvalidParameter, Status.MeiDllInvalidParameter},
                { MeiDllStatus.MemoryAllocationError, Status.MeiDllMemoryAllocationError},
                { MeiDllStatus.AmtConnectionError, Status.MeiDllFwConnectionError},
                { MeiDllStatus.AmtInternalError, Status.MeiDllInternalError},
                { MeiDllStatus.AmtReturnMalformedData, Status.MeiDllFwReturnMalformedData},
                { MeiDllStatus.AmtReturnStatusNotFound, Status.MeiDllFwReturnStatusNotFound},
                { MeiDllStatus.AmtReturnStatusNotReady, Status.MeiDllFwReturnStatusNotReady},
                { MeiDllStatus.AmtReturnStatusBlockingComponent, Status.MeiDllFwReturnStatusBlockingComponent}
            };

            /// <summary>
            /// Timeout between connection retries to fw
            /// </summary>
            private static readonly TimeSpan FwRetryTimeout = TimeSpan.FromSeconds(6);

            /// <summary>
            /// Timeout after wsman setup - sleep
            /// </summary>
            private static readonly TimeSpan SleepRequiredAfterWsmanSetupTimeout = TimeSpan.FromSeconds(6);

            /// <summary>
            /// Sync object to lock mei access
            /// </summary>            
            private static readonly object MeiSyncObject = new object();

            /// <summary>
            /// Major Core Version
            /// </summary>
            private uint _majorCoreVersion = 0;

            /// <summary>
            /// Major Heci Version
            /// </summary>
            private uint _majorHeciVersion = 0;

            /// <summary>
            /// Minor Heci Version
            /// </summary>
            private uint _minorHeciVersion = 0;

            /// <summary>
            /// Heci Version Hotfix
            /// </summary>
            private uint _heciHotfixVersion = 0;

            /// <summary>
            /// Heci Version Build
            /// </summary>
            private uint _heciBuildVersion = 0;

            #endregion

            #region FW Access Helpers

            /// <summary>
            /// Determines whether machine brand is supported
            /// </summary>
            /// <param name="isEvleviaMachine">if set to <c>true</c> [is Post Machine].</param>
            /// <returns>
            /// Status check process
            /// </returns>
            [SuppressMessage("Microsoft.Globalization", "CA1303:DoNotPassLiteralsAsLocalizedParameters")]
            public virtual Status IsEvleviaMachine(out bool isEvleviaMachine)
            {
                Logger.Info("Starting IsEvleviaMachine");
                
                isEvleviaMachine = false;
                try
                {
                    // Every MEI query here requires an elevated process. Without it the method
                    // returns before touching the native library.
                    if (!ProcessUtils.IsUserAdmin)
                        return Status.UnAuthorizedSystemUser;

                    AmtBrands brand = AmtBrands.NoBrand;
                    AmtCpuBrands cpuBrand = AmtCpuBrands.Unidentified;
                    // MeiRetryIfFail and WsmanRetryIfFail can block for up to 6 s x 5 = 30 s each,
                    // so this method must not run on a UI thread.
                    Status retMeiStatus = MeiRetryIfFail("GetSystemBrandUsingMei", () => GetSystemBrandUsingMei(out brand, out cpuBrand));
                    if (retMeiStatus != Status.Success)
                    {
                        Logger.Error("Fail to GetSystemBrandUsingMei");
                        return retMeiStatus;
                    }

                    var cpuInfo = GetCpuInfo();
                        if (cpuInfo.ID != null && cpuInfo.Name != null)
                        {
                            Logger.Info( "Cpu info(using windows api): ID=" + cpuInfo.ID.ToString() +
                                                                " , Name=" + cpuInfo.Name +
                                                                " , Core=" + cpuInfo.core.ToString());
                        }
                        else
                        {
                            Logger.Info("cpuInfo ID or Name is null");
                        }

                        // The firmware CPU brand is consulted only when the name gave no i3/i5/i7
                        // or pre-production match. A non-vPro, non-Core brand then ends the check
                        // with Success and isEvleviaMachine false.
                        if (cpuInfo.core == Core.LessThani3)
                        {
                            Logger.Info("Cpu Brand is : " + cpuBrand.ToString());

                            // Cpu vPro can be or not the Evlevia platform
                            if (cpuBrand != AmtCpuBrands.Vpro && cpuBrand != AmtCpuBrands.Core)
                            {
                                Logger.Error("Cpu Brand " + cpuBrand + " not suitable to EVLEVIA");
                                return Status.Success;
                            }
                        }

                        Logger.Info("System Brand is : " + brand.ToString());
                        // NoBrand means no ME SKU, so the machine is rejected. Rejection is
                        // reported through isEvleviaMachine rather than the status.
                        if (brand == AmtBrands.NoBrand)
                        {
                            Logger.Error("ME Brand " + brand + " not suitable to EVLEVIA");
                            return Status.Success;
                        }
                      
                    // Seeded from the cache. A failed read leaves this at its previous value,
                    // which is what the error log shows.
                    uint majorCoreVersion = _majorCoreVersion;
                    retMeiStatus = MeiRetryIfFail("GetMajorCoreVersionUsingMei", () => GetMajorCoreVersionUsingMei(out majorCoreVersion));

                    if(retMeiStatus != Status.Success)
                    {
                        Logger.Error("Core version "+ majorCoreVersion + " is Unknown");
                        return retMeiStatus;
                    }

                    Logger.Info("ME Version is : " + majorCoreVersion.ToString());

                    // Requires major core version 8 or later and firmware alarm-clock support.
                    // Both must hold for the machine to count as EVLEVIA.
                    bool isFwSufficientAndSupportEvleviaFeatures = majorCoreVersion >= 0x8 && IsFwSupportEvleviaFeatures();
                    if (isFwSufficientAndSupportEvleviaFeatures)
                    {
                        Logger.Info("This machine is EVLEVIA compatible");
                        isEvleviaMachine = true;
                        return Status.Success;
                    }

                    return Status.Success;
                }
                catch (Exception ex)
                {
                    Logger.Error("IsEvleviaMachine caught exception");
                    Logger.Error(ex);
                    return Status.IsEvleviaInternalError;
                }
            }

            /// <summary>
            /// Check if the FW supports EVLEVIA features
            /// </summary>
            /// <returns>Whether the FW has EVLEVIA features or not</returns>
            private static bool IsFwSupportEvleviaFeatures()
            {
                bool isAlarmClockSupported = false;
                try
                {
                    // The status code of this native call is not examined. Only the returned flag
                    // and any thrown exception decide the result.
                    NativeMethods.MEI_IsAlarmClockSupported(ref isAlarmClockSupported);
                    Logger.Info("MEI supports Alarm Clock:" + isAlarmClockSupported.ToString());
                    return isAlarmClockSupported;
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                    return false;
                }
            }

            /// <summary>
            /// Determines if this is a vPro platform
            /// </summary>
            /// <param name="isVProMachine">Value indicating whether machine support vPro or not</param>
            /// <returns>Status of machine platform capability</returns>
            public virtual Status IsVProMachine(out bool isVProMachine)
            {
                isVProMachine = false;
                if (!ProcessUtils.IsUserAdmin)
                    return Status.UnAuthorizedSystemUser;

                AmtBrands brand = AmtBrands.NoBrand;
                AmtCpuBrands cpuBrand = AmtCpuBrands.Unidentified;
                Status retIsEvleviaMachine = MeiRetryIfFail("GetSystemBrandUsingMei", () => GetSystemBrandUsingMei(out brand, out cpuBrand));
                if (retIsEvleviaMachine != Status.Success)
                    return retIsEvleviaMachine;

                // Only Full, StandardMng and L3Mng count as vPro brands. LocalMng and NoBrand
                // return Success with false.
                if (brand != AmtBrands.Full && brand != AmtBrands.L3Mng && brand != AmtBrands.StandardMng)
                    return Status.Success;

                isVProMachine = true;
                return Status.Success;
            }

            /// <summary>
            /// Determines if the firmware is already configured
            /// </summary>
            /// <param name="isFwConfigured">if set to <c>true</c> [is fw configured].</param>
            /// <returns>
            /// Status of the configuration acquirement
            /// </returns>
            public Status IsFwConfigured(out bool isFwConfigured)
            {
                isFwConfigured = false;
                if (!ProcessUtils.IsUserAdmin)
                    return Status.UnAuthorizedSystemUser;

                uint state = 0;
                Status retStatus = MeiRetryIfFail("GetProvisioningStateUsingMei", () => GetProvisioningStateUsingMei(out state));
                // Only the Post state counts as configured. Pre and In both report false, and so
                // does any failure that leaves state at 0.
                isFwConfigured = (AmtProvisioningStates)state == AmtProvisioningStates.Post;
                return retStatus;
            }

            /// <summary>
            /// Determines if the service processor client controlled mode c is configured and operational
            /// </summary>
            /// <param name="evleviaCred">The client credentials.</param>
            /// <returns>
            /// Status of the not yet configured operation
            /// </returns>
            public Status IsWsmanConfigured(Credentials evleviaCred)
            {
                if (evleviaCred == null || evleviaCred.Ready == false)
                    return Status.WsManInvalidInput;

                Status wsAccessInitStatus = InitGeneralWsmanConnection(evleviaCred);
                if (wsAccessInitStatus != Status.Success)
                    return wsAccessInitStatus;

                return AuthorizedEvleviaFwUser(evleviaCred);
            }

            /// <summary>
            /// Enrolls the specified evlevia FW user to the server controlled FW component due to EVLEVIA design decision that the FW should not be tampered
            /// </summary>
            /// <param name="adminCred">The admin cred.</param>
            /// <param name="evleviaCred">The EVLEVIA cred.</param>
            /// <returns>
            /// Enrollment Status
            /// </returns>
            public Status Enroll(Credentials adminCred, Credentials evleviaCred)
            {
                // Both credentials must pass the strength check before any expiry, privilege,
                // service or firmware check runs.
                if (IsCredentialStrong(adminCred) == false || IsCredentialStrong(evleviaCred) == false)
                    return Status.WsManInvalidInput;

                if (Conditions.IsExpired())                
                    return Status.Expired;                
                
                if (!ProcessUtils.IsUserAdmin)
                    return Status.UnAuthorizedSystemUser;

                // LMS must be running because all later WS-Man calls go through it to 127.0.0.1.
                // The wait alone can take up to 135 s.
                if (!LmsIsRunning())
                    return Status.WsManManageabilityError;
                
                // If Not EVLEVIA machine return error, otherwise proceed
                bool isEvleviaMachine;
                Status statusIsEvlevia = IsEvleviaMachine(out isEvleviaMachine);
                if (statusIsEvlevia != Status.Success)
                    return statusIsEvlevia;
                if (isEvleviaMachine == false)
                    return Status.MachineDoesNotSupportEvlevia;

                // If not already active, start the provisioning process
                bool isFwConfigured;
                // Enrollment refuses firmware already in the Post state, so an enrolled machine is
                // never set up a second time.
                Status statusIsFwConfigured = IsFwConfigured(out isFwConfigured);
                if (statusIsFwConfigured != Status.Success)
                    return statusIsFwConfigured;
                if (isFwConfigured)
                    return Status.MachineIsAlreadyConfigured;

                // Host Based Setup - Set FW to server controlled, configure initial admin account and set Po = G3
                var localCred = (Credentials)null;
                // The initial local account comes from MEI and is used only to open the first
                // WS-Man session inside host-based setup.
                Status localCredStatus = MeiRetryIfFail("GetLocalSystemAccountUsingMei", () => GetLocalSystemAccountUsingMei(out localCred));
                if (localCredStatus != Status.Success)
                    return localCredStatus;
                Status hbcStatus = HostBasedConfigPowerPackageAndCreateEvleviaFwUser(localCred, adminCred, evleviaCred);
                if (hbcStatus != Status.Success)
                    return hbcStatus;

                // Set Agent HB - Manageability should be now ready and it's safe to reset wsman status 
                _wsmanInitiated = false;

                // Configurable time-sync
                Status timeSyncStatus = SynchNetworkTime(evleviaCred);
                if (timeSyncStatus == Status.Success)
                    Logger.SupportInfo(SupportInfo.FwProvisionSuccess);

                // The time-sync status becomes the enrollment result. A completed setup can
                // therefore still return a failure from this step.
                return timeSyncStatus;
            }

            /// <summary>
            /// Unenrolls the firmware
            /// </summary>
            /// <returns>
            /// Status of the unprovisioning operation
            /// </returns>
            public Status UnConfigure()
            {
                if (!(ProcessUtils.IsUserAdmin))
                    return Status.UnAuthorizedSystemUser;

                bool isConfigured;
                Status fwConfStatus = IsFwConfigured(out isConfigured);
                if (fwConfStatus != Status.Success)
                    return fwConfStatus;
                if (isConfigured == false)
                    return Status.MachineIsAlreadyUnconfigured;

                // The WS-Man flag is cleared whatever the unprovision result, so the next call
                // always reconnects.
                Status ret = MeiRetryIfFail("UnprovisionUsingMei", UnprovisionUsingMei);

                // Set Agent HB - Fw is no longer configured - clear wsman 
                _wsmanInitiated = false;

                if (ret == Status.Success)
                    Logger.SupportInfo(SupportInfo.FwUnProvisionSuccess);
                else
                    Logger.SupportInfo(SupportInfo.FWUnProvisionFails);

                return ret;
            }

            /// <summary>
            /// Get Required Realms
            /// </summary>
            /// <param name="realms">Out parameter - realms</param>
            /// <returns>
            /// status of the check
            /// </returns>
            public Status GetRequiredRealms(out List<Realm> realms)
            {
                realms = RequiredRealms.Select(rr => (Realm)rr).ToList();
                return Status.Success;
            }

            /// <summary>
            /// Verifies the account - Security Identifiers are set correctly
            /// </summary>
            /// <param name="evleviaCred">The admin cred.</param>
            /// <param name="requieredPowerPackage">The requiered power package.</param>
            /// <returns>
            /// status of the check
            /// </returns>
            public Status VerifyAccount(Credentials evleviaCred, PowerPackage requieredPowerPackage)
            {
                if (evleviaCred == null || evleviaCred.Ready == false)
                    return Status.WsManInvalidInput;

                // reset wsman because wsman details and the one with which wsman configured might differ (verify new detals)
                _wsmanInitiated = false;
                Status wsAccessInitStatus = InitGeneralWsmanConnection(evleviaCred);
                if (wsAccessInitStatus != Status.Success)
                    return wsAccessInitStatus;

                if (AuthorizedEvleviaFwUser(evleviaCred) == Status.UnAuthorizedEvleviaFwUser)
                {
                    return Status.UnAuthorizedEvleviaFwUser;
                }

                /// Verify FW Digest User
                List<Intel.Manageability.ACL.Realm> fwRealms = null;
                Status retCurRealms = WsmanRetryIfFail("GetCurrentRealms", () => GetCurrentRealms(out fwRealms));
                if (retCurRealms != Status.Success)
                    return retCurRealms;                     

                // Every required realm must be present on the firmware digest user. A missing one
                // is reported as InsufficientPrivileges, and the log lists the realms the user
                // actually has.
                if (RequiredRealms.Any(reqRealm => (fwRealms.Contains(reqRealm) == false)))
                {
                    var realmsAsString = new StringBuilder();
                    fwRealms.ForEach((realm) => realmsAsString.Append(" " + realm));
                    EvleviaLogger.Instance.Error(string.Format(CultureInfo.CurrentCulture, "Cannot set integration account -  realms are missing {0}", realmsAsString));
                    return Status.InsufficientPrivileges;
                }

                PowerPackage tmpPowerPackage = PowerPackage.S0;
                Status retPowerPackageStatus = WsmanRetryIfFail("GetPowerPackageUsingWsman", () => GetPowerPackageUsingWsman(out tmpPowerPackage));
                if (retPowerPackageStatus != Status.Success)
                    return retPowerPackageStatus;

                // Only S5 from the firmware maps to Sx, and everything else reads as S0. The
                // requested package must equal that mapped value.
                if (tmpPowerPackage != requieredPowerPackage)
                {
                    EvleviaLogger.Instance.Error(string.Format(CultureInfo.CurrentCulture, "Cannot set integration account -  the power package is not supported {0}", tmpPowerPackage));
                    return Status.InsufficientPrivileges;
                }

                return Status.Success;
            }

            /// <summary>
            ///  Synchronizes the UTC network time
            /// </summary> 
            /// <param name="evleviaCred">The credentials.</param>
            /// <returns>
            /// Status of the operation
            /// </returns>
            public Status SynchNetworkTime(Credentials evleviaCred)
            {
                if (evleviaCred == null || evleviaCred.Ready == false)
                    return Status.WsManInvalidInput;

                // Init Access
                Status wsAccessInitStatus = InitGeneralWsmanConnection(evleviaCred);
                if (wsAccessInitStatus != Status.Success)
                    return wsAccessInitStatus;

                // Invoke
                if (AuthorizedEvleviaFwUser(evleviaCred) == Status.UnAuthorizedEvleviaFwUser)
                    return Status.UnAuthorizedEvleviaFwUser;

                // Synch Request
                return SynchNetworkTimeUsingWsManWithRetrier();
            }

            /// <summary>
            /// Creates or update alarm clock settings
            /// </summary>
            /// <param name="evleviaCred">The wsman credentials.</param>
            /// <param name="alarmClockSettings">Alarm Clock settings - AlarmNextTime, AlarmInterval, Name, AlarmIsEnabled</param>
            /// <returns>
            /// Status of the operation
            /// </returns>
            public Status CreateOrUpdateAlarmClockSettings(Credentials evleviaCred, AlarmClockSettings alarmClockSettings)
            {
                if (evleviaCred == null || evleviaCred.Ready == false || alarmClockSettings == null || alarmClockSettings.Valid == false)
                {
                    return Status.WsManInvalidInput;
                }

                // Init Access
                Status wsAccessInitStatus = InitGeneralWsmanConnection(evleviaCred);
                if (wsAccessInitStatus != Status.Success)
                    return wsAccessInitStatus;

                // Check That schedule doesn't exist before crossing the limit
                List<AlarmClockSettings> allAlarmClockSettings;
                Status getAlarmsStatus = GetAllAlarmClockSettings(evleviaCred, out allAlarmClockSettings);
                if (getAlarmsStatus != Status.Success)
                    return getAlarmsStatus;
                // The firmware keeps at most 5 EVLEVIA alarms. Updating an alarm whose name already
                // exists is allowed at the limit, but a new name is refused once 5 exist.
                if (allAlarmClockSettings.Any(alarmSettings => alarmSettings.Name == alarmClockSettings.Name) == false && allAlarmClockSettings.Count == AlarmClockSettings.MaxAlarmClockSettings)
                    return Status.MaxLimitReached;

                // Invoke
                return WsmanRetryIfFail("CreateOrUpdateAlarmClockSettingsUsingWsMan", () => CreateOrUpdateAlarmClockSettingsUsingWsMan(alarmClockSettings));
            }
            
            /// <summary>
            /// Updates the alarm clock settings names to the latest for versions before 2.1
            /// </summary>
            /// <param name="evleviaCred">The wsman credentials.</param>
            /// <param name="prevVersion">The preivous installed version string.</param>
            /// <returns>
            /// Status of the operation
            /// </returns>
            [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
            public Status UpgradeEvleviaAlarmClockNames(Credentials evleviaCred, Version prevVersion)
            {
                // Only installs older than 2.1 are migrated. 2.1 and later return immediately.
                if (prevVersion.CompareTo(new Version("2.1")) >= 0)
                    return Status.Success;

                Logger.Info("In UpgradeEvleviaAlarmClockNames upgrade ");
                // Maps the older alarm ids to the current EVLEVIA-prefixed names. An optional alarm
                // with any other name throws KeyNotFoundException. That exception is caught below
                // and mapped through the WS-Man converter, which gives WsManInternalError.
                var previousToNewNamesDict = new Dictionary<string, string>() { {"0","EVLEVIAHealth0"}, {"1","EVLEVIAHealth1"},{"2","EVLEVIAEnergy"} };

                try
                {
                    if (evleviaCred == null || evleviaCred.Ready == false)
                        return Status.WsManInvalidInput;

                    // Init Access
                    Status wsAccessInitStatus = InitGeneralWsmanConnection(evleviaCred);
                    if (wsAccessInitStatus != Status.Success)
                        return wsAccessInitStatus;

                    // Check User authorization
                    if (AuthorizedEvleviaFwUser(evleviaCred) != Status.Success)
                        return Status.UnAuthorizedEvleviaFwUser;

                    var alarmClockList = _amt.AlarmClock.GetAllAlarmsSettings();
                    if (alarmClockList == null)
                    {
                        Logger.Error("Failed to get All Alarms Setting");
                        return Status.MeiDllFwInternalError;
                    }

                    var alarmClockListForUpdate = new AlarmClockList();
                    // A default alarm with StartTime MinValue counts as unset and is not migrated.
                    if (alarmClockList.DefaultAlarm.HasValue && alarmClockList.DefaultAlarm.Value.StartTime != DateTime.MinValue)
                    {
                        // Seconds are dropped from the interval. For example, 1 day 02:03:45
                        // becomes 1 day 02:03:00.
                        var defaultAlarmInterval = new TimeSpan(alarmClockList.DefaultAlarm.Value.Interval.Days,
                                                                    alarmClockList.DefaultAlarm.Value.Interval.Hours,
                                                                    alarmClockList.DefaultAlarm.Value.Interval.Minutes,
                                                                    0);

                        alarmClockListForUpdate.OptionalAlarms.Add(new OptionalAlarm(previousToNewNamesDict["0"],
                            alarmClockList.DefaultAlarm.Value.StartTime,
                            TimeZoneInfo.Utc,
                            defaultAlarmInterval));
                    }

                    foreach(var optAlarm in alarmClockList.OptionalAlarms)
                    {
                        alarmClockListForUpdate.OptionalAlarms.Add(new OptionalAlarm(previousToNewNamesDict[optAlarm.AlarmName],
                            optAlarm.StartTime,
                            optAlarm.TimeZone,
                            optAlarm.Interval));
                    }

                    // The existing alarms are deleted and the renamed set is written only if there
                    // is something to migrate. Delete must come first so that the old names do not
                    // remain beside the new ones.
                    if (alarmClockListForUpdate.OptionalAlarms.Count > 0)
                    {
                        _amt.AlarmClock.DeleteAllAlarms();

                        _amt.AlarmClock.CreateOrUpdateAlarms(alarmClockListForUpdate);
                    }
                }
                catch (Exception exception)
                {
                    Logger.Error(exception);
                    return ConvertExcpetionTriggeredByWsManCallToSynoLorStatus(exception);
                }

                return Status.Success;
            }

            /// <summary>
            /// Disables the alarm clock settings by delete it
            /// </summary>
            /// <param name="evleviaCred">The wsman credentials.</param>
            /// <param name="alarmClockSettingsName">Alarm Clock settings Name</param>
            /// <returns>
            /// Status of the operation
            /// </returns>
            public Status DisableAlarmClockSettings(Credentials evleviaCred, string alarmClockSettingsName)
            {
                if (evleviaCred == null || evleviaCred.Ready == false || StringUtils.IsNullOrEmpty(alarmClockSettingsName))
                    return Status.WsManInvalidInput;

                // Init Access
                Status wsAccessInitStatus = InitGeneralWsmanConnection(evleviaCred);
                if (wsAccessInitStatus != Status.Success)
                    return wsAccessInitStatus;

                // Check the alarm exists
                List<AlarmClockSettings> allAlarmClockSettings;
                Status getAlarmsStatus = GetAllAlarmClockSettings(evleviaCred, out allAlarmClockSettings);
                if (getAlarmsStatus != Status.Success)
                    return getAlarmsStatus;
                // Disabling an alarm that is not among the EVLEVIA-prefixed alarms returns
                // InputDataNotExistInFw without a firmware delete.
                if (allAlarmClockSettings.Any(alarmSettings => alarmSettings.Name == alarmClockSettingsName) == false)
                    return Status.InputDataNotExistInFw;

                // Invoke
                return WsmanRetryIfFail("DisableAlarmClockSettingsUsingWsMan", () => DisableAlarmClockSettingsUsingWsMan(alarmClockSettingsName));
            }

            /// <summary>
            /// Gets the power package
            /// </summary>
            /// <param name="evleviaCred">The wsman credentials.</param>
            /// <param name="powerPackage">Out parameter - power package.</param>
            /// <returns>
            /// Status of the operation
            /// </returns>
            public Status GetPowerPackage(Credentials evleviaCred, out PowerPackage powerPackage)
            {
                powerPackage = PowerPackage.S0;
                if (evleviaCred == null || evleviaCred.Ready == false)
                    return Status.WsManInvalidInput;

                // Init Access
                Status wsAccessInitStatus = InitGeneralWsmanConnection(evleviaCred);
                if (wsAccessInitStatus != Status.Success)
                    return wsAccessInitStatus;

                // Check User authorization
                if (AuthorizedEvleviaFwUser(evleviaCred) != Status.Success)
                    return Status.UnAuthorizedEvleviaFwUser;

                PowerPackage tmpPowerPackage = PowerPackage.S0;
                Status retStatus = WsmanRetryIfFail("GetPowerPackageUsingWsman", () => GetPowerPackageUsingWsman(out tmpPowerPackage));
                powerPackage = tmpPowerPackage;

                return retStatus;
            }

            /// <summary>
            /// Gets All Alarm clock settings
            /// </summary>
            /// <param name="evleviaCred">The wsman credentials.</param>
            /// <param name="allAlarmClockSettings">Out parameter - All alarm clock settings.</param>
            /// <returns>
            /// Status of the operation
            /// </returns>
            public Status GetAllAlarmClockSettings(Credentials evleviaCred, out List<AlarmClockSettings> allAlarmClockSettings)
            {
                allAlarmClockSettings = new List<AlarmClockSettings>();
                if (evleviaCred == null || evleviaCred.Ready == false)
                    return Status.WsManInvalidInput;

                // Init Access
                Status wsAccessInitStatus = InitGeneralWsmanConnection(evleviaCred);
                if (wsAccessInitStatus != Status.Success)
                    return wsAccessInitStatus;

                // Check User authorization
                if (AuthorizedEvleviaFwUser(evleviaCred) != Status.Success)
                    return Status.UnAuthorizedEvleviaFwUser;

                // Invoke
                var tmpAllAlarmClockSettings = new List<AlarmClockSettings>();
                Status retStatus = WsmanRetryIfFail("GetAllAlarmClockSettingsUsingWsMan", () => GetAllAlarmClockSettingsUsingWsMan(out tmpAllAlarmClockSettings));
                // Only alarms whose names start with "EVLEVIA" (ordinal, case-sensitive) are returned.
                // Alarm counts and existence checks elsewhere therefore ignore other alarms.
                allAlarmClockSettings = tmpAllAlarmClockSettings.Where((ac) => ac.Name.StartsWith("EVLEVIA", StringComparison.InvariantCulture)).ToList();

                return retStatus;
            }

            /// <summary>
            /// Creates or update Agent Definition
            /// </summary>
            /// <param name="evleviaCred">The wsman credentials.</param>
            /// <param name="agentData">Agent definition data - AgentName, StartupTimeout, HeartbeatTimeout</param>
            /// <param name="selfMonitoring">True if Self-Monitoring is requierd</param>
            /// <returns>
            /// Status of the operation
            /// </returns>
            public Status CreateOrUpdateAgentDefinition(Credentials evleviaCred, Agent agentData, bool selfMonitoring)
            {
                if (evleviaCred == null || evleviaCred.Ready == false || agentData == null || agentData.Valid == false)
                    return Status.WsManInvalidInput;

                // Init Access
                Status wsAccessInitStatus = InitGeneralWsmanConnection(evleviaCred);
                if (wsAccessInitStatus != Status.Success)
                    return wsAccessInitStatus;

                // Check That Agent doesn't exist before crossing the limit
                List<Agent> allAgents;
                Status getAllAgentsStatus = GetAllAgents(evleviaCred, out allAgents);
                if (getAllAgentsStatus != Status.Success)
                    return getAllAgentsStatus;

                bool isAgentExist = false;
                // If an agent with the same name and equal data already exists, nothing is
                // written. An existing name with different data is updated even when 16 agents
                // exist.
                foreach (var agent in allAgents.Where((a) => a.ApplicationName == agentData.ApplicationName))
                {
                    isAgentExist = true;
                    if (agentData == agent)
                    {
                        return Status.Success;
                    }
                }
                // The firmware holds at most MaxAgents (16) agents. A new name at the limit is
                // refused.
                if (isAgentExist == false && allAgents.Count == MaxAgents)
                    return Status.MaxLimitReached;

                // Invoke
                return WsmanRetryIfFail("CreateOrUpdateAgentDefinitionUsingWsMan", () => CreateOrUpdateAgentDefinitionUsingWsMan(agentData, selfMonitoring));
            }

            /// <summary>
            /// Deletes Agent
            /// </summary>            
            /// <param name="evleviaCred">The wsman credentials.</param>
            /// <param name="applicationName">Application name</param>
            /// <returns>
            /// Status of the operation
            /// </returns>
            public Status DeleteAgent(Credentials evleviaCred, string applicationName)
            {
                if (evleviaCred == null || evleviaCred.Ready == false || string.IsNullOrEmpty(applicationName) || applicationName.Length > MaxAgents)
                    return Status.WsManInvalidInput;

                // Init Access
                Status wsAccessInitStatus = InitGeneralWsmanConnection(evleviaCred);
                if (wsAccessInitStatus != Status.Success)
                    return wsAccessInitStatus;
               
                // Invoke
                if (AuthorizedEvleviaFwUser(evleviaCred) != Status.Success)
                    return Status.UnAuthorizedEvleviaFwUser;
                
                return WsmanRetryIfFail("DeleteAgentUsingWsMan", () => DeleteAgentUsingWsMan(applicationName));
            }


            /// <summary>
            /// Deletes All Agents
            /// </summary>
            /// <param name="evleviaCred">The wsman credentials.</param>
            /// <returns>
            /// Status of the operation
            /// </returns>
            public Status DeleteAllAgents(Credentials evleviaCred)
            {
                if (evleviaCred == null || evleviaCred.Ready == false)
                    return Status.WsManInvalidInput;

                // Init Access
                Status wsAccessInitStatus = InitGeneralWsmanConnection(evleviaCred);
                if (wsAccessInitStatus != Status.Success)
                    return wsAccessInitStatus;

                // Invoke
                if (AuthorizedEvleviaFwUser(evleviaCred) != Status.Success)
                    return Status.UnAuthorizedEvleviaFwUser;
                
                return WsmanRetryIfFail("DeleteAllAgentsUsingWsMan", DeleteAllAgentsUsingWsMan);
            }

            /// <summary>
            /// Gets All Agents
            /// </summary>
            /// <param name="evleviaCred">The wsman credentials.</param>
            /// <param name="agents">Out parameter - All Agents.</param>
            /// <returns>
            /// Status of the operation
            /// </returns>
            public Status GetAllAgents(Credentials evleviaCred, out List<Agent> agents)
            {
                agents = new List<Agent>();
                if (evleviaCred == null || evleviaCred.Ready == false)
                    return Status.WsManInvalidInput;

                // Init Access
                Status wsAccessInitStatus = InitGeneralWsmanConnection(evleviaCred);
                if (wsAccessInitStatus != Status.Success)
                    return wsAccessInitStatus;                

                // Invoke
                var tmpAgents = new List<Agent>();
                if (AuthorizedEvleviaFwUser(evleviaCred) != Status.Success)
                    return Status.UnAuthorizedEvleviaFwUser;

                Status retStatus = WsmanRetryIfFail("GetAgentsUsingWsMan", () => GetAgentsUsingWsMan(out tmpAgents));
                agents = tmpAgents;

                return retStatus;
            }

            /// <summary>
            /// Starts the Presence 
            /// </summary>            
            /// <param name="evleviaCred">The wsman credentials.</param>
            /// <param name="applicationName">Application name</param>
            /// <returns>
            /// Status of the operation
            /// </returns>
            public Status StartPresence(Credentials evleviaCred, string applicationName)
            {
                if (evleviaCred == null || evleviaCred.Ready == false || string.IsNullOrEmpty(applicationName) || applicationName.Length > MaxAgents)
                    return Status.WsManInvalidInput;

                // Verify Agent Exists
                List<Agent> allAgents;
                Status getAllAgentsStatus = GetAllAgents(evleviaCred, out allAgents);
                if (getAllAgentsStatus != Status.Success)
                    return getAllAgentsStatus;
                // Start and shutdown are only issued for agents the firmware already defines.
                if (allAgents.All((agent) => agent.ApplicationName != applicationName))
                    return Status.InputDataNotExistInFw;

                return WsmanRetryIfFail("StartPresenceUsingWsMan", () => StartPresenceUsingWsMan(applicationName));
            }

            /// <summary>
            /// Get FW Log
            /// </summary>
            /// <param name="evleviaCred">The wsman credentials.</param>
            /// <param name="records">Returned records</param>
            /// <returns>
            /// Status of the operation
            /// </returns>
            public Status GetFwLogs(Credentials evleviaCred, out List<Record> records)
            {
                records = new List<Record>();
                if (evleviaCred == null || evleviaCred.Ready == false)
                    return Status.WsManInvalidInput;

                // Init Access
                Status wsAccessInitStatus = InitGeneralWsmanConnection(evleviaCred);
                if (wsAccessInitStatus != Status.Success)
                    return wsAccessInitStatus;
                
                // Invoke
                var tmpRecords = new List<Record>();
                if (AuthorizedEvleviaFwUser(evleviaCred) != Status.Success)
                    return Status.UnAuthorizedEvleviaFwUser;

                Status retStatus = WsmanRetryIfFail("GetLogsUsingWsMan", () => GetLogsUsingWsMan(out tmpRecords));
                records = tmpRecords;

                return retStatus;
            }

            /// <summary>
            /// Shutdown Presence
            /// </summary>
            /// <param name="evleviaCred">The wsman credentials.</param>
            /// <param name="applicationName">Application name</param>
            /// <returns>
            /// Status of the operation
            /// </returns>
            public Status ShutdownPresence(Credentials evleviaCred, string applicationName)
            {
                if (evleviaCred == null || evleviaCred.Ready == false || string.IsNullOrEmpty(applicationName) || applicationName.Length > MaxAgents)
                    return Status.WsManInvalidInput;

                // Check That Agent exists
                List<Agent> allAgents;
                Status getAllAgentsStatus = GetAllAgents(evleviaCred, out allAgents);
                if (getAllAgentsStatus != Status.Success)
                    return getAllAgentsStatus;
                if (allAgents.All((agent) => agent.ApplicationName != applicationName))
                    return Status.InputDataNotExistInFw;

                return WsmanRetryIfFail("ShutdownPresenceUsingWsMan", () => ShutdownPresenceUsingWsMan(applicationName));
            }

            /// <summary>
            /// Get the firmware enrollment mode
            /// </summary>
            /// <param name="provisioningMode">The provisioning mode.</param>
            /// <returns>
            /// Status of the operation.
            /// </returns>
            public Status GetProvisioningMode(out ProvisioningMode provisioningMode)
            {
                provisioningMode = ProvisioningMode.None;

                if (!ProcessUtils.IsUserAdmin)
                    return Status.UnAuthorizedSystemUser;

                uint mode = 0;
                Status meiStatus = MeiRetryIfFail("GetProvisioningModeMei", () => GetProvisioningModeMei(out mode));
                if (meiStatus != Status.Success)
                    return meiStatus;

                switch ((AmtProvisioningModes)mode)
                {
                    // Enterprise maps to client control and Smb maps to admin control. Any other
                    // raw value reports None while still returning the MEI status.
                    case AmtProvisioningModes.Enterprise: provisioningMode = ProvisioningMode.ClientControlMode; return meiStatus;
                    case AmtProvisioningModes.Smb: provisioningMode = ProvisioningMode.AdminControlMode; return meiStatus;
                    default: provisioningMode = ProvisioningMode.None; return meiStatus;
                }
            }
            
            /// <summary>
            /// Get Heci Version info: Major, Minor, Hotfix and Build version
            /// </summary>
            /// <param name="majorHeciVersion">Heci Version - Major</param>
            /// <param name="minorHeciVersion">Heci Version - Minor</param>
            /// <param name="heciHotfixVersion">Heci Version - Hotfix</param>
            /// <param name="heciBuildVersion">Heci Version - Build</param>
            /// <returns>Status Success or Fail</returns>
            public Status GetHeciVersion(ref uint majorHeciVersion, ref uint minorHeciVersion, ref uint heciHotfixVersion, ref uint heciBuildVersion)
            {                
                // Locals keep the caller's ref arguments unchanged when the MEI query fails.
                uint major = 0;
                uint minor = 0;
                uint hotfix = 0;
                uint build = 0;
                Status meiStatus = MeiRetryIfFail("GetHeciVersionUsingMei", () => GetHeciVersionUsingMei(ref major, ref minor, ref hotfix, ref build));
                if (meiStatus != Status.Success)
                {
                    return meiStatus;
                }

                majorHeciVersion = major;
                minorHeciVersion = minor;
                heciHotfixVersion = hotfix;
                heciBuildVersion = build;
                
                return meiStatus;
            }
            #endregion

            /// <summary>
            /// Host based configuration - create initial administrator, power package and setup HW via wsman (prepare to Enroll)
            /// </summary>
            /// <param name="localCred">Initial local credentials</param>
            /// <param name="adminCred">Admin credentials</param>
            /// <param name="evleviaCred">Evlevia credentials</param>
            /// <returns>
            /// Status of the operation
            /// </returns>
            [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
            private Status HostBasedConfigPowerPackageAndCreateEvleviaFwUser(Credentials localCred, Credentials adminCred, Credentials evleviaCred)
            {
                try
                {
                    // Host-based setup order: connect with the local account, run Setup with the
                    // admin password, wait, reconnect as admin, set power package S0, create the
                    // EVLEVIA digest user, then disable network. Each later step depends on the
                    // previous one, and the first failure stops the sequence.
                    if (!LmsIsRunning())
                        return Status.WsManManageabilityError;

                    // As localCred
                    ConnectionInfoEX ci = null;
                    Intel.Manageability.IAMTInstance amt = null;
                    Status tempStatus = WsmanRetryIfFail(
                                            "CreateOrUpdateWsManConnection",
                                             () => CreateOrUpdateWsManConnection(localCred, out ci, out amt));

                    if (tempStatus != Status.Success)
                    {
                        return tempStatus;
                    }

                    tempStatus = WsmanRetryIfFail(
                    "SetupUsingWsman",
                    () => SetupUsingWsman(amt, adminCred));

                    if (tempStatus != Status.Success)
                    {
                        return tempStatus;
                    }

                    // Account for missing heartbeat after some 'setup' apis
                    System.Threading.Thread.Sleep(SleepRequiredAfterWsmanSetupTimeout);

                    // As adminCred
                    tempStatus = WsmanRetryIfFail(
                                    "CreateOrUpdateWsManConnection",
                                    () => CreateOrUpdateWsManConnection(adminCred, out ci, out amt));

                    if (tempStatus != Status.Success)
                    {
                        return tempStatus;
                    }

                    // Keeps the firmware's current inactivity timeout. If that read fails, 65535
                    // is used instead.
                    uint inactivityTimeout = GetPowerPackageInactivityTimeOut(amt);
                    var powerPackageDetails = new PowerPackageDetails(inactivityTimeout, SupportedSetPowerPackage.MEisActiveOnlyInS0);
                    tempStatus = WsmanRetryIfFail("SetPowerPackageUsingWsman", () => SetPowerPackageUsingWsman(amt, powerPackageDetails));

                    if (tempStatus != Status.Success)
                    {
                        return tempStatus;
                    }

                    // The EVLEVIA digest user receives exactly the RequiredRealms. VerifyAccount later
                    // checks for these same realms.
                    var entry = new DigestEntry(evleviaCred.User, evleviaCred.Password, RequiredRealms, AccessPermission.EVLEVIA);
                    tempStatus = WsmanRetryIfFail("CreateOrUpdateDigestUserUsingWsman", () => CreateOrUpdateDigestUserUsingWsman(amt, entry));

                    if (tempStatus != Status.Success)
                    {
                        return tempStatus;
                    }

                    // Always Disable Out of Band Management
                    tempStatus = WsmanRetryIfFail("DisableOutOfBandUsingWsman", () => DisableOutOfBandUsingWsman(amt));
                    if (tempStatus != Status.Success)
                    {
                        return tempStatus;
                    }

                    return Status.Success;
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                    return ConvertExcpetionTriggeredByWsManCallToSynoLorStatus(ex);
                }
            }

            /// <summary>
            /// Initialize WsMan Connection
            /// </summary>
            /// <param name="evleviaCred">Evlevia Credentials</param>
            /// <returns>
            /// Status of the operation
            /// </returns>
            [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
            private Status InitWsManConnection(Credentials evleviaCred)
            {
                try
                {
                    if (!LmsIsRunning())
                        return Status.WsManManageabilityError;
                    // Connects to the local LMS endpoint with digest authentication. The
                    // credentials are stored so that AuthorizedEvleviaFwUser can compare later callers
                    // against them.
                    _ci = new ConnectionInfoEX("127.0.0.1", evleviaCred.User, evleviaCred.Password, false, string.Empty, ConnectionInfoEX.AuthMethod.Digest);
                    _amt = AMTInstanceFactory.CreateEX(_ci);
                    _connectionCredentials = evleviaCred;
                    _wsmanInitiated = true;
                    return Status.Success;
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                    return ConvertExcpetionTriggeredByWsManCallToSynoLorStatus(ex);
                }
            }

            /// <summary>
            /// Get Current Realms
            /// </summary>
            /// <param name="realms">Out parameter - Current Realms.</param>
            /// <returns>
            /// Status of the operation
            /// </returns>
            [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
            private Status GetCurrentRealms(out List<Intel.Manageability.ACL.Realm> realms)
            {
                realms = new List<Intel.Manageability.ACL.Realm>();
                try
                {
                    // Reads the realms of the user the connection was opened with, not of any
                    // caller's credentials.
                    realms = _amt.Config.ACL.GetDigestUser(_connectionCredentials.User).Realms;
                    return Status.Success;
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                    return ConvertExcpetionTriggeredByWsManCallToSynoLorStatus(ex);
                }
            }

            /// <summary>
            /// Synchronizes the network time.
            /// </summary>
            /// <returns>
            /// Status of the operation
            /// </returns>
            [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
            private Status SynchNetworkTimeUsingWsMan()
            {
                try
                {
                    _amt.TimeSynchronization.SetUtcNetworkTime();
                    return Status.Success;
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                    return ConvertExcpetionTriggeredByWsManCallToSynoLorStatus(ex);
                }
            }

            /// <summary>
            /// Synch UTC Network Time with retrier
            /// </summary>
            /// <returns>
            /// Status of the operation
            /// </returns>
            private Status SynchNetworkTimeUsingWsManWithRetrier()
            {
                return WsmanRetryIfFail("SynchNetworkTimeUsingWsMan", SynchNetworkTimeUsingWsMan);
            }

            /// <summary>
            /// Creates or pdate alarm clock settings
            /// </summary>
            /// <param name="alarmClockSettings">Alarm clock settings</param>
            /// <returns>
            /// Status of the operation
            /// </returns>
            [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
            private Status CreateOrUpdateAlarmClockSettingsUsingWsMan(AlarmClockSettings alarmClockSettings)
            {
                try
                {
                    uint majorCoreVersion = 0;
                    // The version is read directly, not through the retry wrapper. A non-zero
                    // cached value returns at once.
                    Status getMajorCoreVersionRetStatus = GetMajorCoreVersionUsingMei(out majorCoreVersion);
                    if (getMajorCoreVersionRetStatus != Status.Success)
                    {
                        return getMajorCoreVersionRetStatus;
                    }

                    List<OptionalAlarm> optionalAlarms = new List<OptionalAlarm>();
                    // With no interval the alarm fires once and is then deleted. Otherwise the
                    // interval is truncated to whole minutes.
                    if (alarmClockSettings.AlarmInterval == null)
                    {
                        optionalAlarms.Add(new OptionalAlarm(alarmClockSettings.Name, alarmClockSettings.NextAlarmTime, TimeZoneInfo.Utc, Intel.Manageability.AlarmClock.DeleteOptions.AutoDeleteOnCompletion));
                    }
                    else
                    {
                        var interval = new TimeSpan(alarmClockSettings.AlarmInterval.Days,
                                                   alarmClockSettings.AlarmInterval.Hours,
                                                   alarmClockSettings.AlarmInterval.Minutes,
                                                   0);
                        optionalAlarms.Add(new OptionalAlarm(alarmClockSettings.Name, alarmClockSettings.NextAlarmTime, TimeZoneInfo.Utc, interval));
                    }

                    var alarmModel = new AlarmClockList() { OptionalAlarms = optionalAlarms };
                    _amt.AlarmClock.CreateOrUpdateAlarms(alarmModel);

                    return Status.Success;
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                    return ConvertExcpetionTriggeredByWsManCallToSynoLorStatus(ex);
                }               
            }

            /// <summary>
            /// Disables Alarm clock settings
            /// </summary>
            /// <param name="alarmClockSettingsName">Alarm Clock name</param>
            /// <returns>
            /// Status of the operation
            /// </returns>
            [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
            private Status DisableAlarmClockSettingsUsingWsMan(string alarmClockSettingsName)
            {
                try
                {
                    _amt.AlarmClock.DeleteOptionalAlarm(alarmClockSettingsName);
                    return Status.Success;
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                    return ConvertExcpetionTriggeredByWsManCallToSynoLorStatus(ex);
                }
            }

            /// <summary>
            /// Gets all Alarm clock settings
            /// </summary>
            /// <param name="allAlarmClockSettings">Out paramater - All Alarm Clock</param>
            /// <returns>
            /// Status of the operation
            /// </returns>
            [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
            private Status GetAllAlarmClockSettingsUsingWsMan(out List<AlarmClockSettings> allAlarmClockSettings)
            {
                allAlarmClockSettings = new List<AlarmClockSettings>();                
                try
                {                    
                    var alarmClockList = _amt.AlarmClock.GetAllAlarmsSettings();
                    // A null list or null optional alarms yields an empty result with Success.
                    if (alarmClockList == null || alarmClockList.OptionalAlarms == null)
                        return Status.Success;

                    // Alarms with StartTime MinValue are treated as empty slots and left out.
                    allAlarmClockSettings.AddRange(alarmClockList.OptionalAlarms.Where((oa) => oa.StartTime != DateTime.MinValue)
                        .Select((oa) => new {oa, alarmInterval = new AlarmInterval(oa.Interval.Days, oa.Interval.Hours, oa.Interval.Minutes)})
                        .Select((c) => new AlarmClockSettings(c.oa.StartTime, c.alarmInterval, c.oa.AlarmName)));
                    return Status.Success;
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                    return ConvertExcpetionTriggeredByWsManCallToSynoLorStatus(ex);
                }
            }

            /// <summary>
            /// Creates or pdate agent definition
            /// </summary>
            /// <param name="agentData">Agent definition data - AgentName, StartupTimeout, HeartbeatTimeout</param>
            /// <param name="selfMonitoring">True if Self-Monitoring is requierd</param>
            /// <returns>
            /// Status of the operation
            /// </returns>
            [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
            private Status CreateOrUpdateAgentDefinitionUsingWsMan(Agent agentData, bool selfMonitoring)
            {
                try
                {
                    // Self-monitoring agents use a Cs0Active-to-Cs0Idle transition, and regular
                    // agents use Cs0Active-to-Sx.
                    var transitions = selfMonitoring ? SelfMonitoringAgentTransitions : RegularAgentTransitions;
                    var agent = new Intel.Manageability.AgentPresence.Agent(agentData.ApplicationName, transitions, agentData.StartupTimeout, agentData.HeartbeatTimeout);
                    _amt.AgentPresence.Remote.CreateOrUpdateAgent(agent);
                    return Status.Success;
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                    return ConvertExcpetionTriggeredByWsManCallToSynoLorStatus(ex);
                }
            }

            /// <summary>
            /// Delete Agent
            /// </summary>
            /// <param name="applicationName">Application name</param>
            /// <returns>
            /// Status of the operation
            /// </returns>
            [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
            private Status DeleteAgentUsingWsMan(string applicationName)
            {
                try
                {                    
                    _amt.AgentPresence.Remote.DeleteAgent(applicationName);
                    return Status.Success;
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                    return ConvertExcpetionTriggeredByWsManCallToSynoLorStatus(ex);
                }
            }

            /// <summary>
            /// Delete All Agents
            /// </summary>
            /// <returns>
            /// Status of the operation
            /// </returns>
            [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
            private Status DeleteAllAgentsUsingWsMan()
            {
                try
                {                    
                    _amt.AgentPresence.Remote.DeleteAllAgents();
                    return Status.Success;
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                    return ConvertExcpetionTriggeredByWsManCallToSynoLorStatus(ex);
                }
            }

            /// <summary>
            /// Gets All Agents
            /// </summary>
            /// <param name="agents">All agents.</param>
            /// <returns>
            /// Status of the operation
            /// </returns>
            [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
            private Status GetAgentsUsingWsMan(out List<Agent> agents)
            {
                agents = new List<Agent>();
                try
                {
                    var fwAgents = _amt.AgentPresence.Remote.GetAllAgents();
                    agents.AddRange(fwAgents.Select((curAgent => new Agent(curAgent.ApplicationName, curAgent.StartupInterval, curAgent.TimeoutInterval, (AgentState)curAgent.CurrentState))));
                    return Status.Success;
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                    return ConvertExcpetionTriggeredByWsManCallToSynoLorStatus(ex);
                }
            }

            /// <summary>
            /// Gets the logs
            /// </summary>
            /// <param name="records">The records.</param>
            /// <returns>
            /// Status of the operation
            /// </returns>
            [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
            private Status GetLogsUsingWsMan(out List<Record> records)
            {
                records = new List<Record>();
                try
                {
                    var allRecords = _amt.Events.Log.GetAllRecords();
                    records.AddRange(allRecords.Select((curRecord) => new Record(curRecord.SensorType.Id, curRecord.EventType.Id, curRecord.EventData, curRecord.Message, curRecord.TimeStamp)));

                    return Status.Success;
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                    return ConvertExcpetionTriggeredByWsManCallToSynoLorStatus(ex);
                }                
            }

            /// <summary>
            /// Start Presence
            /// </summary>
            /// <param name="applicationName">Application name</param>
            /// <returns>
            /// Status of the operation
            /// </returns>
            private Status StartPresenceUsingWsMan(string applicationName)
            {
                // Presence is started on a pool thread. Success is returned before the call runs,
                // and any failure there is only logged.
                ThreadPool.QueueUserWorkItem((agent) =>
                {
                    try
                    {                        
                        _amt.AgentPresence.Local.StartPresence(applicationName);
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex);
                    }
                });

                return Status.Success;
            }

            /// <summary>
            /// Shutdown Presence
            /// </summary>
            /// <param name="applicationName">Application name</param>
            /// <returns>
            /// Status of the operation
            /// </returns>
            [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
            private Status ShutdownPresenceUsingWsMan(string applicationName)
            {
                try
                {
                    _amt.AgentPresence.Local.ShutdownPresence(applicationName);
                    return Status.Success;
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                    return ConvertExcpetionTriggeredByWsManCallToSynoLorStatus(ex);
                }
            }
            
            /// <summary>
            /// Disable Out of Band Management
            /// </summary>
            /// <param name="amt">The AMT Instance</param>
            /// <returns>
            /// Status of the operation
            /// </returns>
            [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
            private Status DisableOutOfBandUsingWsman(IAMTInstance amt)
            {
                try
                {
                    amt.Config.NetworkAdmin.DisableNetwork();
                }
                // These exceptions are acceptable by requirements
                catch (NetworkAdminManageabilityException ex)
                {
                    // These three "network not disabled" failures are tolerated, and the step
                    // reports Success. Other network-admin failures are converted. Exceptions of
                    // other types are not caught here.
                    if (ex.Failure != NetworkAdminFailures.WIRELESS_NETWORK_IS_NOT_DISABLED &&
                        ex.Failure != NetworkAdminFailures.WIRED_NETWORK_IS_NOT_DISABLED &&
                        ex.Failure != NetworkAdminFailures.WIRED_AND_WIRELESS_NETWORKS_ARE_NOT_DISABLED)
                    {
                        Logger.Error(ex);
                        return ConvertExcpetionTriggeredByWsManCallToSynoLorStatus(ex);
                    }
                }
                return Status.Success;
            }
            
            /// <summary>
            /// Create or Update Digest User
            /// </summary>
            /// <param name="amt">The AMT Instance</param>
            /// <param name="entry">Requierd Entry Parameters.</param>
            /// <returns>
            /// Status of the operation
            /// </returns>
            [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
            private Status CreateOrUpdateDigestUserUsingWsman(IAMTInstance amt, DigestEntry entry)
            {
                try
                {
                    amt.Config.ACL.CreateOrUpdateDigestUser(entry);
                    return Status.Success;
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                    return ConvertExcpetionTriggeredByWsManCallToSynoLorStatus(ex);
                }
            }

            /// <summary>
            /// Set Power Package
            /// </summary>
            /// <param name="amt">The AMT Instance</param>
            /// <param name="powerPackageDetails">Power Package Details.</param>
            /// <returns>
            /// Status of the operation
            /// </returns>
            [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
            private Status SetPowerPackageUsingWsman(IAMTInstance amt, PowerPackageDetails powerPackageDetails)
            {
                try
                {
                    amt.PowerPackages.SetPowerPackage(powerPackageDetails);
                    return Status.Success;
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                    return ConvertExcpetionTriggeredByWsManCallToSynoLorStatus(ex);
                }
            }

            /// <summary>
            /// Setup using wsman
            /// </summary>
            /// <param name="amt">The AMT Instance</param>
            /// <param name="admin">Admin Credentials.</param>
            /// <returns>
            /// Status of the operation
            /// </returns>
            [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
            private Status SetupUsingWsman(IAMTInstance amt, Credentials admin)
            {
                try
                {
                    amt.Config.Setup(SecurityUtils.ConvertToString(admin.Password));
                    return Status.Success;
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                    return ConvertExcpetionTriggeredByWsManCallToSynoLorStatus(ex);
                }
            }

            /// <summary>
            /// Get Power Package InactivityTimeOut
            /// </summary>
            /// <param name="amt">The AMT Instance</param>
            /// <returns>
            /// Status of the operation
            /// </returns>
            [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
            private uint GetPowerPackageInactivityTimeOut(IAMTInstance amt)
            {
                try
                {
                    var legacyPowerPackageDetails = amt.PowerPackages.GetPowerPackage();
                    return legacyPowerPackageDetails.InactivityTimeout;
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                    return MaxIdleTimeout;
                }
            }

            /// <summary>
            /// Create or Update WsMan Connection
            /// </summary>            
            /// <param name="cred">Active Credentials.</param>
            /// <param name="ci">Out param - ConnectionInfoEX.</param>
            /// <param name="amt">Out param - IAMTInstance.</param>
            /// <returns>
            /// Status of the operation
            /// </returns>
            [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
            private Status CreateOrUpdateWsManConnection(Credentials cred, out ConnectionInfoEX ci, out IAMTInstance amt)
            {
                ci = new ConnectionInfoEX("127.0.0.1", cred.User, cred.Password, false, string.Empty, ConnectionInfoEX.AuthMethod.Digest);
                amt = null;

                try
                {
                    if (!LmsIsRunning())
                        return Status.WsManManageabilityError;
                    amt = AMTInstanceFactory.CreateEX(ci);
                    return Status.Success;
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                    return ConvertExcpetionTriggeredByWsManCallToSynoLorStatus(ex);
                }
            }

            /// <summary>
            /// Gets the power package.
            /// </summary>
            /// <param name="powerPackage">Out parameter - power package.</param>
            /// <returns>
            /// Status of the operation
            /// </returns>
            [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
            private Status GetPowerPackageUsingWsman(out PowerPackage powerPackage)
            {
                powerPackage = PowerPackage.S0;
                try
                {
                    if (_amt.PowerPackages.GetPowerPackage().PowerPackage == SupportedGetPowerPackages.MEisActiveInS0_AndCanWakeupFromS3_S4_S5)
                    {
                        powerPackage = PowerPackage.Sx;
                    }

                    return Status.Success;
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                    return ConvertExcpetionTriggeredByWsManCallToSynoLorStatus(ex);
                }
            }

            /// <summary>
            /// Gets the major ME core version
            /// </summary>
            /// <returns>
            /// Status of the operation
            /// </returns>
            [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
            private Status GetMajorCoreVersionUsingMei(out uint majorCoreVersion)
            {
                majorCoreVersion = _majorCoreVersion;
                // Zero means "not yet read", so a firmware that reports 0 is queried again on
                // every call.
                if (majorCoreVersion != 0)
                    return Status.Success;

                try
                {
                    // Force serialization of Mei Calls
                    lock (MeiSyncObject)
                    {
                        // MEI calls are serialized through MeiSyncObject so that the native
                        // library never runs two requests at once.
                        var meiRetStatus = ConvertMeiStatusToSynoLorStatus(NativeMethods.MEI_GetSystemMajorCoreVersion(ref majorCoreVersion));
                        _majorCoreVersion = majorCoreVersion;
                        return meiRetStatus;
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                    return ConvertExcpetionTriggeredByMeiCallToSynoLorStatus(ex);
                }
            }

            /// <summary>
            /// Gets the ME Sku
            /// </summary>
            /// <returns>
            /// Status of the operation
            /// </returns>
            [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
            private Status GetSystemBrandUsingMei(out AmtBrands brand, out AmtCpuBrands cpuBrand)
            {
                brand = AmtBrands.NoBrand;
                cpuBrand = AmtCpuBrands.Unidentified;

                try
                {
                    uint sku = 0;
                    uint cpu = 0;
                    // Force serialization of Mei Calls
                    lock (MeiSyncObject)
                    {
                        // The native call fills sku and cpu before its status is mapped. The
                        // Enum.Parse calls below run even when that status is a failure, so the
                        // outputs may hold whatever the call left in place (initially 0,
                        // NoBrand/Unidentified). Enum.Parse on a numeric string also accepts
                        // numbers that no member defines, so callers must compare against members
                        // rather than assume the value is one of them.
                        var ret = ConvertMeiStatusToSynoLorStatus(NativeMethods.MEI_GetSystemSku(ref sku, ref cpu));
                        // sku is formatted as decimal digits and parsed back through the enum. For
                        // example, sku 3 becomes "3", which parses to L3Mng.
                        brand = (AmtBrands)Enum.Parse(typeof(AmtBrands), sku.ToString(CultureInfo.CurrentCulture), true);
                        cpuBrand = (AmtCpuBrands)Enum.Parse(typeof(AmtCpuBrands), cpu.ToString(CultureInfo.CurrentCulture), true);
                        return ret;
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                    return ConvertExcpetionTriggeredByMeiCallToSynoLorStatus(ex);
                }
            }

            /// <summary>
            /// Gets the local account.
            /// </summary>
            /// <param name="local">Local credentials.</param>
            /// <returns>
            /// Status of the operation
            /// </returns>
            [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
            private Status GetLocalSystemAccountUsingMei(out Credentials local)
            {
                local = null;

                try
                {
                    // 33-character buffers receive the local account name and password from the
                    // native library.
                    StringBuilder userName = new StringBuilder(33);
                    StringBuilder password = new StringBuilder(33);
                    lock (MeiSyncObject)
                    {
                        Status retStatus = ConvertMeiStatusToSynoLorStatus(NativeMethods.MEI_GetLocalSystemAccount(userName, password));
                        if (retStatus != Status.Success)
                            return retStatus;
                    }

                    local = new Credentials(userName.ToString(), SecurityUtils.ConvertToSecureString(password.ToString()));

                    // just trying to clear memory, however this is a string so the actual object is not deleted
                    password.Remove(0, password.Length);
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                    return ConvertExcpetionTriggeredByMeiCallToSynoLorStatus(ex);
                }

                return Status.Success;
            }

            /// <summary>
            /// Unprovision Using Mei.
            /// </summary>
            /// <returns>
            /// Status of the operation
            /// </returns>
            [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
            private Status UnprovisionUsingMei()
            {
                try
                {
                    lock (MeiSyncObject)
                    {
                        // Passes provisioning mode 0 to the unprovision call.
                        return ConvertMeiStatusToSynoLorStatus(NativeMethods.MEI_UnProvision(0));
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                    return ConvertExcpetionTriggeredByMeiCallToSynoLorStatus(ex);
                }
            }

            /// <summary>
            /// Get the FW provisioning state
            /// </summary>
            /// <param name="state">Out parameter - FW provisioning state.</param>
            /// <returns>
            /// Status of the operation
            /// </returns>
            [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
            private Status GetProvisioningStateUsingMei(out uint state)
            {
                state = 0;
                try
                {
                    lock (MeiSyncObject)
                    {
                        return ConvertMeiStatusToSynoLorStatus(NativeMethods.MEI_GetProvisioningState(ref state));
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                    return ConvertExcpetionTriggeredByMeiCallToSynoLorStatus(ex);
                }
            }

            /// <summary>
            /// Get the FW powerprovisioning mode
            /// </summary>
            /// <param name="mode">Out parameter - FW provisioning mode.</param>
            /// <returns>
            /// Status of the operation
            /// </returns>
            [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
            private Status GetProvisioningModeMei(out uint mode)
            {
                mode = 0;
                try
                {
                    lock (MeiSyncObject)
                    {
                        return ConvertMeiStatusToSynoLorStatus(NativeMethods.MEI_GetProvisioningMode(ref mode));
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                    return ConvertExcpetionTriggeredByMeiCallToSynoLorStatus(ex);
                }
            }
            
            /// <summary>
            /// Get Heci Version using Mei
            /// </summary>
            /// <param name="majorHeciVersion">Heci Version - Major</param>
            /// <param name="minorHeciVersion">Heci Version - Minor</param>
            /// <param name="heciHotfixVersion">Heci Version - Hotfix</param>
            /// <param name="heciBuildVersion">Heci Version - Build</param> 
            /// <returns>
            /// Status of the operation
            /// </returns>
            [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
            private Status GetHeciVersionUsingMei(ref uint majorHeciVersion, ref uint minorHeciVersion, ref uint heciHotfixVersion, ref uint heciBuildVersion)
            {
                majorHeciVersion = _majorHeciVersion;
                // The HECI parts are cached as a group. A non-zero major value means the group was
                // filled, and zero triggers a fresh query.
                if (majorHeciVersion != 0)
                {
                    minorHeciVersion = _minorHeciVersion;
                    heciHotfixVersion = _heciHotfixVersion;
                    heciBuildVersion = _heciBuildVersion;
                    return Status.Success;
                }
                
                try
                {
                    // Force serialization of Mei Calls
                    lock (MeiSyncObject)
                    {
                        var meiRetStatus = ConvertMeiStatusToSynoLorStatus(NativeMethods.MEI_GetHeciVersion(ref majorHeciVersion, ref minorHeciVersion, ref heciHotfixVersion, ref heciBuildVersion));
                        _majorHeciVersion = majorHeciVersion;
                        _minorHeciVersion = minorHeciVersion;
                        _heciHotfixVersion = heciHotfixVersion;
                        _heciBuildVersion = heciBuildVersion;
                        return meiRetStatus;
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                    return ConvertExcpetionTriggeredByMeiCallToSynoLorStatus(ex);
                }
            }

            #region Internals

            /// <summary>
            /// Check if the user belongs to EVLEVIA
            /// </summary>
            /// <param name="c">Credentials of the user</param>
            /// <returns>Whether the user belongs to EVLEVIA or not</returns>
            private Status AuthorizedEvleviaFwUser(Credentials c)
            {
                if (c == null || c.Ready == false)
                    return Status.UnAuthorizedEvleviaFwUser;

                // The user name is compared with ordinal string equality, and the password through
                // a SecureString comparison. The caller must match the connection's credentials
                // exactly.
                if (c.User != _connectionCredentials.User)
                    return Status.UnAuthorizedEvleviaFwUser;

                if (SecurityUtilsUnsafe.SecureStringEqual(c.Password, _connectionCredentials.Password) == false)
                    return Status.UnAuthorizedEvleviaFwUser;

                return Status.Success;
            }

            /// <summary>
            /// Check if the user credentials are strong enough
            /// </summary>
            /// <param name="c">Credentials of the user</param>
            /// <returns>Whether the password is strong enough or not</returns>
            [SuppressMessage("Microsoft.Design", "CA1820:TestForEmptyStringsUsingStringLength", Justification = "We want to test the length of a SecureString")]
            private bool IsCredentialStrong(Credentials c)
            {
                return c != null && c.Ready && SecurityUtilsUnsafe.SecurePasswordCheck(c.Password);
            }

            /// <summary>
            /// Convert Mei status to EVLEVIA status
            /// </summary>
            /// <param name="meiStatus">Status of the operation</param>
            /// <returns>Status of the operation</returns>
            private static Status ConvertMeiStatusToSynoLorStatus(uint meiStatus)
            {
                Status evleviaStatus;
                // Codes missing from Mei2Evlevia, including any that are not MeiDllStatus members,
                // become UnknownError.
                if (!Mei2Evlevia.TryGetValue((MeiDllStatus)meiStatus, out evleviaStatus))
                {
                    return Status.UnknownError;
                }

                return evleviaStatus;
            }

            /// <summary>
            /// Converts the exception triggered by mei call to EVLEVIA status.
            /// </summary>
            /// <param name="ex">Exception thrown</param>
            /// <returns>
            /// Status of the operation
            /// </returns>
            private static Status ConvertExcpetionTriggeredByMeiCallToSynoLorStatus(Exception ex)
            {
                if (ex != null)
                {
                    // Load failures of the native library map to their own statuses. Every other
                    // exception, and null, maps to MeiDllInternalError.
                    if (ex is DllNotFoundException)
                        return Status.MeiDllNotFound;
                    if (ex is BadImageFormatException)
                        return Status.MeiDllBadFormat;
                    if (ex is EntryPointNotFoundException)
                        return Status.MeiDllFunctionNotFound;
                }

                return Status.MeiDllInternalError;
            }

            /// <summary>
            /// Converts the exception triggered by WsMan call to EVLEVIA status.
            /// </summary>
            /// <param name="ex">Exception</param>
            /// <returns>Status of the operation</returns>
            private static Status ConvertExcpetionTriggeredByWsManCallToSynoLorStatus(Exception ex)
            {
                if (ex != null)
                {
                    // The specific exception types are tested before the general
                    // ManageabilityException, so they keep their own statuses.
                    if (ex is ManageabilityFeatureNotSupportedException)
                        return Status.WsManFeatureNotSupportedByTheFw;
                    if (ex is ManageabilityIllegalInputException)
                        return Status.WsManInvalidInput;
                    if (ex is ManageabilityException)
                    {
                        // Messages are matched by substring. Invalid-password and invalid-alarm
                        // texts map to WsManInvalidInput, while 401, "Unauthorized" and
                        // credential-problem texts map to WsManFeatureNotSupportedByTheFw.
                        if (ex.Message.Contains(InvalidPassword) || ex.Message.Contains(InvalidAlarmClockInput))
                            return Status.WsManInvalidInput;

                        return (ex.Message.Contains(UnauthorizedWsMan)
                        || ex.Message.Contains(AdditionalUnauthorizedWsMan)
                        || ex.Message.Contains(CredentialsProblem))
                        ? Status.WsManFeatureNotSupportedByTheFw : Status.WsManManageabilityError;   
                      }
                } 

                return Status.WsManInternalError;
            }

            /// <summary>
            /// Checks the LMS service status.
            /// </summary>
            /// <returns>True Running, False otherwise</returns>
            [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
            [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
            private bool LmsIsRunning()
            {
                try
                {
                    int retry = 0;
                    // Polls up to CheckForLmsRetries (10) times with 15 s between polls but no
                    // sleep after the last one, so at most 9 x 15 = 135 s. retry reaches 10 only
                    // if the service was never seen Running.
                    for (; retry < CheckForLmsRetries; retry++)
                    {
                        ServiceControllerStatus status;
                        using (ServiceController sc = new ServiceController(@"LMS"))
                        {
                            status = sc.Status;
                        }
                        if (status == ServiceControllerStatus.Running)
                            break;
                        if (retry + 1 < CheckForLmsRetries)
                            Thread.Sleep(CheckForLmsTimeout);
                    }

                    if (retry == CheckForLmsRetries)
                        return false;
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                    return false;
                }

                return true;
            }

            /// <summary>
            /// Retries Mei calls if FW returns status not ready until timeout has been reached
            /// <remarks>The method can take up to 6 * 5 (FwRetryTimeout * FwNumOfRetries) seconds, so make sure not to call it from GUI thread</remarks>
            /// </summary>
            /// <param name="operationName">The operation name</param>
            /// <param name="fwOperation">Requested operation</param>
            /// <returns>
            /// Status of the operation
            /// </returns>
            private Status MeiRetryIfFail(string operationName, Func<Status> fwOperation)
            {
                // Both wrappers share FwRetryTimeout (6 s) and FwNumOfRetries (5).
                return FwOperationRetryer.RetryIfFail(operationName, fwOperation, FwRetryTimeout, FwNumOfRetries, Logger);
            }

            /// <summary>
            /// Retries WsMan calls if fails on a timeout until configuration completed & timeout has been reached
            /// <remarks>The method can take up to 6 * 5 (FwRetryTimeout * FwNumOfRetries) seconds, so make sure not to call it from GUI thread</remarks> 
            /// </summary>
            /// <param name="operationName">The operation name</param>
            /// <param name="fwOperation">Requested operation</param>
            /// <returns>
            /// Status of the operation
            /// </returns>
            private Status WsmanRetryIfFail(string operationName, Func<Status> fwOperation)
            {
                return FwOperationRetryer.RetryIfFail(operationName, fwOperation, FwRetryTimeout, FwNumOfRetries, Logger);
            }

            /// <summary>
            /// Initializes the general WsMan connection.
            /// </summary>
            /// <param name="evleviaCred">The EVLEVIA cred.</param>
            /// <returns>
            /// Status of the operation
            /// </returns>
            private Status InitGeneralWsmanConnection(Credentials evleviaCred)
            {
                // Init Wsman Access if not already initiated with the current Evlevia Credentials
                if (!_wsmanInitiated)
                {
                    // Connects only once. Later calls reuse the stored connection even when
                    // evleviaCred differs, so callers follow this with AuthorizedEvleviaFwUser.
                    return WsmanRetryIfFail("InitWsManConnection", () => InitWsManConnection(evleviaCred));
                }

                return Status.Success;
            }
            #endregion
        }

        /// <summary>
        /// Instantiation point for DevSbt specific logic
        /// </summary>
        private class DevSbtFwManager : SbtFwManager
        {
            /// <summary>
            /// Determines whether [is Post machine]
            /// </summary>
            /// <param name="isEvleviaMachine">if set to <c>true</c> [is Post machine].</param>
            /// <returns>
            /// Check Status
            /// </returns>
            public override Status IsEvleviaMachine(out bool isEvleviaMachine)
            {
                isEvleviaMachine = true;
                return Status.Success;
            }

            /// <summary>
            /// Determines if this is a vPro platform
            /// </summary>
            /// <param name="isVProMachine">Value indicating whether machine support vPro or not</param>
            /// <returns>Status of machine platform capability</returns>
            public override Status IsVProMachine(out bool isVProMachine)
            {
                isVProMachine = true;
                return Status.Success;
            }
        }

        #region IEvleviaFwManager Members

        /// <summary>
        /// Gets Shared singleton member - Non static constructor, but parallel instantiation is handled through lock instead of relying on BeforeFieldInit
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA1816:CallGCSuppressFinalizeCorrectly")]
        public static IEvleviaFwManager Instance
        {
            get
            {                               
                // Thread-safe
                // Possibility for performance optimization: Single threaded unit test - run with thread safety code; Multithreaded unit test - run with sync safety
                // Run the code as is for now to reduce maintenance cost as there is not single threaded user scenario expected
                if (_instance == null)
                {
                    lock (SyncObject)
                    {
                        if (_instance == null)
                        {                            
                            EvleviaLogger.Instance.SupportInfo("Getting EVLEVIA instance");
                            switch (PlatformFeatureManager.Instance.MyPlatform)
                            {
                                case Platform.SBT:
                                    EvleviaLogger.Instance.Info("IEvleviaFwManager Instance is SbtFwManager");
                                    // The instance is published only after IsSbt has verified it.
                                    // On a failed check _instance stays null, so a later access
                                    // retries the detection.
                                    var sbtManager = new SbtFwManager();
                                    Status ret;
                                    if (!IsSbt(sbtManager, out ret))
                                    {
                                        throw new InvalidOperationException(ret.ToString());
                                    }
                                    _instance = sbtManager;
                                    break;
                                case Platform.CLOVERTRAIL:
                                    EvleviaLogger.Instance.Info("IEvleviaFwManager Instance is CloverTrail");
                                    // If the CPU check fails, _instance stays null and the null
                                    // check below throws "Platform is not compliant".
                                    if (CvtFwManager.IsCloverTrail())
                                    {                                       
                                        _instance = new CvtFwManager();
                                    }
                                    break;
                                case Platform.STUB:
                                    EvleviaLogger.Instance.Info("IEvleviaFwManager Instance is StubbedFwManager");
                                    _instance = new StubbedFwManager();
                                    break;
                                case Platform.DEV_SBT:
                                    EvleviaLogger.Instance.Info("IEvleviaFwManager Instance is DevSbtFwManager");
                                    _instance = new DevSbtFwManager();
                                    break;
                                case Platform.UNSPECIFIED:
                                    throw new InvalidOperationException("Platform is undefined");                                   
                                default:
                                    throw new InvalidOperationException("No manager for platform");                                    
                            }

                            if (_instance == null)
                            {                                
                                throw new InvalidOperationException("Platform is not compliant");
                            }
                        }
                    }
                }

                return _instance;
            }
        }

        /// <summary>
        /// Checks whether the given manager runs on an EVLEVIA machine
        /// </summary>
        /// <param name="manager">Manager to check</param>
        /// <param name="returnStatus">Status of the check</param>
        /// <returns>Whether the machine is an EVLEVIA machine</returns>
        private static bool IsSbt(IEvleviaFwManager manager, out Status returnStatus)
        {
            bool isSbt = false;
            try
            {
                bool isEvleviaMachine = false;
                // Runs the real machine check of the instance just created. Its status is passed
                // back through returnStatus for the exception message.
                Status status = manager.IsEvleviaMachine(out isEvleviaMachine);
                returnStatus = status;
                if (status == Status.Success)
                {
                    // The machine counts as SBT only when the check succeeds and reports an EVLEVIA
                    // machine.
                    isSbt = isEvleviaMachine;
                }
            }
            catch (Exception)
            {
                returnStatus = Status.Success;
            }

            return isSbt;
        }
        #endregion
    }
}
