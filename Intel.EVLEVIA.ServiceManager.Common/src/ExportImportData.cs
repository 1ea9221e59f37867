using System;
using System.Security.Cryptography;

namespace Intel.EVLEVIA.ServiceManager.Common
{
    /// <summary>
    /// Holds the public key and the versions used when exporting and importing data.
    /// </summary>
    [Serializable]
    public class ExportImportData
    {
        /// <summary>
        /// Public key
        /// </summary>
        public RSAParameters PublicKey { get; set; }

        /// <summary>
        /// Exported version
        /// </summary>
        public int ExportedVersion { get; set; }

        /// <summary>
        /// Imported version
        /// </summary>
        public int ImportedVersion { get; set; }
    }
}
