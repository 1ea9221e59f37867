// Stand-in for the CIM framework's typed CIM classes (Intel.Manageability.Cim.Typed) that 022 uses:
// each one exposes only the properties and methods 022 calls, read from and run on the device.
using System;
using System.Linq;
using Intel.Manageability.WSManagement;

namespace Intel.Manageability.Cim.Typed
{
    public class AMT_AlarmClockService : CimBase
    {
        public AMT_AlarmClockService(IWSManClient client) : base(client, "AMT_AlarmClockService") { }

        public CimDateTime NextAMTAlarmTime
        {
            get { return CimDateTime.Parse(GetField("NextAMTAlarmTime")); }
            set { SetField("NextAMTAlarmTime", value); }
        }

        public bool NextAMTAlarmTimeExist
        {
            get { return FieldExist("NextAMTAlarmTime"); }
        }

        public void RemoveNextAMTAlarmTime()
        {
            RemoveField("NextAMTAlarmTime");
        }

        public CimDateTime AMTAlarmClockInterval
        {
            get { return CimDateTime.Parse(GetField("AMTAlarmClockInterval")); }
            set { SetField("AMTAlarmClockInterval", value); }
        }

        public bool AMTAlarmClockIntervalExist
        {
            get { return FieldExist("AMTAlarmClockInterval"); }
        }

        public void RemoveAMTAlarmClockInterval()
        {
            RemoveField("AMTAlarmClockInterval");
        }
    }

    public class AMT_TimeSynchronizationService : CimBase
    {
        public AMT_TimeSynchronizationService(IWSManClient client) : base(client, "AMT_TimeSynchronizationService") { }

        public uint GetLowAccuracyTimeSynch(out uint Ta0)
        {
            var output = Invoke("GetLowAccuracyTimeSynch");
            Ta0 = output.UInt("Ta0");
            return output.UInt("ReturnValue");
        }

        public uint SetHighAccuracyTimeSynch(uint Ta0, uint Tm1, uint Tm2)
        {
            return Invoke("SetHighAccuracyTimeSynch", "Ta0", Ta0, "Tm1", Tm1, "Tm2", Tm2).UInt("ReturnValue");
        }
    }

    public class AMT_GeneralSettings : CimBase
    {
        public AMT_GeneralSettings(IWSManClient client) : base(client, "AMT_GeneralSettings") { }

        public new class CimKeys : Intel.Manageability.Cim.CimKeys
        {
            public string InstanceID
            {
                set { SetOrAddKey("InstanceID", value); }
            }
        }

        public string DigestRealm
        {
            get { return GetField("DigestRealm"); }
        }
    }

    public class AMT_AuthorizationService : CimBase
    {
        public AMT_AuthorizationService(IWSManClient client) : base(client, "AMT_AuthorizationService") { }

        public new class CimKeys : Intel.Manageability.Cim.CimKeys
        {
            public string Name
            {
                set { SetOrAddKey("Name", value); }
            }
        }

        public uint SetAdminAclEntryEx(string Username, byte[] DigestPassword)
        {
            return Invoke("SetAdminAclEntryEx", "Username", Username, "DigestPassword", DigestPassword).UInt("ReturnValue");
        }

        public uint GetAdminAclEntry(out string Username)
        {
            var output = Invoke("GetAdminAclEntry");
            Username = output.Str("Username");
            return output.UInt("ReturnValue");
        }

        public uint AddUserAclEntryEx(string DigestUsername, byte[] DigestPassword, byte[] KerberosUserSid, uint AccessPermission, uint[] Realms, out uint Handle)
        {
            var output = Invoke("AddUserAclEntryEx", "DigestUsername", DigestUsername, "DigestPassword", DigestPassword,
                "KerberosUserSid", KerberosUserSid, "AccessPermission", AccessPermission, "Realms", Realms);
            Handle = output.UInt("Handle");
            return output.UInt("ReturnValue");
        }

        public uint UpdateUserAclEntryEx(uint Handle, string DigestUsername, byte[] DigestPassword, byte[] KerberosUserSid, uint AccessPermission, uint[] Realms)
        {
            return Invoke("UpdateUserAclEntryEx", "Handle", Handle, "DigestUsername", DigestUsername, "DigestPassword", DigestPassword,
                "KerberosUserSid", KerberosUserSid, "AccessPermission", AccessPermission, "Realms", Realms).UInt("ReturnValue");
        }

