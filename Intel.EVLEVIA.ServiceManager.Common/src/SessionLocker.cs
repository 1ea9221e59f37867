using System;
using System.ComponentModel.Composition;
using Timer = System.Timers.Timer;
using Intel.EVLEVIA.Utils;
using Intel.EVLEVIA.Common.Configuration;
using Intel.EVLEVIA.ServiceManager.Common.Contracts;

namespace Intel.EVLEVIA.ServiceManager.Common
{
    /// <summary>
    /// Provides an interface to the SessionData structure stored by Service Manager,
    /// used for handling locking of EVLEVIA screen when the admin enters invalid password
    /// to far too many times.
    /// </summary>
    public class SessionLocker
    {
        private const int UntilReboot = -1;
        private readonly SessionLockerData _sessionData;
        private readonly Action _saveData;
        private static bool _isLocked;
        private readonly MessagesId _msgLocked;
        private readonly MessagesId _msgLockedReboot;
        private readonly IMessages _messages;
        private Timer _lockTimer;
        private static readonly object _timerSync = new object();

        /// <summary>
        /// Number of attempts to submit the password after which
        /// EVLEVIA screen will lock down for predefined number of minutes.
        /// </summary>
        private enum NumReattempts : int
        {
            ThirdReattempt = 3, 
            SixReattempt = 6,
            MaxInvalidPwdAttempts = 9
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="sessionData">Session data structure.</param>
        /// <param name="saveDataDel">The way that updated data will be saved when changed.</param>
        /// <param name="msgLocked">Message id of exception to be thrown when the session is 
        /// locked but the predefined number of password attempts has not been exceeded.</param>
        /// <param name="msgLockedReboot">Message id of exception to be thrown when the session is 
        /// locked and the predefined number of password attempts has been exceeded.</param>
        /// <param name="messages">Events List - can be null</param>
        public SessionLocker(SessionLockerData sessionData, Action saveDataDel, MessagesId msgLocked, MessagesId msgLockedReboot, IMessages messages)
        {
            if (sessionData == null)
                throw new ArgumentNullException("sessionData");

            if (saveDataDel == null)
                throw new ArgumentNullException("saveDataDel");

            if(messages != null)
                _messages = messages;

            _saveData = saveDataDel;
            _sessionData = sessionData;
            _msgLocked = msgLocked;
            _msgLockedReboot = msgLockedReboot;

            //Start timer for unlocking session when time elapses.
            StartLockTimer();
        }

