/*
 * Defines the payloads that peers exchange and the CcfMessage envelope that carries them. A
 * payload derived from BaseCcfData becomes bytes either as UTF-8 text of its serialized string or
 * as salted ciphertext under a shared key, and it comes back through the matching static generic
 * method. CcfMessage keeps those bytes in MsgData along with a message type, security flags and a
 * public key type, and the whole envelope is serialized to a string. Static tables map each
 * message type to its default key type and required trust level.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Security;
using System.Text;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.ServiceManager.Common
{
    public abstract class BaseCcfData
    {
        public string SenderName { get; set; }
        /// <summary>
        /// The bytes are plain UTF-8 text, not encrypted; FromByteArray reverses this when given
        /// the same concrete type.
        /// </summary>
        public byte[] ToByteArray()
        {
            return new UTF8Encoding().GetBytes(StringSerializer.SerializeObject(this));
        }
        public static T FromByteArray<T>(byte[] byteArr)
        {
            return (T)StringSerializer.DeserializeObject(new UTF8Encoding().GetString(byteArr), typeof(T));
        }
        /// <summary>
        /// Encrypt and Decrypt form a pair: both use the salted routines with the same key, and
        /// Decrypt needs the concrete type T that was encrypted.
        /// </summary>
        public byte[] Encrypt(SecureString key)
        {
            return Encryption.EncryptWithSalt(key, this);
        }
        public static T Decrypt<T>(SecureString key, byte[] byteArr)
        {
            return Encryption.DecryptWithSalt<T>(key, byteArr);
        }
    }
    public class CcfUsbUnlockRequest : BaseCcfData
    {
        public CcfUsbUnlockRequest()
        {
        }
        /// <summary>
        /// Static, so a single value is shared across the process rather than kept per request;
        /// nothing shown here changes it from zero.
        /// </summary>
        public static int RequestId = 0;
        public string DeviceId;
        public string DeviceName;
        public string FreeText;
        public CcfUsbUnlockAllowPeriod AllowPeriod;
    }
    public class CcfUsbUnlockResponse : BaseCcfData
    {
        public CcfUsbUnlockResponseType ResponseType;
        public string DeviceId;
        public string DeviceName;
        public CcfUsbUnlockAllowPeriod AllowPeriod;
        public string FreeText;
    }
    public class CcfChat : BaseCcfData
    {
        public string Text;
    }
    public class MessageCorrupted : BaseCcfData
    {
        public string Text;
    }
    public class DeficientAssociate : BaseCcfData
    {
        public DeficientAssociateFlags DeficientAssociateFlags;
    }
    public class AuthenticationData : BaseCcfData
    {
        #region Properties

        public EvleviaAssociate EvleviaAssociate { get; set; }

        #endregion
    }

    #region Not used anymore, because we don't want to have control over trust. The application lead the trust traffic.
    public class CheckTrust : BaseCcfData
    {
        public int Type;
        public int Version;

        public CcfAssociateDetails MyDetails;
        public string MyDetailsHash;
        public string ManagerDetailsHash;
        public CcfAssociateDetails ManagerDetails;
    }

    public class ResponseTrust : BaseCcfData
    {
        public CheckTrustStatus TrustStatus;
    }

    public class AcceptAssociate : BaseCcfData
    {
        public CcfUsbUnlockResponseType Answer; //We don't really use this field, we use the msgtype.
        public string FreeText;
    }
    #endregion

    #region API

    public class CcfMessage
    {
        public int Version = 1;
        public SecurityFlags SecurityFlags;
        public byte[] MsgData;                       
        private CcfMessageType _ccfMessageType;
        public CcfMessageType CcfMessageType
        {
            get { return _ccfMessageType; }
            // The first type assigned also fills CcfKeyType while it is still Invalid, so an
            // explicitly set key type wins whichever order the two are set in. A later type change
            // keeps the old key: set Chat (Regular), then UsbUnlockResponse, and CcfKeyType stays
            // Regular.
            set
            {
                _ccfMessageType = value;
                if (CcfKeyType == PublicKeyType.Invalid)
                {
                   CcfKeyType = GetCcfDefaultKeyType(_ccfMessageType);   //set the key type to its default value
                }
            }
        }

        public byte[] EncryptedDecryptionKey;
        public PublicKeyType CcfKeyType;

        /// <summary>
        /// Replaces the plaintext payload with ciphertext and sets the Encrypted flag; each call
        /// encrypts whatever MsgData holds, so a second call encrypts it again.
        /// </summary>
        public void EncryptData(SecureString encryptionKey)
        {
            MsgData = Encryption.Encrypt(encryptionKey, MsgData, CryptoAction.Encrypt, true);
            SecurityFlags |= SecurityFlags.Encrypted;
        }
        /// <summary>
        /// Serializes the entire envelope, payload bytes included; ExtractTheMessage reverses this.
        /// </summary>
        public string BuildTheMessage()
        {
            var ccfMessageData = ToString();
            return ccfMessageData;
        }
        public static CcfMessage ExtractTheMessage(string msg)
        {
            return (CcfMessage)FromString(msg, typeof(CcfMessage));
        }

        /// <summary>
        /// The listed peer message types use the regular key, while the USB unlock response and any
        /// unlisted type fall to the management key. For example, Chat gives Regular and
        /// UsbUnlockResponse gives Management.
        /// </summary>
        public static PublicKeyType GetCcfDefaultKeyType(CcfMessageType ccfMessageType)
        {
            switch (ccfMessageType)
            {
                // Types with Public Key
                case CcfMessageType.UsbUnlockRequest:
                case CcfMessageType.Chat:             
                case CcfMessageType.MessageCorrupted: 
                case CcfMessageType.AuthenticationMessage:
                case CcfMessageType.DeficientAssociate:
                case CcfMessageType.CheckTrust:       
                case CcfMessageType.ResponseTrust:    
                case CcfMessageType.AcceptAssociate:
                    return PublicKeyType.Regular;
                case CcfMessageType.UsbUnlockResponse:
                    return PublicKeyType.Management;
                default:
                    return PublicKeyType.Management;
            }
        }
        /// <summary>
        /// USB unlock requests and responses demand TrustLevel.All; the listed chat, corruption,
        /// authentication and trust types need Autenticate; any other type yields None.
        /// </summary>
        public static TrustLevel GetTrustLevel(CcfMessageType ccfMessageType)
        {
            switch (ccfMessageType)
            {
                case CcfMessageType.Chat:
                case CcfMessageType.MessageCorrupted:
                case CcfMessageType.AuthenticationMessage:
                case CcfMessageType.DeficientAssociate:
                case CcfMessageType.CheckTrust:       
                case CcfMessageType.ResponseTrust:    
                case CcfMessageType.AcceptAssociate:
                    {
                        return TrustLevel.Autenticate;                    
                    }
                case CcfMessageType.UsbUnlockRequest:
                case CcfMessageType.UsbUnlockResponse:
                    {
                        return TrustLevel.All;
                    }
                default:
                    {
                      return TrustLevel.None;
                    }
            }
        }

        public override string ToString()
        {
            return StringSerializer.SerializeObject(this);
        }
        public static Object FromString(string str, Type type)
        {
            return StringSerializer.DeserializeObject(str, type);
        }
        /// <summary>
        /// Internal, so only this assembly can decrypt an envelope; the salted routine replaces the
        /// payload in place using the symmetric key.
        /// </summary>
        internal void DecryptData(SecureString symmetricKey)
        {
            MsgData = Encryption.DecryptWithSalt(symmetricKey, MsgData);
            SecurityFlags = SecurityFlags.Remove(SecurityFlags.Encrypted);
        }
    }
    #endregion
}
