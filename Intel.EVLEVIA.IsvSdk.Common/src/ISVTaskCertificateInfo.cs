/*
 * Holds the results of inspecting one file's signing certificate as independent strings and flags,
 * with no checks between them. A new instance reads as unsigned, missing and not compromised, with
 * all strings null, so the flags alone cannot tell a file that was never inspected from one that
 * is missing. IsvTaskData carries one of these in FileCertInfoObject.
 */
namespace Intel.EVLEVIA.IsvSdk.Common
{       
    /// <summary>
    /// A data object that hold the certificate information 
    /// </summary>
    public class ISVTaskCertificateInfo
    { 
        private string _subject;
        private string _cn;
        private string _subjectThumbprint;
        private string _fileHash;
        private string _rootThumbprint;

        /// <summary>
        /// These four flags are independent: nothing here clears IsCompromised when IsSign is
        /// false, or sets FileExist when a hash is present.
        /// </summary>
        private bool _isSign;
        private bool _fileExist;
        private bool _isCompromised;
        /// <summary>
        /// Backs the longer-named property below; under XML serialization the element takes the
        /// property's name, so renaming that property changes the element name, while renaming this
        /// field does not.
        /// </summary>
        private bool _rootThumbprintRetrievedFailedBecauseNoNetwork;
        
		#region Properties

        /// <summary>
        /// Subject of the file signing certificate
        /// </summary>
        public string Subject
        {
            get { return _subject; }
            set { _subject = value; }
        }

        /// <summary>
        /// CN element in the subject name
        /// </summary>
        public string CN
        {
            get { return _cn; }
            set { _cn = value; }
        }

        /// <summary>
        /// thumbprints of the certificate in the subject name 
        /// </summary>
        public string SubjectThumbprint
        {
            get { return _subjectThumbprint; }
            set { _subjectThumbprint = value; }
        }

        /// <summary>
        /// Hash of the file being inspected
        /// </summary>
        public string FileHash
        {
            get { return _fileHash; }
            set { _fileHash = value; }
        }

        /// <summary>
        /// Thumbprint of the root certificate
        /// </summary>
        public string RootThumbprint
        {
            get { return _rootThumbprint; }
            set { _rootThumbprint = value; }
        }

        /// <summary>
        /// True if file is signed
        /// </summary>
        public bool IsSign
        {
            get { return _isSign; }
            set { _isSign = value; }
        }

        /// <summary>
        /// True if file exists
        /// </summary>
        public bool FileExist
        {
            get { return _fileExist; }
            set { _fileExist = value; }
        }

        /// <summary>
        /// True if file is compromised
        /// </summary>
        public bool IsCompromised
        {
            get { return _isCompromised; }
            set { _isCompromised = value; }
        }
        /// <summary>
        /// True if the root thumbprint could not be retrieved because no network was available
        /// </summary>
        public bool RootThumbprintRetrievedFailedBecauseNoNetworkAndWereOKWithThat
        {
            get { return _rootThumbprintRetrievedFailedBecauseNoNetwork; }
            set { _rootThumbprintRetrievedFailedBecauseNoNetwork = value; }
        }

		#endregion
	} 
}