        public uint RemoveUserAclEntry(uint Handle)
        {
            return Invoke("RemoveUserAclEntry", "Handle", Handle).UInt("ReturnValue");
        }

        public uint EnumerateUserAclEntries(uint StartIndex, out uint TotalCount, out uint HandlesCount, out uint[] Handles)
        {
            var output = Invoke("EnumerateUserAclEntries", "StartIndex", StartIndex);
            TotalCount = output.UInt("TotalCount");
            HandlesCount = output.UInt("HandlesCount");
            Handles = output.All("Handles").Select(h => uint.Parse(h.ToString())).ToArray();
            return output.UInt("ReturnValue");
        }

        public uint GetUserAclEntryEx(uint Handle, out string DigestUsername, out byte[] DigestPassword, out byte[] KerberosUserSid, out uint AccessPermission, out uint[] Realms)
        {
            var output = Invoke("GetUserAclEntryEx", "Handle", Handle);
            DigestUsername = output.Str("DigestUsername");
            DigestPassword = output.Str("DigestPassword") == null ? null : Convert.FromBase64String(output.Str("DigestPassword"));
            KerberosUserSid = output.Str("KerberosUserSid") == null ? null : Convert.FromBase64String(output.Str("KerberosUserSid"));
            AccessPermission = output.UInt("AccessPermission");
            Realms = output.All("Realms").Select(r => uint.Parse(r.ToString())).ToArray();
            return output.UInt("ReturnValue");
        }
    }

    public class IPS_HostBasedSetupService : CimBase
    {
        public IPS_HostBasedSetupService(IWSManClient client) : base(client, "IPS_HostBasedSetupService") { }

        public byte[] AllowedControlModes
        {
            get { return GetFields("AllowedControlModes").Select(byte.Parse).ToArray(); }
        }

        public uint CurrentControlMode
        {
            get { return uint.Parse(GetField("CurrentControlMode")); }
        }

        /// <summary>
        /// This stub sends only NetAdminPassEncryptionType and NetAdminPassword to the device.
        /// McNonce, SigningAlgorithm, DigitalSignature and Certificates are accepted but ignored.
        /// </summary>
        public uint Setup(ushort NetAdminPassEncryptionType, string NetAdminPassword, byte[] McNonce, uint? SigningAlgorithm, byte[] DigitalSignature, string[] Certificates)
        {
            return Invoke("Setup", "NetAdminPassEncryptionType", NetAdminPassEncryptionType, "NetAdminPassword", NetAdminPassword).UInt("ReturnValue");
        }
    }

    public class AMT_SetupAndConfigurationService : CimBase
    {
        public AMT_SetupAndConfigurationService(IWSManClient client) : base(client, "AMT_SetupAndConfigurationService") { }

        public uint Unprovision(uint ProvisioningMode)
        {
            return Invoke("Unprovision", "ProvisioningMode", ProvisioningMode).UInt("ReturnValue");
        }

        public uint PartialUnprovision()
        {
            return Invoke("PartialUnprovision").UInt("ReturnValue");
        }
    }
}

namespace Intel.Manageability.Cim.Typed
{
    public class CIM_AssociatedPowerManagementService : CimBase
    {
        public CIM_AssociatedPowerManagementService(IWSManClient client) : base(client, "CIM_AssociatedPowerManagementService") { }

        public ushort PowerState
        {
            get { return ushort.Parse(GetField("PowerState")); }
        }
    }
}

namespace Intel.Manageability.Cim.Typed
{
    public class AMT_ThirdPartyDataStorageService : CimBase
    {
        public AMT_ThirdPartyDataStorageService(IWSManClient client) : base(client, "AMT_ThirdPartyDataStorageService") { }

        public uint GetApplicationAttributes(string sessionHandle, uint applicationHandle, out string vendorName, out string applicationName)
        {
            var output = Invoke("GetApplicationAttributes", "SessionHandle", sessionHandle, "ApplicationHandle", applicationHandle);
            vendorName = output.Str("VendorName");
            applicationName = output.Str("ApplicationName");
            return output.UInt("ReturnValue");
        }

