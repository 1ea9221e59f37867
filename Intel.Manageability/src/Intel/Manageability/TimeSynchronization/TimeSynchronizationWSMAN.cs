using System;
using System.Linq;
using Intel.Management.Wsman;
using Intel.Manageability.Impl;
using Intel.Manageability.Exceptions;
using Intel.Manageability.Utils;
using Intel.Manageability.CimFrameworkSPIImpl;

namespace Intel.Manageability.TimeSynchronization
{
    /// <summary>
    /// This is a private class that holds all of the time synchronization functionality
    /// </summary>
    class TimeSynchronizationWSMAN: CimFrameworkBase,ITimeSynchronizationInternal
    {
        /// <summary>
        /// Each instance is tied to one device connection through the instance manager passed to
        /// the constructor.
        /// </summary>
        AMTInstanceManager amt;
        string machineAddress;
        private string version;


        /// <summary>
        /// Constructor.
        /// </summary>
        public TimeSynchronizationWSMAN(AMTInstanceManager amtInstanceManager)
        {
            this.amt = amtInstanceManager;
            this.Client = amt.WsManClient;
            this.Connection = amt.WsManConnection;
            // Version text is built as "major.minor", for example 11 and 8 give "11.8".
            this.version = amt.MajorVersion + "." + amt.MinorVersion;
            this.machineAddress = amtInstanceManager.ConnectionInfoEX.Host;
        }

        /// <summary>
        /// Sets Unified Network Time.
        /// </summary>
        /// <param name="tm">Seconds since Unified Network System time epoch (01/01/1970) when the DUT sent message to AMT system, in LSByte first  format</param> 
        /// <param name="Ta0">Seconds since Unified Network System time epoch, (01/01/1970) when the DUT received the Network Time Reply (from AMT)</param> 

        public void SetUtcNetworkTime(uint tm, uint Ta0)
        {
            IManagedInstance output = null;
            TimeSynchronizationFailures failure = TimeSynchronizationFailures.GeneralError;
            try
            {
                    // The service is chosen by its fixed Name value, so the query must match that
                    // string exactly.
                    IManagedReference service = this.Connection.NewReference("SELECT * FROM AMT_TimeSynchronizationService WHERE Name='Intel(r) AMT Time Synchronization Service'");
                    IManagedInstance input = service.CreateMethodInput("SetHighAccuracyTimeSynch");
                    input.SetProperty("Ta0", Ta0.ToString());
                    // The same tm value is sent as both Tm1 and Tm2.
                    input.SetProperty("Tm1", tm.ToString());
                    input.SetProperty("Tm2", tm.ToString());
                    output = service.InvokeMethod(input);

                    IWsmanItem ret = output.GetProperty("ReturnValue");
                    // A nonzero ReturnValue is turned into a failure code and message taken from
                    // the time synchronization manager.
                    if (uint.Parse(ret.ToString()) != 0)
                    {
                        string errorExplain = ((TimeSynchronizationManager)amt.TimeSynchronization).ErrorCode(uint.Parse(ret.ToString()));
                        failure = ((TimeSynchronizationManager)amt.TimeSynchronization).GetFailure(uint.Parse(ret.ToString()));
                        // This exception is caught by the block below and wrapped again, so
                        // callers see the outer message with the details text inside it.
                        throw new TimeSynchronizationManageabilityException("Detailes:" + errorExplain, "SetUtcNetworkTime", this.machineAddress, failure, "");
                    }
            }
            catch (Exception e)
            {
                // failure keeps GeneralError unless a ReturnValue was mapped to a failure first,
                // so transport and parse errors report GeneralError.
                throw new TimeSynchronizationManageabilityException("Error: Failed to set the network time, " + e.Message, "SetUtcNetworkTime", this.machineAddress, failure, "");
            }
        }

        /// <summary>
        /// Gets Unified Network Time.
        /// </summary>
        /// <param name="Ta0">Seconds since Unified Network System time epoch, (01/01/1970) when the network time was sent to the VPro device</param> 

        public DateTime GetNetworkTime(uint Ta0)
        {
            try
            {
                // The epoch is built with an unspecified Kind, so the result is not marked as UTC.
                DateTime utcEpoch = new DateTime(1970, 1, 1, 0, 0, 0);
                // For example, Ta0 = 86400 gives 1970-01-02 00:00:00.
                DateTime networkTime = utcEpoch.AddSeconds(Ta0);                
                return networkTime;
            }
            catch (Exception e)
            {
                throw new TimeSynchronizationManageabilityException("Error: Failed to get the network time, " + e.Message, "GetNetworkTime", this.machineAddress, TimeSynchronizationFailures.GeneralError, "", e);
            }
        }

