/*
 * Throttles repeated actions per action type and application by counting runs in persisted
 * LockDataItem records and locking the action for some minutes when the count reaches a threshold
 * in the setting's LockPeriods table. ProcessAction and RecordAction both call IsActionLocked
 * first, which may end an expired lock or reset the counter. They then create the record if
 * needed, bump the counter and, through FindLockPeriod, stamp the lock start. Records are changed
 * in place in the shared LockerData list and reach storage only when _serviceData.Save() runs.
 */
using System;
using System.Linq;
using System.ComponentModel.Composition;
using Intel.EVLEVIA.ConfigurationData;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.ServiceManager.Common.Contracts;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.ServiceManager.Service
{
    [Export(typeof(IActionLocker))]
    internal class ActionLocker : IActionLocker
    {
        private LockerData _lockerData;
        private readonly IServiceData _serviceData;
        private readonly ILogger _logger;

        [ImportingConstructor]
        public ActionLocker(LockerData lockerData, IServiceData serviceData, ILogger logger)
        {
            _lockerData = lockerData;
            _serviceData = serviceData;
            _logger = logger;
        }

        /// <summary>
        /// A null or empty appId matches a record whose Key1 is null or empty, so both mean the
        /// same application-less record; otherwise Key1 must equal appId exactly, and the first
        /// match or null is returned.
        /// </summary>
        private LockDataItem FindAppLockData(LockAction _action, string appId)
        {
            if (string.IsNullOrEmpty(appId))
            {
                return _lockerData.DataItems.FirstOrDefault(data => data.Action == _action && string.IsNullOrEmpty(data.Key1));
            }
            return _lockerData.DataItems.FirstOrDefault(data => data.Action == _action && data.Key1 == appId);
        }

        // return the lock period and limit 
        private void FindLockPeriod(System.Collections.Generic.SortedDictionary<uint, uint> lockPeriods, uint counter, out uint periodLimit, out uint periodLockTime)
        {
            // LockPeriods maps a counter threshold to lock minutes and is sorted ascending, so
            // this picks the smallest threshold not below the counter; with {3:5, 6:30}, counter 4
            // gives limit 6 and 30 minutes, and a counter above every key makes First throw.
            var key = lockPeriods.Keys.First(k => k >= counter);
            periodLimit = key;
            periodLockTime = lockPeriods[key];
        }

        /// <summary>
        /// Zeroes the counter and lock start of each ClearOnShutdown record, saving only if some
        /// value actually changed.
        /// </summary>
        public void ResetCounterOnSystemShutdown()
        {
            bool save = false;
            foreach (var item in _lockerData.DataItems)
            {
                if (item.ClearBehaviour == LockClearBehaviour.ClearOnShutdown)
                {

                    if (item.Counter != 0)
                    {
                        item.Counter = 0;
                        save = true;
                    }
                    if (item.LockStartTimeStamp != 0)
                    {
                        item.LockStartTimeStamp = 0;
                        save = true;
                    }
                }
            }
            if (save)
            {
                _serviceData.Save();
            }
        }

        // this function resets the counter in case its set to clear the action or its the last period and the action should be cleared on shutdown
        // find the lock action item (if not it is not locked on out
        // calculate the relevant period setting and check if the action would be locked
        // if it still locked return true else reset the lock timeStamp
        private bool IsActionLocked(LockActionSetting lockSetting, string appId, out LockDataItem lockData)
        {
            lockData = FindAppLockData(lockSetting.Action, appId);

            // A zero timestamp means no lock is running, so a record holding only a counter is
            // unlocked.
            if (lockData != null && lockData.LockStartTimeStamp > 0)
            {
                uint periodLimit, periodLockTime;
                FindLockPeriod(lockSetting.LockPeriods, lockData.Counter, out periodLimit, out periodLockTime);
                var startLock = new DateTime(lockData.LockStartTimeStamp);
                // Timestamps are local DateTime ticks; a start later than now keeps the action
                // locked instead of giving a negative elapsed time.
                if (DateTime.Now < startLock)
                {
                    return true;
                }
                var timeLocked = (DateTime.Now - startLock);
                // With {3:5, 6:30} and Counter 3, the action stays locked for 5 minutes after the
                // stamp.
                if (timeLocked.TotalMinutes < periodLockTime)
                {
                    return true;
                }
                var maxPeriods = lockSetting.LockPeriods.Keys.Last();
                if (lockSetting.ClearBehaviour == LockClearBehaviour.ClearAfterLastPeriod)
                {
                    // Under ClearAfterLastPeriod the counter restarts at 0 after the final
                    // (largest) threshold's lock expires, or once elapsed minutes exceed
                    // TotalLockPeriods.
                    if (lockData.Counter >= maxPeriods)
                    {
                        lockData.Counter = 0;
                    }
                    else if (timeLocked.TotalMinutes > lockSetting.TotalLockPeriods)
                    {
                        lockData.Counter = 0;
                    }
                }
                // Without that reset, a counter at the final threshold stays locked after its lock
                // time runs out; with {3:5, 6:30}, Counter 6 stays locked past 30 minutes.
                if (lockData.Counter >= maxPeriods)
                {
                    return true;
                }
                // An expired intermediate lock clears only the stamp and keeps the counter, so the
                // next threshold applies; the caller saves this.
                lockData.LockStartTimeStamp = 0;
                return false;
            }
            return false;
        }
       
        // Checks if the action is locked and run the action is unlocked 
        // increment the counter and checks if the limit is reach to start the lock period.
        // return the action result
        public T ProcessAction<T>(LockActionSetting lockSetting, string appId, Func<T> runMe, T successValue, T failureValue)
        {
            uint periodLimit = 0;
            uint periodLockTime = 0;

            LockDataItem lockData;
            // When locked, runMe is never invoked and failureValue is returned without saving.
            if (IsActionLocked(lockSetting, appId, out lockData))
            {
                _logger.Verbose("Messaging is Locked for this application");
                return failureValue;
            }
            else
            {
                if (lockData == null)
                {
                    lockData = new LockDataItem() { Action = lockSetting.Action, ClearBehaviour = lockSetting.ClearBehaviour, Key1 = appId, Counter = 0, LockStartTimeStamp = 0 };
                    _lockerData.DataItems.Add(lockData);
                }
            }
            T result = runMe();
            // Only a result equal to successValue counts toward a lock; Object.Equals also copes
            // with a null result.
            if (Object.Equals(result, successValue))
            {
                lockData.Counter += 1;
                FindLockPeriod(lockSetting.LockPeriods, lockData.Counter, out periodLimit, out periodLockTime);
                // A lock starts only when the counter lands exactly on a threshold; with {3:5,
                // 6:30}, counters 3 and 6 start locks while 4 and 5 just accumulate.
                if (periodLimit == lockData.Counter)
                {
                    lockData.LockStartTimeStamp = DateTime.Now.Ticks;
                }
            }
            // Saving here also stores any reset IsActionLocked made.
            _serviceData.Save();
            return result;
        }
        ///
        /// Record action checks if action is already locked and returns the remaining lock time.
        /// else it increments the counter if needed or sets the lockout 
        /// 
        public bool RecordAction(LockActionSetting lockSetting, string appId, ref double remainLockInMinutes)
        {
            uint periodLimit = 0;
            uint periodLockTime = 0;
            bool isLocked = false;
            LockDataItem lockData;
            if ((isLocked = IsActionLocked(lockSetting, appId, out lockData)))
            {
                FindLockPeriod(lockSetting.LockPeriods, lockData.Counter, out periodLimit, out periodLockTime);
                var startLock = new DateTime(lockData.LockStartTimeStamp);
                // With a 5-minute period stamped 2 minutes ago this gives 3; it goes negative when
                // the lock holds only because the counter reached the final threshold.
                remainLockInMinutes = periodLockTime - (DateTime.Now.Subtract(startLock)).TotalMinutes;
                return isLocked;
            }
            else
            {
                if (lockData == null)
                {
                    lockData = new LockDataItem() { Action = lockSetting.Action, ClearBehaviour = lockSetting.ClearBehaviour, Key1 = appId, Counter = 0, LockStartTimeStamp = 0 };
                    _lockerData.DataItems.Add(lockData);
                }
                // Every unlocked call counts, with no action run and no success test.
                lockData.Counter += 1;
                FindLockPeriod(lockSetting.LockPeriods, lockData.Counter, out periodLimit, out periodLockTime);
                if (periodLimit == lockData.Counter)
                {
                    lockData.LockStartTimeStamp = DateTime.Now.Ticks;
                }
            }
            _serviceData.Save();
            // The unlocked path also returns true and leaves remainLockInMinutes as passed in.
            return true;
        }
        /// <summary>
        /// Deletes the first matching record, dropping its counter and any lock, and saves only
        /// when one was found.
        /// </summary>
        public void RemoveActionLock(LockAction lockAction, string appId)
        {
            var lockData = FindAppLockData(lockAction, appId);
            if (lockData != null)
            {
                _lockerData.DataItems.Remove(lockData);
                _serviceData.Save();
            }
        }

    }

}