        public uint GetPermissionsGroupMembers(string sessionHandle, uint blockHandle, uint groupHandle, ref uint[] members)
        {
            var output = Invoke("GetPermissionsGroupMembers", "SessionHandle", sessionHandle, "BlockHandle", blockHandle, "PermissionsGroupHandle", groupHandle);
            members = output.All("Members").Select(m => uint.Parse(m.ToString())).ToArray();
            return output.UInt("ReturnValue");
        }

        public uint AddPermissionsGroupMembers(string sessionHandle, uint blockHandle, uint groupHandle, uint[] members)
        {
            return Invoke("AddPermissionsGroupMembers", "SessionHandle", sessionHandle, "BlockHandle", blockHandle, "PermissionsGroupHandle", groupHandle, "Members", members).UInt("ReturnValue");
        }

        public uint RemovePermissionsGroupMembers(string sessionHandle, uint blockHandle, uint groupHandle, uint[] members)
        {
            return Invoke("RemovePermissionsGroupMembers", "SessionHandle", sessionHandle, "BlockHandle", blockHandle, "PermissionsGroupHandle", groupHandle, "Members", members).UInt("ReturnValue");
        }

        public uint SetPermissionsGroupPermissions(string sessionHandle, uint blockHandle, uint groupHandle, uint permissions)
        {
            return Invoke("SetPermissionsGroupPermissions", "SessionHandle", sessionHandle, "BlockHandle", blockHandle, "PermissionsGroupHandle", groupHandle, "Permissions", permissions).UInt("ReturnValue");
        }

        public uint SetPermissionsGroupName(string sessionHandle, uint blockHandle, uint groupHandle, string name)
        {
            return Invoke("SetPermissionsGroupName", "SessionHandle", sessionHandle, "BlockHandle", blockHandle, "PermissionsGroupHandle", groupHandle, "Name", name).UInt("ReturnValue");
        }
    }

    public class AMT_ComplexFilterEntryBase : CimBase
    {
        public AMT_ComplexFilterEntryBase(IWSManClient client) : base(client, "AMT_ComplexFilterEntryBase") { }

        protected AMT_ComplexFilterEntryBase(IWSManClient client, string className) : base(client, className) { }

        public string InstanceID
        {
            get { return GetField("InstanceID"); }
            set { SetField("InstanceID", value); }
        }

        public bool InstanceIDExist
        {
            get { return FieldExist("InstanceID"); }
        }

        public string Name
        {
            get { return GetField("Name"); }
            set { SetField("Name", value); }
        }

        public bool NameExist
        {
            get { return FieldExist("Name"); }
        }

        public string CreationClassName
        {
            get { return GetField("CreationClassName"); }
            set { SetField("CreationClassName", value); }
        }

        public bool CreationClassNameExist
        {
            get { return FieldExist("CreationClassName"); }
        }

        public string ElementName
        {
            get { return GetField("ElementName"); }
            set { SetField("ElementName", value); }
        }

        public bool ElementNameExist
        {
            get { return FieldExist("ElementName"); }
        }

        public string SystemCreationClassName
        {
            get { return GetField("SystemCreationClassName"); }
            set { SetField("SystemCreationClassName", value); }
        }

        public bool SystemCreationClassNameExist
        {
            get { return FieldExist("SystemCreationClassName"); }
        }

        public string SystemName
        {
            get { return GetField("SystemName"); }
            set { SetField("SystemName", value); }
        }

        public bool SystemNameExist
        {
            get { return FieldExist("SystemName"); }
        }

        public bool ActionEventOnMatch
        {
            get { return GetField<bool>("ActionEventOnMatch"); }
            set { SetField("ActionEventOnMatch", value); }
        }

        public bool ActionEventOnMatchExist
        {
            get { return FieldExist("ActionEventOnMatch"); }
        }

        public ushort FilterDirection
        {
            get { return GetField<ushort>("FilterDirection"); }
            set { SetField("FilterDirection", value); }
        }

        public bool FilterDirectionExist
        {
            get { return FieldExist("FilterDirection"); }
        }

        public ushort FilterProfile
        {
            get { return GetField<ushort>("FilterProfile"); }
            set { SetField("FilterProfile", value); }
        }

