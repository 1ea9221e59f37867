using System;
using System.Collections.Generic;
using Intel.Manageability.Exceptions;


namespace Intel.Manageability.RemoteAccess
{
    /// <summary>
    /// Base class defining common trigger attributes
    /// </summary>
    public class Trigger
    {

        private uint _tunnelLifeTime;
        public uint TunnelLifeTime
        {
            get
            {
                return _tunnelLifeTime;
            }
            internal set
            {
                // lease duration expected in SECONDS
                if ((value >= 0) && (value <= 0xffffffff / 60))
                {
                    _tunnelLifeTime = value;
                }
                else
                {
                    throw new ManageabilityIllegalInputException("Tunnel life time must be greater - equal to 0 and less than " +
                                                                 0xffffffff/60);
                }
            }
        }

        /// <summary>
        /// The type of this trigger
        /// </summary>
        public TriggerType TriggerType { get; internal set; }

        /// <summary>
        /// List holding the MPS addresses to connect with this specified trigger. the RemoteAccessService.InitiateCIRA() method 
        /// will override this list
        /// </summary>
        public List<string> MPServersAddress { get; internal set; }

        /// <summary>
        /// init specific members
        /// </summary>
        /// <param name="tunnelLifeTime"></param>
        /// <param name="triggerType"></param>
        internal Trigger(uint tunnelLifeTime, TriggerType triggerType)
        {
            TunnelLifeTime = tunnelLifeTime;
            TriggerType = triggerType;
            // This starts with two null slots, so the list holds two entries even when no MPS has
            // been assigned.
            MPServersAddress = new List<string> { null, null };
        }
    }

    /// <summary>
    /// Defines a trigger for CIRA initiating based on alert from the network using the MPS server specified by the trigger (
    /// or overrided by InitiateCIRA method)
    /// </summary>
    public class AlertTrigger : Trigger
    {
        public AlertTrigger(uint tunnelLifeTime)
            : base(tunnelLifeTime, TriggerType.Alert)
        {

        }
    }

    /// <summary>
    /// Defines a periodic trigger with set daily hour twice a day (interval between two timestamps)
    /// </summary>
    public class PeriodicTrigger : Trigger
    {
        /// <summary>
        /// Can be either daily interval or time span interval and cannot be both - per AMT implementation
        /// </summary>
        public DailyInterval? DailyInterval { get; internal set; }
        /// <summary>
        /// Can be either daily interval or time span interval and cannot be both - per AMT implementation
        /// </summary>
        public TimeSpan? PeriodicInterval { get; internal set; }

        /// <summary>
        /// Specify daily periodic interval trigger for pulling config script from the MPS using remote agent
        /// </summary>
        /// <param name="tunnelLifeTime">time span to maintain the tunnel open to execute the pull -expected in seconds</param>
        /// <param name="dailyInterval">the daily interval to pull the config script from MPS</param>
        public PeriodicTrigger(uint tunnelLifeTime, DailyInterval dailyInterval)
            : base(tunnelLifeTime, TriggerType.Periodic)
        {
            DailyInterval = dailyInterval;
            // Only one interval is set at a time, and the other is cleared to null. The two cannot
            // be used together.
            PeriodicInterval = null;
        }

        /// <summary>
        /// Specify daily periodic interval trigger for pulling config script from the MPS using remote agent
        /// </summary>
        /// <param name="tunnelLifeTime">time span to maintain the tunnel open to execute the pull -expected in seconds</param>
        /// <param name="timeSpan">the time interval between connection establishment to the MPS and the next connection establishment</param>
        public PeriodicTrigger(uint tunnelLifeTime, TimeSpan timeSpan)
            : base(tunnelLifeTime, TriggerType.Periodic)
        {
            PeriodicInterval = timeSpan;
            // The TimeSpan is stored without checks, so zero or negative spans are not rejected
            // here.
            DailyInterval = null;
        }
    }

    /// <summary>
    /// Specifies a trigger which based on user initiation - assumption is AMT will prompt user for connection
    /// between MPS and AMT platform
    /// </summary>
    public class UserInitiatedTrigger : Trigger
    {
        /// <summary>
        /// The User initiated permission
        /// </summary>
        public UserInitiatedPermission UserInitiatedPermission { get; internal set; }
        /// <summary>
        /// Define the trigger members
        /// </summary>
        /// <param name="tunnelLifeTime">The tunnel lifetime expected to be alive</param>
        /// <param name="userInitiatedPermission">The user initiated permission</param>
        public UserInitiatedTrigger(uint tunnelLifeTime, UserInitiatedPermission userInitiatedPermission)
            : base(tunnelLifeTime, TriggerType.UserInitiated)
        {
            UserInitiatedPermission = userInitiatedPermission;
        }
    }

}
