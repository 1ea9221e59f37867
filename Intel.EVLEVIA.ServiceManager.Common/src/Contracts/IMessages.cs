/*
 * Declares the store for alert messages: adding, listing, filtering, saving, ignoring, deleting
 * and clearing them. The AddMessage overloads vary in four ways. The application name can be a
 * MessagesId or a plain string, an AlertDestination may lead the list, a separate messagesId may
 * follow the event id, and a sub-event id or a repair action may be attached. The same event id,
 * and for sub-events the same eventSubId string, is what the delete, remove and clear methods
 * later take to pick messages out.
 */
namespace Intel.EVLEVIA.ServiceManager.Common.Contracts
{
    using System;
    using System.Collections.Generic;

    using Intel.EVLEVIA.Utils;

    public interface IMessages
    {
        void AddMessage(EvleviaMessage message);

        /// <summary>
        /// This overload has no destination argument, and its trailing params args come after both
        /// severity levels.
        /// </summary>
        void AddMessage(Guid applicationId, MessagesId applicationName, MessagesId eventId, MessagesId messagesId, SeverityLevel eventSeverityLevel, SeverityLevel applicationSeverityLevel, params object[] args);

        void AddMessage(AlertDestination messageDestination, Guid applicationId, MessagesId applicationName, MessagesId eventId, MessagesId messagesId, SeverityLevel eventSeverityLevel, SeverityLevel applicationSeverityLevel, params object[] args);

        /// <summary>
        /// Sub-event overloads add an eventSubId string before the args, which lets several
        /// messages share one event id.
        /// </summary>
        void AddMessageWithSubEvent(AlertDestination messageDestination, Guid applicationId, string applicationName, MessagesId eventId, MessagesId messagesId, SeverityLevel eventSeverityLevel, SeverityLevel applicationSeverityLevel, string eventSubId, params object[] args);

        void AddMessageWithSubEvent(Guid applicationId, MessagesId applicationName, MessagesId eventId, MessagesId messagesId, SeverityLevel eventSeverityLevel, SeverityLevel applicationSeverityLevel, string eventSubId, params object[] args);

        /// <summary>
        /// Repair overloads carry a MessagesId for the repair action in addition to the sub-event
        /// id.
        /// </summary>
        void AddMessageWithRepairOption(Guid applicationId, MessagesId applicationName, MessagesId eventId, MessagesId messagesId, SeverityLevel eventSeverityLevel, SeverityLevel applicationSeverityLevel, string eventSubId, MessagesId repairAction, params object[] args);

        void AddMessageWithRepairOption(Guid applicationId, string applicationName, MessagesId eventId, MessagesId messagesId, SeverityLevel eventSeverityLevel, SeverityLevel applicationSeverityLevel, string eventSubId, MessagesId repairAction, params object[] args);

        void AddMessageWithSubEvent(Guid applicationId, string applicationName, MessagesId eventId, MessagesId messagesId, SeverityLevel eventSeverityLevel, SeverityLevel applicationSeverityLevel, string eventSubId, params object[] args);

        void AddMessage(Guid applicationId, string applicationName, MessagesId eventId, MessagesId messagesId, SeverityLevel eventSeverityLevel, SeverityLevel applicationSeverityLevel, params object[] args);

        /// <summary>
        /// From here the overloads drop the separate messagesId and give only the event id.
        /// </summary>
        void AddMessage(Guid applicationId, MessagesId applicationName, MessagesId eventId, SeverityLevel eventSeverityLevel, SeverityLevel applicationSeverityLevel, params object[] args);

        void AddMessage(AlertDestination messageDestination, Guid applicationId, MessagesId applicationName, MessagesId eventId, SeverityLevel eventSeverityLevel, SeverityLevel applicationSeverityLevel, params object[] args);

        void AddMessage(AlertDestination messageDestination, Guid applicationId, string applicationName, MessagesId eventId, SeverityLevel eventSeverityLevel, SeverityLevel applicationSeverityLevel, params object[] args);

        void AddMessage(Guid applicationId, string applicationName, MessagesId eventId, SeverityLevel eventSeverityLevel, SeverityLevel applicationSeverityLevel, params object[] args);

        /// <summary>
        /// These overloads pass no application id or name at all, only message ids, severities and
        /// args.
        /// </summary>
        void AddMessageWithProductNameAsTitle(MessagesId eventId, MessagesId messagesId, SeverityLevel eventSeverityLevel, SeverityLevel applicationSeverityLevel, params object[] args);

        void AddMessageWithProductNameAsTitle(AlertDestination messageDestination, MessagesId eventId, MessagesId messagesId, SeverityLevel eventSeverityLevel, SeverityLevel applicationSeverityLevel, params object[] args);

        /// <summary>
        /// The shortest forms take only the event id, with no severities or args.
        /// </summary>
        void AddMessageWithProductNameAsTitle(MessagesId eventId);

        void AddMessageWithProductNameAsTitle(AlertDestination messageDestination, MessagesId eventId);
       
        IEnumerable<EvleviaMessage> EnumerateMessages();

        /// <summary>
        /// Filters come back as a list, and SetMessageFilter replaces or adds one entry at a time.
        /// </summary>
        IEnumerable<MessagesFilterSettings> EnumerateMessagesFilters();

        void SetMessageFilter(MessagesFilterSettings filter);

        void Unconfigure();

        void Save();

        /// <summary>
        /// The ignore flag is passed per call, matching IServiceManager.IgnoreMessage, which takes
        /// the same pair of arguments.
        /// </summary>
        void SaveMessage(EvleviaMessage message, bool ignore);

        /// <summary>
        /// DeleteMessage narrows by eventSubId, whereas RemoveMessage matches on the app and event
        /// only.
        /// </summary>
        void DeleteMessage(Guid appId, MessagesId eventid, string eventSubId);

        void RemoveMessage(Guid appId, MessagesId eventid);

        /// <summary>
        /// The application id comes in as a string here, unlike the Guid the other members take.
        /// </summary>
        string GetAlerts(string guid);

        /// <summary>
        /// This covers the NoUiAlert variants, which take either a full message or an id, name,
        /// event and a single severity.
        /// </summary>
        void AddMessageWithNoUiAlert(Guid guid, string applicationName, MessagesId eventId, SeverityLevel severityLevel);

        void AddMessageWithNoUiAlert(EvleviaMessage message);

        bool IsIssuefixed(EvleviaMessage msg);

        void ClearAllMessagesOfType(Guid guid, MessagesId messagesId);

        /// <summary>
        /// This overload adds eventSubId to clear just one sub-event of the event.
        /// </summary>
        void ClearAllMessagesOfType(Guid guid, MessagesId eventId, string eventSubId);
    }
}
