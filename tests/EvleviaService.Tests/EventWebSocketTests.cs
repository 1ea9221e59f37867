/*
 * Checks that when a login token turns invalid, LoginTokenManager stops accepting it and the event
 * web socket sends its clients a LoginExpired message naming the token. The test swaps in a
 * factory whose token can be expired on demand. Because the manager and the server are
 * process-wide singletons, the finally block restores the usual factory and stops the server.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using EvleviaCommon;
using EvleviaServiceCore.AdminSettings;
using EvleviaServiceCore.WebSocket;
using Xunit;

namespace EvleviaService.Tests
{
    public class EventWebSocketTests
    {
        [Fact]
        public void ExpiredLoginTokenIsDroppedAndAnnouncedToWebSocketClients()
        {
            var factory = new ExpiringTokenFactory();
            EventWebSocket.StartWebSocketServer();
            try
            {
                using (var client = new WebSocketSharp.WebSocket(WcfConsts.WebSocketEndPoint))
                {
                    var messages = new List<string>();
                    var received = new ManualResetEventSlim();
                    // The handler runs on the client's receive thread; received marks the arrival
                    // of the first message.
                    client.OnMessage += (sender, e) => { messages.Add(e.Data); received.Set(); };
                    client.Connect();
                    // The server registers a client just after the handshake; an answered ping waits for that.
                    Assert.True(client.Ping());

                    LoginTokenManager.Instance.SetTokenFactory(factory);
                    var tokenId = LoginTokenManager.Instance.GenerateLoginToken();
                    Assert.True(LoginTokenManager.Instance.LoginTokenValid(tokenId));

                    // The token now reports itself invalid and fires TokenInvalid.
                    factory.Token.Expire();

                    Assert.False(LoginTokenManager.Instance.LoginTokenValid(tokenId));
                    // Waits up to five seconds; messages[0] is read only after the signal.
                    Assert.True(received.Wait(5000));
                    Assert.Contains("LoginExpired", messages[0]);
                    Assert.Contains(tokenId, messages[0]);
                }
            }
            finally
            {
                LoginTokenManager.Instance.SetTokenFactory(new LoginTokenFactory());
                EventWebSocket.StopWebSocketServer();
            }
        }

        private class ExpiringTokenFactory : ILoginTokenFactory
        {
            public ExpiringToken Token;

            public ILoginToken GetLoginToken()
            {
                // Keeps the last token handed out, which is the one the manager holds, so the test
                // can expire it.
                return Token = new ExpiringToken();
            }
        }

        private class ExpiringToken : ILoginToken
        {
            private bool _valid = true;

            public string Id { get; } = Guid.NewGuid().ToString("N");

            public event EventHandler TokenInvalid;

            public bool IsTokenValid()
            {
                return _valid;
            }

            public void Expire()
            {
                _valid = false;
                // With no subscriber, ?. skips the call.
                TokenInvalid?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
