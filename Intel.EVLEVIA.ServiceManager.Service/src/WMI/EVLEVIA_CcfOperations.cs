/*
 * Exposes the service's CCF message and trust operations as static WMI tasks on
 * EVLEVIA_CcfOperations. Each task forwards to Imports.CcfOperationsManager through one of the
 * SafeRunWmiTask helpers inherited from WmiImportedBase and returns an integer error code. C#
 * lambdas cannot capture out parameters, so out values are captured in local temporaries inside
 * the lambdas and copied to the out parameters after the helper returns. Tasks that take a service
 * password first convert the char array to a SecureString, then pass it with three flags to the
 * helper. The others call the helper without a password or use the NoAuthRequired variant.
 */
using System;
using System.Collections.Generic;
using System.Management.Instrumentation;
using System.Security;
using Intel.EVLEVIA.Common;
using Intel.EVLEVIA.Common.Contracts;
using Intel.EVLEVIA.Common.Unsafe;
using Intel.EVLEVIA.ConfigurationData;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.ServiceManager.Service.WMI
{
    [ManagementEntity(Name = "EVLEVIA_CcfOperations", Singleton = false)]
    public class EVLEVIA_CcfOperations : WmiImportedBase<EnrollmentWmiImports>
    {
        /// <summary>
        /// Key value given to the single instance that Enumerate yields.
        /// </summary>
        private static readonly string ServiceVersion = "1.0.0";

        /// <summary>
        /// WMI uses this binding constructor to rebuild an instance from its Version key; the
        /// instance holds no other state because every task is static.
        /// </summary>
        [ManagementBind]
        public EVLEVIA_CcfOperations([ManagementName("Version")]string version)
        {
            Version = version;
        }

        [ManagementKey]
        public string Version { get; set; }

        /// <summary>
        /// Yields exactly one instance keyed by ServiceVersion, so a WMI enumeration of this class
        /// returns one object.
        /// </summary>
        [ManagementEnumerator]
        public static IEnumerable<EVLEVIA_CcfOperations> Enumerate()
        {
            var serviceManager = new EVLEVIA_CcfOperations(ServiceVersion);
            yield return serviceManager;
        }

 
        [ManagementTask]
        public static int GetLocalUserRoles(out string serializedUserRoles)
        {
            // Starts empty so the out parameter gets an empty string if the lambda does not
            // complete and never assigns tmpStr.
            var tmpStr = string.Empty;
            int errCode = SafeRunWmiTask(() => Imports.CcfOperationsManager.GetLocalUserRoles(out tmpStr));
            serializedUserRoles = tmpStr;
            return errCode;

        }


        [ManagementTask]
        public static int SignMessage(char[] servicePassword, string cleanXmlMessage, out string signedXmlMessage)
        {
            var tmpStr = string.Empty;
            var password = SecurityUtilsUnsafe.ConvertToSecureString(servicePassword);
            // The message is deserialized here only to read CcfKeyType; the manager call still
            // receives the original XML string.
            var ccfMessage = StringSerializer.DeserializeObject<CcfMessage>(cleanXmlMessage);
            var isManager = Imports.ServiceManager.IsManager();
            // The third argument is isManager only for Instantaneous keys and false for every
            // other key type, so a manager signing with a non-Instantaneous key passes false.
            int errCode = SafeRunWmiTask(() => Imports.CcfOperationsManager.SignMessage(cleanXmlMessage, out tmpStr),
                                                                       password,
                                                                       ccfMessage.CcfKeyType != PublicKeyType.Instantaneous ? false : isManager,
                                                                       true, true);
            signedXmlMessage = tmpStr;
            return errCode;
        }


        [ManagementTask]
        public static int SignAndEncryptMessage(char[] servicePassword, string cleanXmlMessage, string receiverGuid, out string signedXmlMessage)
        {
            var tmpStr = string.Empty;
            var password = SecurityUtilsUnsafe.ConvertToSecureString(servicePassword);
            var ccfMessage = StringSerializer.DeserializeObject<CcfMessage>(cleanXmlMessage);    
            var isManager = Imports.ServiceManager.IsManager();

            // new Guid(receiverGuid) runs inside the lambda, so a malformed GUID string is raised
            // within the helper's call; the flag follows the same Instantaneous rule as
            // SignMessage.
            int errCode = SafeRunWmiTask(() => Imports.CcfOperationsManager.SignAndEncryptMessage(cleanXmlMessage, new Guid(receiverGuid), out tmpStr),
                                                                       password,
                                                                       ccfMessage.CcfKeyType != PublicKeyType.Instantaneous ? false: isManager,
                                                                       true, true);
            signedXmlMessage = tmpStr;
            return errCode;
        }

        [ManagementTask]
        public static int RemoveAssociateFromTrustedPeople(string associateCcfId)
        {
            int errorCode;
            // This NoAuthRequired overload reports the error code through an out argument, and no
            // password is taken.
            SafeRunWmiTaskNoAuthRequired(() => Imports.CcfOperationsManager.RemoveAssociateFromTrustedPeople(associateCcfId), out errorCode);
            return errorCode;
        }

        [ManagementTask]
        public static int CheckTrust(string associateCcfId, byte[] checkTrustData, out int checkTrustStatus)
        {
            // The out parameter and its temporary both start at -1, and the manager's status is
            // copied only when errorCode is 0, so callers see -1 on any failure.
            int checkTrustStatusTemp = checkTrustStatus = -1;
            var data = checkTrustData;

            int errorCode;
            SafeRunWmiTaskNoAuthRequired(() =>
                                         Imports.CcfOperationsManager.CheckTrust(associateCcfId, data, out checkTrustStatusTemp),out errorCode);
            if (errorCode == 0)
            {
                checkTrustStatus = checkTrustStatusTemp;
            }
            return errorCode;
        }

        [ManagementTask]
        public static int GetCheckTrustData(string managerCcfID, out byte[] checkTrustData)
        {
            // Callers get an empty array, not null, when errorCode is non-zero; the manager's
            // output replaces it only on success.
            checkTrustData = new byte[0];
            var tmpCheckTrustData = new byte[0];

            int errorCode;
            SafeRunWmiTaskNoAuthRequired(() => Imports.CcfOperationsManager.GetCheckTrustData(managerCcfID, out tmpCheckTrustData),
                                         out errorCode);
            if (errorCode == 0)
            {
                checkTrustData = tmpCheckTrustData;
            }
            return errorCode;
        }

        [ManagementTask]
        public static int ValidateSignatureAndDecryptMessage(string ccfID, char[] servicePassword, string signedXmlMessage, out string decryptedXmlMessage, out bool isTrusted)
        {
            var tmpStr = string.Empty;
            var outXmlMessage = string.Empty;
            var tmpIsTrusted = false;
            var password = SecurityUtilsUnsafe.ConvertToSecureString(servicePassword);
            var isManager = Imports.ServiceManager.IsManager();
            // The signature is checked first through the ValidateSignature task to get the clean
            // XML, whose CcfKeyType picks the flag below. If that check fails, its error code and
            // trust flag are returned and decryption never runs.
            var errCodeSignature = ValidateSignature(ccfID, signedXmlMessage, out outXmlMessage, out tmpIsTrusted);
            if (errCodeSignature != 0)
            {
                isTrusted = tmpIsTrusted;
                decryptedXmlMessage = tmpStr;
                return errCodeSignature;
            }
            var ccfMessage = StringSerializer.DeserializeObject<CcfMessage>(outXmlMessage);
            // The password goes into the manager call, while a second SecureString converted from
            // the same chars goes to the helper; the flag follows the Instantaneous rule used by
            // SignMessage.
            var errCode = SafeRunWmiTask(() => Imports.CcfOperationsManager.ValidateSignatureAndDecryptMessage(ccfID, signedXmlMessage, password, out tmpStr, out tmpIsTrusted),
                                                                       SecurityUtilsUnsafe.ConvertToSecureString(servicePassword),
                                                                       ccfMessage.CcfKeyType != PublicKeyType.Instantaneous ? false : isManager,
                                                                       true, true);

            decryptedXmlMessage = tmpStr;
            isTrusted = tmpIsTrusted;

            return errCode;
        }
   

        [ManagementTask]
        public static int GetAssociate(string ccfID, out string serializedEvleviaAssociate)
        {
            var tmpStr = string.Empty;
            int errCode = SafeRunWmiTask(() => Imports.CcfOperationsManager.GetAssociate(ccfID, out tmpStr));
            serializedEvleviaAssociate = tmpStr;
            return errCode;

        }

        [ManagementTask]
        public static int GetMyAssociate(out string serializedEvleviaAssociate)
        {
            var tmpStr = string.Empty;
            int errCode = SafeRunWmiTask(() => Imports.CcfOperationsManager.GetMyAssociate(out tmpStr));
            serializedEvleviaAssociate = tmpStr;
            return errCode;
        }


        [ManagementTask]
        public static int GetAuthenticationMessage(char[] servicePassword, out string authenticationMessage)  
        {
            var tmpStr = string.Empty;
            var password = SecurityUtilsUnsafe.ConvertToSecureString(servicePassword);
            var isManager = Imports.ServiceManager.IsManager();
            // Here the flag is isManager unchanged, with no key-type test, and the last flag is
            // false rather than the true used by the signing tasks.
            int errCode = SafeRunWmiTask( () =>
                                                                tmpStr = (Imports.CcfOperationsManager.GetAuthenticationMessage(password)), 
                                                                password,
                                                                isManager,
                                                                true, false
                );
            authenticationMessage = tmpStr;
            return errCode;
        }


        /// <summary>
        /// Called directly as a WMI task, and also by ValidateSignatureAndDecryptMessage, which
        /// relies on the clean XML it returns to read the key type.
        /// </summary>
        [ManagementTask]
        public static int ValidateSignature(string ccfID, string signedXmlMessage, out string cleanXmlMessage, out bool isTrusted)
        {
            var tmpStr = string.Empty;
            var tmpIsTrusted = false;
            int errCode = SafeRunWmiTask( () => Imports.CcfOperationsManager.ValidateSignature(ccfID, signedXmlMessage, out tmpStr, out tmpIsTrusted));
            cleanXmlMessage = tmpStr;
            isTrusted = tmpIsTrusted;
            return errCode;
        }

        [ManagementTask]
        public static int GetManagersFromTrustedPeople(out string serializedListOfManagers)
        {
            serializedListOfManagers = string.Empty;
            try
            {
                List<EvleviaAssociate> listOfManagers;
                // This overload returns the error code and hands the manager's list back through
                // listOfManagers, which is then serialized whatever the error code is.
                int errorCode = SafeRunWmiTaskNoAuthRequired(() =>
                                             Imports.CcfOperationsManager.GetManagersFromTrustedPeople(),
                                             out listOfManagers);
                serializedListOfManagers = StringSerializer.SerializeObject(listOfManagers);
                return errorCode;
            }
            catch (Exception)
            {
                // Any exception, including one from serialization, maps to
                // ErrorCodes.UnspecifiedError, leaving serializedListOfManagers as the empty
                // string.
                return ErrorCodes.UnspecifiedError;
            }
        }

        [ManagementTask]
        public static int UpdateMyCcfData (string serializedData)
        {    
            // No password is taken, and the helper's error code is returned directly.
            return SafeRunWmiTask(() => Imports.CcfOperationsManager.UpdateMyCcfData(serializedData));
        }


        [ManagementTask]
        public static int AdddEvleviaUserToTheListOfTrustedPepole(char[] servicePassword, string serializedEvleviaInstance)
        {
            try
            {
                // Deserialization and password conversion sit inside the try, so if
                // deserialization throws, the catch returns ErrorCodes.UnspecifiedError.
                var evleviaAssociate = (EvleviaAssociate) StringSerializer.DeserializeObject(serializedEvleviaInstance, typeof(EvleviaAssociate));
                var password = SecurityUtilsUnsafe.ConvertToSecureString(servicePassword);
                // This task passes the fixed flags true, true, false instead of the
                // isManager-based flag used by the signing tasks.
                var errCode = SafeRunWmiTask(() => Imports.CcfOperationsManager.AddEvleviaUserToTheListOfTrustedPepole(evleviaAssociate),
                                                                             password,
                                                                             true, true, false);
                return errCode;
            }
            catch (Exception)
            {
                return ErrorCodes.UnspecifiedError;
            }
        }


        /// <param name="EncryptedData"> data to be send to the maneger of the </param>
        /// <remarks>
        /// At this point we are NOT going to check the validity of the sent data due to complexity
        /// of the maneger / associate relation. If there is a data modification exception has to be throw early then 
        /// </remarks>
        [ManagementTask]
        public static int RemoteUsbUnblockDevice(string ccfID, string EncryptedData, char[] servicePassword, out int actionResult)
        {
            // actionResult stays -1 unless the manager call assigns it; unlike CheckTrust, the
            // value is copied even when errorCode is non-zero.
            var tmpAactionResult = -1;
            var password = SecurityUtilsUnsafe.ConvertToSecureString(servicePassword);

            var errorCode =
                SafeRunWmiTask(() => Imports.CcfOperationsManager.RemoteUsbUnblockDevice(ccfID, EncryptedData, 
                                                                                         password, out tmpAactionResult));
            
            actionResult = tmpAactionResult;
            return errorCode;
        }


    }
}
