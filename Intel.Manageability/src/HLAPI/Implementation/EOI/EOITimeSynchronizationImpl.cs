/*
 * Reads and sets the AMT clock through a SOAP network-time service. The constructor initialises
 * that service with the context's connection info, so every later call uses that connection. Both
 * time methods turn a non-zero status into an exception and rewrap any failure as
 * ManageabilityException with a fixed prefix. The sync-state methods simply forward to the
 * instance manager's TimeSynchronization.
 */
using System;

using Intel.Manageability;
using Intel.Manageability.Exceptions;
using Intel.Manageability.Impl;
using Intel.Manageability.TimeSynchronization;
using NetworkTimeInterface;


namespace HLAPI.Implementation.EOI
{
    class EOITimeSynchronizationImpl : ITimeSynchronization
    {
        private NetworkTimeService networkTimeService = null;
        private AMTInstanceManager _context;

        public EOITimeSynchronizationImpl(AMTInstanceManager context)
        {
            _context = context;
            networkTimeService = new NetworkTimeService();
            HLAPI.General.SOAPConnection.SOAPServiceInit(networkTimeService, context.ConnectionInfoEX);
        }

        #region TimeSynch (Methods)
        

        /// <summary>
        /// Set the network time
        /// </summary>
        public void SetUtcNetworkTime()
        {
            try
            {
                uint Tm2;
                // Reads the device time first; Tm2 becomes the first argument of the set call
                // below.
                uint lowStatus = networkTimeService.GetLowAccuracyTimeSynch(out Tm2);
                if (lowStatus != 0)
                    throw new Exception("Detailes:" + TimeSynchCommonImpl.ErrorCode(lowStatus));

                // The local time from TimeSynchCommonImpl.GetTm is sent as both of the remaining
                // arguments.
                uint Tm1 = TimeSynchCommonImpl.GetTm();

                uint status = networkTimeService.SetHighAccuracyTimeSynch(Tm2, Tm1, Tm1);

                if (status != 0)
                {
                    String error = TimeSynchCommonImpl.ErrorCode(status);
                    throw new Exception("Detailes:" + error);
                }
            }
            catch (Exception error)
            {
                // This catches every exception, including the ones thrown above, so callers only
                // ever see ManageabilityException with the inner message appended.
                throw new ManageabilityException("Error: Failed to set the network time, " + error.Message);
            }

        }

        /// <summary>
        /// Get the network time
        /// </summary>
        public DateTime GetNetworkTime()
        {
            try
            {
                uint Tm2;
                uint status = networkTimeService.GetLowAccuracyTimeSynch(out Tm2);
                if(status !=0)
                {
                    String error = TimeSynchCommonImpl.ErrorCode(status);
                    throw new Exception("Detailes:" + error);
                }

                // Tm2 counts seconds from 1970-01-01 00:00. For example, 86400 gives 1970-01-02
                // 00:00. The resulting DateTime has Kind Unspecified.
                DateTime dt = new DateTime(1970,1,1,0,0,0);
                return dt.AddSeconds(Tm2);
            }
            catch (Exception error)
            {
                throw new ManageabilityException("Error: Failed to get the network time, " + error.Message);
            }

        }
       

        /// <summary>
        /// Local time synchronization goes through the instance's time synchronization.
        /// </summary>
        public void SetSyncTimeState(bool enable)
        {
            _context.TimeSynchronization.SetSyncTimeState(enable);
        }

        /// <summary>
        /// Delegated the same way as SetSyncTimeState and GetTimeSetter.
        /// </summary>
        public SyncTimeEnabledState GetSyncTimeEnabledState()
        {
            return _context.TimeSynchronization.GetSyncTimeEnabledState();
        }

        public TimeSetter GetTimeSetter()
        {
            return _context.TimeSynchronization.GetTimeSetter();
        }

        #endregion //TimeSynch (Methods)

       

    }
}
