/*
 * Declares the public COM-visible time synchronization interface and an internal counterpart whose
 * time calls take extra raw uint arguments. It also defines enums for failures, the time source
 * and the sync-enabled state.
 */
using System;
using System.Runtime.InteropServices;

namespace Intel.Manageability.TimeSynchronization
{
    [Guid("7BC16152-B7A1-4823-AF3F-2E36F109F0D4"), ComVisible(true),
    InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface ITimeSynchronization
    {
        DateTime GetNetworkTime();
        void SetUtcNetworkTime();
        void SetSyncTimeState(bool enable);
        SyncTimeEnabledState GetSyncTimeEnabledState();
        TimeSetter GetTimeSetter();
    }

    public interface ITimeSynchronizationInternal
    {
        /// <summary>
        /// Ta0 and tm are raw uint arguments that the public GetNetworkTime and SetUtcNetworkTime
        /// do not take.
        /// </summary>
        DateTime GetNetworkTime(uint Ta0);
        void SetUtcNetworkTime(uint tm, uint Ta0);
        uint GetLowAccuracyTimeSynch();
        void SetSyncTimeState (bool enable);
        SyncTimeEnabledState GetSyncTimeState();
        TimeSetter GetTimeSource();
    }

    /// <summary>
    /// A list of possible failures in time synchronization during runtime
    /// </summary>
    public enum TimeSynchronizationFailures
    {
        /// <summary>
        /// No values are given, so these run from 0 for GeneralError to 3 for NotSupported.
        /// </summary>
        GeneralError,
        FlashWriteLimitExceeded,
        InvalidParameter,
        NotSupported
    }

    /// <summary>
    /// AMT time synchronization options
    /// </summary>
    public enum TimeSetter
    {
        /// <summary>
        /// BIOS is pinned to 0, so CONFIGURETION_SW is 1 and RESERVED is 2.
        /// </summary>
        BIOS = 0,
        CONFIGURETION_SW,
        RESERVED
    }
                
    public enum SyncTimeEnabledState
    {
        /// <summary>
        /// DEFAULT_TRUE is 0, so CONFIGURED_TRUE is 1, FALSE is 2 and RESERVED is 3.
        /// </summary>
        DEFAULT_TRUE = 0,
        CONFIGURED_TRUE,
        FALSE,
        RESERVED
    }
}
