using System.IO;

namespace Intel.Manageability.Utils
{
    /// <summary>
    /// Process-wide settings of the manageability library.
    /// </summary>
    internal static class HLAPIVariables
    {
        /// <summary>
        /// Folder for the files the redirection library reads (configuration, certificates and
        /// dummy images); the system temporary folder.
        /// </summary>
        internal static string TempFilesDirectory
        {
            get { return Path.GetTempPath().TrimEnd(Path.DirectorySeparatorChar); }
        }
    }
}
