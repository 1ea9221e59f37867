using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using EvleviaCommon;
using EvleviaServiceCore.WebSocket;

namespace EvleviaServiceCore.AdminSettings
{
    [DataContract]
    public class LoginEventData
    {
        [DataMember]
        public string Token;
    }

    public class LoginTokenManager
    {
        private readonly Dictionary<string, ILoginToken> _loginTokens; // dictionary that is used for storing tokens after they are given
        private          ILoginTokenFactory              _tokenFactory; // generates login tokens

        private readonly object _lock = new object(); // lock we used t volk around token timeout callbacks and such

        private IEventWebSocket _eventWebSocket; // Stores the event sending web socket so we don't have to keep
        // getting the singleton object 

        #region LoginTokenManager

        // Constructor for the login token manager singleton.
        private LoginTokenManager()
        {
            _loginTokens   = new Dictionary<string, ILoginToken>();
            _tokenFactory  = new LoginTokenFactory();
            _eventWebSocket = null; // initialized on first use in the token expiry callback
        }

        public void SetTokenFactory(ILoginTokenFactory factory)
        {
            _tokenFactory = factory;
        }

        public void SetWebSocket(IEventWebSocket socket)
        {
            _eventWebSocket = socket;
        }

        // Generates a new login token string, stores it in the map, returns the id in the login token.
        public string GenerateLoginToken()
        {
            var loginToken = _tokenFactory.GetLoginToken();
            loginToken.TokenInvalid += LoginTokenTimerExpired; // we register an event for when the login token is invalid

            // and map it
            lock (_lock)
            {
                _loginTokens.Add(loginToken.Id, loginToken);
            }

            return loginToken.Id;
        }

        // Returns whether or not the request login token is valid
        public bool LoginTokenValid(string loginTokenString)
        {
            ILoginToken loginToken;
            lock (_lock)
            {
                // if the token doesn't exist, obviously it isn't valid
                if (!_loginTokens.TryGetValue(loginTokenString, out loginToken))
                {
                    return false;
                }
            }

            // query the login token object stored inside to see if it is valid
            return loginToken.IsTokenValid();
        }

        // This is used to invalidate a single login token
        public void InvalidateToken(string loginTokenString)
        {
            RemoveLoginToken(loginTokenString);
        }

        // This is used to invalidate all login tokens
        public void InvalidateAllTokens()
        {
            lock (_lock)
            {
                foreach (var tokenId in _loginTokens.Keys.ToArray())
                {
                    RemoveLoginToken(tokenId);
                }
            }
        }

        #endregion

        #region private methods

        // Called when a login token timer expires.  This will cause us to remove the login token
        // from the map, so the singleton will not keep the unneeded memory allocation around.
        private void LoginTokenTimerExpired(object sender, EventArgs e)
        {
            // get a reference to the event socket (but only if it hasn't been initialized)

            if (_eventWebSocket == null)
            {
                _eventWebSocket = EventWebSocket.Instance;
            }

            var loginToken = sender as ILoginToken; // cast the object to the interface we are 
            // expecting it to be
            if (loginToken == null)
            {
                return;
            }

            RemoveLoginToken(loginToken.Id);

            //sends login event

            var autoExpireEvent = new LoginEventData {Token = loginToken.Id};

            Logger.WriteDebug("token expired");
            _eventWebSocket.SendEvent(new EventWebSocketData(EventWebSocketData.EventType.LoginExpired,
                Serializer.SerializeToJson(autoExpireEvent)));
        }

        // Removes the specified login token from the map
        private void RemoveLoginToken(string loginTokenString)
        {
            lock (_lock)
            {
                if (!_loginTokens.ContainsKey(loginTokenString))
                {
                    return;
                }

                // make sure we deregister from the login token event, or the object will never go away
                // because of the registered events.
                _loginTokens[loginTokenString].TokenInvalid -= LoginTokenTimerExpired;
                _loginTokens.Remove(loginTokenString);
            }
        }

        #endregion

        #region singleton implementation

        // lazy loaded singleton 
        private static readonly Lazy<LoginTokenManager> LazyInstance = new Lazy<LoginTokenManager>(() => new LoginTokenManager());

        //accessor for the instance.   
        public static LoginTokenManager Instance
        {
            get { return LazyInstance.Value; }
        }

        #endregion
    }
}
