/*
 * Synchronizes time with an Intel AMT target through the SOAP network time interface: it reads the
 * firmware's low-accuracy time, sets its high-accuracy time, and turns the firmware's seconds
 * count into a DateTime. Every call reaches the firmware through a NetworkTimeService that is
 * created on first use from the instance manager's connection info. A nonzero return code is
 * turned into error text and a failure kind by the manager's TimeSynchronizationManager, then
 * thrown as TimeSynchronizationManageabilityException with the host address. The three local-sync
 * operations always throw NotSupported, and Dispose releases the service only if it was ever
 * created.
 */
using System;
using HLAPI.General;
using Intel.Manageability.Exceptions;
using Intel.Manageability.Impl;
using NetworkTimeInterface;

namespace Intel.Manageability.TimeSynchronization
{
    internal class TimeSynchronizationEOI : ITimeSynchronizationInternal, IDisposable
    {
        #region private members
        private AMTInstanceManager amt;
        private NetworkTimeService _networkTimeService;
        private String machineAddress;
        #endregion

        #region Constructor
        public TimeSynchronizationEOI(AMTInstanceManager amtInstanceManager)
        {
            amt = amtInstanceManager;
            // The host is read once here, and every exception this class throws reports it.
            machineAddress = amtInstanceManager.ConnectionInfoEX.Host;
        }
        #endregion

        #region Internal Methods
        /// <summary>
        /// Treats Ta0 as whole seconds since the POSIX epoch, so Ta0 = 86400 returns 1970-01-02
        /// 00:00:00; no firmware call is made.
        /// </summary>
        public DateTime GetNetworkTime(UInt32 Ta0)
        {
            DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0); //Epoch is defined as 1/1/1970 00:00:00 UTC by IEEE POSIX standard
            return epoch.AddSeconds(Ta0);
        }

        public void SetUtcNetworkTime(UInt32 tm, UInt32 Ta0)
        {
            try
            {

                // Ta0 goes first, and the same tm value fills both of the remaining time
                // arguments; a return of 0 means success.
                UInt32 result = networkTimeService.SetHighAccuracyTimeSynch(Ta0, tm, tm);              
                if (result != 0)
                {
                    // Both the message and the failure kind for a nonzero code come from the
                    // manager behind amt.TimeSynchronization.
                    String errorString = ((TimeSynchronizationManager)amt.TimeSynchronization).ErrorCode(result);
                    TimeSynchronizationFailures failure = ((TimeSynchronizationManager)amt.TimeSynchronization).GetFailure(result);
                    throw new TimeSynchronizationManageabilityException("Detailes:" + errorString, "SetUtcNetworkTime", machineAddress, failure, "");
                }
            }
            catch (TimeSynchronizationManageabilityException ex)
            {
                // Rewraps the exception thrown just above, adding the context prefix and keeping
                // its Failure and Tip.
                throw new TimeSynchronizationManageabilityException("Error: Failed to set the network time, " + ex.Message
                    , "SetUtcNetworkTime", machineAddress, ex.Failure, ex.Tip);
            }
            catch (ManageabilityException ex)
            {
                // Other ManageabilityException errors become GeneralError; exceptions of any other
                // type leave this method unchanged.
                throw new TimeSynchronizationManageabilityException("Error: Failed to set the network time, " + ex.Message
                    , "SetUtcNetworkTime", machineAddress, TimeSynchronizationFailures.GeneralError, "");
            }
        }

        public UInt32 GetLowAccuracyTimeSynch()
        {
            try
            {
                UInt32 uiServerTime;
                // uiServerTime is only returned when result is 0; any other code throws before the
                // return.
                UInt32 result = networkTimeService.GetLowAccuracyTimeSynch(out uiServerTime);

                if (result != 0)
                {
                    String errorString = ((TimeSynchronizationManager)amt.TimeSynchronization).ErrorCode(result);
                    TimeSynchronizationFailures failure = ((TimeSynchronizationManager)amt.TimeSynchronization).GetFailure(result);
                    throw new TimeSynchronizationManageabilityException("Detailes:" + errorString, "GetLowAccuracyTimeSynch", machineAddress, failure, "");
                }
                return uiServerTime;
            }
            catch (TimeSynchronizationManageabilityException ex)
            {
                throw new TimeSynchronizationManageabilityException("Error: Failed to get the network time, " + ex.Message,
                    "GetNetworkTime", machineAddress, ex.Failure, ex.Tip);
            }
            catch (System.Exception ex)
            {
                // This broad catch also covers failures while the service is first created and
                // initialized, reporting them as GeneralError.
                throw new TimeSynchronizationManageabilityException("Error: Failed to get the network time, " + ex.Message,
                    "GetNetworkTime", machineAddress, TimeSynchronizationFailures.GeneralError, "");
            }
        }
        #endregion

        /// <summary>
        /// The SOAP network time interface has no local time synchronization, so the three
        /// operations on it are not supported on this firmware.
        /// </summary>
        public void SetSyncTimeState(bool enable)
        {
            throw LocalTimeSyncNotSupported("SetSyncTimeState");
        }

        public SyncTimeEnabledState GetSyncTimeState()
        {
            throw LocalTimeSyncNotSupported("GetSyncTimeState");
        }

        public TimeSetter GetTimeSource()
        {
            throw LocalTimeSyncNotSupported("GetTimeSource");
        }

        /// <summary>
        /// Builds the exception without throwing it, so each caller throws it itself and the stack
        /// trace starts in that caller.
        /// </summary>
        private TimeSynchronizationManageabilityException LocalTimeSyncNotSupported(string source)
        {
            return new TimeSynchronizationManageabilityException("Local time synchronization is not supported by this Intel AMT version.", source, machineAddress, TimeSynchronizationFailures.NotSupported, "");
        }

        #region Dispose
        // Flag: Has Dispose already been called? 
        bool _disposed = false;
        /// <summary>
        /// The first access creates the service and initializes it with the connection info, and
        /// later accesses reuse that instance; this is what lets Dispose skip a service that was
        /// never built.
        /// </summary>
        private NetworkTimeService networkTimeService
        {
            get
            {
                if (_networkTimeService == null)
                {
                    _networkTimeService = new NetworkTimeService();
                    SOAPConnection.SOAPServiceInit(_networkTimeService, amt.ConnectionInfoEX);
                }
                return _networkTimeService;
            }
        }
        public void Dispose()
        {
            // Dispose of unmanaged resources.
            Dispose(true);
            // Suppress finalization.
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// A second call returns at once; when disposing is false, only the flag is set and the
        /// service is left alone.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            // If disposing equals true, dispose all managed 
            // and unmanaged resources. 
            if (disposing)
            {
                // Dispose managed resources.
                if (_networkTimeService != null)
                    _networkTimeService.Dispose();
            }
            _disposed = true;
        }
        #endregion
    }
}
