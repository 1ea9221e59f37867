/*
 * What an ISV application asks to register: its launcher entry, its health center tasks and the
 * software to monitor. The SDK serializes it into an XmlHolder for the proxy, and the service
 * stores its three parts apart (IsvCarouselData, IsvHealthCenterData, IsvSwMonitorData).
 */
using System;

namespace Intel.EVLEVIA.IsvSdk.Common
{
    /// <summary>
    /// a xml serializable object that holds the registration details of an ISV application
    /// </summary>
    [Serializable]
    public class ApplicationRegistrationRequest
    {
        #region Properties

        /// <summary>
        /// the launcher (carousel) entry; left empty when the application has no UI part
        /// </summary>
        public IsvUIApplication UIApp { get; set; }

        /// <summary>
        /// the tasks to schedule in the health center
        /// </summary>
        public IsvHealthCenterData IsvHealthCenterData { get; set; }

        /// <summary>
        /// the software to monitor
        /// </summary>
        public IsvSwMonitorData IsvSwMonitorData { get; set; }

        #endregion

        /// <summary>
        /// Every part starts out empty and non-null, so the validation and the service read them
        /// without null checks.
        /// </summary>
        public ApplicationRegistrationRequest()
        {
            UIApp = new IsvUIApplication();
            IsvHealthCenterData = new IsvHealthCenterData();
            IsvSwMonitorData = new IsvSwMonitorData();
        }
    }
}
