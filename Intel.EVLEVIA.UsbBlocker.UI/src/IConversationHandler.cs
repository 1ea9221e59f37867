/*
 * Lets the conversation manager pass each incoming service message to the plugin.
 */
using Intel.EVLEVIA.ServiceManager.Common;

namespace Intel.EVLEVIA.UsbBlocker.UI
{
    /// <summary>
    /// support interface for interacting with the plugin from the conversation manager
    /// </summary>
    public interface IConversationHandler
    {
        /// <summary>
        /// Takes the parsed message together with its original raw text.
        /// </summary>
        bool NewMsgRecieved(CcfMessage ccfMessage, string originalMessage);
    }
}
