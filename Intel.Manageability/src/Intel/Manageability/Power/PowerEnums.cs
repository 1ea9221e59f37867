using System.Runtime.InteropServices;

namespace Intel.Manageability.Power
{
    /// <summary>
    /// Represents the failures of the Power component.
    /// </summary>
    public enum PowerFailure
    {
        GeneralError,
        NotAllowedInCurrentState,
        NotSupported,
        LMSNotRunning
    }

    /// <summary>
    /// Represents the current power state of the system. 
    /// </summary>
    [ComVisible( true )]
    public enum PowerState
    {
        /// <summary>
        /// The system’s current state is unknown.
        /// </summary>
        Unknown = 0,
        
        /// <summary>
        /// The system is On.
        /// </summary>
        On=1,

        /// <summary>
        /// The system is On.
        /// </summary>
        S0=1,
        
        /// <summary>
        /// The system is off and in suspend state.
        /// </summary>
        StandBy=2,

        /// <summary>
        /// The system is off and in suspend state.
        /// </summary>
        S3=2,

        /// <summary>
        /// The system is in hibernation.
        /// </summary>
        Hibernate=3,

        /// <summary>
        /// The system is in hibernation.
        /// </summary>
        S4=3,

        /// <summary>
        /// The system is opreated  in hardware-specific Off State.
        /// </summary>
        Off=4,

        /// <summary>
        /// The system is opreated  in hardware-specific Off State.
        /// </summary>
        S5=4,

        /// <summary>
        /// The power state is unexpected.
        /// </summary>
        Unexpected=5  
    };

    /// <summary>
    /// Represents the system’s power state that is requested to transition from one power state to another.
    /// </summary>
    [ComVisible( true )]
    public enum PowerTransition
    {
        /// <summary>
        /// Special value representing the current power state.
        /// </summary>
        None = 0,

        /// <summary>
        /// From G2 or from User selection, put the SUT into the S0 state (system is off), executing all boot-related activities.
        /// In S5,this request shall perform a cold boot.
        /// In S3 or S-on_idle, this request shall perform a resume to full on.
        /// In S4, this request shall perform a hiberboot.
        /// If the request is invalid given the current operational context,then this request shall be ignored.
        /// If the request is valid, the XML API and AMT initiated paths will return 
        /// an acceptance/completion code reflecting that the request has been accepted for processing.
        /// </summary>
        PowerUp = 2,

        /// <summary>
        /// The SUT will be transitioned to the S3 state via QST.
        /// </summary>
        Sleep = 4,

        /// <summary>
        /// If the SUT is in the S0 state, it shall be placed in the G2/S5 state (full off, requiring a restart), and then put into the S0 state,
        /// executing all boot related activities.
        /// If the SUT is in another state (as per _PMI.PowerState),then
        /// a PowerUp request is performed, followed by a RequestPowerStateChange (PowerDown). PowerDown is implemented via an acpi_event.In the 
        /// case.
        /// However, if PowerDown transition fails, (e.g. if AMT timeouts waiting for an ACK), AMT will revert to the origininal power state.
        /// </summary>
        PowerCycle = 5,

        /// <summary>
        /// The SUT will be transitioned to the S4 state via QST.
        /// Note this is not applicable if S4-support.HibernateSupported==FALSE or S4_BIOS_V2B_NotSupported==true.
        /// </summary>
        Hibernate = 7,
        
        /// <summary>
        /// If the SUT is in the S0 (On) state, it will be transitioned to the S5 state via an ACPI event. If through a subsequent boot the system
        /// system returns to the S0 state, the power request will remain in effect until addressed by an AMT aware agent.
        /// If the SUT is in any other power state, then the Intel AMT Power Policy becomes operant and determines the SUT’s response to the 
        /// Intel ME request for an immediate power down. A given OEM may support a completely different power sequence for this case.
        /// </summary>
        PowerDown = 8,

        /// <summary>
        /// If the system is in the S0 (On) state the power will be turned off and then back on without going through an orderly O/S shutdown.
        /// This request will be ignored if the system is in any other power state.
        /// </summary>
        Reset = 10,

        /// <summary>
        /// In AMT 6.0 and later versions, the system is immediately put into a halted state. No register values or memory 
        /// content are preserved, and no log entries are generated. However, the system can exit the halt state via a 
        /// subsequent POWER_ON request or a debugger NMI request.
        /// </summary>
        NMI = 11,

        /// <summary>
        /// Place the system in an S5 state, usually called “Soft Off”. This equates to users holding the power button to turn the system off.
        /// </summary>
        GracefulOff = 12,
        
        /// <summary>
        /// If the system is in the S0 (On) state, the system will be placed into an S5 state (Soft Off) and then back on, permitting orderly O/S shutdown. 
        /// This request will be ignored if the system is in any other power state.
        /// </summary>
        GracefulReset = 14,

        /// <summary>
        /// If the system is in the S0 (On) state, the system will be orderly turned off. When using this option, any acknowledgment of request completion 
        /// indicates the request was received, not that it was actually successful.
        /// </summary>
        PowerDownPowerUp = 17
    };

    /// <summary>
    /// Represents the different Power control commands options
    /// </summary>
    public enum RemoteControlCommand
    {
        /// <summary>
        /// Resets the system
        /// </summary>
        Reset               = 16,
        
        /// <summary>
        /// Powers up the system
        /// </summary>
        PowerUp             = 17,
        
        /// <summary>
        /// Powers down the system
        /// </summary>
        PowerDown           = 18,
        
        /// <summary>
        /// Power cycles the system
        /// </summary>
        PowerCycleReset     = 19,
        
        /// <summary>
        /// Sends BootOptions to the system
        /// </summary>
        SetBootOptions      = 33
    }
}
