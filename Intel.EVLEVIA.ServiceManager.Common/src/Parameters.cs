/*
 * Defines shared enums and one struct for mail authentication, trust, event state, action locking,
 * access checks, integration modes, roles, key types and security flags. Many enums add alias
 * names that share a value with an earlier member. An alias and its original therefore compare
 * equal and cannot be told apart at run time, and which name ToString prints for a shared value is
 * not fixed. The Flags enums are meant to be combined with bitwise OR.
 */
namespace Intel.EVLEVIA.ServiceManager.Common
{
    using System;
    using System.Xml.Serialization;

    public enum MailServerAuthentication 
    {
        Unauthenticated = 0,
        Password,

        // The names the callers use.
        NoAuthentication = Unauthenticated,
        /// <summary>
        /// Unknown shares 0 with Unauthenticated, which is also what an unset field of this type
        /// holds.
        /// </summary>
        Unknown = Unauthenticated,
        Plain = Password
    }

    public enum TrustLevel
    {
        None,
        Autenticate,
        SenderAutenticate,        
        Encrypte,
        /// <summary>
        /// Values run from 0 to 4; Encrypte is 3 and has no alias.
        /// </summary>
        All,

        // The names the callers use.
        Always = None,
        Signed = Autenticate,
        SignedTrusted = SenderAutenticate,
        /// <summary>
        /// SignedEncrypted maps to All (4), not to Encrypte (3).
        /// </summary>
        SignedEncrypted = All
    }

    /// <summary>
    /// A default instance has Ignore false and SeverityLevel at its zero value.
    /// </summary>
    [Serializable]
    public struct EventState
    {
        public SeverityLevel SeverityLevel;

        public bool Ignore;
    }

    /// <summary>
    /// Values are explicit, so each action keeps its number even if members are reordered.
    /// </summary>
    public enum LockAction
    {
        NotSet = 0,
        AddIsvMessage = 1,
        RegisterIsvApplication = 2,
        CarouselLaunchAction = 3,

        // The names the callers use.
        DelayFriendlyExit = AddIsvMessage,
        AvAction = RegisterIsvApplication
    }

    public enum LockClearBehaviour
    {
        NotSet = 0,
        UntilReboot = 1,
        Reset = 2,
        NoClear = 3,

        // The names the callers use.
        ClearOnShutdown = UntilReboot,
        ClearAfterLastPeriod = Reset,
        /// <summary>
        /// Two aliases map to Reset (2), and Once maps to NoClear (3).
        /// </summary>
        AlwaysClearLock = Reset,
        Once = NoClear
    }

    /// <summary>
    /// None is 0 and is therefore the default value.
    /// </summary>
    public enum AccessViolationCause 
    { 
        None, 
        ServiceUnconfigured, 
        WrongPassword, 
        AdminPrivilegesRequired,

        // The names the callers use.
        ServiceNotConfigured = ServiceUnconfigured,
        InvalidCredentials = WrongPassword,
        NotAdmin = AdminPrivilegesRequired
    }

    public enum IntegrationMode
    {
        /// <summary>
        /// XmlEnum makes XmlSerializer write the digit string, e.g. Integrated as "2". Renaming a
        /// member keeps stored XML readable, but changing a digit breaks reading older data.
        /// </summary>
        [XmlEnum("0")]
        NotIntegrated = 0,

        [XmlEnum("1")]
        InIntegration = 1,

        [XmlEnum("2")]
        Integrated = 2,

        [XmlEnum("3")]
        IntegrationIncompatible = 3,

        [XmlEnum("4")]
        PaOnly = 4,

        [XmlEnum("5")]
        ISV = 5,

        [XmlEnum("6")]
        Csr = 6,

        [XmlEnum("7")]
        PurgedIntegration = 7,

        [XmlEnum("8")]
        NoIntegration = 8,

        [XmlEnum("9")]
        Provisioning = 9,

        [XmlEnum("10")]
        ManagedActive = 10,

        [XmlEnum("11")]
        ManagedInactive = 11,

        // The names the service uses for the first four modes.
        Normal = NotIntegrated,
        Integrating = InIntegration,
        /// <summary>
        /// NotApproved shares 3 with IntegrationIncompatible.
        /// </summary>
        NotApproved = IntegrationIncompatible
    }

    /// <summary>
    /// This enum is internal, with explicit values from 0 to 4.
    /// </summary>
    internal enum MessageDestination
    {
        NotificationArea = 0,
        WindowsEventLog = 1,
        SMS = 2,
        Mail = 3,
        Twitter = 4
    }

    /// <summary>
    /// Bit flags: Manager_Role | Managee_Role gives 3, and Idiot_Role sits alone at 128, leaving
    /// the bits for 4 through 64 unused.
    /// </summary>
    [Flags]
    public enum EvleviaAssociateRole
    {
        No_Role = 0,
        Manager_Role = 1,
        Managee_Role = 2,
        Idiot_Role = 128,

        // The names the callers use.
        Manager = Manager_Role,
        Regular = Managee_Role
    } 


    /// <summary>
    /// Autenticated | Encrypted gives 3; IsEncrypted is the same bit as Encrypted, so testing
    /// either checks the value 2.
    /// </summary>
    [Flags]
    public enum SecurityFlags
    {
        None = 0,
        Autenticated = 1,
        Encrypted = 2,
        IsEncrypted = Encrypted
    }

    public enum PublicKeyType
    {
        NoKey,
        Regular,
        Management,

        // The names the callers use; a message's key type is Invalid until it is set.
        Invalid = NoKey,
        Confirm = Regular,
        /// <summary>
        /// Rsa, SSL, Instantaneous and Encrypt all equal Management (2), so they compare equal to
        /// each other.
        /// </summary>
        Rsa = Management,
        SSL = Management,
        Instantaneous = Management,
        Encrypt = Management
    }

    /// <summary>
    /// Each member is one bit, so asking for several details ORs them, e.g. IsManager | CcfId is 9.
    /// Id and UserKey reuse the CcfId and RegularKey bits.
    /// </summary>
    [Flags]
    public enum CcfAssociateDetails
    {
        None = 0,        
        IsManager = 0x00000001,
        ManagementKey = 0x00000002,
        RegularKey =  0x00000004,
        CcfId =       0x00000008,
        EvleviaId =       0x00000010,

        // The names the callers use.
        Id = CcfId,
        UserKey = RegularKey
    }
}
