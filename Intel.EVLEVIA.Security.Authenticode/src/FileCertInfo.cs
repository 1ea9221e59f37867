/*
 * Holds one file's signing details and compares it with another file's, tolerating a root
 * thumbprint that could not be fetched for lack of network. IsSignaturePartiallyEqualAndUpdate
 * first copies missing hashes and the root thumbprint from this instance into the argument, then
 * runs the partial comparison on the updated argument. Both comparisons use string equality, so
 * two null values count as equal.
 */
namespace Intel.EVLEVIA.Security.Authenticode {
    public class FileCertInfo {
        private string _subject;
        private string _cn;
        private string _fileHash;
        /// <summary>
        /// Backing field for SubjectThumbprint.
        /// </summary>
        private string _subjectThumbprint;
        private string _rootThumbprint;
        private bool _isSign;
        private bool _fileExist;
        private bool _isCompromised;
        private bool _rootThumbprintRetrievedFailedBecauseNoNetworkAndWereOKWithThat;

        public string Subject {
            get { return _subject; }
            set { _subject = value; }
        }

        public string CN {
            get { return _cn; }
            set { _cn = value; }
        }

        public string SubjectThumbprint {
            get { return _subjectThumbprint; }
            set { _subjectThumbprint = value; }
        }

        public string FileHash {
            get { return _fileHash; }
            set { _fileHash = value; }
        }

        public string RootThumbprint {
            get { return _rootThumbprint; }
            set { _rootThumbprint = value; }
        }

        public bool IsSign {
            get { return _isSign; }
            set { _isSign = value; }
        }

        public bool FileExist {
            get { return _fileExist; }
            set { _fileExist = value; }
        }

        public bool IsCompromised {
            get { return _isCompromised; }
            set { _isCompromised = value; }
        }

        /// <summary>
        /// Set when the root thumbprint could not be retrieved because there was no network access, which is tolerated.
        /// </summary>
        public bool RootThumbprintRetrievedFailedBecauseNoNetworkAndWereOKWithThat {
            get { return _rootThumbprintRetrievedFailedBecauseNoNetworkAndWereOKWithThat; }
            set { _rootThumbprintRetrievedFailedBecauseNoNetworkAndWereOKWithThat = value; }
        }

        /// <summary>
        /// Check if signature is equal by comparing subject, signed state and root thumbprint.
        /// </summary>
        public bool IsSignatureEqual(FileCertInfo fileCertInfo) {
            // A null argument never matches.
            if(fileCertInfo == null) return false;

            return Subject == fileCertInfo.Subject && fileCertInfo.IsSign == IsSign && fileCertInfo.RootThumbprint == RootThumbprint;
        }

        /// <summary>
        /// Check if signature is partially equal: subject and signed state must match, and either the root thumbprint matches or, when it could not be retrieved for lack of network, the subject thumbprint and file hash match.
        /// </summary>
        private bool IsSignaturePartiallyEqual(FileCertInfo fileCertInfo) {
            if(fileCertInfo == null) return false;

            // Only this instance's no-network flag decides whether the subject thumbprint and file
            // hash may stand in for the root thumbprint; the argument's flag is not consulted.
            return Subject == fileCertInfo.Subject && fileCertInfo.IsSign == IsSign &&
                   ((_rootThumbprintRetrievedFailedBecauseNoNetworkAndWereOKWithThat && SubjectThumbprint == fileCertInfo.SubjectThumbprint && FileHash == fileCertInfo.FileHash) || fileCertInfo.RootThumbprint == RootThumbprint);
        }

        /// <summary>
        /// Fill in missing hashes and root thumbprint of the given signature information from this one where applicable, then check if the signatures are partially equal.
        /// </summary>
        public bool IsSignaturePartiallyEqualAndUpdate(FileCertInfo fileCertInfo) {
            // Hashes are copied only when the argument has neither of them and the full
            // comparison, including root thumbprint, already holds. This step runs before the root
            // thumbprint is filled in, so a root the argument still lacks blocks the copy.
            if(fileCertInfo._fileHash == null && fileCertInfo._subjectThumbprint == null) {
                if(IsSignatureEqual(fileCertInfo)) {
                    fileCertInfo.SubjectThumbprint = SubjectThumbprint;
                    fileCertInfo.FileHash = FileHash;
                }
            }
            // For example, if this root is "A" and the argument's is null with its flag set, "A"
            // is copied and the flag cleared, so the root comparison below then succeeds.
            if(fileCertInfo._rootThumbprint == null && _rootThumbprint != null && !_rootThumbprintRetrievedFailedBecauseNoNetworkAndWereOKWithThat) {
                if(fileCertInfo.RootThumbprintRetrievedFailedBecauseNoNetworkAndWereOKWithThat) {
                    fileCertInfo.RootThumbprint = RootThumbprint;
                    fileCertInfo.RootThumbprintRetrievedFailedBecauseNoNetworkAndWereOKWithThat = false;
                }
            }

            // Compares against the argument as just updated, so the copies above can turn a
            // mismatch into a match.
            return IsSignaturePartiallyEqual(fileCertInfo);
        }
    }
}
