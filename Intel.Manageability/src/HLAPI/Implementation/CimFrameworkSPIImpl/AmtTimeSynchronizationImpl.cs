/*
 * Reads and sets the clock of a remote AMT device through AMT_TimeSynchronizationService, using
 * the context's WS-Management client, and hands the sync-state calls to the context's own
 * TimeSynchronization object. Both clock methods build a fresh service object on each call and
 * check its numeric return code. A non-zero code becomes an exception carrying
 * TimeSynchCommonImpl's text for that code, and any failure is rewrapped as a
 * ManageabilityException.
 */
using System;
using Intel.Manageability.CimFrameworkSPIImpl;
using Intel.Manageability.Cim.Typed;
using Intel.Manageability.TimeSynchronization;
using Intel.Manageability.Exceptions;
using Intel.Manageability.InternalSPI.Realms;
using Intel.Manageability.Impl;

namespace HLAPI.Implementation.CimFrameworkSPIImpl
{
    internal class AmtTimeSynchronizationImpl : CimFrameworkBase, ITimeSynchronization
    {
        /// <summary>
        /// Replaced by a new service instance on every SetUtcNetworkTime or GetNetworkTime call, so
        /// it carries no state from one call to the next.
        /// </summary>
        private AMT_TimeSynchronizationService _timeSynchronizationService;
        /// <summary>
        /// Kept because the three sync-state methods delegate to its TimeSynchronization object
        /// rather than using the client.
        /// </summary>
        private AMTInstanceManager _context;
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="context">Represents a context the CIM based AMT remote device, sets the HTTP client to be used for the CIM object  communication.</param>
        public AmtTimeSynchronizationImpl(AMTInstanceManager context)
        {
            Client = context.WsManClient;
            _context = context;
        }

        /// <summary>
        /// Set the AMT FW to UTC network time by sync
        /// </summary>
        public void SetUtcNetworkTime()
        {
            try
            {
                _timeSynchronizationService = new AMT_TimeSynchronizationService(Client);

                uint lowAccuracyTimeSynch;
                // The device's current low-accuracy time is read first because
                // SetHighAccuracyTimeSynch takes it as its first argument.
                uint lowResult = _timeSynchronizationService.GetLowAccuracyTimeSynch(out lowAccuracyTimeSynch);
                if (lowResult != 0)
                {
                    var lm = TimeSynchCommonImpl.ErrorCode(lowResult);
                    throw new Exception("Detailes:" + lm);
                }

                uint tm = TimeSynchCommonImpl.GetTm();

                // The value from GetTm is passed as both of the last two arguments.
                var result = _timeSynchronizationService.SetHighAccuracyTimeSynch(lowAccuracyTimeSynch, tm, tm);
                if (result != 0)
                {
                    var m = TimeSynchCommonImpl.ErrorCode(result);
                    throw new Exception("Detailes:" + m);
                }
            }
            catch (Exception ex)
            {
                // Catches the return-code exceptions thrown above as well as client errors; only
                // the message is carried into the new exception, not the original as an inner
                // exception.
                throw new ManageabilityException("Error: Failed to set the network time, " + ex.Message);
            }
        }

        /// <summary>
        /// Get the AMT FW Network time
        /// </summary>
        public DateTime GetNetworkTime()
        {
            try
            {
                _timeSynchronizationService = new AMT_TimeSynchronizationService(Client);
                uint timeLow;
                uint ret = _timeSynchronizationService.GetLowAccuracyTimeSynch(out timeLow);
                if (ret != 0)
                {
                    var m = TimeSynchCommonImpl.ErrorCode(ret);
                    throw new Exception("Detailes:" + m);
                }
                // timeLow is counted as seconds after 1970-01-01 00:00:00, so 86400 gives
                // 1970-01-02 00:00:00; the resulting DateTime has Kind Unspecified.
                DateTime dtDateTime = new DateTime(1970, 1, 1, 0, 0, 0);
                dtDateTime = dtDateTime.AddSeconds(timeLow);
                return dtDateTime;
            }
            catch (Exception ex)
            {
                throw new ManageabilityException("Error: Failed to get the network time, " + ex.Message);
            }
        }

        /// <summary>
        /// Local time synchronization goes through the instance's time synchronization.
        /// </summary>
        public void SetSyncTimeState(bool enable)
        {
            // No WS-Management call is made here; the work and its error handling belong to the
            // context's TimeSynchronization.
            _context.TimeSynchronization.SetSyncTimeState(enable);
        }

        public SyncTimeEnabledState GetSyncTimeEnabledState()
        {
            return _context.TimeSynchronization.GetSyncTimeEnabledState();
        }

        public TimeSetter GetTimeSetter()
        {
            return _context.TimeSynchronization.GetTimeSetter();
        }
       
    }
}
