using System;
using Intel.Manageability.ErrorCodes;
using Intel.Manageability.Impl;

namespace Intel.Manageability.TimeSynchronization
{
    /// <summary>
    /// Time synchronization of an AMT instance: reads the firmware clock and sets it to this
    /// machine's UTC time. Firmware 3.2 and later is reached over WS-Management, older over SOAP.
    /// </summary>
    internal class TimeSynchronizationManager : BaseImpl, ITimeSynchronization, IDisposable
    {
        private const string AMT_VERSION_3_2 = "3.2";

        private readonly ITimeSynchronizationInternal timeSynchronizationInternal;

        public TimeSynchronizationManager(AMTInstanceManager amtInstance)
            : base(amtInstance)
        {
            if (Utils.Utils.CompareVersions(Version, AMT_VERSION_3_2) >= 0)
                timeSynchronizationInternal = new TimeSynchronizationWSMAN(amtInstance);
            else
                timeSynchronizationInternal = new TimeSynchronizationEOI(amtInstance);
        }

        public DateTime GetNetworkTime()
        {
            return timeSynchronizationInternal.GetNetworkTime(timeSynchronizationInternal.GetLowAccuracyTimeSynch());
        }

        /// <summary>
        /// Sends this machine's UTC time, in seconds since 1970, together with the firmware time
        /// read just before.
        /// </summary>
        public void SetUtcNetworkTime()
        {
            uint ta0 = timeSynchronizationInternal.GetLowAccuracyTimeSynch();
            uint tm = (uint)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
            timeSynchronizationInternal.SetUtcNetworkTime(tm, ta0);
        }

        public void SetSyncTimeState(bool enable)
        {
            timeSynchronizationInternal.SetSyncTimeState(enable);
        }

        public SyncTimeEnabledState GetSyncTimeEnabledState()
        {
            return timeSynchronizationInternal.GetSyncTimeState();
        }

        public TimeSetter GetTimeSetter()
        {
            return timeSynchronizationInternal.GetTimeSource();
        }

        /// <summary>
        /// Text of a firmware return value.
        /// </summary>
        internal string ErrorCode(uint returnValue)
        {
            return StatusCodes.ToString((PT_STATUS)returnValue);
        }

        internal TimeSynchronizationFailures GetFailure(uint returnValue)
        {
            switch ((PT_STATUS)returnValue)
            {
                case PT_STATUS.PT_STATUS_INVALID_PARAMETER:
                    return TimeSynchronizationFailures.InvalidParameter;
                case PT_STATUS.PT_STATUS_NOT_PERMITTED:
                    return TimeSynchronizationFailures.NotSupported;
                default:
                    return TimeSynchronizationFailures.GeneralError;
            }
        }

        public void Dispose()
        {
            IDisposable disposable = timeSynchronizationInternal as IDisposable;
            if (disposable != null)
                disposable.Dispose();
        }
    }
}
