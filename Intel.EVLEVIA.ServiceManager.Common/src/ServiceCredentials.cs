/*
 * Holds one service's credentials: the firmware user credentials, SHA-256 hashes of the service
 * password and remediation answer, the remediation question, per-ISV password hashes, and three
 * RSA private keys (management encryption, regular encryption and signing) kept as key XML in
 * SecureString fields. Whenever a key pair is created, its public half is also written into the
 * lazily created EvleviaUser, so each stored private key stays paired with the public key
 * published there. For a manager, the management private key is encrypted under the service
 * password before it is stored, so reading it back needs that password. Password checks hash the
 * input and compare it with the stored hash, fall back to a legacy hash, and replace the stored
 * hash when only the legacy hash matches. State is read and written as XML through
 * IXmlSerializable, and ReadXml expects elements in the same order WriteXml emits them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Intel.EVLEVIA.IsvSdk.Common;
using SynoLor;
using Intel.EVLEVIA.Common;
using Intel.EVLEVIA.Common.Unsafe;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.ServiceManager.Common
{
    /// <summary>
    /// Keeps only hashes of the service password, remediation answer and ISV passwords, but keeps
    /// the firmware password and the RSA private keys in a recoverable form.
    /// </summary>
    public class ServiceCredentials : IXmlSerializable
    {
        /// <summary>
        /// Picks which stored key field, which public key on MyEvleviaUser and which CSP key number
        /// a routine works on: Signature for Signing, Exchange for both encryption types.
        /// </summary>
        public enum RSAKeyType
        {
            Signing,
            RegularEncryption,
            ManagementEncryption
        }


        /// <summary>
        /// Limits are counted in characters of the SecureString or string and are enforced only by
        /// the property setters below, not by ReadXml or EVLEVIASecData.
        /// </summary>
        private const int MaxServicePasswordLength = 32;
        private const int MaxFWUserPasswordLength = 32;
        private const int MaxRemediationQuestionOrAnswerLength = 128;

        /// <summary>
        /// ReadXml uses this name when the stored XML has no _AMTUserName element.
        /// </summary>
        public const string EvleviaFwUsername = "SBAAMTUser";

        private Credentials _AMTCredentials;
        /// <summary>
        /// SHA-256 hash of the service password, never the password itself; it can be replaced by
        /// the current-scheme hash when a legacy hash matches.
        /// </summary>
        private SecureString _servicePasswordHash;
        private string _remediationQuestion;
        private SecureString _remediationAnswerHash;
        /// <summary>
        /// For a manager, this holds base64 text of the salted encryption of the key XML under the
        /// service password; otherwise it holds the private key XML as plain text.
        /// </summary>
        private SecureString _managementRsaParameters;
        private SecureString _regularRsaParameters;
        private SecureString _signingRsaParameters;
        
        private EvleviaUser _myEvleviaInstance;
        private IsvCredentials _isvCredentials;

        /// <summary>
        /// Init runs the validating setters before generating keys, so an over-long or null
        /// argument throws before any RSA work is done.
        /// </summary>
        public ServiceCredentials(Credentials serviceFw, SecureString servicePassword, string remediationQuestion, SecureString remediationAnswer, Boolean isManager, string computerName)
        {
            Init(serviceFw,servicePassword,remediationQuestion,remediationAnswer,isManager,computerName);
        }

        public ServiceCredentials()
        {
        }

        public ServiceCredentials(SecData secData)
        {
            ChangeSecurityData(secData);
        }

        /// <summary>
        /// IsManager must be set before GenerateRSA, because GetRsaParameters uses it to decide
        /// whether the management key is encrypted with the password.
        /// </summary>
        private void Init(Credentials serviceFw, SecureString servicePassword, string remediationQuestion, SecureString remediationAnswer, Boolean isManager, string computerName)
        {
            FwCredentials = serviceFw;
            ServicePassword = servicePassword;
            RemediationQuestion = remediationQuestion;
            RemediationAnswer = remediationAnswer;
            MyEvleviaUser.IsManager = isManager;
            MyEvleviaUser.Name = computerName;

            GenerateRSA(servicePassword);
        }

        
        /// <summary>
        /// On first access, creates a user named after the machine with a new random EvleviaId, so
        /// an instance not restored from XML or given a user gets a fresh id.
        /// </summary>
        public EvleviaUser MyEvleviaUser
        {
            get 
            {
                if (_myEvleviaInstance== null)
                {
                    _myEvleviaInstance = new EvleviaUser();
                    _myEvleviaInstance.Name = Environment.MachineName;
                    _myEvleviaInstance.EvleviaId = Guid.NewGuid();
                }
                return _myEvleviaInstance;
            }
            set { _myEvleviaInstance = value; }
        }
        
        /// <summary>
        /// Returns a provider loaded from the stored key XML, decrypting it first with
        /// servicePassword when it is a manager's management key. When no key is stored, or loading
        /// fails with anything other than a CryptographicException, a new pair is created and
        /// stored through GetRsaParameters, which also replaces the matching public key on
        /// MyEvleviaUser. A CryptographicException is logged and rethrown. The caller owns and must
        /// dispose the returned provider.
        /// </summary>
        private RSACryptoServiceProvider GetRsaCryptoServiceProvider(SecureString privateKey, SecureString servicePassword, RSAKeyType rsaKeyType)
        {
            var rsa = new RSACryptoServiceProvider();
            if (privateKey != null)
            {
                try
                {
                    // Only this combination is stored encrypted, mirroring the branch in
                    // GetRsaParameters; every other key is plain XML.
                    if (MyEvleviaUser.IsManager && rsaKeyType == RSAKeyType.ManagementEncryption)
                    {
                        var strByteArray = Encryption.DecryptWithSalt<byte[]>(servicePassword, Convert.FromBase64String(SecurityUtils.ConvertToString(privateKey)));
                        rsa.FromXmlString(SecurityUtils.ByteArrayToStr(strByteArray));
                    }
                    else
                    {
                        rsa.FromXmlString(SecurityUtils.ConvertToString(privateKey));
                    }
                }
                catch (CryptographicException ex)
                {
                    EvleviaLogger.Instance.Error("Invalid password provided");
                    EvleviaLogger.Instance.Error(ex);
                    throw;
                }
                catch (Exception ex)
                {
                    EvleviaLogger.Instance.Error("failed to retrieve RSA parameters creating a new RSA pair");
                    EvleviaLogger.Instance.Error(ex);
                    // Clearing the half-loaded provider before replacing it keeps a partially
                    // imported key from lingering in the discarded instance.
                    rsa.Clear();//just in case there is a partial key stored.                    
                    // The key number follows RSAKeyType: Signature for Signing, Exchange
                    // otherwise.
                    rsa = new RSACryptoServiceProvider(new CspParameters { KeyNumber = (int)(rsaKeyType == RSAKeyType.Signing ? KeyNumber.Signature : KeyNumber.Exchange)});
                    // Storing the new pair makes later calls return the same key instead of
                    // generating another each time.
                    switch (rsaKeyType)
                    {
                        case RSAKeyType.ManagementEncryption:
                            _managementRsaParameters = GetRsaParameters(rsa, servicePassword, rsaKeyType);
                            break;
                        case RSAKeyType.RegularEncryption:
                            _regularRsaParameters = GetRsaParameters(rsa, servicePassword, rsaKeyType);
                            break;
                        case RSAKeyType.Signing:
                            _signingRsaParameters = GetRsaParameters(rsa, servicePassword, rsaKeyType);
                            break;
                    }
                }
            }
            else
            {
                // No key stored yet, so a pair is generated and stored exactly as in the recovery
                // branch above.
                rsa.Clear();//just in case there is a partial key stored.
                rsa = new RSACryptoServiceProvider(new CspParameters() { KeyNumber = (int)(rsaKeyType == RSAKeyType.Signing ? KeyNumber.Signature : KeyNumber.Exchange) });
                switch (rsaKeyType)
                {
                    case RSAKeyType.ManagementEncryption:
                        _managementRsaParameters = GetRsaParameters(rsa, servicePassword, rsaKeyType);
                        break;
                    case RSAKeyType.RegularEncryption:
                        _regularRsaParameters = GetRsaParameters(rsa, servicePassword, rsaKeyType);
                        break;
                    case RSAKeyType.Signing:
                        _signingRsaParameters = GetRsaParameters(rsa, servicePassword, rsaKeyType);
                        break;
                }
            }
            return rsa;
        }


        /// <summary>
        /// Passes a null password because only a manager's management key is ever encrypted; if no
        /// key is stored, the new key is kept as plain XML.
        /// </summary>
        public RSACryptoServiceProvider GetRegularRsaCryptoServiceProvider()
        {
            return GetRsaCryptoServiceProvider(_regularRsaParameters, null, RSAKeyType.RegularEncryption);
        }

        public RSACryptoServiceProvider GetSigningRsaCryptoServiceProvider()
        {
            return GetRsaCryptoServiceProvider(_signingRsaParameters, null, RSAKeyType.Signing);
        }

        /// <summary>
        /// When the user is a manager, the password must be the one the key was encrypted with; a
        /// CryptographicException while loading is logged as an invalid password and reaches the
        /// caller.
        /// </summary>
        public RSACryptoServiceProvider GetManagementRsaCryptoServiceProvider(SecureString servicePassword)
        {
            return GetRsaCryptoServiceProvider(_managementRsaParameters, servicePassword, RSAKeyType.ManagementEncryption);
        }

        /// <summary>
        /// Replaces all three key pairs and their public keys on MyEvleviaUser; any previously
        /// stored private keys are lost. Each temporary provider is disposed once its key XML has
        /// been exported.
        /// </summary>
        internal void GenerateRSA(SecureString servicePassword)
        {
            using (var tempRSA = new RSACryptoServiceProvider(new CspParameters { KeyNumber = (int)KeyNumber.Exchange }))
            {
                _managementRsaParameters = GetRsaParameters(tempRSA, servicePassword, RSAKeyType.ManagementEncryption);
            }

            using (var tempRSA = new RSACryptoServiceProvider(new CspParameters { KeyNumber = (int)KeyNumber.Exchange }))
            {
                _regularRsaParameters = GetRsaParameters(tempRSA, servicePassword, RSAKeyType.RegularEncryption);
            }

            using (RSACryptoServiceProvider tempRSA = new RSACryptoServiceProvider(new CspParameters { KeyNumber = (int)KeyNumber.Signature }))
            {
                _signingRsaParameters = GetRsaParameters(tempRSA, servicePassword, RSAKeyType.Signing);
            }
        }

        /// <summary>
        /// Has a side effect: publishes the pair's public parameters on MyEvleviaUser. It returns
        /// the full private key XML, since ToXmlString(true) includes the private parameters,
        /// encrypting it under servicePassword only for a manager's management key.
        /// </summary>
        private SecureString GetRsaParameters(RSACryptoServiceProvider rsa, SecureString servicePassword, RSAKeyType rsaKeyType)
        {
            switch (rsaKeyType)
            {
                case RSAKeyType.ManagementEncryption:
                    MyEvleviaUser.ManagementPublicKey = rsa.ExportParameters(false);
                    break;
                case RSAKeyType.RegularEncryption:
                    MyEvleviaUser.RegularPublicKey = rsa.ExportParameters(false);
                    break;
                case RSAKeyType.Signing:
                    MyEvleviaUser.SigningPublicKey = rsa.ExportParameters(false);
                    break;
            }

            if (MyEvleviaUser.IsManager && rsaKeyType == RSAKeyType.ManagementEncryption)
            {
                var strByteArray = SecurityUtils.StrToByteArray(rsa.ToXmlString(true));
                return SecurityUtils.ConvertToSecureString(Convert.ToBase64String(Encryption.EncryptWithSalt(servicePassword, strByteArray)));
            }
            else
            {

                return SecurityUtils.ConvertToSecureString(rsa.ToXmlString(true));
            }
        }

        /// <summary>
        /// Re-keys when needed and stores the hash of the new password. If either encryption public
        /// key is missing, all three pairs are regenerated under the new password and Name is left
        /// unchanged. If the manager flag changes, only a fresh management pair is made. Otherwise
        /// the existing management key is loaded with the old password and stored again under the
        /// new one.
        /// </summary>
        internal void ChangePassword(SecureString oldPassword, SecureString newPassword, Boolean isManager, string computerName)
        {
            // RSAParameters is a struct, so a null Exponent marks a public key that was never
            // exported into MyEvleviaUser.
            if (MyEvleviaUser.ManagementPublicKey.Exponent == null || MyEvleviaUser.RegularPublicKey.Exponent == null)
            {
                MyEvleviaUser.IsManager = isManager;
                GenerateRSA(newPassword);
                ServicePassword = newPassword;
                return;
            }

            // A key stored under the previous manager setting would be in the other format, so a
            // new management pair is generated instead of converting the old one.
            if (MyEvleviaUser.IsManager != isManager)
            {
                MyEvleviaUser.IsManager = isManager;
                using (var tempRSA = new RSACryptoServiceProvider(new CspParameters { KeyNumber = (int)KeyNumber.Exchange }))
                {
                    _managementRsaParameters = GetRsaParameters(tempRSA, newPassword, RSAKeyType.ManagementEncryption);
                }
            }
            else
            {
                MyEvleviaUser.IsManager = isManager;
                // The old password is needed here only when the user is a manager; a
                // CryptographicException from loading escapes before ServicePassword is updated,
                // so the stored hash stays unchanged.
                using (var rsa = GetManagementRsaCryptoServiceProvider(oldPassword))
                {
                    _managementRsaParameters = GetRsaParameters(rsa, newPassword, RSAKeyType.ManagementEncryption);
                }
            }
            // The hash is updated only after re-keying has succeeded, so a failure above leaves
            // the stored password hash as it was.
            ServicePassword = newPassword;
            MyEvleviaUser.Name = computerName;
        }

        /// <summary>
        /// Loads the hashes and question from secData and clears the manager flag. If the user was
        /// a manager, or either encryption public key is missing, all keys are regenerated with an
        /// empty password. With IsManager now false, the new management key is stored unencrypted.
        /// With the SecData constructor, the fresh user has no public keys, so generation always
        /// runs.
        /// </summary>
        internal void ChangeSecurityData(SecData secData)
        {
            EVLEVIASecData = secData;
            var tempIsManager = MyEvleviaUser.IsManager;
            MyEvleviaUser.IsManager = false;
            if (tempIsManager || MyEvleviaUser.ManagementPublicKey.Exponent == null || MyEvleviaUser.RegularPublicKey.Exponent == null)
            {
                GenerateRSA(new SecureString());
            }
        }
        #region Properties

        /// <summary>
        /// Null is accepted; a non-null credential whose password is longer than 32 characters is
        /// rejected.
        /// </summary>
        public Credentials FwCredentials
        {
            get
            {
                return _AMTCredentials;
            }
            set
            {
                if (value != null && value.Password != null &&value.Password.Length > MaxFWUserPasswordLength)
                {
                    throw new ArgumentOutOfRangeException("FwCredentials", LocalizedMessages.GetMessage(Intel.EVLEVIA.Utils.MessagesId.UsernameToLong));
                }
                _AMTCredentials = value;
            }
        }

        /// <summary>
        /// Write-only: only the SHA-256 hash is kept. Null throws ArgumentNullException and more
        /// than 32 characters throws ArgumentOutOfRangeException.
        /// </summary>
        public SecureString ServicePassword
        {
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("ServicePassword");
                }
                if (value.Length > MaxServicePasswordLength)
                {
                    throw new ArgumentOutOfRangeException("ServicePassword", LocalizedMessages.GetMessage(Intel.EVLEVIA.Utils.MessagesId.PasswordTooLong));
                }
                _servicePasswordHash = SecurityUtilsUnsafe.ComputeSHA256Hash(value);           
            }
        }

        /// <summary>
        /// Null throws, and more than 128 characters throws ArgumentOutOfRangeException.
        /// </summary>
        public string RemediationQuestion
        {
            get 
            { 
                return _remediationQuestion; 
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("RemediationQuestion");
                }
                if (value.Length > MaxRemediationQuestionOrAnswerLength)
                {
                    throw new ArgumentOutOfRangeException("RemediationQuestion", LocalizedMessages.GetMessage(Intel.EVLEVIA.Utils.MessagesId.PasswordTooShort));
                }                
                _remediationQuestion = value;
            }
        }

        /// <summary>
        /// Created empty on first access, so callers and WriteXml never see null.
        /// </summary>
        public IsvCredentials IsvCredentials
        {
            get
            {
                if (_isvCredentials == null)
                {
                    _isvCredentials = new IsvCredentials();
                }

                return _isvCredentials;
            }
        }

        /// <summary>
        /// Stores the SHA-256 hash of the password under the given guid, never the password itself.
        /// </summary>
        public void AddIsvCredentials(string guid, SecureString password)
        {
            this.IsvCredentials.Add(guid, SecurityUtilsUnsafe.ComputeSHA256Hash(password));
        }

        /// <summary>
        /// An unknown guid is ignored, so this cannot add an entry.
        /// </summary>
        public void UpdateIsvCredentials(string guid, SecureString password)
        {
            if (this.IsvCredentials.ContainsKey(guid))
            {
                this.IsvCredentials[guid] = SecurityUtilsUnsafe.ComputeSHA256Hash(password);
            }
        }

        public void RemoveIsvCredentials(string guid)
        {
            this.IsvCredentials.Remove(guid);
        }

        /// <summary>
        /// Unknown guid returns false. Otherwise the input is hashed with the current scheme and
        /// compared, with no legacy fallback as for the service password. The ref parameter is only
        /// read.
        /// </summary>
        public bool IsIsvPasswordOK(string guid, ref SecureString isvPassword)
        {
            if (!this.IsvCredentials.ContainsKey(guid))
            {
                return false;
            }
            else
            {
                var isvPasswordHash = this.IsvCredentials[guid];
                return SecurityUtilsUnsafe.SecureStringEqual(isvPasswordHash, SecurityUtilsUnsafe.ComputeSHA256Hash(isvPassword));
            }
        }

        public bool IsIsvAppExists(string guid)
        {
            return this.IsvCredentials.ContainsKey(guid);
        }

        /// <summary>
        /// Write-only: stores the SHA-256 hash, rejecting null or more than 128 characters.
        /// </summary>
        public SecureString RemediationAnswer
        {
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("RemediationAnswer");
                }
                if (value.Length > MaxRemediationQuestionOrAnswerLength)
                {
                    throw new ArgumentOutOfRangeException("RemediationAnswer", LocalizedMessages.GetMessage(Intel.EVLEVIA.Utils.MessagesId.RemediationAnswerTooLong));
                }                
                _remediationAnswerHash = SecurityUtilsUnsafe.ComputeSHA256Hash(value);
            }
        }

        #endregion

        
        /// <summary>
        /// Checks whether a given password matches the current service password hash.
        /// </summary>
        /// <param name="servicePassword">The given password.</param>
        /// <returns>True if the password matches.</returns>
        public bool IsServicePasswordOK(ref SecureString servicePassword)
        {
            // May replace the stored hash through the ref argument when only the legacy hash
            // matches, so a later WriteXml persists the upgraded hash.
            return SecureStringEqualAndFixLegacyHash(servicePassword, ref _servicePasswordHash);
        }

        /// <summary>
        /// Rejects input flagged by PasswordProtection without comparing anything. Otherwise it
        /// compares the current SHA-256 hash of the input with source; on a mismatch it tries the
        /// legacy hash, and on a legacy match overwrites source with the current hash, so the next
        /// check takes the first path.
        /// </summary>
        private static bool SecureStringEqualAndFixLegacyHash(SecureString input, ref SecureString source)
        {
            if (PasswordProtection.CheckSuspiciousPassword(input))
            {
                return false;
            }

            EvleviaLogger.Instance.Warning("SecureStringEqualAndFixLegacyHash started");
            var hash = SecurityUtilsUnsafe.ComputeSHA256Hash(input);
            EvleviaLogger.Instance.Warning("SecureStringEqualAndFixLegacyHash hash length is " + hash.Length);
            var eq = SecurityUtilsUnsafe.SecureStringEqual(source, hash);
            EvleviaLogger.Instance.Warning("SecureStringEqualAndFixLegacyHash equal" + eq);

            if (!eq)
            {
                EvleviaLogger.Instance.Warning("SecureStringEqualAndFixLegacyHash before SecureStringEqual with legacy");
                eq = SecurityUtilsUnsafe.SecureStringEqual(source, SecurityUtilsUnsafe.ComputeSHA256HashLegacy(input));
                EvleviaLogger.Instance.Warning("SecureStringEqualAndFixLegacyHash legacy equal" + eq);

                if (eq)
                {
                    EvleviaLogger.Instance.Info("Password upgraded from 1.0");
                    // Writes through the ref parameter into the caller's field, e.g.
                    // _servicePasswordHash.
                    source = hash;
                }
            }
            EvleviaLogger.Instance.Warning("SecureStringEqualAndFixLegacyHash returning " + eq);
            return eq;
        }

        /// <summary>
        /// Checks whether a given answer matches the current remediation answer hash.
        /// </summary>
        /// <param name="remediationAnswer">The given answer.</param>
        /// <returns>True if the answer matches.</returns>
        public bool CheckRemediationAnswer(SecureString remediationAnswer)
        {
            // Uses the same check and legacy upgrade as the service password, against the
            // remediation answer hash.
            return SecureStringEqualAndFixLegacyHash(remediationAnswer, ref _remediationAnswerHash);
        }

        #region Serialization

        public XmlSchema GetSchema()
        {
            // No schema is provided; ReadXml and WriteXml define the format themselves.
            return null;
        }

        /// <summary>
        /// Getter converts each stored hash to ASCII bytes and then base64, giving an empty string
        /// for a null hash. Setter reverses that for both hashes and copies the question; firmware
        /// credentials, keys and the user are not touched.
        /// </summary>
        public SecData EVLEVIASecData
        {
            get
            {
                return new SecData()
                {
                    ServicePasswordHash = _servicePasswordHash == null ? "" : Convert.ToBase64String(Encoding.ASCII.GetBytes(SecurityUtils.ConvertToString(_servicePasswordHash))),
                    RemediationQuestion = _remediationQuestion,
                    RemediationAnswerHash = _remediationAnswerHash == null ? "" : Convert.ToBase64String(Encoding.ASCII.GetBytes(SecurityUtils.ConvertToString(_remediationAnswerHash)))
                };
            }
            set
            {
                SecData data = value;
                _servicePasswordHash = SecurityUtils.ConvertToSecureString(Encoding.ASCII.GetString(Convert.FromBase64String(data.ServicePasswordHash)));
                _remediationQuestion = data.RemediationQuestion;
                _remediationAnswerHash = SecurityUtils.ConvertToSecureString(Encoding.ASCII.GetString(Convert.FromBase64String(data.RemediationAnswerHash)));
            }
        }
                 
        
        /// <summary>
        /// Reads elements in the order WriteXml writes them. Required elements are read by name
        /// with ReadElementString, which throws when the current element has another name. Optional
        /// elements (_AMTUserName, MyEvleviaInstance and the three key elements) are read only when
        /// the reader is on them. Key text is restored as stored, so a manager's management key
        /// stays encrypted.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            reader.ReadStartElement();
            string name = EvleviaFwUsername;
            if (reader.Name.Equals("_AMTUserName", StringComparison.InvariantCulture))
            {
                name = reader.ReadElementString();
            }
            // Firmware password is stored as base64 of its ASCII bytes, not hashed, so it is fully
            // recovered here.
            var password = SecurityUtils.ConvertToSecureString(Encoding.ASCII.GetString(Convert.FromBase64String(reader.ReadElementString("_AMTUserPassword"))));
            _AMTCredentials = new Credentials(name, password);
            _servicePasswordHash = SecurityUtils.ConvertToSecureString(Encoding.ASCII.GetString(Convert.FromBase64String(reader.ReadElementString("_servicePasswordHash"))));
            _remediationQuestion = reader.ReadElementString("RemediationQuestion");
            _remediationAnswerHash = SecurityUtils.ConvertToSecureString(Encoding.ASCII.GetString(Convert.FromBase64String(reader.ReadElementString("_remediationAnswerHash"))));

            // When absent, MyEvleviaUser keeps its current value or is created lazily with a new
            // id.
            if (reader.Name.Equals("MyEvleviaInstance", StringComparison.InvariantCulture))
            {
                MyEvleviaUser = (EvleviaUser)StringSerializer.DeserializeObject(reader.ReadElementContentAsString(), typeof(EvleviaUser));
            }
            this.IsvCredentials.ReadXml(reader);
            if (reader.Name.Equals("RsaCryptoServiceProvider", StringComparison.InvariantCulture))
            { 
                _managementRsaParameters = SecurityUtils.ConvertToSecureString(Encoding.ASCII.GetString(Convert.FromBase64String(reader.ReadElementContentAsString())));
            }
            if (reader.Name.Equals("RegularRsaCryptoServiceProvider", StringComparison.InvariantCulture))
            {
                _regularRsaParameters = SecurityUtils.ConvertToSecureString(Encoding.ASCII.GetString(Convert.FromBase64String(reader.ReadElementContentAsString())));
            }
            if (reader.Name.Equals("SigningRsaCryptoServiceProvider", StringComparison.InvariantCulture))
            {
                _signingRsaParameters = SecurityUtils.ConvertToSecureString(Encoding.ASCII.GetString(Convert.FromBase64String(reader.ReadElementContentAsString())));
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// Writes null fields as empty strings, so ReadXml always finds the required elements. The
        /// key elements are omitted when their field is null, matching the optional checks in
        /// ReadXml.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            string value = _AMTCredentials == null ? "" :_AMTCredentials.User ?? "";
            writer.WriteElementString("_AMTUserName", value);
            value = _AMTCredentials == null ? "" : _AMTCredentials.Password == null ? "" : Convert.ToBase64String(Encoding.ASCII.GetBytes(SecurityUtils.ConvertToString(_AMTCredentials.Password)));
            writer.WriteElementString("_AMTUserPassword", value);
            value = _servicePasswordHash == null ? "" : Convert.ToBase64String(Encoding.ASCII.GetBytes(SecurityUtils.ConvertToString(_servicePasswordHash)));
            writer.WriteElementString("_servicePasswordHash", value);
            writer.WriteElementString("RemediationQuestion", _remediationQuestion);
            value = _remediationAnswerHash == null ? "" : Convert.ToBase64String(Encoding.ASCII.GetBytes(SecurityUtils.ConvertToString(_remediationAnswerHash)));

            writer.WriteElementString("_remediationAnswerHash", value);

            // Reading MyEvleviaUser creates the user if none exists, so this element is always
            // written.
            writer.WriteElementString("MyEvleviaInstance",StringSerializer.SerializeObject<EvleviaUser>(MyEvleviaUser)); 
            // The ISV hashes are written by IsvCredentials itself inside this wrapper element,
            // between the user and the key elements.
            writer.WriteStartElement("IsvCredentials");
            this.IsvCredentials.WriteXml(writer);
            writer.WriteEndElement();
            if (_managementRsaParameters != null)
            {
                writer.WriteStartElement("RsaCryptoServiceProvider");
                value = Convert.ToBase64String(Encoding.ASCII.GetBytes(SecurityUtils.ConvertToString(_managementRsaParameters)));
                writer.WriteString(value);
                writer.WriteEndElement();
            }
            if (_regularRsaParameters != null)
            {
                writer.WriteStartElement("RegularRsaCryptoServiceProvider");
                value = Convert.ToBase64String(Encoding.ASCII.GetBytes(SecurityUtils.ConvertToString(_regularRsaParameters)));
                writer.WriteString(value);
                writer.WriteEndElement();
            }
            if (_signingRsaParameters != null)
            {
                writer.WriteStartElement("SigningRsaCryptoServiceProvider");
                value = Convert.ToBase64String(Encoding.ASCII.GetBytes(SecurityUtils.ConvertToString(_signingRsaParameters)));
                writer.WriteString(value);
                writer.WriteEndElement();
            }
        }
                
        #endregion

    }

    /// <summary>
    /// Mail server settings mapped to XML elements of the same names by XmlSerializer.
    /// </summary>
    public class SmtpData
    {
        [XmlElement("Hostname")]
        public string Hostname { get; set; }

        [XmlElement("Port")]
        public int Port { get; set; }

        [XmlElement("Login")]
        public string Login { get; set; }

        [XmlElement("MailPassword")]
        public SerializedSecString MailPassword { get; set; }

        [XmlElement("Password")]
        public string Password { get; set; }

        [XmlElement("EnableSsl")]
        public bool EnableSsl { get; set; }

        [XmlElement("ServerAuthentication")]
        public MailServerAuthentication ServerAuthentication { get; set; }
    }
}
