using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.Common
{
    /// <summary>
    ///  Represents common interface between plugins and application.
    /// </summary>
    public interface IApplication : IApplicationBase, IUnconfigure
    {
        /// <summary>
        /// Ignores the message.
        /// </summary>
        /// <param name="applicationId">The application id.</param>
        /// <param name="applicationName">Name of the application.</param>
        /// <param name="applicationSeverityLevel">The application severity level.</param>
        /// <param name="eventId">The event id.</param>
        /// <param name="eventSeverityLevel">The event severity level.</param>
        /// <param name="eventTitle">The event title.</param>
        /// <param name="message">The message.</param>
        /// <param name="eventSubId">The event sub id.</param>
        /// <param name="ignore">if set to <c>true</c> [ignore].</param>
        void IgnoreMessage(string applicationId, string applicationName, int applicationSeverityLevel, int eventId,
                           int eventSeverityLevel, string eventTitle, string message, string eventSubId,
                           bool ignore);

        /// <summary>
        /// Repairs the specified eventid.
        /// </summary>
        /// <param name="eventid">The eventid.</param>
        /// <param name="eventSubId">The event sub id.</param>
        void Repair(MessagesId eventid, string eventSubId);
    }
}
