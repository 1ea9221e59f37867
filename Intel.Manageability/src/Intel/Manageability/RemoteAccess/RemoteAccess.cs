/*
 * Defines two value types for remote access. TimeInterval holds either an hour and minute pair
 * checked against clock ranges, or a total in seconds built from a minute count. ConnectionStatus
 * bundles the network and remote-access connection state, its trigger and the MPS host name.
 */
using Intel.Manageability.Exceptions;
using NetAPI = Intel.Manageability.Heci.PTHICommand.NetworkInterface;
using Intel.Manageability.ErrorCodes;
using Intel.Utils.DebugPrint;
using pthi = Intel.Manageability.Heci.PTHICommand;
using RA = Intel.Manageability.Toolkit.SP.RemoteAccess;
using Intel.Manageability.Toolkit;


namespace Intel.Manageability.RemoteAccess
{
	/// <summary>
	/// The two constructors fill different fields. TimeInterval(minutes) leaves Hour and Minutes at
	/// 0 and stores only Seconds, while TimeInterval(hours, minutes) sets Hour and Minutes and
	/// leaves Seconds at 0.
	/// </summary>
	public struct TimeInterval
    {
         private uint _minutes;
         private uint _hours;
	     internal uint Seconds { get; set; }
	     #region Properties
        public uint Minutes
        {
            get { return _minutes; }
            set 
            {
                // A value above 59 throws ManageabilityIllegalInputException and leaves the stored
                // minutes unchanged.
                if(value >= 0 && value <=59)
                {
                    _minutes = value;
                }
                else
                {
                    throw new ManageabilityIllegalInputException("Minutes value should be between 0 and 59");
                }
            }
        }
        public uint Hour
        {
            get { return _hours; }
            set
            {
                if (value >= 0 && value <= 23)
                {
                    _hours = value;
                }
                else
                {
                    throw new ManageabilityIllegalInputException("Hour value should be between 0 and 23");
                }
            }
        }
        #endregion

        #region Constructor
        public TimeInterval(uint minutes)
            : this()
        {
            Minutes = 0;
            Hour = 0;
            Seconds = 0;
            // The bound 4294967280/60 = 71582788 keeps minutes * 60 within uint, at most
            // 4294967280. Zero or a larger count leaves Seconds at 0. Example: 90 gives Seconds =
            // 5400.
            if (minutes > 0 && minutes <= 4294967280/60)
            {
                Seconds = minutes *60;
            }
        }
        public TimeInterval(uint hours, uint minutes)
            : this()
        {
            // These assignments go through the validating setters, so an hour above 23 or minutes
            // above 59 throw here.
            this.Hour = hours;
            this.Minutes = minutes;
        }
        #endregion
    }
    public struct ConnectionStatus
    {
        /// <summary>
        /// Chained to this() so the auto-implemented properties can be assigned inside the struct
        /// constructor.
        /// </summary>
        public ConnectionStatus(Intel.Manageability.Heci.PTHICommand.NetworkConnectionStatus networkConnectionStatus, Intel.Manageability.Heci.PTHICommand.RemoteAccessConnectionStatus remoteAccessConnectionStatus, Intel.Manageability.Heci.PTHICommand.RemoteAccessConnectionTrigger remoteAccessConnectionTrigger, string mpsHostName) :this()
        {
            this.NetworkConnectionStatus = networkConnectionStatus;
            this.RemoteAccessConnectionStatus = remoteAccessConnectionStatus;
            this.RemoteAccessConnectionTrigger = remoteAccessConnectionTrigger;
            this.MPSHostName = mpsHostName;
        }
        public Intel.Manageability.Heci.PTHICommand.NetworkConnectionStatus NetworkConnectionStatus { get; internal set; }
        public Intel.Manageability.Heci.PTHICommand.RemoteAccessConnectionStatus RemoteAccessConnectionStatus { get; internal set; }
        public Intel.Manageability.Heci.PTHICommand.RemoteAccessConnectionTrigger RemoteAccessConnectionTrigger { get; internal set; }
        public string MPSHostName { get; internal set; }
    }

}
