/*
 * Reads the whole firmware event log over WS-Management. GetAllRecords positions an iterator on
 * the log's first record, then calls GetRecords in batches, each time passing the iteration
 * identifier the firmware handed back, until the firmware reports no more records. Each returned
 * base64 string is decoded by Decode into an EventLogRecord. CheckReturn turns a nonzero return
 * value into an EventLogManageabilityException, and any other failure is wrapped in one.
 */
using System;
using System.Collections.Generic;
using Intel.Management.Wsman;
using Intel.Manageability.CimFrameworkSPIImpl;
using Intel.Manageability.Exceptions;
using Intel.Manageability.Impl;

namespace Intel.Manageability.Events
{
    /// <summary>
    /// The firmware event log over WS-Management: AMT_MessageLog hands out its records in
    /// batches, each record as the base64 of its 21 bytes.
    /// </summary>
    internal class EventLogWSMAN : CimFrameworkBase, IEventLog
    {
        private const string MESSAGE_LOG_SQL = "SELECT * FROM AMT_MessageLog WHERE Name='Intel(r) AMT:MessageLog 1'";
        private const int RecordLength = 21;
        /// <summary>
        /// Upper bound on the records requested by each GetRecords call.
        /// </summary>
        private const uint MaxReadRecords = 390;

        private readonly string machineAddress;

        public EventLogWSMAN(AMTInstanceManager amtInstance)
        {
            Client = amtInstance.WsManClient;
            Connection = amtInstance.WsManConnection;
            machineAddress = amtInstance.WsManConnection.Address;
        }

        public List<EventLogRecord> GetAllRecords()
        {
            List<EventLogRecord> records = new List<EventLogRecord>();
            try
            {
                IManagedReference log = Connection.NewReference(MESSAGE_LOG_SQL);
                IManagedInstance position = log.InvokeMethod(log.CreateMethodInput("PositionToFirstRecord"));
                CheckReturn(position, "PositionToFirstRecord");
                // The identifier ties later GetRecords calls to this read position; each call's
                // output carries the one to use next.
                string iteration = position.GetProperty("IterationIdentifier").ToString();
                while (true)
                {
                    IManagedInstance input = log.CreateMethodInput("GetRecords");
                    input.SetProperty("IterationIdentifier", iteration);
                    input.SetProperty("MaxReadRecords", MaxReadRecords.ToString());
                    IManagedInstance output = log.InvokeMethod(input);
                    CheckReturn(output, "GetRecords");
                    foreach (IWsmanItem item in output.GetProperty("RecordArray"))
                        records.Add(Decode(Convert.FromBase64String(item.ToString())));
                    // Only the exact text "true" ends the loop.
                    if (output.GetProperty("NoMoreRecords").ToString() == "true")
                        break;
                    iteration = output.GetProperty("IterationIdentifier").ToString();
                }
            }
            catch (EventLogManageabilityException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new EventLogManageabilityException("Failed to read the event log: " + e.Message, "GetAllRecords", machineAddress, EventLogFailures.GeneralError, string.Empty, e);
            }
            return records;
        }

        private void CheckReturn(IManagedInstance output, string method)
        {
            // A missing or non-numeric ReturnValue throws here and is then wrapped as a general
            // error by GetAllRecords.
            uint returnValue = uint.Parse(output.GetProperty("ReturnValue").ToString());
            if (returnValue != 0)
                throw new EventLogManageabilityException(method + " returned " + returnValue, "GetAllRecords", machineAddress, EventLogFailures.GeneralError, string.Empty, returnValue);
        }

        /// <summary>
        /// Record layout: time stamp (seconds since 1970, little endian), device address, sensor
        /// type, event type, event offset, source type, severity, sensor number, entity, entity
        /// instance and eight bytes of event data.
        /// </summary>
        private EventLogRecord Decode(byte[] record)
        {
            if (record.Length < RecordLength)
                throw new EventLogManageabilityException("An event record is " + record.Length + " bytes long.", "GetAllRecords", machineAddress, EventLogFailures.GeneralError, string.Empty);
            // Bytes 0 to 3 are seconds counted from the start of 1970 UTC, read in the host's byte
            // order by BitConverter; a value of 86400 gives one day later.
            DateTime timeStamp = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(BitConverter.ToUInt32(record, 0));
            byte[] data = new byte[8];
            // Bytes 13 to 20 are the eight data bytes and end exactly at the 21-byte record
            // length; a longer record has its extra bytes ignored.
            Array.Copy(record, 13, data, 0, 8);
            // Following the layout above, byte 5 is the sensor type, 6 the event type, 7 the
            // offset and 9 the severity.
            string message = string.Format("Sensor type {0}, event type {1}, offset {2}, severity {3}", record[5], record[6], record[7], record[9]);
            return new EventLogRecord(timeStamp, new EventCode(record[5]), new EventCode(record[6]), data, message);
        }
    }
}
