/*
 * The service's answer to a registration request: the new application GUID and the ISV token
 * encrypted with the RSA public key the proxy sent, so only that proxy instance can read it.
 */
using System;

namespace Intel.EVLEVIA.IsvSdk.Common
{
    /// <summary>
    /// a xml serializable object that carries the encrypted registration result over the UI pipe
    /// </summary>
    [Serializable]
    public class EncryptedApplicationRegistrationInfo
    {
        /// <summary>
        /// the application GUID given by the service
        /// </summary>
        public string Guid { get; set; }

        /// <summary>
        /// the ISV token encrypted with the caller's RSA public key
        /// </summary>
        public byte[] EncryptedPassword { get; set; }
    }
}
