using System;
using System.Runtime.Remoting;
using System.Threading;
using EvleviaCommon;

namespace EvleviaServiceCore.AdminSettings
{
    public class Throttling : IThrottling
    {
        #region properties 

        public static Throttling Instance
        {
            get { return LazyInstance.Value; }
        }

        public bool CurrentlyThrottled { get; private set; }
        #endregion

        #region private data

        private int _invalidAttemptCount; // record attempts to login

        private readonly Timer _throttlingTimer;  // 1 minute timer for throttling
        private readonly Timer _resetTimer; // An hour since the last failed login attempt to reset the count.
        private readonly object _lock = new object(); // lock to control accessing values
        private const int ThrottlingTime = 60000;  // 1 Minute
        private const int ResetTime = 3600000;  // 1 Hour

        private const int ThrottlingThreshold = 5;

        #endregion

        #region constructor

        // private constructor, so we will only use this singleton.
        private Throttling()
        {
            _invalidAttemptCount = 0;

            // setup timers
            var throttlingTimerCallback = new TimerCallback(ThrottledTimerCallback);
            _throttlingTimer = new Timer(throttlingTimerCallback, null, Timeout.Infinite, Timeout.Infinite);

            var resetTimerCallback = new TimerCallback(ResetTimerCallback);
            _resetTimer = new Timer(resetTimerCallback, null, Timeout.Infinite, Timeout.Infinite);

            CurrentlyThrottled = false;
        }

        // The throttling has expired.  Allow login attempts again
        private void ThrottledTimerCallback(object state)
        {
            lock (_lock)
            {
                CurrentlyThrottled = false;
            }
            Logger.WriteDebug("CurrentlyThrottled = false");
        }

        // It has been an hour, reset the failed attempts.
        private void ResetTimerCallback(object state)
        {
            lock (_lock)
            {
                _invalidAttemptCount = 0;
            }
        }

        #endregion

        #region IThrottling

        // Called when a successful login attempt was made because we need to reset the
        // count to 0.
        public void ResetAttemptCount()
        {
            lock (_lock)
            {
                _invalidAttemptCount = 0;
            }
        }

        // Called when we have an invalid attempt, we check to see if we need to throttle the
        // session
        public void IncrementInvalidCount()
        {
            _resetTimer.Change(ResetTime, Timeout.Infinite); // restart the reset timer so that we can only
            // attempt x amount of times before the lockout

            lock (_lock)
            {
                _invalidAttemptCount++;

                // need to check and see if we should start throttling the session.
                if (_invalidAttemptCount >= ThrottlingThreshold)
                {
                    Logger.WriteDebug("CurrentlyThrottled = true");
                    CurrentlyThrottled = true;
                    _throttlingTimer.Change(ThrottlingTime, Timeout.Infinite); // Unthrottle the session after a period of time
                }
            }
            Logger.WriteDebug("Throttling IncrementInvalidCount");
        }
        #endregion

        #region singleton implementation

        // lazy loaded singleton 
        private static readonly Lazy<Throttling> LazyInstance = new Lazy<Throttling>(() => new Throttling());
        #endregion
    }

}
