/*
 * Presents the stored messages as WMI instances and offers a GetAlerts task. Enumerate fetches
 * messages without an authentication check and numbers them by position, starting at 0, to form
 * the MessageId key. A nonzero fetch status yields no instances. Both severity properties accept
 * only defined SeverityLevel values.
 */
using System;
using System.Collections.Generic;
using System.Management.Instrumentation;
using Intel.EVLEVIA.Common.Contracts;
using Intel.EVLEVIA.ServiceManager.Common;

namespace Intel.EVLEVIA.ServiceManager.Service.WMI
{
    [ManagementEntity(Name = "EVLEVIA_Messages", Singleton = false)]
    public class EVLEVIA_Messages : WmiImportedBase<EnrollmentWmiImports>
    {
        [ManagementKey]
        public int MessageId { get; set; }

        [ManagementProbe]
        public DateTime Timestamp { get; set; }

        [ManagementProbe]
        public string ApplicationName { get; set; }

        [ManagementProbe]
        public string ApplicationId { get; set; }

        [ManagementProbe]
        public int EventId { get; set; }

        [ManagementProbe]
        public string EventTitle { get; set; }

        [ManagementProbe]
        public string Message { get; set; }

        [ManagementProbe]
        public string EventSubId { get; set; }

        [ManagementProbe]
        public bool Ignore { get; set; }

        [ManagementProbe]
        public bool NeedRepair { get; set; }

        [ManagementProbe]
        public string RepairAction { get; set; }


        /// <summary>
        /// Backing field for EventSeverityLevel. Its setter checks every value before storing it.
        /// </summary>
        private SeverityLevel _eventSeverityLevel;

        [ManagementProbe]
        public int EventSeverityLevel
        {
            get { return (int)_eventSeverityLevel; }
            set
            {
                // An undefined value throws ArgumentException. Enumerate assigns through this
                // setter, so an undefined stored level stops the enumeration at that message.
                if (!Enum.IsDefined(typeof(SeverityLevel), value))
                    throw new ArgumentException();

                _eventSeverityLevel = (SeverityLevel)value;
            }
        }
        

        private SeverityLevel _applicationSeverityLevel;

        [ManagementProbe]
        public int ApplicationSeverityLevel
        {
            get { return (int)_applicationSeverityLevel; }
            set
            {
                if (!Enum.IsDefined(typeof(SeverityLevel), value))
                    throw new ArgumentException();

                _applicationSeverityLevel = (SeverityLevel)value;
            }
        }

        [ManagementBind]
        public EVLEVIA_Messages([ManagementName("MessageId")] int messageId)
        {
            this.MessageId = messageId;
        }

        public EVLEVIA_Messages()
        {

        }

        [ManagementEnumerator]
        public static IEnumerable<EVLEVIA_Messages> Enumerate()
        {
            IEnumerable<EvleviaMessage> evleviaMessages;
            // Messages are read without any password or access check.
            var result = SafeRunWmiTaskNoAuthRequired(() => Imports.Messages.EnumerateMessages(), out evleviaMessages);

            if (result != 0)
            {
                // A nonzero status is treated as an empty message list rather than reported as an
                // error.
                evleviaMessages = new List<EvleviaMessage>();
            }

            // Ids reflect position in this enumeration only. For example, three messages get ids
            // 0, 1 and 2, and if the first is removed the next enumeration gives the old 1 the id
            // 0.
            int index = 0;
            foreach (var evleviaMessage in evleviaMessages)
            {
                // ApplicationId is the Guid in its default hyphenated form. Both severity values
                // pass through the validating setters.
                var newItem = new EVLEVIA_Messages(index++)
                {
                    EventId = evleviaMessage.EventId,
                    EventSeverityLevel = (int)evleviaMessage.EventSeverityLevel,
                    EventTitle = evleviaMessage.EventTitle,
                    Message = evleviaMessage.Message,
                    ApplicationName = evleviaMessage.ApplicationName,
                    ApplicationId = evleviaMessage.ApplicationId.ToString(),
                    Timestamp = evleviaMessage.Timestamp,
                    EventSubId = evleviaMessage.EventSubId,
                    Ignore = evleviaMessage.Ignore,
                    ApplicationSeverityLevel = (int)evleviaMessage.ApplicationSeverityLevel,
                    NeedRepair = evleviaMessage.NeedRepair,
                    RepairAction = evleviaMessage.RepairAction
                };

                // Instances are produced lazily, one per message, as the caller iterates.
                yield return newItem;
            }
        }

        [ManagementTask]
        public static int GetAlerts(string guid, out string alertsXmlStream)
        {
            alertsXmlStream = null;
            string stream = string.Empty;
            // The guid is passed through without validation or authentication. The out value goes
            // into a local and is then copied to alertsXmlStream, whatever the status.
            int result = SafeRunWmiTaskNoAuthRequired(()=> Imports.Messages.GetAlerts(guid), out stream);
            alertsXmlStream = stream;

            return result;
        }
    }
}
