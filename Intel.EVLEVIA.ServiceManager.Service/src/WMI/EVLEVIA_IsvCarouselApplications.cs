/*
 * Publishes the carousel applications reported by the IsvManager as WMI instances of
 * EVLEVIA_IsvCarouselApplications, keyed by application name, and offers one static task that
 * reads an application's certificate information. Enumerate fetches the applications through the
 * NoAuthRequired helper and copies each one's display and launch fields into a new instance. A
 * non-zero error code yields an empty collection, while exceptions are logged and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Instrumentation;
using Intel.EVLEVIA.Common;
using Intel.EVLEVIA.Common.Contracts;
using sdk = Intel.EVLEVIA.IsvSdk.Common;

namespace Intel.EVLEVIA.ServiceManager.Service.WMI
{
    [ManagementEntity(Name = "EVLEVIA_IsvCarouselApplications", Singleton = false)]
    public class EVLEVIA_IsvCarouselApplications : WmiImportedBase<EnrollmentWmiImports>
    {
        /// <summary>
        /// The WMI key; the bind constructor sets only this, leaving every probe property null.
        /// </summary>
        [ManagementKey]
        public string ApplicationName { get; set; }

        [ManagementProbe]
        public string Description { get; set; }

        [ManagementProbe]
        public string LaunchCommand { get; set; }

        [ManagementProbe]
        public string LaunchCommandArguments { get; set; }

        [ManagementProbe]
        public string LargeImage { get; set; }

        [ManagementProbe]
        public string DescriptionImage { get; set; }
        
        [ManagementProbe]
        public string DescriptionLinkText { get; set; }

        [ManagementProbe]
        public string DescriptionLinkUri { get; set; }

        [ManagementProbe]
        public string Guid { get; set; }

        /// <summary>
        /// Used by WMI to bind from the key, and by Enumerate, which then fills the probe
        /// properties through an object initializer.
        /// </summary>
        [ManagementBind]
        public EVLEVIA_IsvCarouselApplications([ManagementName("ApplicationName")]string name)
        {
            ApplicationName = name;
        }

        [ManagementEnumerator]
        public static IEnumerable<EVLEVIA_IsvCarouselApplications> Enumerate()
        {
            try
            {
                IEnumerable<sdk.IsvUIApplication> isvCarouselApps;
                var errorCode = SafeRunWmiTaskNoAuthRequired(() => Imports.IsvManager.EnumerateIsvCarouselApplications(),out isvCarouselApps);
                // A non-zero error code becomes an empty list, so WMI clients see no instances
                // rather than an error.
                if (errorCode != 0)
                    return new List<EVLEVIA_IsvCarouselApplications>();
                // ToList materializes the projection inside the try, so exceptions raised while
                // reading the SDK records are caught and logged here rather than escaping later
                // during WMI enumeration.
                return isvCarouselApps.Select(app =>new EVLEVIA_IsvCarouselApplications(app.ApplicationName)
                                                                {
                                                                    LaunchCommand = app.LaunchCommand,
                                                                    LaunchCommandArguments = app.LaunchCommandArguments,
                                                                    LargeImage = app.LargeImage,
                                                                    Description = app.Description,
                                                                    DescriptionImage = app.DescriptionImage,
                                                                    DescriptionLinkText = app.DescriptionLinkText,
                                                                    DescriptionLinkUri = app.DescriptionLinkUri,
                                                                    Guid = app.Guid
                                                                }).ToList();
            }
            catch (Exception ex)
            {
               // The exception is logged and then rethrown with its original stack by the bare
               // throw.
               Imports.Logger.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Gets the isv application certificate info.
        /// </summary>
        /// <param name="guid">The GUID.</param>
        /// <param name="certificateInfoXmlStream">The certificate info XML stream.</param>
        /// <returns></returns>
        [ManagementTask]
        public static int GetIsvApplicationCertificateInfo(string guid, out string certificateInfoXmlStream)
        {
            var tmpStr = string.Empty;
            // Goes through IsvSafeRunWmiTask rather than SafeRunWmiTask; tmpStr stays empty if the
            // lambda does not complete.
            int errCode = IsvSafeRunWmiTask(() => Imports.IsvManager.GetIsvApplicationCertificateInfo(guid, out tmpStr));
            certificateInfoXmlStream = tmpStr;
            return errCode;
        }
    }
}
