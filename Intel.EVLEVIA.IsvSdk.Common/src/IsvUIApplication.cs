/*
 * One launcher (carousel) entry of an ISV application. The service keeps an entry with only the
 * Guid set for an application that registered no UI part; Empty tells such entries apart.
 */
using System;

namespace Intel.EVLEVIA.IsvSdk.Common
{
    /// <summary>
    /// a xml serializable object that defines the application shown in the launcher
    /// </summary>
    [Serializable]
    public class IsvUIApplication
    {
        #region Properties

        /// <summary>
        /// the application name as shown to the user
        /// </summary>
        public string ApplicationName { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// the full path of the executable that the launcher starts
        /// </summary>
        public string LaunchCommand { get; set; }

        public string LaunchCommandArguments { get; set; }

        /// <summary>
        /// path of the large image shown in the launcher
        /// </summary>
        public string LargeImage { get; set; }

        /// <summary>
        /// path of the image shown beside the description
        /// </summary>
        public string DescriptionImage { get; set; }

        public string DescriptionLinkText { get; set; }

        /// <summary>
        /// an http or https address
        /// </summary>
        public string DescriptionLinkUri { get; set; }

        /// <summary>
        /// the application GUID, set by the service
        /// </summary>
        public string Guid { get; set; }

        /// <summary>
        /// the application severity, a SeverityLevel value kept by the service
        /// </summary>
        public int SeverityLevel { get; set; }

        /// <summary>
        /// certificate information of the launch command, set by the service
        /// </summary>
        public ISVTaskCertificateInfo FileCertInfoObject { get; set; }

        /// <summary>
        /// True when none of the fields the application fills is set. Guid, severity and
        /// certificate information are the service's and do not count.
        /// </summary>
        public bool Empty
        {
            get
            {
                return string.IsNullOrEmpty(ApplicationName) && string.IsNullOrEmpty(Description) &&
                       string.IsNullOrEmpty(LaunchCommand) && string.IsNullOrEmpty(LaunchCommandArguments) &&
                       string.IsNullOrEmpty(LargeImage) && string.IsNullOrEmpty(DescriptionImage) &&
                       string.IsNullOrEmpty(DescriptionLinkText) && string.IsNullOrEmpty(DescriptionLinkUri);
            }
        }

        #endregion
    }
}
