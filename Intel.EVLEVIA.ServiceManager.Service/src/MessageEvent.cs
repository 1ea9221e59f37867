using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.ServiceManager.Service
{
    /// <summary>
    /// Message parts of the service's own events.
    /// </summary>
    internal static class MessageEvent
    {
        /// <summary>
        /// The text of an event that has no record of its own in the messages list: the title
        /// alone is shown.
        /// </summary>
        public const MessagesId NoGuiRecord = MessagesId.None;
    }
}
