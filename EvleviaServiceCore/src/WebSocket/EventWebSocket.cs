using System;
using EvleviaCommon;
using WebSocketSharp.Server;

namespace EvleviaServiceCore.WebSocket
{
    /// <summary>
    /// Web socket server on ws://localhost:8091 that pushes service events to the connected web
    /// clients. Clients only listen; every event goes to all of them.
    /// </summary>
    public class EventWebSocket : IEventWebSocket
    {
        private static readonly Lazy<EventWebSocket> LazyInstance = new Lazy<EventWebSocket>(() => new EventWebSocket());

        private readonly object _lock = new object();
        private WebSocketServer _server;

        private EventWebSocket()
        {
        }

        public static EventWebSocket Instance
        {
            get { return LazyInstance.Value; }
        }

        public static void StartWebSocketServer()
        {
            Instance.Start();
        }

        public static void StopWebSocketServer()
        {
            Instance.Stop();
        }

        /// <summary>
        /// Sends the event to every connected client; without a running server the event is dropped.
        /// </summary>
        public void SendEvent(EventWebSocketData eventData)
        {
            lock (_lock)
            {
                if (_server == null || !_server.IsListening)
                {
                    Logger.WriteDebug("Web socket server is not running, event dropped: " + eventData.Type);
                    return;
                }

                _server.WebSocketServices.Broadcast(Serializer.SerializeToJson(eventData));
            }
        }

        private void Start()
        {
            lock (_lock)
            {
                if (_server != null)
                {
                    return;
                }

                try
                {
                    var server = new WebSocketServer(WcfConsts.WebSocketEndPoint);
                    server.AddWebSocketService<EventSession>("/");
                    server.Start();
                    _server = server;
                    Logger.WriteDebug("Web socket event server running at: " + WcfConsts.WebSocketEndPoint);
                }
                catch (Exception e)
                {
                    Logger.WriteDebug("Unable to start the web socket event server.", e);
                }
            }
        }

        private void Stop()
        {
            lock (_lock)
            {
                if (_server == null)
                {
                    return;
                }

                _server.Stop();
                _server = null;
            }
        }

        /// <summary>
        /// A connected client; it sends nothing the service acts on.
        /// </summary>
        private class EventSession : WebSocketBehavior
        {
        }
    }
}
