/*
 * Client of the service's EVLEVIA_IsvCarouselApplications WMI class (root\SynoLor): the registered
 * third-party applications shown in the UI carousel.
 */
using System.Management;

namespace Intel.EVLEVIA.ServiceManager.Common.WMI
{
    /// <summary>
    /// Wraps one carousel entry. All nine properties are direct string reads by name, and
    /// GetIsvApplicationCertificateInfo is the only static method call.
    /// </summary>
    public class IsvCarouselApplications : WmiClassBase
    {
        private const string CreatedClassName = "EVLEVIA_IsvCarouselApplications";

        public IsvCarouselApplications(ManagementBaseObject lateBoundObject) : base(lateBoundObject)
        {
        }

        public static ManagementScope StaticScope { get; set; }

        public string ApplicationName
        {
            // Each property here uses a direct string cast: null stays null, and a value that is
            // not a string throws InvalidCastException.
            get { return (string)this["ApplicationName"]; }
        }

        public string Description
        {
            get { return (string)this["Description"]; }
        }

        public string DescriptionImage
        {
            get { return (string)this["DescriptionImage"]; }
        }

        public string DescriptionLinkText
        {
            get { return (string)this["DescriptionLinkText"]; }
        }

        public string DescriptionLinkUri
        {
            get { return (string)this["DescriptionLinkUri"]; }
        }

        /// <summary>
        /// Returned as text and not parsed into System.Guid, so a malformed value is not caught
        /// here.
        /// </summary>
        public string Guid
        {
            get { return (string)this["Guid"]; }
        }

        public string LargeImage
        {
            get { return (string)this["LargeImage"]; }
        }

        /// <summary>
        /// LaunchCommand and LaunchCommandArguments stay two separate strings; nothing here joins
        /// or quotes them.
        /// </summary>
        public string LaunchCommand
        {
            get { return (string)this["LaunchCommand"]; }
        }

        public string LaunchCommandArguments
        {
            get { return (string)this["LaunchCommandArguments"]; }
        }

        public static IsvCarouselApplicationsCollection GetInstances()
        {
            // Takes no condition, so callers cannot filter the entries.
            return new IsvCarouselApplicationsCollection(GetInstances(StaticScope, CreatedClassName, null));
        }

        public static int GetIsvApplicationCertificateInfo(string guid, out string certificateInfoXmlStream)
        {
            // Calls InvokeStaticMethod directly instead of through a private Invoke helper. The
            // argument is sent under the lowercase key "guid".
            var outParams = InvokeStaticMethod(StaticScope, CreatedClassName, "GetIsvApplicationCertificateInfo", "guid", guid);
            certificateInfoXmlStream = (string)outParams["certificateInfoXmlStream"];
            return ReturnValue(outParams);
        }

        public class IsvCarouselApplicationsCollection : WmiClassCollection<IsvCarouselApplications>
        {
            /// <summary>
            /// The lambda wraps a single ManagementBaseObject in a new IsvCarouselApplications for
            /// the base collection.
            /// </summary>
            public IsvCarouselApplicationsCollection(ManagementObjectCollection objCollection)
                : base(objCollection, obj => new IsvCarouselApplications(obj))
            {
            }
        }
    }
}
