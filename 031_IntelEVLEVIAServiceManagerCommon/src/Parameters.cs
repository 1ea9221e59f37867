namespace Intel.EVLEVIA.ServiceManager.Common
{
    using System;
    using System.Xml.Serialization;

    public enum MailServerAuthentication 
    {
        Unauthenticated = 0,
        Password
    }

    public enum TrustLevel
    {
        None,
        Autenticate,
        SenderAutenticate,        
        Encrypte,
        All        
    }

    [Serializable]
    public struct EventState
    {
        public SeverityLevel SeverityLevel;

        public bool Ignore;
    }

    public enum LockAction
    {
        NotSet = 0,
        AddIsvMessage = 1,
        RegisterIsvApplication = 2
    }

    public enum LockClearBehaviour
    {
        NotSet = 0,
        UntilReboot = 1,
        Reset = 2,
        NoClear = 3
    }

    public enum AccessViolationCause 
    { 
        None, 
        ServiceUnconfigured, 
        WrongPassword, 
        AdminPrivilegesRequired 
    }

    public enum IntegrationMode
    {
        [XmlEnum("0")]
        NotIntegrated = 0,

        [XmlEnum("1")]
        InIntegration = 1,

        [XmlEnum("2")]
        Integrated = 2,

        [XmlEnum("3")]
        IntegrationIncompatible = 3
    }

    internal enum MessageDestination
    {
        NotificationArea = 0,
        WindowsEventLog = 1,
        SMS = 2,
        Mail = 3,
        Twitter = 4
    }

    [Flags]
    public enum EvleviaAssociateRole
    {
        No_Role = 0,
        Manager_Role = 1,
        Managee_Role = 2,
        Idiot_Role = 128        
    } 


    [Flags]
    public enum SecurityFlags
    {
        None = 0,
        Autenticated = 1,
        Encrypted = 2
    }

    public enum PublicKeyType
    {
        NoKey,
        Regular,
        Management
    }

    [Flags]
    public enum CcfAssociateDetails
    {
        None = 0,        
        IsManager = 0x00000001,
        ManagementKey = 0x00000002,
        RegularKey =  0x00000004,
        CcfId =       0x00000008,
        EvleviaId =       0x00000010
    }
}
