/*
 * The typed collection that the GetInstances of a WMI client class returns: enumerates the
 * queried instances wrapped in the client class.
 */
using System;
using System.Collections;
using System.Management;

namespace Intel.EVLEVIA.ServiceManager.Common.WMI
{
    /// <summary>
    /// Non-generic ICollection over a WMI result that wraps each object with the supplied function
    /// during enumeration, so every pass creates new wrappers.
    /// </summary>
    public class WmiClassCollection<T> : ICollection
    {
        private readonly ManagementObjectCollection _privColObj;
        private readonly Func<ManagementBaseObject, T> _wrap;

        public WmiClassCollection(ManagementObjectCollection objCollection, Func<ManagementBaseObject, T> wrap)
        {
            _privColObj = objCollection;
            _wrap = wrap;
        }

        public int Count
        {
            // Count comes from the underlying WMI collection, not from wrapped items.
            get { return _privColObj.Count; }
        }

        public bool IsSynchronized
        {
            get { return _privColObj.IsSynchronized; }
        }

        public object SyncRoot
        {
            // SyncRoot is this wrapper itself, not the underlying collection's root.
            get { return this; }
        }

        public void CopyTo(Array array, int index)
        {
            foreach (var item in this)
            {
                // Items are written from index upward, one per enumerated element; Array.SetValue
                // throws if the array runs out of slots.
                array.SetValue(item, index++);
            }
        }

        public IEnumerator GetEnumerator()
        {
            foreach (ManagementBaseObject obj in _privColObj)
            {
                // Each object is wrapped only when the caller reaches it.
                yield return _wrap(obj);
            }
        }
    }
}
