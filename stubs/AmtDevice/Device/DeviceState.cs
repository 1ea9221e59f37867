// Stand-in for the AMT firmware: the state a fresh device starts with and the firmware methods
// that change it (alarm clock, time, user ACL, host based setup, agent presence, power schemes,
// event log). Return values follow the firmware status numbering of Intel.Manageability.ErrorCodes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace AmtDevice
{
    internal sealed partial class Device
    {
        internal const uint Success = 0, InternalError = 1, InvalidParameter = 2, NotPermitted = 3, InvalidName = 4,
            Duplicate = 5, MaxLimitReached = 6, NotFound = 7;

        private const int MaxAlarms = 5, MaxAclEntries = 7;

        public const string FirmwareVersion = "9.1.20";

        private readonly Dictionary<string, Func<CimObj, CimObj, CimObj>> Methods = new Dictionary<string, Func<CimObj, CimObj, CimObj>>();

        /// <summary>
        /// Seconds added to this machine's clock to give the firmware clock.
        /// </summary>
        private double clockOffset;

        private uint nextHandle;

        public bool Provisioned { get; private set; }

        /// <summary>
        /// Whether a user initiated connection to the management presence server is open.
        /// </summary>
        public bool UserInitiatedConnection { get; set; }

        public byte[] AdminDigest { get; private set; }

        public List<AclEntry> Acl { get; private set; }

        public List<byte[]> EventLog { get; private set; }

        public DateTime Now
        {
            get { return DateTime.UtcNow.AddSeconds(clockOffset); }
        }

        internal sealed class AclEntry
        {
            public uint Handle;
            public string UserName;
            public byte[] Digest;
            public byte[] Sid;
            public uint Access;
            public uint[] Realms;
        }

        /// <summary>
        /// Back to the state the device leaves the factory in: not provisioned, no users, no alarms,
        /// no agents and an empty event log.
        /// </summary>
        public void Reset()
        {
            lock (Sync)
            {
                instances.Clear();
                Provisioned = false;
                UserInitiatedConnection = false;
                AdminDigest = null;
                Acl = new List<AclEntry>();
                EventLog = new List<byte[]>();
                clockOffset = 0;
                nextHandle = 1;

                Add("CIM_SoftwareIdentity", "InstanceID", "AMT FW Core Version", "VersionString", FirmwareVersion);
                Add("AMT_GeneralSettings", "InstanceID", "Intel(r) AMT: General Settings", "DigestRealm", DigestRealm,
                    "NetworkInterfaceEnabled", "true", "IdleWakeTimeout", "65535", "HostName", Host);
                Add("AMT_AlarmClockService", "Name", "Intel(r) AMT Alarm Clock Service");
                Add("AMT_TimeSynchronizationService", "Name", "Intel(r) AMT Time Synchronization Service", "LocalTimeSyncEnabled", "0", "TimeSource", "0");
                Add("AMT_AuthorizationService", "Name", "Intel(r) AMT Authorization Service");
                var hbs = Add("IPS_HostBasedSetupService", "Name", "Intel(r) AMT Host Based Setup Service", "CurrentControlMode", "0");
                hbs.Add("AllowedControlModes", "1");
                hbs.Add("AllowedControlModes", "2");
                Add("AMT_SetupAndConfigurationService", "Name", "Intel(r) AMT Setup and Configuration Service", "ProvisioningState", "0");
                Add("AMT_AgentPresenceService", "Name", "Intel(r) AMT Agent Presence Service", "MaxTotalAgents", "16");
                Add("AMT_MessageLog", "Name", "Intel(r) AMT:MessageLog 1");
                Add("CIM_PowerManagementService", "CreationClassName", "CIM_PowerManagementService", "Name", "Intel(r) AMT Power Management Service",
                    "SystemCreationClassName", "CIM_ComputerSystem", "SystemName", "Intel(r) AMT");
                Add("CIM_AssociatedPowerManagementService", "PowerState", "2");
                Add("AMT_EthernetPortSettings", "InstanceID", "Intel(r) AMT Ethernet Port Settings 0", "LinkPolicy", "14", "DHCPEnabled", "true");
                // The two power schemes the firmware lets a host choose; the first is active.
                Add("AMT_SystemPowerScheme", "InstanceID", "Intel(r) AMT Power Scheme 0", "SchemeGUID", "lE+DEvsQT9yWjh4jKwyQZQ==", "IsActive", "true");
                Add("AMT_SystemPowerScheme", "InstanceID", "Intel(r) AMT Power Scheme 1", "SchemeGUID", "cyJzRiPcQy+pihPTeYLYVQ==", "IsActive", "false");

                Methods.Clear();
                Methods["AMT_AlarmClockService.AddAlarm"] = AddAlarm;
                Methods["AMT_TimeSynchronizationService.GetLowAccuracyTimeSynch"] = (t, i) => Out("Ta0", Seconds(Now).ToString());
                Methods["AMT_TimeSynchronizationService.SetHighAccuracyTimeSynch"] = SetTime;
                Methods["AMT_TimeSynchronizationService.EnableLocalTimeSync"] = (t, i) => { t["LocalTimeSyncEnabled"] = i.Str("Enable") == "true" ? "1" : "2"; return Out(); };
                Methods["AMT_AuthorizationService.AddUserAclEntryEx"] = AddUser;
                Methods["AMT_AuthorizationService.UpdateUserAclEntryEx"] = UpdateUser;
                Methods["AMT_AuthorizationService.RemoveUserAclEntry"] = RemoveUser;
                Methods["AMT_AuthorizationService.EnumerateUserAclEntries"] = EnumerateUsers;
                Methods["AMT_AuthorizationService.GetUserAclEntryEx"] = GetUser;
                Methods["AMT_AuthorizationService.GetAdminAclEntry"] = (t, i) => Out("Username", "admin");
                // The Username input is ignored, so the admin name stays "admin" for
                // GetAdminAclEntry and Authenticate, whereas the firmware's SetAdminAclEntryEx
                // takes a user name along with the digest.
                Methods["AMT_AuthorizationService.SetAdminAclEntryEx"] = (t, i) => { AdminDigest = Convert.FromBase64String(i.Str("DigestPassword")); return Out(); };
                Methods["IPS_HostBasedSetupService.Setup"] = Setup;
                // Both unprovision methods do the same full factory reset in this stub, whereas
                // the firmware's PartialUnprovision keeps part of the configuration that a full
                // Unprovision clears.
                Methods["AMT_SetupAndConfigurationService.Unprovision"] = (t, i) => { Reset(); return Out(); };
                Methods["AMT_SetupAndConfigurationService.PartialUnprovision"] = (t, i) => { Reset(); return Out(); };
                Methods["AMT_AgentPresenceWatchdog.AddAction"] = (t, i) => { t.Add("Action", i.Clone()); return Out(); };
                Methods["AMT_AgentPresenceWatchdog.DeleteAllActions"] = (t, i) => { t["Action"] = null; return Out(); };
                Methods["AMT_SystemPowerScheme.SetPowerScheme"] = SetPowerScheme;
                Methods["AMT_MessageLog.PositionToFirstRecord"] = (t, i) => Out("IterationIdentifier", "1");
                Methods["AMT_MessageLog.GetRecords"] = GetRecords;
                Methods["CIM_PowerManagementService.RequestPowerStateChange"] = RequestPowerStateChange;
            }
        }

        private static CimObj Out(params string[] nameValues)
        {
            return Out(Success, nameValues);
        }

        private static CimObj Out(uint returnValue, params string[] nameValues)
        {
            var o = new CimObj("OUTPUT");
            o.Add("ReturnValue", returnValue.ToString());
            for (int i = 0; i + 1 < nameValues.Length; i += 2)
                o.Add(nameValues[i], nameValues[i + 1]);
            return o;
        }

        private static uint Seconds(DateTime utc)
        {
            return (uint)(utc - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
        }

        private CimObj SetTime(CimObj service, CimObj input)
        {
            uint tm1;
            // Only Tm1 is read, and the clock is set straight to it; Ta0 and Tm2, which the
            // firmware's SetHighAccuracyTimeSynch also takes, are ignored.
            if (!uint.TryParse(input.Str("Tm1"), out tm1))
                return Out(InvalidParameter);
            clockOffset = tm1 - Seconds(DateTime.UtcNow);
            service["TimeSource"] = "1";
            return Out();
        }

        private CimObj AddAlarm(CimObj service, CimObj input)
        {
            var template = input["AlarmTemplate"] as CimObj;
            if (template == null || string.IsNullOrEmpty(template.Str("InstanceID")) || template["StartTime"] == null)
                return Out(InvalidParameter);
            var alarms = instances.Where(i => i.ClassName == "IPS_AlarmClockOccurrence").ToList();
            if (alarms.Any(a => a.Str("InstanceID") == template.Str("InstanceID")))
                return Out(Duplicate);
            if (alarms.Count >= MaxAlarms)
                return Out(MaxLimitReached);
            var alarm = new CimObj("IPS_AlarmClockOccurrence");
            foreach (var p in template.Props)
                alarm.Add(p.Key, p.Value);
            alarm["ElementName"] = template.Str("InstanceID");
            instances.Add(alarm);
            var o = Out();
            o.Add("AlarmClock", RefOf(alarm));
            return o;
        }

        private CimObj AddUser(CimObj service, CimObj input)
        {
            var name = input.Str("DigestUsername");
            if (Acl.Count >= MaxAclEntries)
                return Out(MaxLimitReached);
            if (name != null && (name == "admin" || Acl.Any(e => e.UserName == name)))
                return Out(Duplicate);
            var entry = new AclEntry { Handle = nextHandle++, UserName = name };
            FillUser(entry, input);
            Acl.Add(entry);
            return Out("Handle", entry.Handle.ToString());
        }

        private CimObj UpdateUser(CimObj service, CimObj input)
        {
            var entry = Acl.FirstOrDefault(e => e.Handle == input.UInt("Handle"));
            if (entry == null)
                return Out(NotFound);
            entry.UserName = input.Str("DigestUsername") ?? entry.UserName;
            FillUser(entry, input);
            return Out();
        }

        private static void FillUser(AclEntry entry, CimObj input)
        {
            var digest = input.Str("DigestPassword");
            if (digest != null)
                entry.Digest = Convert.FromBase64String(digest);
            var sid = input.Str("KerberosUserSid");
            if (sid != null)
                entry.Sid = Convert.FromBase64String(sid);
            entry.Access = input.UInt("AccessPermission");
            entry.Realms = input.All("Realms").Select(r => uint.Parse(r.ToString())).ToArray();
        }

        private CimObj RemoveUser(CimObj service, CimObj input)
        {
            return Acl.RemoveAll(e => e.Handle == input.UInt("Handle")) == 0 ? Out(NotFound) : Out();
        }

        private CimObj EnumerateUsers(CimObj service, CimObj input)
        {
            var start = Math.Max(1, input.UInt("StartIndex"));
            var o = Out("TotalCount", Acl.Count.ToString(), "HandlesCount", Acl.Count.ToString());
            foreach (var e in Acl.Skip((int)start - 1))
                o.Add("Handles", e.Handle.ToString());
            return o;
        }

        private CimObj GetUser(CimObj service, CimObj input)
        {
            var entry = Acl.FirstOrDefault(e => e.Handle == input.UInt("Handle"));
            if (entry == null)
                return Out(NotFound);
            var o = Out("AccessPermission", entry.Access.ToString());
            if (entry.UserName != null)
                o.Add("DigestUsername", entry.UserName);
            if (entry.Digest != null)
                o.Add("DigestPassword", Convert.ToBase64String(entry.Digest));
            if (entry.Sid != null)
                o.Add("KerberosUserSid", Convert.ToBase64String(entry.Sid));
            foreach (var r in entry.Realms)
                o.Add("Realms", r.ToString());
            return o;
        }

        /// <summary>
        /// Host based setup: takes the admin digest (hex of MD5 over "admin:realm:password") and
        /// moves the device into client control mode.
        /// </summary>
        private CimObj Setup(CimObj service, CimObj input)
        {
            var hex = input.Str("NetAdminPassword");
            if (Provisioned)
                return Out(NotPermitted);
            // NetAdminPassEncryptionType, which the firmware's Setup takes to say how the password
            // is given, is not read here, and any 32 hex characters are taken as the admin digest.
            if (string.IsNullOrEmpty(hex) || hex.Length != 32)
                return Out(InvalidParameter);
            AdminDigest = Enumerable.Range(0, 16).Select(i => Convert.ToByte(hex.Substring(i * 2, 2), 16)).ToArray();
            Provisioned = true;
            service["CurrentControlMode"] = "1";
            instances.First(i => i.ClassName == "AMT_SetupAndConfigurationService")["ProvisioningState"] = "2";
            return Out();
        }

        /// <summary>
        /// Power transitions leave the host on (power up, cycle, reset), asleep, hibernating or off.
        /// </summary>
        private CimObj RequestPowerStateChange(CimObj service, CimObj input)
        {
            string state;
            switch (input.UInt("PowerState"))
            {
                case 2: case 5: case 10: case 14: state = "2"; break;
                case 4: state = "4"; break;
                case 7: state = "7"; break;
                case 8: case 12: state = "8"; break;
                default: return Out(InvalidParameter);
            }
            // The requested state is written at once as the current power state, whereas on a real
            // machine the firmware reports the state the host actually reaches.
            instances.First(i => i.ClassName == "CIM_AssociatedPowerManagementService")["PowerState"] = state;
            return Out();
        }

        private CimObj SetPowerScheme(CimObj scheme, CimObj input)
        {
            foreach (var s in instances.Where(i => i.ClassName == "AMT_SystemPowerScheme"))
                s["IsActive"] = ReferenceEquals(s, scheme) ? "true" : "false";
            return Out();
        }

        /// <summary>
        /// Returns up to MaxReadRecords event records from the given position, each as the base64
        /// of its 21 bytes.
        /// </summary>
        private CimObj GetRecords(CimObj log, CimObj input)
        {
            var start = (int)Math.Max(1, input.UInt("IterationIdentifier"));
            var max = (int)(input.UInt("MaxReadRecords") == 0 ? 390 : input.UInt("MaxReadRecords"));
            var records = EventLog.Skip(start - 1).Take(max).ToList();
            var o = Out("IterationIdentifier", (start + records.Count).ToString(),
                "NoMoreRecords", start - 1 + records.Count >= EventLog.Count ? "true" : "false");
            foreach (var r in records)
                o.Add("RecordArray", Convert.ToBase64String(r));
            return o;
        }

        /// <summary>
        /// Writes a record to the event log: time stamp (4 bytes, little endian), device address,
        /// sensor type, event type, offset, source type, severity, sensor number, entity, entity
        /// instance and eight bytes of event data.
        /// </summary>
        private void LogEvent(byte sensorType, byte eventType, byte[] data)
        {
            var record = new byte[21];
            BitConverter.GetBytes(Seconds(Now)).CopyTo(record, 0);
            record[4] = 0xFF;
            record[5] = sensorType;
            record[6] = eventType;
            record[10] = 0x10;
            Array.Copy(data, 0, record, 13, Math.Min(8, data.Length));
            EventLog.Add(record);
        }

        /// <summary>
        /// Agent watchdogs log each change of their definition as an agent presence event
        /// (sensor type 18, event type 10), with the watchdog's state in the last data byte; a
        /// deleted watchdog is logged with the next state bit, 0x20.
        /// </summary>
        private void OnChanged(CimObj obj)
        {
            if (obj.ClassName == "AMT_AgentPresenceWatchdog")
                LogEvent(18, 10, new byte[] { 0, 0, 0, 0, 0, 0, 0, (byte)obj.UInt("CurrentState") });
        }

        private void OnDeleted(CimObj obj)
        {
            if (obj.ClassName == "AMT_AgentPresenceWatchdog")
                LogEvent(18, 10, new byte[] { 0, 0, 0, 0, 0, 0, 0, 0x20 });
        }
    }
}
