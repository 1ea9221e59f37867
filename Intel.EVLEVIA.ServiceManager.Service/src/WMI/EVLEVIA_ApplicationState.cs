/*
 * Publishes each application's severity level to WMI as instances keyed by ApplicationId, and
 * offers a task that returns a status string. Enumerate builds one instance per entry of the
 * service manager's application state. GetApplicationsStatus hands the status text back through an
 * out parameter and returns the wrapper's return code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Instrumentation;
using Intel.EVLEVIA.Common.Contracts;
using Intel.EVLEVIA.ServiceManager.Common;

namespace Intel.EVLEVIA.ServiceManager.Service.WMI
{
    /// <summary>
    /// Provides application status over WMI
    /// </summary>
    [ManagementEntity(Name = "EVLEVIA_ApplicationState", Singleton = false)]
    public class EVLEVIA_ApplicationState : WmiImportedBase<EnrollmentWmiImports>
    {
        /// <summary>
        /// Written only by the ApplicationSeverityLevel setter after its enum check; until then it
        /// holds the enum's default value.
        /// </summary>
        private SeverityLevel _applicationSeverityLevel;

        /// <summary>
        /// Binder for EVLEVIA_ApplicationState WMI object
        /// </summary>
        [ManagementBind]
        public EVLEVIA_ApplicationState([ManagementName("ApplicationId")] string applicationId)
        {
            ApplicationId = applicationId;
        }

        /// <summary>
        /// Class enumerator constructor
        /// </summary>
        public EVLEVIA_ApplicationState() { }

        /// <summary>
        /// Application ID
        /// </summary>
        [ManagementKey]
        public string ApplicationId { get; set; }

        [ManagementProbe]
        public Int32 ApplicationSeverityLevel 
        {
            get { return (Int32)_applicationSeverityLevel; }
            set
            {
                // Rejects integers with no matching SeverityLevel member, both from WMI clients
                // and from Enumerate, by throwing an ArgumentException that has no message.
                if (!Enum.IsDefined(typeof(SeverityLevel), value))
                {
                    throw new ArgumentException(); 
                }

                _applicationSeverityLevel = (SeverityLevel)value;
            }
        }

        [ManagementEnumerator]
        public static IEnumerable<EVLEVIA_ApplicationState> Enumerate()
        {
            IEnumerable<EVLEVIA_ApplicationState> states;
            // Each entry's key becomes the textual ApplicationId, and its value, cast to an
            // integer, passes through the validating setter, so an undefined level raises
            // ArgumentException.
            SafeRunWmiTaskNoAuthRequired(() => Imports.ServiceManager.ApplicationState().Select(
                    (app) => new EVLEVIA_ApplicationState() { ApplicationId = app.Key.ToString(), ApplicationSeverityLevel = (Int32)app.Value }),
                    out states);
            return states;
        }

        [ManagementTask]
        public static Int32 GetApplicationsStatus(out string statusXmlStream)
        {
            statusXmlStream = null;
            string result;
            // The return code comes from the wrapper, while the status text travels separately
            // through statusXmlStream.
            Int32 returnCode = IsvSafeRunWmiTask(() => Imports.ServiceManager.GetApplicationsStatus(), out result);
            statusXmlStream = result;
            return returnCode;
        }
    }
}
