using System.Collections.Generic;
using System.Linq;
using System;

namespace Intel.EVLEVIA.ServiceManager.Common
{
    /// <summary>
    /// Contains the settings of a lockged operation.
    /// </summary>
    public class LockActionSetting
    {
        /// <summary>
        /// Gets the lock action enum
        /// </summary>
        public LockAction Action { get; private set; }
        /// <summary>
        /// Gets the lock cache data clear behaviour
        /// </summary>
        public LockClearBehaviour ClearBehaviour { get; private set; }
        /// <summary>
        /// Gets the locking periods dictionary
        /// </summary>
        public SortedDictionary<uint, uint> LockPeriods { get; private set; }
        /// <summary>
        /// Gets the total number of lock periods that make part of the lock policy
        /// </summary>
        public long TotalLockPeriods { get; private set; }

        /// <summary>
        /// Initializes a new instance of the LockActionSetting class.
        /// </summary>
        /// <param name="_action">Lock action enum</param>
        /// <param name="_clearBehaviour">lock cache data clear behaviour</param>
        /// <param name="_lockPeriods">locking periods</param>
        public LockActionSetting(LockAction _action, LockClearBehaviour _clearBehaviour, SortedDictionary<uint, uint> _lockPeriods)
        {
            if (_lockPeriods == null || _lockPeriods.Count == 0)
                throw new ArgumentNullException("_lockPeriods");

            Action = _action;
            ClearBehaviour = _clearBehaviour;
            LockPeriods = _lockPeriods;
            TotalLockPeriods = LockPeriods.Values.Sum(v => (long)v);
        }
    }
}
