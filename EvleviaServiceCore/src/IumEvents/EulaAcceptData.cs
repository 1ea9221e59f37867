/*
 * Builds the JSON-serializable payload that announces an EULA acceptance. EulaAcceptData wraps
 * event entries, and each EulaAcceptEventData carries an EulaAcceptContextData with the reseller
 * id and the machine's processor and baseboard details. Calling the reseller-id constructor on the
 * outer type cascades down the chain, so one call fills every level, stamps the current UTC time
 * and runs three WMI queries. The parameterless constructors leave every member unset, for use by
 * the serializer.
 */
using System;
using System.Runtime.Serialization;

namespace EvleviaServiceCore.IumEvents
{
    [DataContract]
    public class EulaAcceptData
    {
        /// <summary>
        /// Fixed environment id used only by the reseller-id constructor; the two-argument
        /// constructor ignores it and takes the id from the caller.
        /// </summary>
        private readonly Guid _enviromentId = new Guid("11111111-1111-1111-1111-111111111111");

        [DataMember]
        public Guid environmentId { get; private set; }
        [DataMember]
        public EulaAcceptEventData[] events;

        public EulaAcceptData() { }

        /// <summary>
        /// Produces a payload with exactly one event built from the given reseller id, which is
        /// passed through unchanged, including when it is null.
        /// </summary>
        public EulaAcceptData(string resellerId)
        {
            environmentId = _enviromentId;
            var eulaEvent = new EulaAcceptEventData(resellerId);
            events = new[] { eulaEvent};
        }

        public EulaAcceptData(Guid id, EulaAcceptEventData[] inEvents)
        {
            environmentId = id;
            events = inEvents;
        }
    }

    [DataContract]
    public class EulaAcceptEventData
    {
        /// <summary>
        /// Fixed strings copied into every event built by the reseller-id constructor.
        /// </summary>
        private const string EventType = "AppEventType";
        private const string EventSource = "EVLEVIA";
        private const string EventName = "EULA_ACCEPTED";
        private const string EventComponent = "EULA";

        [DataMember]
        public string type { get; private set; }
        [DataMember]
        public string eventTime { get; private set; }
        [DataMember]
        public string eventSource { get; private set; }
        [DataMember]
        public string eventName { get; private set; }
        [DataMember]
        public string componentId { get; private set; }
        [DataMember]
        public EulaAcceptContextData contextData { get; private set; }

        public EulaAcceptEventData() { }

        public EulaAcceptEventData(string resellerId)
        {
            type = EventType;
            // The "s" format gives a sortable timestamp with no fractional seconds and no zone
            // designator, so ".00Z" is appended to mark it as UTC with a zero fraction; the
            // seconds are truncated, not rounded.
            eventTime = DateTime.UtcNow.ToString("s") + ".00Z";
            eventSource = EventSource;
            eventName = EventName;
            componentId = EventComponent;
            contextData = new EulaAcceptContextData(resellerId);
        }
    }

    [DataContract]
    public class EulaAcceptContextData
    {
        /// <summary>
        /// Fixed values sent as the domain and asset ids in every context built from a reseller id.
        /// </summary>
        private const string IumDomainId = "YOUR_IUM_DOMAIN_ID";
        private const string IumAssetId = "YOUR_IUM_ASSET_ID";

        [DataMember]
        public string DomainId { get; private set; }
        [DataMember]
        public string AssetId { get; private set; }
        [DataMember]
        public string Processor_Name { get; private set; }
        [DataMember]
        public string Board_Name { get; private set; }
        [DataMember]
        public string Board_Manufacturer { get; private set; }
        [DataMember]
        public string Reseller_Id { get; private set; }

        public EulaAcceptContextData() { }

        /// <summary>
        /// Runs the three hardware lookups in sequence. Each one catches its own failure, so a WMI
        /// error yields empty strings rather than an exception.
        /// </summary>
        public EulaAcceptContextData(string resellerId)
        {
            DomainId = IumDomainId;
            AssetId = IumAssetId;
            Reseller_Id = resellerId;
            Processor_Name = GetProcessorName();
            Board_Manufacturer = GetBoardManufacturer();
            Board_Name = GetBoardName();
        }

        /// <summary>
        /// Queries WMI for every processor and keeps the Name of the last one whose Name is
        /// non-null. No processors gives an empty string, and any exception during the query or the
        /// enumeration is caught and also yields an empty string.
        /// </summary>
        static string GetProcessorName()
        {
            try
            {
                const string test = "select * from Win32_Processor";
                using (var searcher = new System.Management.ManagementObjectSearcher(test))
                {
                    var procOutput = searcher.Get();
                    string procName = string.Empty;

                    foreach (var envVar in procOutput)
                    {
                        if (envVar["Name"] != null)
                            procName = envVar["Name"].ToString();
                    }
                    return procName;
                }
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Same pattern as GetProcessorName but over Win32_BaseBoard: the last non-null
        /// Manufacturer wins, and any exception yields an empty string.
        /// </summary>
        static string GetBoardManufacturer()
        {
            try
            {
                const string test = "select * from Win32_BaseBoard";
                using (var searcher = new System.Management.ManagementObjectSearcher(test))
                {
                    var boardOutput = searcher.Get();
                    var boardMfg = string.Empty;
                    foreach (var envVar in boardOutput)
                    {
                        if (envVar["Manufacturer"] != null)
                            boardMfg = envVar["Manufacturer"].ToString();

                    }
                    return boardMfg;
                }
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Repeats the baseboard query separately to read the Product property, so building one
        /// context queries Win32_BaseBoard twice.
        /// </summary>
        static string GetBoardName()
        {
            try
            {
                const string test = "select * from Win32_BaseBoard";
                using (var searcher = new System.Management.ManagementObjectSearcher(test))
                {
                    var boardOutput = searcher.Get();
                    var boardName = string.Empty;
                    foreach (var envVar in boardOutput)
                    {
                        if (envVar["Product"] != null)
                            boardName = envVar["Product"].ToString();
                    }
                    return boardName;
                }
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }
    }
}
