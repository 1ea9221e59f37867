namespace Intel.EVLEVIA.IsvSdk.Common
{
    /// <summary>
    /// The signature details AuthenticDlls.GetFileSignature reads from a file.
    /// </summary>
    public class FileCertInfo
    {
        /// <summary>
        /// True if file exists
        /// </summary>
        public bool FileExist { get; set; }

        /// <summary>
        /// True if the file's signature is trusted
        /// </summary>
        public bool IsSign { get; set; }

        /// <summary>
        /// CN element in the subject name of the signing certificate
        /// </summary>
        public string CN { get; set; }
    }
}
