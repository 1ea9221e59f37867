/*
 * Declares signing, encryption, signature checks and trust-list handling for CCF messages and
 * associates. Most methods return an int status and hand their real result through out parameters,
 * so a caller should check the int before using the outputs. The decoded text and the isTrusted
 * flag come back separately, so a signature can validate while the sender is still untrusted.
 */
namespace Intel.EVLEVIA.ServiceManager.Common.Contracts
{
    using System;
    using System.Collections.Generic;
    using System.Security;

    public interface ICcfOperationsManager
    {
        int SignMessage(string cleanXmlMessage, out string signedXmlMessage);

        int ValidateSignature(string ccfID, string signedXmlMessage, out string cleanXmlMessage, out bool isTrusted);

        int SignAndEncryptMessage(string cleanXmlMessage, Guid receiverGuid, out string signedXmlMessage);

        /// <summary>
        /// Unlike ValidateSignature, decryption also needs the service password as a SecureString.
        /// </summary>
        int ValidateSignatureAndDecryptMessage(
            string ccfID,
            string signedXmlMessage,
            SecureString servicePassword,
            out string decryptedXmlMessage,
            out bool isTrusted);

        int GetAssociate(string ccfID, out string serializedEvleviaAssociate);

        int GetMyAssociate(out string serializedEvleviaAssociate);

        int GetLocalUserRoles(out string userRoles);

        /// <summary>
        /// The bytes produced here are the input that CheckTrust takes for an associate, which then
        /// reports the trust status as an out int.
        /// </summary>
        int GetCheckTrustData(string ccfManagerId, out byte[] checkTrustData);

        int CheckTrust(string associateCcfId, byte[] checkTrustData, out int checkTrustStatus);

        int RemoveAssociateFromTrustedPeople(string associateId);

        string GetAuthenticationMessage(SecureString password);

        void UpdateMyCcfData(string associateDataSerialized);

        void AddEvleviaUserToTheListOfTrustedPepole(EvleviaAssociate sbauser);

        List<EvleviaAssociate> GetManagersFromTrustedPeople();

        /// <summary>
        /// The device action's own outcome comes back in actionResult, apart from the call's int
        /// status.
        /// </summary>
        int RemoteUsbUnblockDevice(string ccfID, string EncryptedData, SecureString servicePassword, out int actionResult);
    }
}
