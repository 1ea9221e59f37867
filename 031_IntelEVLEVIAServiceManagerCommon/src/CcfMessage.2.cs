namespace Intel.EVLEVIA.ServiceManager.Common
{
    using System.Xml.Serialization;

     public enum CcfMessageType
    {
        UsbUnlockRequest,
        UsbUnlockResponse,
        Chat,
        MessageCorrupted,
        AuthenticationMessage,
        DeficientAssociate,
        CheckTrust,
        ResponseTrust,
        AcceptAssociate
    }

     public enum CheckTrustStatus
     {
        TrustSet,
        ManagerDataIncorrect,
        AssociateDataIncorrect,
        NoTrust,
        InvalidMessageData
     }

     [System.Flags]
     public enum DeficientAssociateFlags
     {
         None = 0,
         Unknown = 1, 
         MissingAuthenticationToken = 2
     }

}
