/*
 * Round-trips the service manager's security data and its USB blocking settings. The credentials
 * test stores a password as a hash and upgrades an old-style hash on the first right check. The
 * locker test drives one SessionLockerData through nine bad attempts and watches its counters and
 * timestamps. The message test takes an unlock response through encryption, signing, loading and
 * decryption between two users' keys. The USB test serialises a policy and white list with
 * XmlSerializer and compares the copy.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;
using System.Text;
using System.Xml.Serialization;
using Intel.EVLEVIA.Common;
using Intel.EVLEVIA.Common.Unsafe;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.UsbBlocker.Common;
using Intel.EVLEVIA.Utils;
using Xunit;

namespace Foundation.Tests
{
    public class ServiceCredentialsTests
    {
        [Fact]
        public void ServicePasswordIsCheckedAgainstItsHashAndALegacyHashIsUpgraded()
        {
            // The password goes in through the property, and the checks below work from what that
            // leaves in EVLEVIASecData, as the reloaded instance shows.
            var credentials = new ServiceCredentials { ServicePassword = "Pass#word1".ConvertToSecureString() };
            var right = "Pass#word1".ConvertToSecureString();
            var wrong = "Pass#word2".ConvertToSecureString();
            Assert.True(credentials.IsServicePasswordOK(ref right));
            Assert.False(credentials.IsServicePasswordOK(ref wrong));

            // The hash as the service data keeps it still matches when read back.
            var reloaded = new ServiceCredentials { EVLEVIASecData = credentials.EVLEVIASecData };
            Assert.True(reloaded.IsServicePasswordOK(ref right));
            Assert.False(reloaded.IsServicePasswordOK(ref wrong));

            // A hash written by the first version is taken and replaced by the current hash. (The
            // legacy hash reads past its buffer for passwords longer than three characters.)
            var legacyHash = SecurityUtilsUnsafe.ComputeSHA256HashLegacy("P#1".ConvertToSecureString());
            // The old hash is stored the way the service data expects: the legacy hash's
            // characters as ASCII bytes, then Base64. The question and an empty answer hash fill
            // the rest of the record.
            var legacy = new ServiceCredentials
            {
                EVLEVIASecData = new SecData
                {
                    ServicePasswordHash = Convert.ToBase64String(Encoding.ASCII.GetBytes(SecurityUtils.ConvertToString(legacyHash))),
                    RemediationQuestion = "Question",
                    RemediationAnswerHash = string.Empty
                }
            };
            // The current hash of the same three-character password, taken from a fresh instance,
            // is the value the upgrade must write.
            var currentHash = new ServiceCredentials { ServicePassword = "P#1".ConvertToSecureString() }.EVLEVIASecData.ServicePasswordHash;
            // The two formats differ, so the final equality can only pass if the stored hash was
            // rewritten.
            Assert.NotEqual(currentHash, legacy.EVLEVIASecData.ServicePasswordHash);
            // The wrong password comes first, so the legacy hash is still in place when the right
            // password is checked.
            Assert.False(legacy.IsServicePasswordOK(ref wrong));
            var legacyPassword = "P#1".ConvertToSecureString();
            Assert.True(legacy.IsServicePasswordOK(ref legacyPassword));
            // Accepting the right password rewrote the stored value to exactly the current hash.
            Assert.Equal(currentHash, legacy.EVLEVIASecData.ServicePasswordHash);
        }
    }

    public class SessionLockerTests
    {
        [Fact]
        public void BadPasswordsLockForOneMinuteThenThreeThenUntilReboot()
        {
            // The locker keeps its attempt count and timestamps in this object and calls the
            // callback to persist it; saves counts those calls.
            var data = new SessionLockerData();
            var saves = 0;
            var locker = new SessionLocker(data, () => saves++, MessagesId.SESSION_MANAGER_LOCK_UNTIL_TIME,
                MessagesId.SESSION_MANAGER_LOCK_UNTIL_REBOOT, null);
            // Lock length in minutes, from the two tick stamps in the data, rounded to three
            // places so a one-minute lock compares as exactly 1.
            Func<double> lockMinutes = () => Math.Round((new DateTime(data.SessionUnlockTimeStamp) - new DateTime(data.SessionStartTimeStamp)).TotalMinutes, 3);

            // Every third bad attempt locks: attempt 3 for one minute, attempt 6 for three
            // minutes. On the other attempts the two stamps must span no time, and attempt 9 is
            // checked separately below.
            var expected = new Dictionary<int, double> { { 3, 1 }, { 6, 3 } };
            // Eight attempts: 1 and 2 pass, 3 to 8 throw, and the stamps are checked after each
            // one.
            for (var attempt = 1; attempt <= 8; attempt++)
            {
                // From the third attempt on the session is locked, with or without a message sink.
                var locked = Record.Exception(() => locker.HandleInvalidFieldValue(false));
                if (attempt < 3)
                    Assert.Null(locked);
                else
                    Assert.IsType<EVLEVIASessionLockedException>(locked);
                double minutes;
                // TryGetValue picks the expected span, or 0 when the attempt is not a key; attempt
                // 4, for example, throws yet expects 0.
                Assert.Equal(expected.TryGetValue(attempt, out minutes) ? minutes : 0, lockMinutes());
            }

            // The ninth attempt throws, is counted, and sets the unlock stamp to the largest
            // DateTime, a lock with no end time.
            Assert.IsType<EVLEVIASessionLockedException>(Record.Exception(() => locker.HandleInvalidFieldValue(false)));
            Assert.Equal(9, data.NumAttempts);
            Assert.Equal(DateTime.MaxValue.Ticks, data.SessionUnlockTimeStamp);

            // An empty password field is no attempt.
            locker.HandleInvalidFieldValue(true);
            Assert.Equal(9, data.NumAttempts);
            // Persisting happens at least once per counted attempt; the exact number of calls is
            // left open.
            Assert.True(saves >= 9);
        }
    }

    public class CcfMessageTests
    {
        [Fact]
        public void UnlockResponseIsSignedEncryptedAndReadBackByTheManager()
        {
            var managerPassword = "Manager#1".ConvertToSecureString();
            // The manager's password is kept in its own variable because opening the manager's
            // management key at the end needs it again. The two users differ in the boolean flag
            // and the computer name.
            var manager = new ServiceCredentials(null, managerPassword, "Question", "Answer".ConvertToSecureString(), true, "ManagerPC");
            var associate = new ServiceCredentials(null, "Associate#1".ConvertToSecureString(), "Question", "Answer".ConvertToSecureString(), false, "AssociatePC");

            // The associate's answer: the message type gives the key type unless one is set.
            var response = new CcfUsbUnlockResponse
            {
                ResponseType = CcfUsbUnlockResponseType.Confirmed,
                DeviceId = @"USB\VID_0781&PID_5567\1234",
                DeviceName = "Flash drive",
                AllowPeriod = CcfUsbUnlockAllowPeriod.Once
            };
            // MsgData holds the response in byte form; FromByteArray at the end turns it back into
            // the response.
            var message = new CcfMessage { CcfMessageType = CcfMessageType.UsbUnlockResponse, MsgData = response.ToByteArray() };
            Assert.Equal(PublicKeyType.Management, message.CcfKeyType);
            Assert.Equal(PublicKeyType.Regular, new CcfMessage { CcfKeyType = PublicKeyType.Regular, CcfMessageType = CcfMessageType.UsbUnlockResponse }.CcfKeyType);

            // Encrypted with a one-time key that only the manager's management key opens, then signed.
            var key = SecurityUtilsUnsafe.GenerateRandomStrongPassword(9);
            // EncryptData must run before BuildTheMessage so the built XML carries the encrypted
            // data and the Encrypted flag that the receiver checks.
            message.EncryptData(key);
            // The one-time key is wrapped with the manager's public management key, so unwrapping
            // it needs the private key returned by GetManagementRsaCryptoServiceProvider.
            message.EncryptedDecryptionKey = SecurityUtilsUnsafe.EncryptSymmetricKeyWithPublicKey(key, manager.MyEvleviaUser.ManagementPublicKey);
            string signed;
            // The associate signs with its own signing key, and the using block disposes the RSA
            // provider once the signature is made.
            using (var signingKey = associate.GetSigningRsaCryptoServiceProvider())
            {
                signed = IntelSignedXml.Sign(message.BuildTheMessage(), signingKey).InnerXml;
            }
            // The plain device name must not appear in the signed XML, which shows the data was
            // encrypted before signing.
            Assert.DoesNotContain("Flash drive", signed);

            // LoadXml reports the load status and the signer's public key; comparing its modulus
            // with the associate's signing key shows who signed.
            var loaded = IntelSignedXml.LoadXml(signed);
            Assert.Equal(ConfigurationFileLoadStatus.Success, loaded.ConfigurationFileLoadStatus);
            Assert.Equal(associate.MyEvleviaUser.SigningPublicKey.Modulus, loaded.PublicKey.Modulus);
            // ExtractTheMessage rebuilds the message from the loaded document's XML, and the flags
            // and key type survive that trip.
            var received = CcfMessage.ExtractTheMessage(loaded.XmlDocument.InnerXml);
            Assert.True(received.SecurityFlags.Has(SecurityFlags.Encrypted));
            Assert.Equal(PublicKeyType.Management, received.CcfKeyType);

            // The manager's private management key opens only with the manager's password.
            using (var managementKey = manager.GetManagementRsaCryptoServiceProvider(managerPassword))
            {
                // The symmetric key is unwrapped with RSA and then decrypts MsgData in place.
                received.DecryptData(SecurityUtilsUnsafe.DecryptSymmetricKeyWithRsa(received.EncryptedDecryptionKey, managementKey));
            }
            // Decryption clears the Encrypted flag, leaving no flags set.
            Assert.Equal(SecurityFlags.None, received.SecurityFlags);
            var readBack = BaseCcfData.FromByteArray<CcfUsbUnlockResponse>(received.MsgData);
            Assert.Equal(CcfUsbUnlockResponseType.Confirmed, readBack.ResponseType);
            Assert.Equal(response.DeviceId, readBack.DeviceId);
            Assert.Equal(CcfUsbUnlockAllowPeriod.Once, readBack.AllowPeriod);
        }
    }

    public class UsbBlockingDataTests
    {
        [Fact]
        public void PolicyWithItsWhiteListIsSerialisedAndReadBack()
        {
            // Three device classes are allowed; this instance is the reference value for the
            // comparisons after the round trip.
            var policy = new UsbPolicy { MassStorage = true, SmartCard = true, Video = true };
            var whiteList = new List<UsbDevice>
            {
                new UsbDevice("Flash drive", @"USB\VID_0781&PID_5567\1234", UsbDevice.DeviceClassId.USBStorageDevice),
                new UsbDevice("Camera", @"USB\VID_046D&PID_0825\5678", UsbDevice.DeviceClassId.Video)
            };
            // The third argument marks the blocker as configured, as the read-back check shows,
            // while the snapshot flag stays false.
            var data = new UsbBlockingData(policy, whiteList, true);
            data.BlockedDevices.Add(@"USB\VID_1234&PID_0001\9");

            var serializer = new XmlSerializer(typeof(UsbBlockingData));
            var xml = new StringWriter();
            serializer.Serialize(xml, data);
            // Deserialising gives fresh objects, so the equality checks below depend on value
            // comparison of UsbPolicy and UsbDevice, not on reference identity.
            var readBack = (UsbBlockingData)serializer.Deserialize(new StringReader(xml.ToString()));

            Assert.False(readBack.Policy.None);
            Assert.Equal(policy, readBack.Policy);
            // Dropping SmartCard and Video changes equality, so those flags take part in the
            // comparison.
            Assert.NotEqual(new UsbPolicy { MassStorage = true }, readBack.Policy);
            // None is true for a policy with no class allowed.
            Assert.True(new UsbPolicy().None);
            Assert.Equal(whiteList, readBack.WhiteList);
            // The white list keeps both its order and its device names.
            Assert.Equal(new[] { "Flash drive", "Camera" }, readBack.WhiteList.Select(device => device.DeviceName));
            // The class is stored as its USB class code.
            Assert.Equal(0x08, (int)readBack.WhiteList[0].DeterminedId);
            Assert.Equal(UsbDevice.DeviceClassId.Video, readBack.WhiteList[1].DeterminedId);
            // The blocked device list also survives the round trip.
            Assert.Equal(data.BlockedDevices, readBack.BlockedDevices);
            Assert.True(readBack.UsbBlockerConfigured);
            Assert.False(readBack.SnapShotCompleted);
        }
    }
}
