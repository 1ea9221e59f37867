using System;
using System.Runtime.InteropServices;
using Intel.Manageability.Exceptions;
namespace Intel.Manageability.Redirection
{
    /// <summary>
    /// Although the SOL timeouts are configurable at the controller or OS level,
    /// as of today they will always be default values.
    /// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	[System.Runtime.InteropServices.Guid("79129D7C-40A1-4dca-8175-5E07A884A241")]
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    public class SOLTimeouts
    {
        /// <summary>
        /// All values are in units of 10 ms according to the property docs, so 0x0064 is 100 (1000
        /// ms), 0x1388 is 5000 and 0x2710 is 10000.
        /// </summary>
        private const UInt16 DefaultTxOverTimeout = 0x0000;
        private const UInt16 DefaultTxBufTimeout = 0x0064;
        private const UInt16 DefaultHBInterval = 0x1388;
        private const UInt16 DefaultFifoRxFlushTimeout = 0x0064;
        private const UInt16 DefaultRxTimeout = 0x2710;

        UInt16 _txOverTimeout;
        UInt16 _txBufTimeout;
        UInt16 _hbInterval;
        UInt16 _fifoRxFlushTimeout;
        UInt16 _rxTimeout;

        /// <summary>
        /// Constructs the object with default timeout values
        /// </summary>
        public SOLTimeouts()
        {
            TxOverTimeout = DefaultTxOverTimeout;
            TxBufTimeout = DefaultTxBufTimeout;
            HBInterval = DefaultHBInterval;
            FifoRxFlushTimeout = DefaultFifoRxFlushTimeout;
            RxTimeout = DefaultRxTimeout;
        }

        /// <summary>
        /// Transmit overflow timeout.  This is the number of milliseconds that
        /// BIOS or OS waits before it discards a partial packet if no new data
        /// arrives.  A zero value indicates to BIOS or OS that a partial packet
        /// will not be accepted and the data is sent without delay.
        /// Acceptable values: 0-65535. Default: 0x0000 (0 ms)
        /// </summary>
        public UInt16 TxOverTimeout
        {
            get { return _txOverTimeout; }
            set
            {
                // A UInt16 cannot fall outside 0 to 65535, so this check never throws. The same
                // applies to the other 0–65535 setters.
                if (value > UInt16.MaxValue || value < UInt16.MinValue)
                {
                    throw new ManageabilityException("Invalid parameter, TxOverTimeout must be between 0 to 65535");
                }
                _txOverTimeout = value;
            }
        }
        /// <summary>
        /// Transmit Buffer Time-Out, in 10s of ms, this is how long you should wait till you are sure your packet was sent
        /// This instructs the device to keep trying for this long so that the packet gets sent; The time is not expected to 
        /// take this long, it is just a max time it can use to keep trying to send the packet
        /// Acceptable values: 0-65535. Default: 0X0064 (100 ms)
        /// </summary>
        public UInt16 TxBufTimeout
        {
            get { return _txBufTimeout; }
            set
            {
                if (value > UInt16.MaxValue || value < UInt16.MinValue)
                {
                    throw new ManageabilityException("Invalid parameter, TxBufTimeout must be between 0 to 65535");
                }
                _txBufTimeout = value;
            }
        }

        /// <summary>
        /// The time in 10s of ms that indicates how often connectivity between session peers should be verified.  Value of 0x0000 disables 
        /// connectivity verification
        /// Acceptable values: 0-65535 (0 to 655350 ms). Default: 0x1388 (5000 ms or 5 seconds)
        /// </summary>
        public UInt16 HBInterval
        {
            get { return _hbInterval; }
            set
            {
                if (value > UInt16.MaxValue || value < UInt16.MinValue)
                {
                    throw new ManageabilityException("Invalid parameter, HBInterval must be between 0 to 65535");
                }
                _hbInterval = value;
            }
        }

        /// <summary>
        /// Flush FIFO Rx timeout is number of time in 10s of milliseconds that a peer waits before assuming 
        /// that all data has arrived without disruption
        /// Acceptable values: 0-65535 (0 to 655350 ms). Default: 0x0064 (100 ms)
        /// </summary>
        public UInt16 FifoRxFlushTimeout
        {
            get { return _fifoRxFlushTimeout; }
            set
            {
                if (value > UInt16.MaxValue || value < UInt16.MinValue)
                {
                    throw new ManageabilityException("Invalid parameter, FifoRxFlushTimeout must be between 0 to 65535");
                }
                _fifoRxFlushTimeout = value;
            }
        }
        /// <summary>
        /// Time in 10s of ms that receipt of specific data is requested by a peer, if data has not been receive the peer should request it again.
        /// In the case of SOL receiving peer (AMT) is responsible for the timeout and requesting specific data.
        /// Acceptable values: 10000-65535. Default: 0x2710 (10,000 ms or 10 seconds)
        /// </summary>
        public UInt16 RxTimeout
        {
            get { return _rxTimeout; }
            set
            {
                // The lower bound is the default, 10000 (0x2710). Any value below it throws.
                if (value > UInt16.MaxValue || value < SOLTimeouts.DefaultRxTimeout)
                {
                    throw new ManageabilityException("Invalid parameter, RxTimeout must be between 10000 to 65535");
                }
                _rxTimeout = value;
            }
        }
    }
}
