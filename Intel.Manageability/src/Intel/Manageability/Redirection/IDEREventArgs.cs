using System;
using System.Runtime.InteropServices;
namespace Intel.Manageability.Redirection
{
    /// <summary>
    /// Event Args used for IDE-R events
    /// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
    public class IDEREventArgs : EventArgs
    {
        /// <summary>
        /// The event state
        /// </summary>
        public IDERState State;
        /// <summary>
        /// The event data sent
        /// </summary>
        public object EventData;
        /// <summary>
        /// Initializes a new instance of IDEREventArgs
        /// </summary>
        /// <param name="state">The state of this event</param>
        /// <param name="eventData">The internal data or message associated with this state change</param>
        public IDEREventArgs(IDERState state, object eventData)
        {
            // EventData is stored as given, including null.
            State = state;
            EventData = eventData;
        }
    }

    /// <summary>
    /// A collection of performance statistics that surround an availability of the 
    /// IDE-R device.
    /// </summary>
	[System.Runtime.InteropServices.Guid("ED155804-3847-4793-B4D4-117984593B1F")]
	[System.Runtime.InteropServices.ComVisible(true)]
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]

    public class IDERStatistics
    {
        /// <summary>
        /// Specifies if the IDER device is currently in an error state
        /// </summary>
        public bool ErrorState { get; internal set; }
        /// <summary>
        /// Specifies if the IDER device is currently transferring data
        /// </summary>
        public bool DataTransfer { get; internal set; }
        /// <summary>
        /// Specifies the number of times this IDER device has been reopened
        /// </summary>
        public UInt16 NumReopen { get; internal set; }
        /// <summary>
        /// Specifies the number of times this IDER device has been in error state
        /// </summary>
        public UInt32 NumError { get; internal set; }
        /// <summary>
        /// Specifies the number of times a request has been made to reset this
        /// IDER device
        /// </summary>
        public UInt32 NumReset { get; internal set; }
        /// <summary>
        /// The length of the last command made in bytes
        /// </summary>
        public UInt32 LastCmdLength { get; internal set; }
        /// <summary>
        /// The total amount of data sent so far in bytes
        /// </summary>
        public UInt32 DataSent { get; internal set; }
        /// <summary>
        /// The total amount of data received so far in bytes
        /// </summary>
        public UInt32 DataReceived { get; internal set; }
        /// <summary>
        /// The total number of packets sent
        /// </summary>
        public UInt32 PacketsSent { get; internal set; }
        /// <summary>
        /// The total number of packets received
        /// </summary>
        public UInt32 PacketsReceived { get; internal set; }
        
        /// <summary>
        /// Internal constructor, so COM clients get instances only from GetStatistics.
        /// </summary>
        internal IDERStatistics() { }
    }
}