        /// <summary>
        /// Queries the last exchange of network time with the network time server
        /// </summary>
        /// <returns>Number of seconds since the Time epoch (01/01/1970) on last network time update. The network time is stored in LSB</returns>
        public uint GetLowAccuracyTimeSynch()
        {
            IWsmanItem ret = null;
            IManagedInstance output = null;
            TimeSynchronizationFailures failure = TimeSynchronizationFailures.GeneralError;
            try
            {
                IManagedReference service = this.Connection.NewReference("SELECT * FROM AMT_TimeSynchronizationService WHERE Name='Intel(r) AMT Time Synchronization Service'");
                IManagedInstance input = service.CreateMethodInput("GetLowAccuracyTimeSynch");
                output = service.InvokeMethod(input);

                ret = output.GetProperty("ReturnValue");
                // Ta0 is read only on success. A nonzero ReturnValue throws instead.
                if (uint.Parse(ret.ToString()) == 0)
                {
                    return uint.Parse(output.GetProperty("Ta0").ToString());
                }
                else
                {
                    string errorExplain = ((TimeSynchronizationManager)amt.TimeSynchronization).ErrorCode(uint.Parse(ret.ToString()));
                    failure = ((TimeSynchronizationManager)amt.TimeSynchronization).GetFailure(uint.Parse(ret.ToString()));
                   throw new TimeSynchronizationManageabilityException("Detailes:" + errorExplain, "GetLowAccuracyTimeSynch", this.machineAddress, failure, "");
                }
            }
            catch (Exception e)
            {
                throw new TimeSynchronizationManageabilityException("Error: Failed to get low accuracy time synch, " + e.Message, "GetLowAccuracyTimeSynch", this.machineAddress, failure, "");
            }

        }
        /// <summary>
        /// Sets the device to its local time feature
        /// </summary>
        /// <param name="enable">When true, the system can use the local system time mechanism for time synchronization</param>
        public void SetSyncTimeState(bool enable)
        {
            IWsmanItem ret = null;
            IManagedInstance output = null;
            TimeSynchronizationFailures failure = TimeSynchronizationFailures.GeneralError;
            try
            {
                IManagedReference service = this.Connection.NewReference("SELECT * FROM AMT_TimeSynchronizationService WHERE Name='Intel(r) AMT Time Synchronization Service'");
                IManagedInstance input = service.CreateMethodInput("EnableLocalTimeSync");
                // Lower-case "true" or "false" is sent because bool.ToString gives "True" or
                // "False".
                input.SetProperty("Enable", enable.ToString().ToLower());
                output = service.InvokeMethod(input);
                ret = output.GetProperty("ReturnValue");
                if (uint.Parse(ret.ToString()) != 0)
                {
                    string errorExplain = ((TimeSynchronizationManager)amt.TimeSynchronization).ErrorCode(uint.Parse(ret.ToString()));
                    failure = ((TimeSynchronizationManager)amt.TimeSynchronization).GetFailure(uint.Parse(ret.ToString()));
                    throw new TimeSynchronizationManageabilityException("Details:" + errorExplain, "SetLocalTimeSync", this.machineAddress, failure, "");
                }
                return;
            }
            catch (Exception e)
            {
                throw new TimeSynchronizationManageabilityException("Error: Failed to set sync time state, " + e.Message, "SetSyncTimeState", this.machineAddress, failure, "");
            }
        }

        /// <summary>
        /// Gets the state of the local time sync mechanism from the device
        /// </summary>
        /// <returns>The enabled state of the local time sync mechanism</returns>
        public SyncTimeEnabledState GetSyncTimeState()
        {
            try
            {
                IManagedReference service = this.Connection.NewReference("SELECT * FROM AMT_TimeSynchronizationService WHERE Name='Intel(r) AMT Time Synchronization Service'");
                IManagedInstance output = service.Get();
                // The numeric LocalTimeSyncEnabled value is cast straight to the enum without a
                // range check.
                return (SyncTimeEnabledState)(int.Parse(output.GetProperty("LocalTimeSyncEnabled").ToString()));
            }
            catch (Exception e)
            {
                throw new TimeSynchronizationManageabilityException("Error: Failed to get sync time state, " + e.Message, "GetSyncTimeState", this.machineAddress, TimeSynchronizationFailures.GeneralError, "");
            }
        }

        /// <summary>
        /// Gets information about the entity that sets the device time
        /// </summary>
        /// <returns>The time source - either local time sync service or time sync service</returns>
        public TimeSetter GetTimeSource()
        {
            try
            {
                IManagedReference service = this.Connection.NewReference("SELECT * FROM AMT_TimeSynchronizationService WHERE Name='Intel(r) AMT Time Synchronization Service'");
                IManagedInstance output = service.Get();
                // TimeSource is cast to the enum without validation, so unknown values come
                // through as unnamed enum values.
                return (TimeSetter)(int.Parse(output.GetProperty("TimeSource").ToString()));
            }
            catch (Exception e)
            {
                throw new TimeSynchronizationManageabilityException("Error: Failed to get the time source, " + e.Message, "GetTimeSource", this.machineAddress, TimeSynchronizationFailures.GeneralError, "");
            }
        }
    }
}
