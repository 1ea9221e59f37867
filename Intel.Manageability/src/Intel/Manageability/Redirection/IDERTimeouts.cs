using System;
using System.Runtime.InteropServices;
using Intel.Manageability.Exceptions;

namespace Intel.Manageability.Redirection
{
    /// <summary>
    /// Configures the IDE-R session timeouts. 
    /// </summary>
    /// <remarks>these values control
    /// communications on the TCP channel for the IDE-R session;
    /// use the default set for "normal" protocol operation.
    /// </remarks>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("3358EBD2-6D2C-42bb-809D-605D910E5AB1")]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    public class IDERTimeouts
    {
        /// <summary>
        /// Receive timeout default value (10000)
        /// </summary>
        private const UInt16 DefaultRxTimeout = 0x2710;
        /// <summary>
        /// Transmit timeout default value 10s of ms ( 0 ms )
        /// </summary>
        private const UInt16 DefaultTxTimeout = 0x0000;
        /// <summary>
        /// Heart beat timeout default value (10s of ms ) (5 seconds)
        /// </summary>
        private const UInt16 DefaultHBTimeout = 0x1388;

        UInt16 _rxTimeout;
        UInt16 _txTimeout;
        UInt16 _hbTimeout;

		/// <summary>
		/// Constructs the IDERTimeouts object with the default timeout values
		/// </summary>
		public IDERTimeouts()
		{
			// The constructor goes through the property setters. The default RxTimeout of 10000 is
			// exactly the smallest value the setter allows.
			RxTimeout = DefaultRxTimeout;
			TxTimeout = DefaultTxTimeout;
			HBTimeout = DefaultHBTimeout;
        }
        
        /// <summary>
        /// Receive Timeout
        /// Recieve an IDE-R packet in response to a command for this time (in 10s milliseconds) 
        /// before timing out and violently exiting
        /// The default value is 10000 or 10 seconds
        /// Acceptable values: 10000-65535
        /// </summary>
        public UInt16 RxTimeout 
        {
            get { return _rxTimeout; }
            set
            {
                // The minimum is DefaultRxTimeout, so changing that constant also changes which
                // values are accepted.
                if (value > UInt16.MaxValue || value < IDERTimeouts.DefaultRxTimeout)
                {
                    throw new ManageabilityException("Invalid parameter, RxTimeout must be between 10000 to 65535");
                }
                _rxTimeout = value; 
            }
        }
        /// <summary>
        /// Transmit Timeout
        /// Wait for this many 10s of miliseconds for transmit packet to finish sending
        /// This is a max wait time it does not mean that it will take this long, it could be a shorter wait
        /// On the same note, it is not guaranteed that it will wait this long
        /// The default value is 0
        /// Acceptable values: 0-65535
        /// </summary>
        public UInt16 TxTimeout
        {
            get { return _txTimeout; }
            set
            {
                if (value > UInt16.MaxValue || value < UInt16.MinValue)
                {
                    throw new ManageabilityException("Invalid parameter, TxTimeout must be between 0 to 65535");
                }
                _txTimeout = value; 
            }
        }
        /// <summary>
        /// Heart beat Timeout
        /// Time in 10s of ms between heartbeats, if random IDE-R packets are being sent this delay is reset
        /// But if there are no packets being sent, the heartbeat mechanism requires a ping be sent to verify
        /// that the peer (BIOS/OS/agent) is still there, it does this in intervals specified here
        /// Acceptable values: 0-65535 (0 to 655350 ms). Default: 0x1388 (5000 ms or 5 seconds)
        /// </summary>
        public UInt16 HBTimeout
        {
            get { return _hbTimeout; }
            set 
            {
                if (value > UInt16.MaxValue || value < UInt16.MinValue)
                {
                    throw new ManageabilityException("Invalid parameter, HBTimeout must be between 0 to 65535");
                }
                _hbTimeout = value; 
            }
        }
    }
}
