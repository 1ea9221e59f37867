/*
 * Password-based symmetric encryption. The key comes from the password and a 16-byte salt through
 * PBKDF2 (SHA-1, 10000 rounds): 32 bytes of AES-256-CBC key and 32 bytes of HMAC-SHA256 key. The
 * encrypted data is salt, IV, cipher text and the HMAC of all three, so that decryption with a
 * wrong password is told apart from good data and refused. A salted encryption draws a new
 * random salt each time; without salt the salt is all zeros, so a password always gives the same
 * key. Decryption reads the salt from the data and serves both.
 */
using System;
using System.Linq;
using System.Security;
using System.Security.Cryptography;
using System.Text;

namespace Intel.EVLEVIA.Utils
{
    public static class Encryption
    {
        private const int SaltLength = 16;
        private const int IvLength = 16;
        private const int KeyLength = 32;
        private const int MacLength = 32;
        private const int Iterations = 10000;

        /// <summary>
        /// Salted encryption of the data.
        /// </summary>
        public static byte[] Encrypt(SecureString password, byte[] data)
        {
            return Encrypt(password, data, CryptoAction.ActionEncrypt, true);
        }

        /// <summary>
        /// Encrypts, or with ActionDecrypt decrypts, the data; a wrong password or damaged data
        /// throws CryptographicException on decryption.
        /// </summary>
        public static byte[] Encrypt(SecureString password, byte[] data, CryptoAction action, bool useSalt)
        {
            if (action == CryptoAction.ActionDecrypt)
            {
                return Decrypt(password, data);
            }

            var salt = new byte[SaltLength];
            if (useSalt)
            {
                using (var random = RandomNumberGenerator.Create())
                {
                    random.GetBytes(salt);
                }
            }

            byte[] encryptionKey, macKey;
            DeriveKeys(password, salt, out encryptionKey, out macKey);
            using (var aes = Aes.Create())
            {
                aes.Key = encryptionKey;
                aes.GenerateIV();
                byte[] cipherText;
                using (var encryptor = aes.CreateEncryptor())
                {
                    cipherText = encryptor.TransformFinalBlock(data, 0, data.Length);
                }

                var body = salt.Concat(aes.IV).Concat(cipherText).ToArray();
                using (var hmac = new HMACSHA256(macKey))
                {
                    return body.Concat(hmac.ComputeHash(body)).ToArray();
                }
            }
        }

        public static byte[] DecryptWithSalt(SecureString password, byte[] data)
        {
            return Decrypt(password, data);
        }

        /// <summary>
        /// Encrypts the XML text of the object (StringSerializer), with a new salt.
        /// </summary>
        public static byte[] EncryptWithSalt(SecureString password, object obj)
        {
            return Encrypt(password, Encoding.UTF8.GetBytes(StringSerializer.SerializeObject(obj)));
        }

        public static T DecryptWithSalt<T>(SecureString password, byte[] data)
        {
            return StringSerializer.DeserializeObject<T>(Encoding.UTF8.GetString(Decrypt(password, data)));
        }

        /// <summary>
        /// The decrypted data as UTF-8 text, or an empty string when the password is wrong or the
        /// data is damaged.
        /// </summary>
        public static string GetDecryptedData(byte[] data, SecureString password)
        {
            try
            {
                return Encoding.UTF8.GetString(Decrypt(password, data));
            }
            catch (CryptographicException ex)
            {
                EvleviaLogger.Instance.Warning(ex, "The data could not be decrypted with the given password");
                return string.Empty;
            }
        }

        private static byte[] Decrypt(SecureString password, byte[] data)
        {
            if (data == null || data.Length < SaltLength + IvLength + MacLength)
            {
                throw new CryptographicException("The encrypted data is too short.");
            }

            var salt = data.Take(SaltLength).ToArray();
            var body = data.Take(data.Length - MacLength).ToArray();
            var mac = data.Skip(data.Length - MacLength).ToArray();

            byte[] encryptionKey, macKey;
            DeriveKeys(password, salt, out encryptionKey, out macKey);
            using (var hmac = new HMACSHA256(macKey))
            {
                var expected = hmac.ComputeHash(body);
                int difference = 0;
                for (int i = 0; i < MacLength; i++)
                {
                    difference |= expected[i] ^ mac[i];
                }
                if (difference != 0)
                {
                    throw new CryptographicException("Wrong password or damaged data.");
                }
            }

            using (var aes = Aes.Create())
            {
                aes.Key = encryptionKey;
                aes.IV = body.Skip(SaltLength).Take(IvLength).ToArray();
                using (var decryptor = aes.CreateDecryptor())
                {
                    var offset = SaltLength + IvLength;
                    return decryptor.TransformFinalBlock(body, offset, body.Length - offset);
                }
            }
        }

        private static void DeriveKeys(SecureString password, byte[] salt, out byte[] encryptionKey, out byte[] macKey)
        {
            var passwordBytes = password.SecureStringToByteArray();
            try
            {
                using (var pbkdf2 = new Rfc2898DeriveBytes(passwordBytes, salt, Iterations))
                {
                    encryptionKey = pbkdf2.GetBytes(KeyLength);
                    macKey = pbkdf2.GetBytes(KeyLength);
                }
            }
            finally
            {
                Array.Clear(passwordBytes, 0, passwordBytes.Length);
            }
        }
    }
}
