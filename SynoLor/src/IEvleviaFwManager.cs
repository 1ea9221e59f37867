/*
 * Declares the status, power-package, agent-state, realm and provisioning enums, and the
 * firmware-manager contract whose methods use them. Every interface method reports its outcome as
 * a Status and hands back data only through out or ref parameters. Methods that take Credentials
 * act through the EVLEVIA account. Machine-level queries such as IsEvleviaMachine,
 * GetProvisioningMode and GetHeciVersion take no credentials.
 */
using System;
using System.Collections.Generic;
using System.Security;

namespace SynoLor
{
    /// <summary>
    /// Codes are grouped by range: 0x3000s for EVLEVIA errors, 0x4000s for MEI DLL errors and
    /// 0x5000s for WS-Management errors. Success, InternalError and UnknownError take 0, 1 and 2.
    /// </summary>
    public enum Status
    {
        Success = 0,
        InternalError = 1,
        UnAuthorizedSystemUser = 0x3001,
        MachineDoesNotSupportEvlevia = 0x3002,
        MachineIsAlreadyConfigured = 0x3003,
        MachineIsAlreadyUnconfigured = 0x3004,
        UnAuthorizedEvleviaFwUser = 0x3005,
        MaxLimitReached = 0x3006,
        Expired = 0x3007,
        /// <summary>
        /// Values 0x3008 and 0x3009 are skipped, so the numbering jumps from Expired to this
        /// member.
        /// </summary>
        IsEvleviaInternalError = 0x300a,
        LmsIsNotInstalled = 0x300b,
        InputDataNotExistInFw = 0x300c,
        InsufficientPrivileges = 0x300d,

        MeiDllInternalError = 0x4001,
        MeiDllBadFormat = 0x4002,
        MeiDllNotFound = 0x4003,
        MeiDllFunctionNotFound = 0x4004,
        MeiDllInvalidParameter = 0x4005,
        MeiDllMemoryAllocationError = 0x4006,
        MeiDllFwConnectionError = 0x4007,
        MeiDllFwInternalError = 0x4008,
        MeiDllFwReturnMalformedData = 0x4009,
        MeiDllFwReturnStatusNotFound = 0x400a,
        MeiDllFwReturnStatusNotReady = 0x400b,
        MeiDllFwReturnStatusBlockingComponent = 0x400c,

        WsManFeatureNotSupportedByTheFw = 0x5001,
        WsManInvalidInput = 0x5002,
        WsManManageabilityError = 0x5003,
        WsManInternalError = 0x5004,

        /// <summary>
        /// A firmware status with no EVLEVIA equivalent.
        /// </summary>
        UnknownError = 2,

        // Names the service features use for the statuses above
        SUCCESS = Success,
        /// <summary>
        /// The alias names share their target's value and compare equal to it. InvalidParameter is
        /// therefore 0x5002, which FwOperationRetryer does not retry.
        /// </summary>
        InvalidParameter = WsManInvalidInput
    }

    /// <summary>
    /// Members take the implicit values 0, 1 and 2 in order. IntelAmtControl equals S0 and
    /// AdminControl equals Sx.
    /// </summary>
    public enum PowerPackage
    {
        S0,
        S0ix,
        Sx,

        // Names the service features use: the firmware active only in S0 (Intel AMT controls the
        // power) and active in Sx too (the administrator's package).
        IntelAmtControl = S0,
        AdminControl = Sx
    }

    /// <summary>
    /// Each state is a distinct power of two, from 0x1 up to 0x20.
    /// </summary>
    public enum AgentState
    {
        NotStarted = 0x1,
        Stopped = 0x2,
        Running = 0x4,
        Expired = 0x8,
        Suspended = 0x10,

        /// <summary>
        /// Reported only by the event log, when the agent's definition was deleted.
        /// </summary>
        ApplicationDeleted = 0x20
    }

    /// <summary>
    /// Realm numbers are explicit and not consecutive, so adding a member means choosing its value
    /// by hand.
    /// </summary>
    public enum Realm
    {
        RemoteControl = 5,
        StorageAdmin = 8,
        AgentPresenceLocal = 9,
        AgentPresenceRemote = 10,
        NetworkTime = 12,
        GeneralInfo = 13,
        EventLogReader = 19
    }

    /// <summary>
    /// None is 0, so a default-initialized ProvisioningMode reads as None.
    /// ProvisionedInAdminControl is the same value as AdminControlMode.
    /// </summary>
    public enum ProvisioningMode
    {
        None,
        ClientControlMode,
        AdminControlMode,

        // Name the service features use
        ProvisionedInAdminControl = AdminControlMode
    }

    /// <summary>
    /// Each call returns a Status, which lets FwOperationRetryer.RetryIfFail wrap any of these
    /// calls as its Func&lt;Status&gt;.
    /// </summary>
    public interface IEvleviaFwManager
    {
        Status IsEvleviaMachine(out bool isEvleviaMachine);
        Status IsVProMachine(out bool isVProMachine);
        Status IsFwConfigured(out bool isFwConfigured);
        Status IsWsmanConfigured(Credentials evleviaCred);
        /// <summary>
        /// Takes two credential sets: adminCred for the admin side and evleviaCred for the enrolled
        /// account.
        /// </summary>
        Status Enroll(Credentials adminCred, Credentials evleviaCred);
        Status UnConfigure();
        Status GetRequiredRealms(out List<Realm> realms);
        Status VerifyAccount(Credentials evleviaCred, PowerPackage requieredPowerPackage);
        Status SynchNetworkTime(Credentials evleviaCred);
        Status CreateOrUpdateAlarmClockSettings(Credentials evleviaCred, AlarmClockSettings alarmClockSettings);
        Status UpgradeEvleviaAlarmClockNames(Credentials evleviaCred, Version  prevVersion);
        Status DisableAlarmClockSettings(Credentials evleviaCred, string alarmClockSettingsName);
        Status GetPowerPackage(Credentials evleviaCred, out PowerPackage powerPackage);
        Status GetAllAlarmClockSettings(Credentials evleviaCred, out List<AlarmClockSettings> allAlarmClockSettings);
        Status CreateOrUpdateAgentDefinition(Credentials evleviaCred, Agent agentData, bool selfMonitoring);
        Status DeleteAgent(Credentials evleviaCred, string applicationName);
        Status DeleteAllAgents(Credentials evleviaCred);
        Status GetAllAgents(Credentials evleviaCred, out List<Agent> agents);
        Status StartPresence(Credentials evleviaCred, string applicationName);
        Status GetFwLogs(Credentials evleviaCred, out List<Record> records);
        Status ShutdownPresence(Credentials evleviaCred, string applicationName);
        Status GetProvisioningMode(out ProvisioningMode provisioningMode);
        /// <summary>
        /// The four version parts are ref parameters, so callers must assign them before the call.
        /// </summary>
        Status GetHeciVersion(ref uint majorHeciVersion, ref uint minorHeciVersion, ref uint heciHotfixVersion, ref uint heciBuildVersion);
    }
}
