/*
 * Implements the PET event interface for firmware before 3.2 by refusing every operation. The
 * constructor only records the firmware version. Each subscription and filter method throws
 * ManageabilityFeatureNotSupportedException naming that version, so callers find out at call time
 * that the feature is unavailable on the device.
 */
using System;
using System.Collections.ObjectModel;
using HLAPI.Events.PETEvents;
using Intel.Manageability.Events;
using Intel.Manageability.Exceptions;
using Intel.Manageability.Impl;

namespace Intel.Manageability.EOI
{
    /// <summary>
    /// PET events of firmware before 3.2. This library has no SOAP event manager interface, so
    /// every operation reports the feature as not supported for such firmware.
    /// </summary>
    internal class PETEventsEOI : IPETEventsInternal, IDisposable
    {
        private readonly string version;

        public PETEventsEOI(AMTInstanceManager amtInstance)
        {
            // Kept as "major.minor" text only for the error message.
            version = amtInstance.MajorVersion + "." + amtInstance.MinorVersion;
        }

        /// <summary>
        /// Builds a new exception for each call; the methods below throw it instead of returning a
        /// value.
        /// </summary>
        private ManageabilityFeatureNotSupportedException NotSupported()
        {
            return new ManageabilityFeatureNotSupportedException("PET events need Intel AMT 3.2 or later; the device runs " + version);
        }

        public void Subscribe(PETSubscription subscription, bool isNewSubscription, bool isUpdated, Filter oldFilter) { throw NotSupported(); }
        public bool UnSubscribe(PETSubscription subscription) { throw NotSupported(); }
        public void UnSubscribeAll() { throw NotSupported(); }
        public Collection<PETSubscription> EnumerateSubscriptions() { throw NotSupported(); }
        public uint GetNumOfSubscriptions() { throw NotSupported(); }
        public void CreateFilter(Filter filter) { throw NotSupported(); }
        public bool ExistingTooManyFilters() { throw NotSupported(); }
        public void ReplaceUnusedFilterBytheNew(Filter filter) { throw NotSupported(); }
        public void Updatefilter(Filter filter) { throw NotSupported(); }
        public void DeleteFilter(Filter filter) { throw NotSupported(); }
        public Filter GetFilterByID(uint policyID) { throw NotSupported(); }
        public Collection<Filter> EnumerateFilters() { throw NotSupported(); }

        /// <summary>
        /// Holds no resources, so there is nothing to release.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
