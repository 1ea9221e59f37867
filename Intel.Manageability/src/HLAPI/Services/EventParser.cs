/*
 * Turns the numeric fields of a platform event trap into readable text, and the text of a
 * delivered WS-Management event into WSEventArgs. The trap helpers look codes up in fixed tables,
 * indexed by code or keyed by value, and fall back to OEM, Unknown or a bare offset number when a
 * code has no entry. GetDescription combines them: it tries the firmware progress case first, then
 * the sensor-specific messages, then sensor type plus offset text. Parse cuts the XML out of the
 * delivery, takes the first element inside the SOAP Body and reads its child elements by local
 * name through Child and Text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;

namespace HLAPI.Services
{
    /// <summary>
    /// Turns the codes of a platform event trap (IPMI sensor type, event type, offset, severity and
    /// entity) into text, and the body of a WS-Management event delivery into WSEventArgs.
    /// </summary>
    internal static class EventParser
    {
        /// <summary>
        /// Event type code that marks a sensor-specific event, as opposed to the generic types 0x01
        /// to 0x0C that have offset tables.
        /// </summary>
        private const uint SensorSpecific = 0x6F;
        /// <summary>
        /// Together with SensorSpecific, these two pick out the firmware progress event whose
        /// second data byte carries a progress code.
        /// </summary>
        private const uint FirmwareProgressSensor = 0x0F;
        private const uint FirmwareProgressOffset = 0x02;

        /// <summary>
        /// Indexed by sensor type code; the 45 entries cover 0x00 to 0x2C, so 0x0F gives System
        /// Firmware Progress.
        /// </summary>
        private static readonly string[] SensorTypes =
        {
            "Reserved", "Temperature", "Voltage", "Current", "Fan", "Physical Security",
            "Platform Security Violation Attempt", "Processor", "Power Supply", "Power Unit",
            "Cooling Device", "Other Units-based Sensor", "Memory", "Drive Slot", "POST Memory Resize",
            "System Firmware Progress", "Event Logging Disabled", "Watchdog 1", "System Event",
            "Critical Interrupt", "Button / Switch", "Module / Board", "Microcontroller / Coprocessor",
            "Add-in Card", "Chassis", "Chip Set", "Other FRU", "Cable / Interconnect", "Terminator",
            "System Boot Initiated", "Boot Error", "OS Boot", "OS Critical Stop", "Slot / Connector",
            "System ACPI Power State", "Watchdog 2", "Platform Alert", "Entity Presence",
            "Monitor ASIC / IC", "LAN", "Management Subsystem Health", "Battery", "Session Audit",
            "Version Change", "FRU State"
        };

        /// <summary>
        /// Indexed by event type code; the 13 entries cover 0x00 to 0x0C, so 0x07 gives Severity.
        /// </summary>
        private static readonly string[] EventTypes =
        {
            "Unspecified", "Threshold", "Usage State", "Digital Discrete", "Predictive Failure", "Limit",
            "Performance", "Severity", "Device Presence", "Device Enabled", "Availability State",
            "Redundancy", "ACPI Device Power State"
        };

        /// <summary>
        /// The meaning of each offset of the generic event types, by event type.
        /// </summary>
        private static readonly Dictionary<uint, string[]> GenericOffsets = new Dictionary<uint, string[]>
        {
            { 0x01, new[] { "Lower Non-critical - going low", "Lower Non-critical - going high", "Lower Critical - going low",
                            "Lower Critical - going high", "Lower Non-recoverable - going low", "Lower Non-recoverable - going high",
                            "Upper Non-critical - going low", "Upper Non-critical - going high", "Upper Critical - going low",
                            "Upper Critical - going high", "Upper Non-recoverable - going low", "Upper Non-recoverable - going high" } },
            { 0x02, new[] { "Transition to Idle", "Transition to Active", "Transition to Busy" } },
            { 0x03, new[] { "State Deasserted", "State Asserted" } },
            { 0x04, new[] { "Predictive Failure deasserted", "Predictive Failure asserted" } },
            { 0x05, new[] { "Limit Not Exceeded", "Limit Exceeded" } },
            { 0x06, new[] { "Performance Met", "Performance Lags" } },
            { 0x07, new[] { "Transition to OK", "Transition to Non-Critical from OK", "Transition to Critical from less severe",
                            "Transition to Non-recoverable from less severe", "Transition to Non-Critical from more severe",
                            "Transition to Critical from Non-recoverable", "Transition to Non-recoverable", "Monitor", "Informational" } },
            { 0x08, new[] { "Device Absent", "Device Present" } },
            { 0x09, new[] { "Device Disabled", "Device Enabled" } },
            { 0x0A, new[] { "Transition to Running", "Transition to In Test", "Transition to Power Off", "Transition to On Line",
                            "Transition to Off Line", "Transition to Off Duty", "Transition to Degraded", "Transition to Power Save",
                            "Install Error" } },
            { 0x0B, new[] { "Fully Redundant", "Redundancy Lost", "Redundancy Degraded", "Non-redundant: Sufficient Resources",
                            "Non-redundant: Sufficient Resources from Insufficient Resources", "Non-redundant: Insufficient Resources",
                            "Redundancy Degraded from Fully Redundant", "Redundancy Degraded from Non-redundant" } },
            { 0x0C, new[] { "D0 Power State", "D1 Power State", "D2 Power State", "D3 Power State" } },
        };

        /// <summary>
        /// Keys are 0 or single bits, so a value with two bits set, such as 0x03, finds no entry.
        /// </summary>
        private static readonly Dictionary<uint, string> Severities = new Dictionary<uint, string>
        {
            { 0x00, "Unspecified" }, { 0x01, "Monitor" }, { 0x02, "Information" }, { 0x04, "OK" },
            { 0x08, "Non-critical condition" }, { 0x10, "Critical condition" }, { 0x20, "Non-recoverable condition" }
        };

        /// <summary>
        /// Indexed by entity code; the 41 entries cover 0 to 40, so 34 gives BIOS.
        /// </summary>
        private static readonly string[] Entities =
        {
            "Unspecified", "Other", "Unknown", "Processor", "Disk", "Peripheral Bay", "System Management Module",
            "System Board", "Memory Module", "Processor Module", "Power Supply", "Add-in Card", "Front Panel Board",
            "Back Panel Board", "Power System Board", "Drive Backplane", "System Internal Expansion Board",
            "Other System Board", "Processor Board", "Power Unit", "Power Module", "Power Management",
            "Chassis Back Panel Board", "System Chassis", "Sub-Chassis", "Other Chassis Board", "Disk Drive Bay",
            "Peripheral Bay", "Device Bay", "Fan / Cooling Device", "Cooling Unit", "Cable / Interconnect",
            "Memory Device", "System Management Software", "BIOS", "Operating System", "System Bus", "Group",
            "Remote Management Communication Device", "External Environment", "Battery"
        };

        /// <summary>
        /// Sensor-specific events that have a text of their own.
        /// </summary>
        private static readonly EnvirMessage[] EnvirMessages =
        {
            new EnvirMessage(0x05, SensorSpecific, 0x00, "General chassis intrusion"),
            new EnvirMessage(0x06, SensorSpecific, 0x00, "Secure mode violation attempt"),
            new EnvirMessage(0x07, SensorSpecific, 0x00, "Processor internal error"),
            new EnvirMessage(0x08, SensorSpecific, 0x00, "Power supply present"),
            new EnvirMessage(0x08, SensorSpecific, 0x01, "Power supply failure detected"),
            new EnvirMessage(0x0F, SensorSpecific, 0x00, "System firmware error"),
            new EnvirMessage(0x0F, SensorSpecific, 0x01, "System firmware hang"),
            new EnvirMessage(0x1E, SensorSpecific, 0x00, "No bootable media"),
            new EnvirMessage(0x23, SensorSpecific, 0x00, "Watchdog timer expired"),
            new EnvirMessage(0x23, SensorSpecific, 0x01, "Watchdog hard reset"),
            new EnvirMessage(0x25, SensorSpecific, 0x00, "Entity present"),
            new EnvirMessage(0x25, SensorSpecific, 0x01, "Entity absent"),
        };

        /// <summary>
        /// Progress codes of a system firmware progress event, carried in its second data byte.
        /// </summary>
        private static readonly SystemProgress[] SystemProgresses =
        {
            new SystemProgress(0x00, "Unspecified"), new SystemProgress(0x01, "Memory initialization"),
            new SystemProgress(0x02, "Hard-disk initialization"), new SystemProgress(0x03, "Secondary processor initialization"),
            new SystemProgress(0x04, "User authentication"), new SystemProgress(0x05, "User-initiated system setup"),
            new SystemProgress(0x06, "USB resource configuration"), new SystemProgress(0x07, "PCI resource configuration"),
            new SystemProgress(0x08, "Option ROM initialization"), new SystemProgress(0x09, "Video initialization"),
            new SystemProgress(0x0A, "Cache initialization"), new SystemProgress(0x0B, "SM Bus initialization"),
            new SystemProgress(0x0C, "Keyboard controller initialization"), new SystemProgress(0x0D, "Management controller initialization"),
            new SystemProgress(0x12, "Calling operating system wake-up vector"), new SystemProgress(0x13, "Starting operating system boot process"),
            new SystemProgress(0x14, "Baseboard initialization"), new SystemProgress(0x19, "Primary processor initialization"),
        };

        public static string GetSensorTypeString(uint sensorType)
        {
            // Codes 0x2D to 0xBF give Unknown, and codes of 0xC0 and above give OEM.
            return sensorType < SensorTypes.Length ? SensorTypes[sensorType] : (sensorType >= 0xC0 ? "OEM" : "Unknown");
        }

        public static string GetEventTypeString(uint eventType)
        {
            if (eventType < EventTypes.Length)
                return EventTypes[eventType];
            // 0x6F lies past the table and is named here; 0x0D to 0x6E and anything above 0x7F
            // give Unknown.
            if (eventType == SensorSpecific)
                return "Sensor-specific";
            return eventType >= 0x70 && eventType <= 0x7F ? "OEM" : "Unknown";
        }

        public static string GetOffsetString(uint offset, uint eventType)
        {
            string[] offsets;
            // Only the generic event types have offset tables, so a sensor-specific event or an
            // offset past the type's list falls back to the number: event type 0x07 with offset 2
            // gives Transition to Critical from less severe, while 0x6F with offset 1 gives Offset
            // 1.
            if (GenericOffsets.TryGetValue(eventType, out offsets) && offset < offsets.Length)
                return offsets[offset];
            return "Offset " + offset;
        }

        public static string GetSeverityString(uint severity)
        {
            string text;
            // The lookup is exact, so 0x10 gives Critical condition but 0x11 gives Unknown.
            return Severities.TryGetValue(severity, out text) ? text : "Unknown";
        }

        public static string GetEntityString(uint entity)
        {
            // Entity codes of 41 and above give Unknown.
            return entity < Entities.Length ? Entities[entity] : "Unknown";
        }

        /// <summary>
        /// The text of an event: its own text where it has one, else its sensor type and the
        /// meaning of its offset.
        /// </summary>
        public static string GetDescription(uint sensorType, uint eventType, uint offset, byte[] eventData)
        {
            // This case is checked first because its text depends on the event data and not only
            // on the codes; the EnvirMessages entries for sensor 0x0F use offsets 0 and 1, so the
            // two never overlap.
            if (sensorType == FirmwareProgressSensor && eventType == SensorSpecific && offset == FirmwareProgressOffset)
            {
                // A null array or one shorter than two bytes counts as code 0, which the table
                // names Unspecified. A second byte of 0x09 gives System firmware progress: Video
                // initialization, and an unlisted code such as 0x0E gives Unknown.
                uint code = eventData != null && eventData.Length > 1 ? eventData[1] : 0u;
                SystemProgress progress = SystemProgresses.FirstOrDefault(p => p.EventData == code);
                return "System firmware progress: " + (progress.Description ?? "Unknown");
            }
            // All three codes must match, and the code treats a null Description as no entry
            // found.
            EnvirMessage message = EnvirMessages.FirstOrDefault(m => m.SensorType == sensorType && m.EventType == eventType && m.EventOffset == offset);
            if (message.Description != null)
                return message.Description;
            // Fallback text: for example, sensor 0x01, event 0x01 and offset 9 give Temperature:
            // Upper Critical - going high.
            return GetSensorTypeString(sensorType) + ": " + GetOffsetString(offset, eventType);
        }

        /// <summary>
        /// Reads one delivered event (request line, headers and SOAP envelope) into WSEventArgs;
        /// null where it holds no indication.
        /// </summary>
        public static WSEventArgs Parse(string eventText)
        {
            // Everything before the first '<' and after the last '>' is dropped, so the request
            // line and headers never reach the XML parser; eventText must not be null, because
            // IndexOf would throw.
            int start = eventText.IndexOf('<');
            int end = eventText.LastIndexOf('>');
            if (start < 0 || end < start)
                return null;
            XmlDocument document = new XmlDocument();
            try
            {
                // The length includes the last '>', hence the + 1.
                document.LoadXml(eventText.Substring(start, end - start + 1));
            }
            catch (XmlException)
            {
                // Malformed XML gives null rather than an exception, since only XmlException is
                // caught.
                return null;
            }
            // Body and Header are matched by local name only, so any SOAP namespace prefix is
            // accepted.
            XmlElement body = Child(document.DocumentElement, "Body");
            // The indication is the first element under Body whatever its name, because OfType
            // skips whitespace and comment nodes.
            XmlElement indication = body == null ? null : body.ChildNodes.OfType<XmlElement>().FirstOrDefault();
            if (indication == null)
                return null;

            WSEventData data = new WSEventData();
            int number;
            // A missing or non-numeric field leaves the default in data, because Text returns null
            // and TryParse then fails; a number outside the enum is still cast as it is.
            if (int.TryParse(Text(indication, "AlertType"), out number))
                data.AlertType = (AlertTypes)number;
            if (int.TryParse(Text(indication, "AlertingElementFormat"), out number))
                data.AlertingElementFormat = (AlertingElementFormats)number;
            DateTime time;
            // Parsed with the invariant culture and adjusted to UTC, so 12:00+02:00 is stored as
            // 10:00 UTC.
            if (DateTime.TryParse(Text(indication, "IndicationTime"), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out time))
                data.IndicationTime = time;
            // Each of these stays null when its element is missing.
            data.IndicationFilterName = Text(indication, "IndicationFilterName");
            data.MessageID = Text(indication, "MessageID");
            data.MessageDescription = Text(indication, "Message");
            // Each MessageArguments child gives one string, in document order, and no such child
            // gives an empty array.
            data.MessageArguments = indication.ChildNodes.OfType<XmlElement>().Where(e => e.LocalName == "MessageArguments").Select(e => e.InnerText).ToArray();
            XmlElement header = Child(document.DocumentElement, "Header");
            // Takes the first header child whose IsReferenceParameter attribute is exactly "true",
            // so other spellings such as True do not match; without a Header the field stays
            // unset.
            if (header != null)
                data.ReferenceParameters = header.ChildNodes.OfType<XmlElement>().FirstOrDefault(e => e.Attributes.OfType<XmlAttribute>().Any(a => a.LocalName == "IsReferenceParameter" && a.Value == "true"));
            // SystemName is null when the indication has no such child.
            return new WSEventArgs(Text(indication, "SystemName"), data);
        }

        private static XmlElement Child(XmlElement parent, string localName)
        {
            // Searches direct children only and returns the first match; a null parent gives null,
            // so lookups can be chained without checks.
            return parent == null ? null : parent.ChildNodes.OfType<XmlElement>().FirstOrDefault(e => e.LocalName == localName);
        }

        private static string Text(XmlElement parent, string localName)
        {
            XmlElement child = Child(parent, localName);
            // InnerText joins the text of all descendants, so any nested markup comes back
            // flattened.
            return child == null ? null : child.InnerText;
        }
    }
}
