/*
 * Publishes message filter settings to WMI, one instance per filter returned by the messages
 * import. Enumerate is an iterator, so the import call runs only when a caller starts walking the
 * results, and a nonzero wrapper result yields nothing. Destination and blocked severity pass
 * through setters that reject integers outside their enums, while application name and id are
 * copied as text.
 */
using System;
using System.Collections.Generic;
using Intel.EVLEVIA.Common.Contracts;
using Intel.EVLEVIA.ServiceManager.Common;

namespace Intel.EVLEVIA.ServiceManager.Service.WMI
{
    [System.Management.Instrumentation.ManagementEntity(Name = "EVLEVIA_MessagesFilterSettings", Singleton = false)]
    public class EVLEVIA_MessagesFilterSettings : WmiImportedBase<EnrollmentWmiImports>
    {
        private SeverityLevel _blockedSeverityLevel;
        private MessageDestination _messageDestination;

        /// <summary>
        /// Binds by FilterId alone; because Enumerate numbers filters by position, an id matches a
        /// filter only for a given order of the import's results.
        /// </summary>
        [System.Management.Instrumentation.ManagementBind]
        public EVLEVIA_MessagesFilterSettings([System.Management.Instrumentation.ManagementName("FilterId")] Int32 filterId)
        {
            FilterId = filterId;
        }

        public EVLEVIA_MessagesFilterSettings() { }

        [System.Management.Instrumentation.ManagementKey]
        public Int32 FilterId { get; set; }

        [System.Management.Instrumentation.ManagementProbe]
        public Int32 DestinationId
        {
            get { return (Int32)_messageDestination; }
            set
            {
                if (!Enum.IsDefined(typeof(MessageDestination), value))
                {
                    throw new ArgumentException();
                }

                _messageDestination = (MessageDestination)value;
            }
        }

        [System.Management.Instrumentation.ManagementProbe]
        public String ApplicationName { get; set; }

        [System.Management.Instrumentation.ManagementProbe]
        public String ApplicationId { get; set; }

        [System.Management.Instrumentation.ManagementProbe]
        public Int32 BlockedSeverityLevel
        {
            get { return (Int32)_blockedSeverityLevel; }
            set
            {
                if (!Enum.IsDefined(typeof(SeverityLevel), value))
                {
                    throw new ArgumentException();
                }

                _blockedSeverityLevel = (SeverityLevel)value;
            }
        }

        [System.Management.Instrumentation.ManagementEnumerator]
        public static IEnumerable<EVLEVIA_MessagesFilterSettings> Enumerate()
        {
            IEnumerable<MessagesFilterSettings> filters;
            // Running counter for FilterId: if three filters are returned, their instances get ids
            // 0, 1 and 2, in that order.
            int filterId = 0;

            int reslut = SafeRunWmiTaskNoAuthRequired(() => Imports.Messages.EnumerateMessagesFilters(), out filters);

            // On a nonzero result the loop walks an empty list instead of whatever the wrapper
            // left in the out value.
            if (reslut != 0)
                filters = new List<MessagesFilterSettings>();

            foreach (MessagesFilterSettings set in filters)
            {
                // A filter with an undefined destination or severity throws here, partway through,
                // after the earlier instances were already yielded.
                yield return new EVLEVIA_MessagesFilterSettings()
                {
                    BlockedSeverityLevel = (int)set.BlockedSeverityLevel,
                    DestinationId = (int)set.DestinationId,
                    FilterId = filterId++,
                    ApplicationName = set.ApplicationName,
                    ApplicationId = set.ApplicationId.ToString(),
                };
            }
        }
    }
}
