/*
 * Sends events such as LoginExpired; LoginTokenManager can be given a substitute through
 * SetWebSocket.
 */
namespace EvleviaServiceCore.WebSocket
{
    public interface IEventWebSocket
    {
        void SendEvent(EventWebSocketData eventData);
    }
}
