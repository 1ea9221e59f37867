/*
 * Signs, verifies, encrypts and decrypts CCF XML messages and keeps the list of trusted associates
 * in the shared AssociateData. Outgoing messages are encrypted first (a fresh symmetric key
 * wrapped with the receiver's public key) and then signed. Incoming messages go the other way: the
 * signature is checked, the signer is matched by signing key, and then the message is decrypted. A
 * trust handshake exchanges hashes of associate details so each side can check that it holds the
 * same keys and ids as the other. The same associate list also backs export and import, the
 * authentication message, and remote USB unblock requests, which run only after a trusted,
 * decrypted message arrives.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Security;
using System.Security.Cryptography;
using System.Xml;
using Intel.EVLEVIA.Common;
using Intel.EVLEVIA.Common.Configuration;
using Intel.EVLEVIA.Common.Unsafe;
using Intel.EVLEVIA.ConfigurationData;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.ServiceManager.Common.Contracts;
using Intel.EVLEVIA.UsbBlocker.Common;
using Intel.EVLEVIA.UsbBlocker.Service;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.ServiceManager.Service
{
    /// <summary>
    /// MEF exports this class under three contracts, and the importing constructor below receives
    /// its dependencies.
    /// </summary>
    [Export(typeof(IExporterImporter))]
    [Export(typeof(IUnconfigure))]
    [Export(typeof(ICcfOperationsManager))]
    internal class CcfOperationsManager : ICcfOperationsManager, IExporterImporter, IUnconfigure
    {

        private readonly ILogger _logger;
        private readonly IMessages _messages;
        private readonly IServiceData _serviceData;
        private IServiceCredentials _serviceCredentials;
        /// <summary>
        /// Holds this machine's own associate, the trusted associates list and the authentication
        /// message; several methods change it and then call _serviceData.Save().
        /// </summary>
        private readonly AssociateData _associateData;
        private readonly ExportImportData _exportImportData;
        private readonly IUsbBlocker _usbBlocker;

        #region Ctor

        [ImportingConstructor]
        public CcfOperationsManager(ILogger logger,
            IMessages messages,
            IServiceData serviceData,
            IServiceCredentials serviceCredentials,
            AssociateData associateData,
            ExportImportData exportImportData,
            IUsbBlocker usbBlocker)
        {
            _logger = logger;
            _messages = messages;
            _serviceData = serviceData;
            _serviceCredentials = serviceCredentials;
            _associateData = associateData;
            _exportImportData = exportImportData;
            _usbBlocker = usbBlocker;
        }

        #endregion //Ctor

        #region ICcfOperationsManager Members

        /// <summary>
        /// Signs the message as it is, without encrypting it; any exception is turned into
        /// UnspecifiedError with an empty output.
        /// </summary>
        public int SignMessage(string cleanXmlMessage, out string signedXmlMessage)
        {
            try
            {
                // The parsed result is discarded, so the only effect is that a message which
                // throws while parsing ends in the catch below.
                CcfMessage.ExtractTheMessage(cleanXmlMessage);

                signedXmlMessage = SignData(cleanXmlMessage);
            }

            catch
            {
                signedXmlMessage = string.Empty;
                return ErrorCodes.UnspecifiedError;
            }

            return ErrorCodes.Success;
        }

        /// <summary>
        /// The signature covers the encrypted form, so the receiver must check the signature before
        /// it decrypts, which ValidateSignatureAndDecryptMessage does.
        /// </summary>
        public int SignAndEncryptMessage(string cleanXmlMessage, Guid receiverGuid, out string signedXmlMessage)
        {
            try
            {
                CcfMessage ccfMessageObject = CcfMessage.ExtractTheMessage(cleanXmlMessage);
                // EncryptMessage changes the parsed object in place and returns it, and the signed
                // text comes from that encrypted object.
                CcfMessage encryptedCcfMessage = EncryptMessage(ccfMessageObject, receiverGuid);
                signedXmlMessage = SignData(encryptedCcfMessage.ToString());
            }

            catch
            {
                signedXmlMessage = string.Empty;
                return ErrorCodes.UnspecifiedError;
            }

            return ErrorCodes.Success;
        }

        /// <summary>
        /// Returns Success whenever the signed XML loads, even if the signer is unknown; callers
        /// must read isTrusted to decide what to do.
        /// </summary>
        public int ValidateSignature(string ccfId, string signedXmlMessage, out string cleanXmlMessage, out bool isTrusted)
        {
            isTrusted = false;
            IntelSignedXml intelSignedXml = LoadData(signedXmlMessage);

            if (intelSignedXml.ConfigurationFileLoadStatus == ConfigurationFileLoadStatus.Success)
            {
                cleanXmlMessage = intelSignedXml.XmlDocument.InnerXml;
                EvleviaAssociate signingAssociate = GetSigningAssociate(intelSignedXml);
                // Trust needs two things: some stored associate has the same signing public key as
                // the signature, and that associate's CcfAssociateId equals ccfId. A ccfId that is
                // not a valid Guid string throws here, because this method has no catch.
                isTrusted = signingAssociate != null && signingAssociate.CcfAssociateId.Equals(new Guid(ccfId));
                return ErrorCodes.Success;
            }
            else
            {
                cleanXmlMessage = string.Empty;
            }

            return ErrorCodes.UnspecifiedError;
        }

        /// <summary>
        /// Checks the signature first and returns its error code unchanged on failure. Decryption
        /// happens only when the message carries the IsEncrypted flag.
        /// </summary>
        public int ValidateSignatureAndDecryptMessage(string ccfId, string signedXmlMessage, SecureString servicePassword, out string decryptedXmlMessage, out bool isTrusted)
        {
            string cleanXmlMessage;

            int result = ValidateSignature(ccfId, signedXmlMessage, out cleanXmlMessage, out isTrusted);
            if (result != ErrorCodes.Success)
            {
                decryptedXmlMessage = string.Empty;
                return result;
            }

            CcfMessage ccfMessageObject = CcfMessage.ExtractTheMessage(cleanXmlMessage);

            // An unencrypted message is passed through as its re-serialized form, so callers get
            // the same kind of output either way.
            if (ccfMessageObject.SecurityFlags.Has(SecurityFlags.IsEncrypted))
            {
                CcfMessage decryptedCcfMessage = DecryptMessage(ccfMessageObject, servicePassword);
                decryptedXmlMessage = decryptedCcfMessage.ToString();
            }
            else
            {
                decryptedXmlMessage = ccfMessageObject.ToString();
            }

            return ErrorCodes.Success;
        }


        /// <summary>
        /// Remove the manager associate with the requested id from the list of trusted people
        /// </summary>
        /// <param name="associateId">associate id</param>
        /// <returns>error code</returns>
        public int RemoveAssociateFromTrustedPeople(string associateId)
        {
            try
            {
                // Only entries that match the id and are managers are removed; a non-manager with
                // the same id stays. A malformed id throws inside the try and becomes
                // UnspecifiedError.
                _associateData.Associates.RemoveAll(associate => associate.CcfAssociateId.Equals(new Guid(associateId)) && associate.EvleviaUser.IsManager);
                _serviceData.Save();
            }
            catch (Exception exception)
            {
                EvleviaLogger.Instance.Error(exception);
                return ErrorCodes.UnspecifiedError;
            }

            return ErrorCodes.Success;
        }


        /// <summary>
        /// Receives the data built by GetCheckTrustData on the other side. Its ManagerDetails
        /// describe this machine as the sender sees it, and its MyDetails describe the sender.
        /// </summary>
        public int CheckTrust(string associateCcfId, byte[] checkTrustData, out int checkTrustStatus)
        {
            checkTrustStatus = 4;

            CheckTrust checkTrust = BaseCcfData.FromByteArray<CheckTrust>(checkTrustData);
            // Checks the payload before either hash comparison. A payload that cannot be read
            // leaves checkTrustStatus at its initial value and returns an error.
            if (checkTrust == null)
            {
                return ErrorCodes.UnspecifiedError;
            }

            // Check manager
            EvleviaAssociate myCcfAssociate = _associateData.MyCcfAssociate;
            // Loads the current user from the credentials before hashing, so the comparison uses
            // this machine's present keys and manager flag.
            myCcfAssociate.EvleviaUser = MyEvleviaInstance;

            // A mismatch here means the sender holds stale or different details for this machine.
            // This is reported as Success with status ManagerHash, not as an error code.
            if (!CompareAssociateDetails(myCcfAssociate, checkTrust.ManagerDetails, checkTrust.ManagerDetailsHash))
            {
                checkTrustStatus = (int)CheckTrustStatus.ManagerHash;
                return ErrorCodes.Success;
            }

            // Check associate
            EvleviaAssociate associate = _associateData.Associates.Find(associateP => associateP.CcfAssociateId.Equals(new Guid(associateCcfId)));
            if (associate == null)
            {
                checkTrustStatus = (int)CheckTrustStatus.NotExist;
                return ErrorCodes.Success;
            }

            try
            {
                // The sender's display name is stored before its details are checked. A failed
                // save is only logged and does not stop the trust check.
                associate.EvleviaUser.Name = checkTrust.SenderName;
                _serviceData.Save();
            }
            catch (Exception exception)
            {
                EvleviaLogger.Instance.Error(exception);
            }

            // If the sender's details do not hash to what it sent, the stored entry for that id is
            // removed from the in-memory list and TargetHash is reported.
            if (!CompareAssociateDetails(associate, checkTrust.MyDetails, checkTrust.MyDetailsHash))
            {
                _associateData.Associates.RemoveAll(associateP => associateP.CcfAssociateId == new Guid(associateCcfId));
                checkTrustStatus = (int)CheckTrustStatus.TargetHash;
                return ErrorCodes.Success;
            }

            checkTrustStatus = (int)CheckTrustStatus.Trusted;
            return ErrorCodes.Success;
        }

        /// <summary>
        /// Builds the payload that CheckTrust on the other side expects: the manager's details as
        /// stored here, this machine's own details, and a hash for each.
        /// </summary>
        public int GetCheckTrustData(string ccfManagerId, out byte[] checkTrustData)
        {
            checkTrustData = new byte[0];

            EvleviaAssociate myCcfAssociate = _associateData.MyCcfAssociate;
            myCcfAssociate.EvleviaUser = MyEvleviaInstance;

            // Get the UI-EVLEVIA association
            EvleviaAssociate associate = _associateData.Associates.Find(associateP => associateP.CcfAssociateId.Equals(new Guid(ccfManagerId)));

            CcfAssociateDetails myDetails;
            string myDetailsHash;
            if (!GetAssociateDetailsAndHash(myCcfAssociate, out myDetails, out myDetailsHash))
            {
                return ErrorCodes.UnspecifiedError;
            }

            CcfAssociateDetails associateDetails;
            string associateHash;

            if (!GetAssociateDetailsAndHash(associate, out associateDetails, out associateHash))
            {
                return ErrorCodes.UnspecifiedError;
            }

            // ManagerDetails describe the receiver and MyDetails describe this sender; CheckTrust
            // on the receiving side compares them in that order.
            var checkTrust = new CheckTrust
            {
                ManagerDetails = associateDetails,
                ManagerDetailsHash = associateHash,
                MyDetails = myDetails,
                MyDetailsHash = myDetailsHash,
                SenderName = myCcfAssociate.EvleviaUser.Name
            };

            checkTrustData = checkTrust.ToByteArray();

            return ErrorCodes.Success;
        }

        /// <summary>
        /// Compare the associate details against the association details and hash
        /// </summary>
        /// <param name="associate">The EVLEVIA associate, whose details are used to compare</param>
        /// <param name="details">The association details</param>
        /// <param name="associateHash">The hash of the association</param>
        /// <returns>True if the associate hash and the association hash are equal, otherwise false</returns>
        private bool CompareAssociateDetails(EvleviaAssociate associate, CcfAssociateDetails details, string associateHash)
        {
            // Build the EvleviaAssociate according to the associateDetails
            var convertedAssociate = new EvleviaAssociate {EvleviaUser = new EvleviaUser()};
            if (details.Has(CcfAssociateDetails.Id))
            {
                convertedAssociate.CcfAssociateId = associate.CcfAssociateId;
            }
            if (details.Has(CcfAssociateDetails.IsManager))
            {
                convertedAssociate.EvleviaUser.IsManager = associate.EvleviaUser.IsManager;
            }
            if (details.Has(CcfAssociateDetails.ManagementKey))
            {
                convertedAssociate.EvleviaUser.ManagementPublicKey = associate.EvleviaUser.ManagementPublicKey;
            }
            if (details.Has(CcfAssociateDetails.UserKey))
            {
                convertedAssociate.EvleviaUser.RegularPublicKey = associate.EvleviaUser.RegularPublicKey;
            }
            if (details.Has(CcfAssociateDetails.EvleviaId))
            {
                convertedAssociate.EvleviaUser.EvleviaId = associate.EvleviaUser.EvleviaId;
            }
            string serializedAssociate = StringSerializer.SerializeObject(convertedAssociate);
            // The hash input is the serialized text of the trimmed copy, with its full length as
            // the second argument; both sides use the same call so the strings can be compared
            // directly.
            string hashedObject = StringUtils.GetHashString(serializedAssociate, serializedAssociate.Length);
            return hashedObject.Equals(associateHash, StringComparison.InvariantCulture);
        }

        /// <summary>
        /// Builds the same five-field copy that CompareAssociateDetails rebuilds and hashes it the
        /// same way. Any exception, including a null associate, gives false with an empty hash and
        /// no flags.
        /// </summary>
        private bool GetAssociateDetailsAndHash(EvleviaAssociate associate, out CcfAssociateDetails details, out string hash)
        {
            hash = string.Empty;
            details = 0;
            try
            {
                EvleviaAssociate convertedAssociate = new EvleviaAssociate
                {
                    CcfAssociateId = associate.CcfAssociateId,
                    EvleviaUser = new EvleviaUser
                    {
                        IsManager = associate.EvleviaUser.IsManager, 
                        ManagementPublicKey = associate.EvleviaUser.ManagementPublicKey, 
                        RegularPublicKey = associate.EvleviaUser.RegularPublicKey, 
                        EvleviaId = associate.EvleviaUser.EvleviaId
                    }
                };
                // All five detail flags are sent, telling the receiver to include every one of
                // these fields when it recomputes the hash.
                details = CcfAssociateDetails.Id | CcfAssociateDetails.IsManager | CcfAssociateDetails.ManagementKey | CcfAssociateDetails.UserKey | CcfAssociateDetails.EvleviaId;

                string serializedAssociate = StringSerializer.SerializeObject(convertedAssociate);
                hash = StringUtils.GetHashString(serializedAssociate, serializedAssociate.Length);
            }

            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The method finds the EVLEVIA associate object according to the given public key
        /// </summary>
        /// <param name="intelSignedXml">IntelSignedXml object</param>
        /// <returns>EVLEVIA associate object</returns>
        private EvleviaAssociate GetSigningAssociate(IntelSignedXml intelSignedXml)
        {
            var signingPublicKey = intelSignedXml.PublicKey;
            // Matches on the signing public key embedded in the signature, not on the ccf id;
            // ValidateSignature checks the id separately. Returns null when no stored associate
            // has that key.
            return _associateData.Associates.Find(associate => associate.EvleviaUser.SigningPublicKey.IsKeyEqual(signingPublicKey));
        }

        /// <summary>
        /// An unknown id still returns Success, with an empty serialized string; only an exception,
        /// such as a malformed id, gives UnspecifiedError.
        /// </summary>
        public int GetAssociate(string ccfId, out string serializedEvleviaAssociate)
        {
            serializedEvleviaAssociate = string.Empty;

            try
            {
                EvleviaAssociate associate = _associateData.Associates.Find(associates => associates.CcfAssociateId.Equals(new Guid(ccfId)));

                if (associate != null)
                {
                    serializedEvleviaAssociate = StringSerializer.SerializeObject(associate);
                }

                return ErrorCodes.Success;
            }
            catch
            {
                _logger.Verbose("Failed in GetAssociate");
                return ErrorCodes.UnspecifiedError;
            }
        }

        public int GetMyAssociate(out string serializedEvleviaAssociate)
        {
            serializedEvleviaAssociate = string.Empty;

            try
            {
                // These assignments change the stored MyCcfAssociate itself, not a copy, so the
                // refreshed user, the trusted flag and the cleared avatar stay after the call.
                _associateData.MyCcfAssociate.EvleviaUser = MyEvleviaInstance;
                _associateData.MyCcfAssociate.IsTrusted = true;
                _associateData.MyCcfAssociate.CcfAssociateAvatar = null;

                EvleviaAssociate associate = _associateData.MyCcfAssociate;
                serializedEvleviaAssociate = StringSerializer.SerializeObject(associate);

                return ErrorCodes.Success;
            }
            catch
            {
                _logger.Verbose("Failed in GetMyAssociate");
                return ErrorCodes.UnspecifiedError;
            }
        }

        public int GetLocalUserRoles(out string localRole)
        {
            // Without credentials the role falls back to Regular, and UnspecifiedError tells the
            // caller that the role was not read from the credentials.
            if (_serviceCredentials.Credentials != null)
            {
                localRole = StringSerializer.SerializeObject(MyEvleviaInstance.IsManager ? EvleviaAssociateRole.Manager : EvleviaAssociateRole.Regular);
                return ErrorCodes.Success;
            }

            localRole = StringSerializer.SerializeObject(EvleviaAssociateRole.Regular);
            return ErrorCodes.UnspecifiedError;
        }


        /// <summary>
        /// Get the stored authentication message
        /// </summary>
        /// <param name="password">The service password</param>
        /// <returns>Xml form of the message</returns>
        public string GetAuthenticationMessage(SecureString password)
        {
            // Returns the message that ImportData stores through CreateAuthenticationMessage.
            return _associateData.AuthenticationMessage.BuildTheMessage();
        }

        /// <summary>
        /// Encrypt the ccf message, the used symetric key will be encrypted with the receiver's
        /// management or regular public key and sent within the message
        /// </summary>
        /// <param name="ccfMessage"> ccf message with the data to be encrypted</param>
        /// <param name="evleviaUserGuid">The EVLEVIA receiver guid.</param>
        /// <returns> encrypted ccf message</returns>
        public CcfMessage EncryptMessage(CcfMessage ccfMessage, Guid evleviaUserGuid)
        {
            // Encrypting twice is refused, so the IsEncrypted flag reliably describes one layer of
            // encryption.
            if (ccfMessage.SecurityFlags.Has(SecurityFlags.IsEncrypted))
            {
                throw new InvalidOperationException("The message is already encrypted");
            }

            //generate unique symetric key
            SecureString key = SecurityUtilsUnsafe.GenerateRandomStrongPassword(9);

            // A new random key is created for every message, and the message data is encrypted
            // with it before the key itself is wrapped.
            ccfMessage.EncryptData(key);

            // The receiver must already be in the associates list; when it is not, associate is
            // null and reading its keys below throws.
            EvleviaAssociate associate = _associateData.Associates.Find(associateP => associateP.CcfAssociateId == evleviaUserGuid);

            // CcfKeyType chooses which of the receiver's public keys wraps the symmetric key;
            // DecryptMessage uses the same flag to pick the matching private key.
            RSAParameters keyForEncryption = ccfMessage.CcfKeyType == PublicKeyType.Management
                                                 ? associate.EvleviaUser.ManagementPublicKey
                                                 : associate.EvleviaUser.RegularPublicKey;

            ccfMessage.EncryptedDecryptionKey = SecurityUtilsUnsafe.EncryptSymmetricKeyWithPublicKey(key, keyForEncryption);
            return ccfMessage;
        }

        /// <summary>
        /// Decrypt the encrypted ccf message, the used symetric key was decrypted with the private key
        /// of the Management keypair or the Regular keypair.
        /// </summary>
        /// <param name="ccfMessage">encrypted ccf message</param>
        /// <param name="servicePassword">the service password, used for the management keypair</param>
        /// <returns>decrypted ccf message</returns>
        public CcfMessage DecryptMessage(CcfMessage ccfMessage, SecureString servicePassword)
        {
            _logger.Verbose("CCF Usb Unblock - Entering DecryptMessage");
            if (!ccfMessage.SecurityFlags.Has(SecurityFlags.IsEncrypted))
            {
                throw new InvalidOperationException("The message is not encrypted");
            }

            
            // The management private key needs the service password, while the regular one does
            // not. The provider is disposed when the block ends.
            using (var credentialsCryptoServiceProvider = ccfMessage.CcfKeyType == PublicKeyType.Management ?
                                                                                    _serviceCredentials.Credentials.GetManagementRsaCryptoServiceProvider(servicePassword) :
                                                                                    _serviceCredentials.Credentials.GetRegularRsaCryptoServiceProvider())
            {
                SecureString symetricKey = SecurityUtilsUnsafe.DecryptSymmetricKeyWithRsa(
                        ccfMessage.EncryptedDecryptionKey, 
                       credentialsCryptoServiceProvider);

                // A key that cannot be unwrapped throws instead of returning the message still
                // encrypted.
                if (symetricKey == null)
                {
                    _logger.Verbose("CCF Usb Unblock - DecryptMessage -Cannot Decrypt Message");
                    throw new Exception("Cannot decrypt message");
                }
                // Decrypts the message in place; the same object is returned.
                ccfMessage.DecryptData(symetricKey);
            }

            return ccfMessage;
        }

        /// <summary>
        /// Add EVLEVIA user to the list of trusted people
        /// </summary>
        /// <param name="evleviaAssociate"> EVLEVIA user details </param>
        public void AddEvleviaUserToTheListOfTrustedPepole(EvleviaAssociate evleviaAssociate)
        {
            // Any existing entry with the same management public key is replaced, so one key never
            // has two entries even when the associate ids differ.
            if (_associateData.Associates.Any(associate => associate.EvleviaUser.ManagementPublicKey.IsKeyEqual(evleviaAssociate.EvleviaUser.ManagementPublicKey)))
            {
                _associateData.Associates.RemoveAll(associate => associate.EvleviaUser.ManagementPublicKey.IsKeyEqual(evleviaAssociate.EvleviaUser.ManagementPublicKey));
            }

            _associateData.Associates.Add(evleviaAssociate);
            // The change is saved right away, unlike the in-memory changes made by ImportData.
            _serviceData.Save();
        }

        /// <summary>
        /// Retrieve the EVLEVIA users from the list of trusted people
        /// </summary>
        /// <returns> List of trusted EVLEVIA users, empty list if there are no users in the list</returns>
        public List<EvleviaAssociate> GetManagersFromTrustedPeople()
        {
            // Builds a new list each time, so changing the returned list does not change the
            // stored associates.
            return _associateData.Associates.Where(associate => associate.EvleviaUser.IsManager).ToList();
        }

        #endregion //ICcfOperationsManager Members

        #region Private Functions

        private string SignData(string unsignedMessageXml)
        {
            // Signs with the signing key from the service credentials and disposes the provider
            // once the document is produced.
            using (var rsaCryptoServiceProvider = _serviceCredentials.Credentials.GetSigningRsaCryptoServiceProvider())
            {
                XmlDocument signedXml = IntelSignedXml.Sign(unsignedMessageXml, rsaCryptoServiceProvider);
                return signedXml.InnerXml;
            }
        }

        private IntelSignedXml LoadData(string signedExportImportData)
        {
            return IntelSignedXml.LoadXml(signedExportImportData);
        }

        /// <summary>
        /// Puts the current user on the stored MyCcfAssociate and marks it trusted. data holds a
        /// reference to that same object, so the flag stays on the stored associate. Only the
        /// payload is encrypted with encryptionKey.
        /// </summary>
        private CcfMessage CreateAuthenticationMessage(SecureString encryptionKey)
        {
            _associateData.MyCcfAssociate.EvleviaUser = MyEvleviaInstance;
            var data = new AuthenticationData {EvleviaAssociate = _associateData.MyCcfAssociate};
            data.EvleviaAssociate.IsTrusted = true;
            var message = new CcfMessage
                              {
                                  CcfMessageType = CcfMessageType.AuthenticationData,
                                  MsgData =
                                      data.Encrypt(encryptionKey)
                              };
            return message;
        }
        #endregion //Private Functions

        #region Remote USB unblock
        /// <summary>
        /// Order: check the signature, decrypt, require trust, read the response, then unblock.
        /// Exceptions thrown during decryption are not caught here and reach the caller.
        /// </summary>
        public int RemoteUsbUnblockDevice(string ccfId, string EncryptedData, SecureString servicePassword, out int actionResult)
        {
            _logger.Verbose("CCF Usb Unblock - Entering RemoteUsbUnblockDevice");
            // Stays NotProcessed when the sender is untrusted or when the response is anything
            // other than Confirmed.
            actionResult = (int)CcfUsbUnblockResult.NotProcessed;

            string decryptedXmlMessage;
            bool isTrusted;

            int result = ValidateSignatureAndDecryptMessage(ccfId, EncryptedData, servicePassword, out decryptedXmlMessage, out isTrusted);

            if (result == ErrorCodes.Success)
            {
                // An untrusted sender is refused with an error code even though the message was
                // read and decrypted.
                if (!isTrusted)
                {
                    _logger.Verbose("CCF Usb Unblock - Not trusted");
                    return ErrorCodes.UnspecifiedError;
                }

                _logger.Verbose("CCF Usb Unblock - RemoteUsbUnblockDevice - Decrypted data Done");
                CcfMessage unblockUsbCcfMessage = CcfMessage.ExtractTheMessage(decryptedXmlMessage);

                var response = BaseCcfData.FromByteArray<CcfUsbUnlockResponse>(unblockUsbCcfMessage.MsgData);
                if (response.ResponseType == CcfUsbUnlockResponseType.Confirmed)
                {
                    _logger.Verbose("CCF Usb Unblock - RemoteUsbUnblockDevice -Response type is confirmed");
                    // An allow period of Once maps to a single-use unblock; every other value maps
                    // to AllowAlways.
                    actionResult = (int)(DoUsbUnlock(response.DeviceId, response.AllowPeriod == CcfUsbUnlockAllowPeriod.Once));
                    if (actionResult == (int)CcfUsbUnblockResult.UnblockSucceeded)
                    {
                        // An alert and history entry is added only after a successful unblock,
                        // choosing the once or always text and passing the sender and device names
                        // as arguments.
                        _messages.AddMessageWithSubEvent(AlertDestination.AlertsAndHistory, 
                                                            UsbBlockerImpl.ApplicationId, 
                                                            LocalizedMessages.GetMessage(MessagesId.UnblockUsbDevice), 
                                                            MessagesId.Empty, 
                                                            response.AllowPeriod == CcfUsbUnlockAllowPeriod.Once ? MessagesId.UnblockUsbDeviceMessageOnce : MessagesId.UnblockUsbDeviceMessageAlways,
                                                            SeverityLevel.Informational,
                                                            SeverityLevel.Informational,
                                                            response.DeviceName,
                                                            new object[] { response.SenderName, response.DeviceName });
                    }
                }
            }
            else
            {
                // Any failure from the signature step, including XML that will not load, is
                // reported as CantDecryptMessage.
                _logger.Verbose("CCF Usb Unblock - RemoteUsbUnblockDevice -Unable to Decrypt, Message Corrupted");
                actionResult = (int)CcfUsbUnblockResult.CantDecryptMessage;
                return ErrorCodes.UnspecifiedError;
            }

            return ErrorCodes.Success;
        }

        /// <summary>
        /// Turns the blocker's boolean result into CcfUsbUnblockResult; both branches pass false as
        /// the second argument.
        /// </summary>
        private CcfUsbUnblockResult DoUsbUnlock(string DeviceId, bool IsAllowOnce)
        {
            bool IsUnblockSucceeded = false;
            if (IsAllowOnce)
            {
                IsUnblockSucceeded = _usbBlocker.AllowOnce(DeviceId, false);
                _logger.Verbose("CCF Usb Unblock - DoUsbUnlock - Unblock once " + (IsUnblockSucceeded ? "Done" : "Not done"));
                if (IsUnblockSucceeded == false)
                {
                    return CcfUsbUnblockResult.UnblockFailed;
                }
                else
                {
                    return CcfUsbUnblockResult.UnblockSucceeded;
                }
            }
            else
            {
                IsUnblockSucceeded = _usbBlocker.AllowAlways(DeviceId, false);
                _logger.Verbose("CCF Usb Unblock - DoUsbUnlock -Unblock Always " + (IsUnblockSucceeded ? "Done" : "Not done"));

                if (IsUnblockSucceeded == false)
                {
                    return CcfUsbUnblockResult.UnblockFailed;
                }
                else
                {
                    return CcfUsbUnblockResult.UnblockSucceeded;
                }
            }
        }
        #endregion //Remote USB unblock

        #region ExportImport Members
        /// <summary>
        /// Identifies this exporter's data block during export and import.
        /// </summary>
        public Guid ApplicationId
        {
            get { return GlobalApplicationInfo.CcfDataGuid; }
        }

        public string Name
        {
            get { return "CCF Data"; }
        }

        /// <summary>
        /// Blank input or input that does not deserialize is ignored silently; only a valid
        /// associate replaces MyCcfAssociate and is saved.
        /// </summary>
        public void UpdateMyCcfData(string serializeData)
        {
            if (StringUtils.IsTrimmedStringNullOrEmpty(serializeData))
            {
                return;
            }

            var associate = StringSerializer.DeserializeObject<EvleviaAssociate>(serializeData);

            if (associate == null)
            {
                return;
            }

            _associateData.MyCcfAssociate = associate;
            _serviceData.Save();
        }
        public object ExportData()
        {
            var importedAssociateData = new ImportedAssociateData();
            
            // Refreshes the own associate's user from the credentials so the export carries the
            // current keys.
            _associateData.MyCcfAssociate.EvleviaUser = MyEvleviaInstance;
            EvleviaAssociate myAssociate = _associateData.MyCcfAssociate;
            // An own associate with an empty Guid is exported as a non-manager. The flag is set on
            // the user object that was just assigned.
            if (_associateData.MyCcfAssociate.CcfAssociateId == default(Guid))
            {
                _associateData.MyCcfAssociate.EvleviaUser.IsManager = false;
            }
            // Copies the entries into a new list, so later changes to the stored list do not
            // affect the exported object.
            importedAssociateData.Associates.AddRange(_associateData.Associates);
            importedAssociateData.MyEvleviaAssociate = myAssociate;
            return importedAssociateData;
        }

        /// <summary>
        /// An empty string means success, and any other return value is an error text. Null or
        /// wrong-typed data also returns empty, so it is treated as nothing to import.
        /// </summary>
        public string ImportData(object data, SecureString key, string[] currentData)
        {
            try
            {
                if (data == null)
                {
                    _logger.Warning("Import CCF Data - data is null");
                    return string.Empty;
                }

                var ccfData = data as ImportedAssociateData;
                if (ccfData == null)
                {
                    return string.Empty;
                }

                // Remove the list of my associated the new ones.
                foreach (var associate in ccfData.Associates)
                {
                    // Removes every stored entry whose id matches an imported one, so each
                    // imported associate replaces its old entry instead of appearing twice.
                    _associateData.Associates.RemoveAll(associates => associates.CcfAssociateId == associate.CcfAssociateId);
                }
                _associateData.Associates.AddRange(ccfData.Associates);
                // Remove myAssociate, and add him again to the list
                _associateData.Associates.RemoveAll(associate => associate.CcfAssociateId == ccfData.MyEvleviaAssociate.CcfAssociateId);
                _associateData.Associates.Add(ccfData.MyEvleviaAssociate);
            }
            catch (Exception exception)
            {
                EvleviaLogger.Instance.Error(exception);
                return exception.Message;
            }

            try
            {
                // Add authentication message with the updated management public key
                _associateData.AuthenticationMessage = CreateAuthenticationMessage(key);
                _associateData.IsAuthenticationMessageValid = true;
                EvleviaLogger.Instance.Verbose(_associateData.AuthenticationMessage.BuildTheMessage());
            }
            catch (Exception exception)
            {
                EvleviaLogger.Instance.Error(exception);
                return "Failed to create authentication message";
            }

            return string.Empty;
        }
        public string CanImportData(object data)
        {
            return string.Empty;
        }

        /// <summary>
        /// Empty association lists are rejected, so an export with no associates is reported as
        /// ExportFailed.
        /// </summary>
        public ExpImpProfileStatus CheckData(object data)
        {
            if (data == null)
            {
                _logger.Warning("Import CCF Data - data is null");
                return ExpImpProfileStatus.ExportFailed;
            }

            var ccfData = data as ImportedAssociateData;
            if (ccfData == null || ccfData.Associates.Count == 0)
            {
                _logger.Verbose("Import CCF Data - Empty data");
                return ExpImpProfileStatus.ExportFailed;
            }
            return ExpImpProfileStatus.AppDataOk;
        }

        /// <summary>
        /// Always reports the data as configured.
        /// </summary>
        public ExpImpAppStatus StatusDetails
        {
            get
            {
                return new ExpImpAppStatus
                           {
                               Name = Name,
                               IsConfigured = true
                           };
            }
        }
        #endregion //ExportImport Members

        #region IUnconfigure Members

        public void Configure()
        {
        }

        /// <summary>
        /// Read from the credentials on every access, not cached, so callers always see the current
        /// user.
        /// </summary>
        public EvleviaUser MyEvleviaInstance
        {
            get { return _serviceCredentials.Credentials.MyEvleviaUser; }
        }
        public void Unconfigure()
        {
        }

        #endregion //IUnconfigure Members

    }
}
