/*
 * Client of the service's EVLEVIA_CcfOperations WMI class (root\SynoLor): signing, encryption and
 * trust of the collaboration (CCF) messages and associates.
 */
using System;
using System.Management;

namespace Intel.EVLEVIA.ServiceManager.Common.WMI
{
    /// <summary>
    /// No instance properties: each member is static. It sends its arguments to the WMI method of
    /// the same name, copies named output parameters into its out arguments, then returns the
    /// status from ReturnValue on the same output object.
    /// </summary>
    public class CcfOperations : WmiClassBase
    {
        private const string CreatedClassName = "EVLEVIA_CcfOperations";

        public CcfOperations(ManagementBaseObject lateBoundObject) : base(lateBoundObject)
        {
        }

        public static ManagementScope StaticScope { get; set; }

        /// <summary>
        /// The method name and argument keys are sent as exact strings, spelling included. Changing
        /// one changes what WMI is asked for.
        /// </summary>
        public static int AdddEvleviaUserToTheListOfTrustedPepole(string serializedEvleviaInstance, char[] servicePassword)
        {
            return ReturnValue(Invoke("AdddEvleviaUserToTheListOfTrustedPepole", "serializedEvleviaInstance", serializedEvleviaInstance,
                "servicePassword", servicePassword));
        }

        public static int CheckTrust(string associateCcfId, byte[] checkTrustData, out int checkTrustStatus)
        {
            // Both checkTrustStatus and the returned status come from this one output object.
            var outParams = Invoke("CheckTrust", "associateCcfId", associateCcfId, "checkTrustData", checkTrustData);
            // Convert.ToInt32 gives 0 when the output parameter is null.
            checkTrustStatus = Convert.ToInt32(outParams["checkTrustStatus"]);
            return ReturnValue(outParams);
        }

        public static int GetAssociate(string ccfID, out string serializedEvleviaAssociate)
        {
            var outParams = Invoke("GetAssociate", "ccfID", ccfID);
            // A direct cast: null stays null, and another type throws InvalidCastException. The
            // other string outputs in this class follow the same rule.
            serializedEvleviaAssociate = (string)outParams["serializedEvleviaAssociate"];
            return ReturnValue(outParams);
        }

        public static int GetAuthenticationMessage(char[] servicePassword, out string authenticationMessage)
        {
            // servicePassword is passed as a char[] argument, as in every method here that takes
            // it.
            var outParams = Invoke("GetAuthenticationMessage", "servicePassword", servicePassword);
            authenticationMessage = (string)outParams["authenticationMessage"];
            return ReturnValue(outParams);
        }

        public static int GetCheckTrustData(string managerCcfID, out byte[] checkTrustData)
        {
            var outParams = Invoke("GetCheckTrustData", "managerCcfID", managerCcfID);
            // This checkTrustData output has the same name and type, byte[], as the input that
            // CheckTrust takes.
            checkTrustData = (byte[])outParams["checkTrustData"];
            return ReturnValue(outParams);
        }

        public static int GetLocalUserRoles(out string serializedUserRoles)
        {
            // Takes no inputs, so params sends an empty array to Invoke.
            var outParams = Invoke("GetLocalUserRoles");
            serializedUserRoles = (string)outParams["serializedUserRoles"];
            return ReturnValue(outParams);
        }

        public static int GetManagersFromTrustedPeople(out string serializedListOfManagers)
        {
            var outParams = Invoke("GetManagersFromTrustedPeople");
            serializedListOfManagers = (string)outParams["serializedListOfManagers"];
            return ReturnValue(outParams);
        }

        public static int GetMyAssociate(out string serializedEvleviaAssociate)
        {
            var outParams = Invoke("GetMyAssociate");
            serializedEvleviaAssociate = (string)outParams["serializedEvleviaAssociate"];
            return ReturnValue(outParams);
        }

        /// <summary>
        /// The key "EncryptedData" is sent with its capital E exactly as written.
        /// </summary>
        public static int RemoteUsbUnblockDevice(string ccfID, string EncryptedData, char[] servicePassword, out int actionResult)
        {
            var outParams = Invoke("RemoteUsbUnblockDevice", "ccfID", ccfID, "EncryptedData", EncryptedData, "servicePassword", servicePassword);
            // actionResult is separate from the returned status; a null value reads as 0.
            actionResult = Convert.ToInt32(outParams["actionResult"]);
            return ReturnValue(outParams);
        }

        public static int RemoveAssociateFromTrustedPeople(string associateCcfId)
        {
            return ReturnValue(Invoke("RemoveAssociateFromTrustedPeople", "associateCcfId", associateCcfId));
        }

        /// <summary>
        /// The signed and encrypted result comes back under signedXmlMessage, the same output name
        /// that SignMessage uses.
        /// </summary>
        public static int SignAndEncryptMessage(string cleanXmlMessage, string receiverGuid, char[] servicePassword, out string signedXmlMessage)
        {
            var outParams = Invoke("SignAndEncryptMessage", "cleanXmlMessage", cleanXmlMessage, "receiverGuid", receiverGuid,
                "servicePassword", servicePassword);
            signedXmlMessage = (string)outParams["signedXmlMessage"];
            return ReturnValue(outParams);
        }

        public static int SignMessage(string cleanXmlMessage, char[] servicePassword, out string signedXmlMessage)
        {
            var outParams = Invoke("SignMessage", "cleanXmlMessage", cleanXmlMessage, "servicePassword", servicePassword);
            signedXmlMessage = (string)outParams["signedXmlMessage"];
            return ReturnValue(outParams);
        }

        public static int UpdateMyCcfData(string serializedData)
        {
            return ReturnValue(Invoke("UpdateMyCcfData", "serializedData", serializedData));
        }

        public static int ValidateSignature(string ccfID, string signedXmlMessage, out string cleanXmlMessage, out bool isTrusted)
        {
            var outParams = Invoke("ValidateSignature", "ccfID", ccfID, "signedXmlMessage", signedXmlMessage);
            cleanXmlMessage = (string)outParams["cleanXmlMessage"];
            // Convert.ToBoolean makes a null isTrusted read as false, so a missing flag looks
            // untrusted.
            isTrusted = Convert.ToBoolean(outParams["isTrusted"]);
            return ReturnValue(outParams);
        }

        /// <summary>
        /// The outputs match ValidateSignature, except the message comes back as
        /// decryptedXmlMessage. servicePassword is sent between ccfID and signedXmlMessage.
        /// </summary>
        public static int ValidateSignatureAndDecryptMessage(string ccfID, char[] servicePassword, string signedXmlMessage, out string decryptedXmlMessage, out bool isTrusted)
        {
            var outParams = Invoke("ValidateSignatureAndDecryptMessage", "ccfID", ccfID, "servicePassword", servicePassword,
                "signedXmlMessage", signedXmlMessage);
            decryptedXmlMessage = (string)outParams["decryptedXmlMessage"];
            isTrusted = Convert.ToBoolean(outParams["isTrusted"]);
            return ReturnValue(outParams);
        }

        /// <summary>
        /// nameValuePairs must alternate name and value, as every caller here passes them. Methods
        /// without inputs pass an empty array.
        /// </summary>
        private static ManagementBaseObject Invoke(string methodName, params object[] nameValuePairs)
        {
            return InvokeStaticMethod(StaticScope, CreatedClassName, methodName, nameValuePairs);
        }
    }
}
