/*
 * Gives each message type, trust status and deficiency flag a numeric value that can travel inside
 * a message. The enum types are CcfMessageType, CheckTrustStatus and DeficientAssociateFlags. The
 * later members of the first two enums are aliases that reuse existing values. For example,
 * AskForResourceMessage and Associates both equal UsbUnlockRequest, which is 0. Because of this, a
 * switch can list a name or its alias but not both, since two case labels with the same value do
 * not compile.
 */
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
        AcceptAssociate,

        // The names the callers use.
        AskForResourceMessage = UsbUnlockRequest,
        Associates = UsbUnlockRequest,
        ResponseToResourceMessage = UsbUnlockResponse,
        ChatMessage = Chat,
        ErrorMessage = MessageCorrupted,
        AuthenticationData = AuthenticationMessage,
        AuthenticationRequest = AuthenticationMessage,
        EvleviaAssociateMessage = AuthenticationMessage,
        Trust = CheckTrust,
        TrustMessage = CheckTrust,
        PublicKeyResponseMessage = AcceptAssociate
    }

     public enum CheckTrustStatus
     {
        TrustSet,
        ManagerDataIncorrect,
        AssociateDataIncorrect,
        NoTrust,
        InvalidMessageData,

        // The names the callers use.
        Trusted = TrustSet,
        ManagerHash = ManagerDataIncorrect,
        Error = ManagerDataIncorrect,
        TargetHash = AssociateDataIncorrect,
        PublicKeyNotMatch = AssociateDataIncorrect,
        NotExist = NoTrust,
        Public = NoTrust,
        ErrorWithPublicKey = InvalidMessageData
     }

     /// <summary>
     /// The values are bits, so they combine: Unknown | MissingAuthenticationToken is 3, and None
     /// (0) means that no flag is set.
     /// </summary>
     [System.Flags]
     public enum DeficientAssociateFlags
     {
         None = 0,
         Unknown = 1, 
         MissingAuthenticationToken = 2
     }

}
