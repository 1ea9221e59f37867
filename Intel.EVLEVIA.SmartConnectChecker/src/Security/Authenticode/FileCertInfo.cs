namespace Intel.EVLEVIA.Security.Authenticode
{
    /// <summary>
    /// This class holds a file certificate information needed by whitelist checker
    /// </summary>
    public class FileCertInfo
    {
        /// <summary>
        /// Gets or sets certificate subject
        /// </summary>
        public string Subject { get; set; }

        /// <summary>
        /// Gets or sets the CN part of the subject
        /// </summary>
        public string CN { get; set; }

        /// <summary>
        /// Gets or sets certificate thumbprint
        /// </summary>
        public string SubjectThumbprint { get; set; }

        /// <summary>
        /// Gets or sets file hash
        /// </summary>
        public string FileHash { get; set; }

        /// <summary>
        /// Gets or sets certificate root thumbprint
        /// </summary>
        public string RootThumbprint { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this is a signed certificate
        /// </summary>
        public bool IsSign { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this file exist
        /// </summary>
        public bool FileExist { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this certificate is revoked
        /// </summary>
        public bool IsCompromised { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether failure root cert was due to network restrictions
        /// there are some Federal networks access to revocation lists has been denied.
        /// </summary>
        public bool RootThumbprintRetrievedFailedBecauseNoNetworkAndWereOKWithThat { get; set; }

        /// <summary>
        /// check if two certificates have the same signature
        /// </summary>
        /// <param name="fileCertInfo">File cert</param>
        /// <returns>return true if the two certificates have the same certificate</returns>
        public bool IsSignatureEqual(FileCertInfo fileCertInfo)
        {
            // A null argument never matches, so callers can pass an unlooked-up entry without a
            // separate check.
            if (fileCertInfo == null)
            {
                return false;
            }

            // Comparing subject thumbprint is okay. It was a subject to a third party issue
            // (McAfee Enterprise: Preference->General->Exclusions->Executables under CONFIG\INTEL\ICP_XDK folder)
            // whereby the thumbprint can be different before and after installation of ICP.
            // Therefore we are comparing the subject instead of subject thumbprint.
            return Subject == fileCertInfo.Subject && fileCertInfo.IsSign == IsSign && fileCertInfo.RootThumbprint == RootThumbprint;
        }

        /// <summary>
        /// partially check if two certificates have the same signature
        /// </summary>
        /// <param name="fileCertInfo">File cert</param>
        /// <returns>return true if the two certificates have the same certificate</returns>
        private bool IsSignaturePartiallyEqual(FileCertInfo fileCertInfo)
        {
            // A null argument never matches, matching the behaviour of IsSignatureEqual.
            if (fileCertInfo == null)
            {
                return false;
            }

            // Comparing subject thumbprint is okay. It was a subject to a third party issue
            // (McAfee Enterprise: Preference->General->Exclusions->Executables under CONFIG\INTEL\ICP_XDK folder)
            // whereby the thumbprint can be different before and after installation of ICP.
            // Therefore we are comparing the subject instead of subject thumbprint.
            return Subject == fileCertInfo.Subject && fileCertInfo.IsSign == IsSign 
                && ((RootThumbprintRetrievedFailedBecauseNoNetworkAndWereOKWithThat && SubjectThumbprint == fileCertInfo.SubjectThumbprint && FileHash == fileCertInfo.FileHash) 
                || (fileCertInfo.RootThumbprint == RootThumbprint));
        }

        /// <summary>
        /// partially check if two certificates have the same signature
        /// </summary>
        /// <param name="fileCertInfo">File cert</param>
        /// <returns>return true if the two certificates have the same certificate</returns>
        public bool IsSignaturePartiallyEqualAndUpdate(FileCertInfo fileCertInfo)
        {
            // This dereferences fileCertInfo before any null check, so a null argument throws here
            // rather than returning false. When the argument has neither hash nor thumbprint but
            // otherwise matches fully, it takes this side's values so the fallback comparison
            // below can succeed.
            if(fileCertInfo.FileHash == null && fileCertInfo.SubjectThumbprint == null && IsSignatureEqual(fileCertInfo))//if the signature is equal, make it so same file different Subjectorg gets skipped
            {
                fileCertInfo.SubjectThumbprint = SubjectThumbprint;
                fileCertInfo.FileHash = FileHash;
            }
            // Only copies the root when this side has a real root and the argument's root lookup
            // failed for network-only reasons; the argument's flag is cleared so it is compared by
            // root from now on.
            if(fileCertInfo.RootThumbprint == null && RootThumbprint != null && !RootThumbprintRetrievedFailedBecauseNoNetworkAndWereOKWithThat && fileCertInfo.RootThumbprintRetrievedFailedBecauseNoNetworkAndWereOKWithThat)
            {
                fileCertInfo.RootThumbprint = RootThumbprint;
                fileCertInfo.RootThumbprintRetrievedFailedBecauseNoNetworkAndWereOKWithThat = false;
            }
            // This mutates the argument before comparing, so the same object may compare
            // differently on a second call.
            return IsSignaturePartiallyEqual(fileCertInfo);
        }
    }
}