        public bool FilterProfileExist
        {
            get { return FieldExist("FilterProfile"); }
        }

        public uint FilterProfileData
        {
            get { return GetField<uint>("FilterProfileData"); }
            set { SetField("FilterProfileData", value); }
        }

        public bool FilterProfileDataExist
        {
            get { return FieldExist("FilterProfileData"); }
        }
    }

    public class AMT_Hdr8021Filter : AMT_ComplexFilterEntryBase
    {
        /// <summary>
        /// A filter built locally, not yet bound to a device.
        /// </summary>
        public AMT_Hdr8021Filter() : base(null, "AMT_Hdr8021Filter") { }

        public AMT_Hdr8021Filter(IWSManClient client) : base(client, "AMT_Hdr8021Filter") { }

        public ushort HdrProtocolID8021
        {
            get { return GetField<ushort>("HdrProtocolID8021"); }
            set { SetField("HdrProtocolID8021", value); }
        }

        public bool HdrProtocolID8021Exist
        {
            get { return FieldExist("HdrProtocolID8021"); }
        }
    }

    public class AMT_IPHeadersFilter : AMT_ComplexFilterEntryBase
    {
        /// <summary>
        /// A filter built locally, not yet bound to a device.
        /// </summary>
        public AMT_IPHeadersFilter() : base(null, "AMT_IPHeadersFilter") { }

        public AMT_IPHeadersFilter(IWSManClient client) : base(client, "AMT_IPHeadersFilter") { }

        public byte HdrIPVersion
        {
            get { return GetField<byte>("HdrIPVersion"); }
            set { SetField("HdrIPVersion", value); }
        }

        public bool HdrIPVersionExist
        {
            get { return FieldExist("HdrIPVersion"); }
        }

        public string HdrSrcAddress
        {
            get { return GetField("HdrSrcAddress"); }
            set { SetField("HdrSrcAddress", value); }
        }

        public bool HdrSrcAddressExist
        {
            get { return FieldExist("HdrSrcAddress"); }
        }

        public string HdrSrcMask
        {
            get { return GetField("HdrSrcMask"); }
            set { SetField("HdrSrcMask", value); }
        }

        public bool HdrSrcMaskExist
        {
            get { return FieldExist("HdrSrcMask"); }
        }

        public string HdrDestAddress
        {
            get { return GetField("HdrDestAddress"); }
            set { SetField("HdrDestAddress", value); }
        }

        public bool HdrDestAddressExist
        {
            get { return FieldExist("HdrDestAddress"); }
        }

        public string HdrDestMask
        {
            get { return GetField("HdrDestMask"); }
            set { SetField("HdrDestMask", value); }
        }

        public bool HdrDestMaskExist
        {
            get { return FieldExist("HdrDestMask"); }
        }

        public byte HdrProtocolID
        {
            get { return GetField<byte>("HdrProtocolID"); }
            set { SetField("HdrProtocolID", value); }
        }

        public bool HdrProtocolIDExist
        {
            get { return FieldExist("HdrProtocolID"); }
        }

        public ushort HdrSrcPortStart
        {
            get { return GetField<ushort>("HdrSrcPortStart"); }
            set { SetField("HdrSrcPortStart", value); }
        }

        public bool HdrSrcPortStartExist
        {
            get { return FieldExist("HdrSrcPortStart"); }
        }

        public ushort HdrSrcPortEnd
        {
            get { return GetField<ushort>("HdrSrcPortEnd"); }
            set { SetField("HdrSrcPortEnd", value); }
        }

        public bool HdrSrcPortEndExist
        {
            get { return FieldExist("HdrSrcPortEnd"); }
        }

        public ushort HdrDestPortStart
        {
            get { return GetField<ushort>("HdrDestPortStart"); }
            set { SetField("HdrDestPortStart", value); }
        }

        public bool HdrDestPortStartExist
        {
            get { return FieldExist("HdrDestPortStart"); }
        }

        public ushort HdrDestPortEnd
        {
            get { return GetField<ushort>("HdrDestPortEnd"); }
            set { SetField("HdrDestPortEnd", value); }
        }

        public bool HdrDestPortEndExist
        {
            get { return FieldExist("HdrDestPortEnd"); }
        }

