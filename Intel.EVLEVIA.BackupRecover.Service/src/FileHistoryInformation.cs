/*
 * Finds when File History last ran for a user by reading its event log from newest to oldest.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Eventing.Reader;
using System.Linq;

namespace Intel.EVLEVIA.BackupRecover.Service
{
    class FileHistoryInformation
    {
        private const string LogSource = "Microsoft-Windows-FileHistory-Core/WHC";

        public static DateTime LastEventLogEntry(string sid)
        {
            var eventRecords = GetEventRecords(sid);
            try
            {
                try
                {
                    // Takes the 767 entries from newest to oldest and returns the first one whose
                    // preceding record is a 1023 entry. Any error while reading properties is
                    // swallowed.
                    var finishedEvents = eventRecords.Where(record => record.Properties[0].Value.ToString() == "767").OrderByDescending(record => record.TimeCreated.Value).ToList();
                    foreach (var item in finishedEvents)
                    {
                        // For example, a 767 entry with id 50 counts only if the list also holds
                        // record 49 with state 1023.
                        var successfulEvent = eventRecords.Find(record => record.RecordId == item.RecordId - 1 && record.Properties[0].Value.ToString() == "1023");
                        if (successfulEvent != null && item.TimeCreated != null)
                        {
                            return item.TimeCreated.Value;
                        }
                    }
                }
                catch
                {
                }
                
                // Otherwise falls back to the newest matching entry of any state, or to MinValue when
                // there is none.
                if (eventRecords.FirstOrDefault() != null && eventRecords.First().TimeCreated != null)
                {
                    return eventRecords.First().TimeCreated.Value;
                }
                return DateTime.MinValue;
            }
            finally
            {
                foreach (var record in eventRecords)
                {
                    record.Dispose();
                }
            }
            
        }

        private static List<EventRecord> GetEventRecords(string sid)
        {
            // Keeps only letters, digits and hyphens of the SID before it is placed in the XPath
            // query; a null SID becomes an empty user filter.
            var userSid = sid == null ? null : new string(sid.Where(c => char.IsLetterOrDigit(c) || c == '-').ToArray());
            string eventQuery = "*[(EventData/Data[@Name=\"hc_stateid\"]=\"767\" or EventData/Data[@Name=\"hc_stateid\"]=\"1023\" or EventData/Data[@Name=\"hc_stateid\"]=\"511\") and System/Security[@UserID=\"" + userSid + "\"]]";
            var queryByNameAndDetails = new EventLogQuery(LogSource, PathType.LogName, eventQuery) { ReverseDirection = true };
            var eventLogReader = new EventLogReader(queryByNameAndDetails);

            var nextEvent = eventLogReader.ReadEvent();
            List<EventRecord> eventRecords = new List<EventRecord>();
            while (nextEvent != null)
            {
                eventRecords.Add(nextEvent);
                nextEvent = eventLogReader.ReadEvent();
            }
            eventLogReader.Dispose();
            return eventRecords;
        }
    }
}
