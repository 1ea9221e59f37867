using System;
using System.Collections.Generic;
using Intel.EVLEVIA.Common;

namespace Intel.EVLEVIA.ServiceManager.Common
{
    /// <summary>
    /// Hold the saved Lock Operation Counters.
    /// </summary>
    [Serializable]
    [System.Xml.Serialization.XmlInclude(typeof(List<LockDataItem>))]
    public class LockerData
    {
        private List<LockDataItem> _dataItems;

        /// <summary>
        /// List of the Data Items counters
        /// </summary>
        public List<LockDataItem> DataItems
        {
            get { return _dataItems; }
            set { _dataItems = value; }
        }

        /// <summary>
        /// Default Constructor
        /// </summary>
        public LockerData()
        {
            DataItems = new List<LockDataItem>();
        }

    }

    /// <summary>
    /// Hold an instance of the Lock Operation Counter.
    /// </summary>
    [Serializable]
    public class LockDataItem
    {
        /// <summary>
        /// Lock Action
        /// </summary>
        public LockAction Action { get; set; }
        /// <summary>
        /// Cache Clear Behviour
        /// </summary>
        public LockClearBehaviour ClearBehaviour { get; set; }
        /// <summary>
        /// First generic key.
        /// </summary>
        public string Key1 { get; set; }
        /// <summary>
        /// Second generic key.
        /// </summary>
        public string Key2 { get; set; }
        /// <summary>
        /// Lock Start Time Stamp
        /// </summary>
        public long LockStartTimeStamp { get; set; }
        /// <summary>
        /// Lock Counter
        /// </summary>
        public uint Counter { get; set; }
    }

}