        /// <summary>
        /// Resets session start time stamp and number of password attempts.
        /// </summary>
        /// <param name="emptyPassword">True if password field was left empty</param>
        public void ResetSessionTimeStamp(bool emptyPassword)
        {
            if (!emptyPassword)
            {
                //If a password was entered we should check whether the session is locked:
                CheckSessionLocked();
            }

            try
            {
                long startTimeStamp = _sessionData.SessionStartTimeStamp;

                if (startTimeStamp != 0)
                {
                    DateTime startTime = new DateTime(startTimeStamp);

                    if (DateTime.Now - startTime > new TimeSpan(1, 0, 0))
                    {
                        _sessionData.SessionStartTimeStamp = DateTime.Now.Ticks;
                        _sessionData.NumAttempts = 0;
                        _saveData();
                    }
                }
                else
                {
                    _sessionData.SessionStartTimeStamp = DateTime.Now.Ticks;
                    _sessionData.NumAttempts = 0;
                    _saveData();
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Handling lock execution when a submit with invalid password has occurred.
        /// Number of attempts is being incremented and after certain amount of attempts
        /// the screen will be locked.
        /// </summary>
        /// <param name="emptyPassword">True if password field was left empty, false otherwise.</param>
        public void HandleInvalidFieldValue(bool emptyPassword)
        {
            if (emptyPassword) return;

            _sessionData.NumAttempts++;
            int minutesToLock = 0;

            if (_sessionData.NumAttempts == (int)NumReattempts.ThirdReattempt)
                minutesToLock = 1;
            if (_sessionData.NumAttempts == (int)NumReattempts.SixReattempt)
                minutesToLock = 3;
            if (_sessionData.NumAttempts >= (int)NumReattempts.MaxInvalidPwdAttempts)
                minutesToLock = UntilReboot;

            LockEvlevia(minutesToLock);
        }

        /// <summary>
        /// Locks the EVLEVIA screen by setting the UnlockTime member in the data structure.
        /// </summary>
        /// <param name="minutes">Amount of minutes to lock the screen.</param>
        public void LockEvlevia(int minutes)
        {
            try
            {
                DateTime sessionUnlockTime = DateTime.MaxValue;
                if (minutes != UntilReboot)
                {
                    sessionUnlockTime = DateTime.Now + new TimeSpan(0, minutes, 0);
                }
                lock (_timerSync)
                {
                    _sessionData.SessionStartTimeStamp = DateTime.Now.Ticks;
                    _sessionData.SessionUnlockTimeStamp = sessionUnlockTime.Ticks;
                    _saveData();

                    StartLockTimer();

                    if (minutes != 0)
                        _isLocked = true;
                }

                if (_messages != null && minutes != 0)
                {
                    var severity = SeverityLevel.ERROR;
                    MessagesId msg = minutes != UntilReboot ? MessagesId.SESSION_MANAGER_LOCK_UNTIL_TIME : MessagesId.SESSION_MANAGER_LOCK_UNTIL_REBOOT;
                    
                    _messages.AddMessage(
                        new EvleviaMessage()
                        {
                            ApplicationName = GlobalApplicationInfo.ProductName,
                            ApplicationId = ServiceManager.ApplicationId,
                            EventTitle = String.Format(LocalizedMessages.GetMessage(msg), GlobalApplicationInfo.ProductName),
                            Message = "",
                            EventId = (int)msg,
                            ApplicationSeverityLevel = severity,
                            EventSeverityLevel = severity,
                            Timestamp = DateTime.Now,
                            UnlocalizedEventTitle = String.Format(LocalizedMessages.GetUnlocalizedMessage(msg), GlobalApplicationInfo.NonLocalizedProductName),
                            UnlocalizedMessage = "",
                            UnlocalizedApplicationName = GlobalApplicationInfo.NonLocalizedProductName
                        });
                }
            }
            catch (Exception) { }

            CheckSessionLocked();
        }

        /// <summary>
        /// Stops timer and removes data from sessionData class ASAP, therefore,
        /// when EVLEVIA will launch the next time, the lock would not work properly
        /// (setting this data to default values).
        /// </summary>
        public void CloseSession()
        {
            try
            {
                DisposeLockTimer();
                _sessionData.SessionStartTimeStamp = 0;
                _sessionData.SessionUnlockTimeStamp = 0;
                _sessionData.NumAttempts = 0;
                _saveData();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Starts a timer to unlock the session, after unlock time has elapsed.
        /// </summary>
        private void StartLockTimer()
        {
            DisposeLockTimer();

            if (_sessionData.SessionStartTimeStamp != 0 && _sessionData.SessionUnlockTimeStamp != 0)
            {
                var unlockTime = new DateTime(_sessionData.SessionUnlockTimeStamp);

                if (unlockTime.Equals(DateTime.MaxValue))
                {
                    return;
                }

                var timeToUnlock = unlockTime - DateTime.Now;

                if (timeToUnlock.TotalMilliseconds > 0)
                {
                    _lockTimer = new Timer(timeToUnlock.TotalMilliseconds);
                    _lockTimer.Elapsed += _lockTimer_Elapsed;
                    _lockTimer.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Disposes the timeout timer.
        /// </summary>
        private void DisposeLockTimer()
        {
            lock (_timerSync)
            {
                if (_lockTimer != null)
                {
                    _lockTimer.Enabled = false;
                    _lockTimer.Dispose();
                    _lockTimer = null;
                }
            }
        }

        /// <summary>
        /// This is a timer elapsed, resets sessionData fields.
        /// </summary>
        /// <param name="sender">Timer</param>
        /// <param name="e">Args</param>
        private void _lockTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            lock (_timerSync)
            {
                if (sender != _lockTimer)
                    return;
                DisposeLockTimer();
                _sessionData.SessionUnlockTimeStamp = 0;
                _isLocked = false;
                _saveData();
            }
        }

        /// <summary>
        /// Method that checks whether the EVLEVIA is locked,
        /// Initial check is done within the Lock class methods,
        /// This method is being called thereafter, periodically.
        /// </summary>
        private void CheckSessionLocked()
        {
            if (_isLocked)
            {
                MessagesId msgToSend = _sessionData.NumAttempts < (int)NumReattempts.MaxInvalidPwdAttempts ? _msgLocked : _msgLockedReboot;
                throw new EVLEVIASessionLockedException(msgToSend);
            }
                
            if (_messages != null)
                _messages.AddMessageWithProductNameAsTitle(default(MessagesId), default(MessagesId), SeverityLevel.NONE, SeverityLevel.GOOD);
            _isLocked = false;
        }

        public void SystemEventsSystemSessionEnded()
        {
            try
            {
                CheckSessionLocked();
            }
            catch (EVLEVIASessionLockedException ex)
            {
                if ((MessagesId)ex.EventId == MessagesId.SESSION_MANAGER_LOCK_UNTIL_REBOOT || (MessagesId)ex.EventId == MessagesId.SESSION_MANAGER_LOCK_UNTIL_REBOOT_SHORT)
                    CloseSession();
            }
        }
    }
}
