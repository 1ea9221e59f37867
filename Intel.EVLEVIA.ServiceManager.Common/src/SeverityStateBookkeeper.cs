using System;
using System.Collections.Generic;
using System.Linq;

namespace Intel.EVLEVIA.ServiceManager.Common
{
    public class SeverityStateBookkeeper<T>
    {
        private readonly Dictionary<T, EventState> _states;

        public Dictionary<T, EventState> States
        {
            get { return _states; }
        }

        public SeverityStateBookkeeper()
        {
            _states = new Dictionary<T, EventState>();
        }

        /// <summary>
        /// Adds a state, creating a new entry if necessary.<para/>
        /// Please note that clearing a state has a special meaning - the State record is deleted from the _states dictionary.
        /// The reasons for that are few:<para/>
        /// 1. Since we only care for "worst" state, there's no point in keeping "satisfactory" states in many States instances<para/>
        /// 2. It's a lot faster to loop on a relatively small collection rather than enumerating a through a dctionary<para/>
        /// So be aware that cleared states will get totally deleted!
        /// </summary>
        /// <param name="key">The key element to update if it exists or to create if it does not exists.
        /// Please note that clearing a state has a special meaning - the State record is deleted from the _states dictionary</param>
        /// <param name="value">The state to add for the key. 0 (zero) value clears the state</param>
        public void Set(T key, SeverityLevel value)
        {
            // clearing states has a special meaning - we delete them from the _states dictionary.
            if (value == SeverityLevel.NONE)
            {
                if (_states.ContainsKey(key))
                    _states.Remove(key);
                return;
            }

            _states[key] = new EventState { SeverityLevel = value, Ignore = false };
        }

        /// <summary>
        /// Adds a state, creating a new entry if necessary.<para/>
        /// Please note that clearing a state has a special meaning - the State record is deleted from the _states dictionary.
        /// The reasons for that are few:<para/>
        /// 1. Since we only care for "worst" state, there's no point in keeping "satisfactory" states in many States instances<para/>
        /// 2. It's a lot faster to loop on a relatively small collection rather than enumerating a through a dctionary<para/>
        /// So be aware that cleared states will get totally deleted!
        /// </summary>
        /// <param name="key">The key element to update if it exists or to create if it does not exists.
        /// Please note that clearing a state has a special meaning - the State record is deleted from the _states dictionary</param>
        /// <param name="value">The state to add for the key</param>
        /// <param name="ignore">boolean value to indicate if the state should be ignored or not</param>
        public void Set(T key, SeverityLevel value, bool ignore)
        {
            _states[key] = new EventState { SeverityLevel = value, Ignore = ignore };
        }

        /// <summary>
        /// Gets a state for a key. If the key does not exists, uninitialized SeverityState.None sate will be returned
        /// </summary>
        /// <param name="key">Key to retrieve the state for</param>
        /// <returns>The state for the specified key or SeverityState.None if the key does not exists</returns>
        public SeverityLevel Get(T key)
        {
            // if the key is not found, return uninitialized.
            if (!_states.ContainsKey(key))
                return SeverityLevel.NONE;

            return _states[key].SeverityLevel;
        }

        /// <summary>
        /// Determines if a key is present in the collection.
        /// </summary>
        /// <param name="key">key to search for</param>
        /// <returns>True if the key is present, false otherwise</returns>
        public bool Contains(T key)
        {
            return _states.ContainsKey(key);
        }

        /// <summary>
        /// Clears a key state. Clearing a state has a special meaning - the State record is deleted from the _states dictionary.
        /// The reasons for that are few:<para/>
        /// 1. Since we only care for "worst" state, there's no point in keeping "satisfactory" states in many States instances<para/>
        /// 2. It's a lot faster to loop on a relatively small collection rather than enumerating a through a dctionary
        /// </summary>
        /// <param name="key">key to clear</param>
        public void Clear(T key)
        {
            Set(key, SeverityLevel.NONE);
        }

        /// <summary>
        /// Clears all the states
        /// </summary>
        public void ClearAll()
        {
            _states.Clear();
        }

        /// <summary>
        /// Gets the worst state ignoring 'Cleared' and 'Normal'. When the is no states other than 'Cleared' and 'Normal'
        /// the state Normal is returned, else 'Cleared' is returned.
        /// </summary>
        public SeverityLevel State
        {
            get
            {
                // if _states dictionary is not empty...
                if (_states.Count > 0)
                {
                    // if there are any states that are not ignored, find the worst of them
                    if (_states.Count(p => !p.Value.Ignore) != 0)
                        return _states.Where(p=>!p.Value.Ignore).Max(pair => pair.Value.SeverityLevel);
                }
                return SeverityLevel.NONE;
            }
        }

        /// <summary>
        /// Sets if a STATE should be ignored or not
        /// </summary>
        /// <param name="key"></param>
        /// <param name="ignore"></param>
        public void Ignore(T key, bool ignore)
        {
            _states[key] = new EventState { SeverityLevel = _states[key].SeverityLevel, Ignore = ignore };
        }

    }
}
