using System;

namespace Intel.Manageability.Redirection
{
    /// <summary>
    /// Event Args used for SOL events
    /// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
    public class SOLEventArgs : EventArgs
    {
        /// <summary>
        /// The event state
        /// </summary>
        public SOLState State { get; internal set; }
        /// <summary>
        /// The event data sent
        /// </summary>
        public object EventData { get; internal set; }
        /// <summary>
        /// Initializes a new instance of SOLEventArgs
        /// </summary>
        /// <param name="state">The state of this event, connected or SOL ended</param>
        /// <param name="eventData">The internal data or message associated with this state change</param>
        public SOLEventArgs(SOLState state, object eventData)
        {
            // A null eventData is skipped, which leaves EventData at its default of null.
            State = state;

            if (eventData != null)
                EventData = eventData;
        }
    }
}
