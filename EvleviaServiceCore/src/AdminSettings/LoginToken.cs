using System;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using EvleviaCommon;

namespace EvleviaServiceCore.AdminSettings
{
    public class LoginToken : ILoginToken
    {
        #region private data

        private const int LoginTokenByteSize = 16; // 128 bits, makes it as secure as a guid.
        private const int TokenTimeout       = 300000; // number of milliseconds before a login token will time out and ne invalid
        private const int InvalidEventTimeout = 2000; // number of milliseconds after valid timer expires before we tell web socket that it is invalid

        private readonly Timer _validTimer; // sends event that the token is expired after x amount of time
        private readonly Timer _invalidCallbackTimer; // timer for calling event handler a little bit after the token has timed out

        private readonly object _validLock = new object(); // creates a thread lock so that we can prevent race conditions around a locktokenmanager that uses these calls
        private          bool   _valid; // used for controlling whether or not the id is valid, can set token to invalid by valid timer calling the invalid event timer

        #endregion

        public event EventHandler TokenInvalid; // event that is raised when the login token is timed out.  

        public string Id { get; private set; } // all we need from this implementation is the token id, we can check
        // if the token is valid with the other properties below


        #region ILoginToken

        public LoginToken()
        {
            // generate the RNG token for the session
            var tokenBytes = new byte[LoginTokenByteSize];
            using (var tokenGen = new RNGCryptoServiceProvider())
            {
                tokenGen.GetBytes(tokenBytes);
            }

            // HEX the token, and create a string out of it so we can use it as a key in a map.
            var strBuilder = new StringBuilder();
            foreach (var t in tokenBytes)
            {
                strBuilder.AppendFormat("{0:x2}", t);
            }
            Id = strBuilder.ToString();

            _valid = true; // tokens are valid immediately after creation

            // create a timer for checking the timeout of the date we are checking
            var validCallback = new TimerCallback(ValidTimerCallbackFunc);
            _validTimer = new Timer(validCallback, null, TokenTimeout, Timeout.Infinite);

            // create another timer for our threading stuff. 

            var invalidCallback = new TimerCallback(InvalidEventCallbackFunc);
            _invalidCallbackTimer = new Timer(invalidCallback, null, Timeout.Infinite, Timeout.Infinite);
        }

        public bool IsTokenValid()
        {
            lock (_validLock)
            {
                if (!_valid)
                {
                    return false;
                }

                _validTimer.Change(TokenTimeout, Timeout.Infinite);
            }

            return true;
        }

        #endregion

        #region private methods

        // called when the valid timer expires
        private void ValidTimerCallbackFunc(object state)
        {
            lock (_validLock)
            {
                _valid = false;
                _invalidCallbackTimer.Change(InvalidEventTimeout, Timeout.Infinite); // 2 seconds after valid timeout has past, we
                // raise our timeout event
                Logger.WriteDebug("Token expired");
            }
        }

        // used to raise the event so that other code can handle the login timer resetting.
        private void InvalidEventCallbackFunc(object state)
        {
            if (_valid)
            {
                return; // session became valid again shortly after the valid event expired.
            }

            if (TokenInvalid != null)
            {
                TokenInvalid(this, EventArgs.Empty);
            }
        }
        #endregion
    }
}