        public ushort[] TCPFlagsOn
        {
            get { return GetFields("TCPFlagsOn").Select(v => ushort.Parse(v)).ToArray(); }
            set { SetFields("TCPFlagsOn", value); }
        }

        public bool TCPFlagsOnExist
        {
            get { return FieldExist("TCPFlagsOn"); }
        }

        public ushort[] TCPFlagsOff
        {
            get { return GetFields("TCPFlagsOff").Select(v => ushort.Parse(v)).ToArray(); }
            set { SetFields("TCPFlagsOff", value); }
        }

        public bool TCPFlagsOffExist
        {
            get { return FieldExist("TCPFlagsOff"); }
        }
    }

    public class AMT_SystemDefensePolicy : CimBase
    {
        public AMT_SystemDefensePolicy(IWSManClient client) : base(client, "AMT_SystemDefensePolicy") { }

        public string InstanceID
        {
            get { return GetField("InstanceID"); }
            set { SetField("InstanceID", value); }
        }

        public bool InstanceIDExist
        {
            get { return FieldExist("InstanceID"); }
        }

        public string PolicyName
        {
            get { return GetField("PolicyName"); }
            set { SetField("PolicyName", value); }
        }

        public bool PolicyNameExist
        {
            get { return FieldExist("PolicyName"); }
        }

        public uint PolicyPrecedence
        {
            get { return GetField<uint>("PolicyPrecedence"); }
            set { SetField("PolicyPrecedence", value); }
        }

        public bool PolicyPrecedenceExist
        {
            get { return FieldExist("PolicyPrecedence"); }
        }

        public ushort AntiSpoofingSupport
        {
            get { return GetField<ushort>("AntiSpoofingSupport"); }
            set { SetField("AntiSpoofingSupport", value); }
        }

        public bool AntiSpoofingSupportExist
        {
            get { return FieldExist("AntiSpoofingSupport"); }
        }

        public bool RxDefaultCount
        {
            get { return GetField<bool>("RxDefaultCount"); }
            set { SetField("RxDefaultCount", value); }
        }

        public bool RxDefaultCountExist
        {
            get { return FieldExist("RxDefaultCount"); }
        }

        public bool RxDefaultDrop
        {
            get { return GetField<bool>("RxDefaultDrop"); }
            set { SetField("RxDefaultDrop", value); }
        }

        public bool RxDefaultDropExist
        {
            get { return FieldExist("RxDefaultDrop"); }
        }

        public bool RxDefaultMatchEvent
        {
            get { return GetField<bool>("RxDefaultMatchEvent"); }
            set { SetField("RxDefaultMatchEvent", value); }
        }

        public bool RxDefaultMatchEventExist
        {
            get { return FieldExist("RxDefaultMatchEvent"); }
        }

        public bool TxDefaultCount
        {
            get { return GetField<bool>("TxDefaultCount"); }
            set { SetField("TxDefaultCount", value); }
        }

        public bool TxDefaultCountExist
        {
            get { return FieldExist("TxDefaultCount"); }
        }

        public bool TxDefaultDrop
        {
            get { return GetField<bool>("TxDefaultDrop"); }
            set { SetField("TxDefaultDrop", value); }
        }

        public bool TxDefaultDropExist
        {
            get { return FieldExist("TxDefaultDrop"); }
        }

        public bool TxDefaultMatchEvent
        {
            get { return GetField<bool>("TxDefaultMatchEvent"); }
            set { SetField("TxDefaultMatchEvent", value); }
        }

        public bool TxDefaultMatchEventExist
        {
            get { return FieldExist("TxDefaultMatchEvent"); }
        }

        /// <summary>
        /// Reads the policy's timeout (seconds) from the firmware.
        /// </summary>
        public uint GetTimeout(ref uint Timeout)
        {
            var output = Invoke("GetTimeout");
            Timeout = output.UInt("Timeout");
            return output.UInt("ReturnValue");
        }
    }

    public class AMT_NetworkFilter : CimBase
    {
        public AMT_NetworkFilter(IWSManClient client) : base(client, "AMT_NetworkFilter") { }

        public string Name
        {
            get { return GetField("Name"); }
            set { SetField("Name", value); }
        }

        public bool NameExist
        {
            get { return FieldExist("Name"); }
        }
    }
}
