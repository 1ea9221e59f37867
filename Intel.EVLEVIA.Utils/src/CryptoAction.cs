/*
 * Encryption.Encrypt decrypts only for ActionDecrypt; every other value encrypts.
 */
namespace Intel.EVLEVIA.Utils
{
    public enum CryptoAction
    {
        ActionEncrypt = 1,        
        ActionDecrypt = 2,
        /// <summary>
        /// Same value 1 as ActionEncrypt, so the two compare equal.
        /// </summary>
        Encrypt = ActionEncrypt
    }
}
