using System.Runtime.InteropServices;

namespace Intel.Manageability.Power
{
    /// <summary>
    /// Interface for the Power API functions.  
    /// </summary>
    [GuidAttribute("45F9E99E-D8E7-487f-882D-882CD06191F7")]
    [InterfaceType( ComInterfaceType.InterfaceIsDual )]
    [ComVisible( true )]
    public interface IPower
    {
        /// <summary>
        /// Gets a PowerState value that represents the current state of the system.
        /// </summary>
        PowerState CurrentPowerState
        { get; }

        /// <summary>
        /// Powers up the system.
        /// </summary>
        void Powerup();
        
        /// <summary>
        /// Powers down the system.
        /// </summary>
        void PowerDown();
        
        /// <summary>
        /// Resets the system.
        /// </summary>
        void Reset();

        /// <summary>
        /// Recycles the power state of the system.
        /// </summary>
        void PowerCycle();

        /// <summary>
        /// Puts the system to sleep.
        /// </summary>
        void Sleep();
        
        /// <summary>
        /// Puts the system into a hibernation mode.
        /// </summary>
        void Hibernate();
        
        /// <summary>
        /// A shutdown request of the remote system via AMT’s initiated by the remote console and executed by the local OS.
        /// </summary>
        void GracefulShutDown();
        
        /// <summary>
        /// A reset request of the remote system via AMT’s initiated by the remote console and executed by the local OS.
        /// </summary>
        void GracefulReset();

        /// <summary>
        /// In AMT 6.0 and later versions, the system is immediately put into a halted state. No register values or memory 
        /// content are preserved, and no log entries are generated. However, the system can exit the halt state via a 
        /// subsequent POWER_ON request or a debugger NMI request.
        /// </summary>
        void NMI();

        /// <summary>
        /// Gets the allowed transitions for the specified power state.
        /// </summary>
        /// <param name="currentState">The Power State of the system.</param>
        /// <param name="transitions">OUT compound Power Transitions array object.</param>
        void AllowedTransitions(PowerState currentState, out PowerTransition[] transitions);

        /// <summary>
        /// Gets the allowed transitions for the the system current power state.
        /// </summary>
        /// <param name="transitions">OUT compound Power Transitions array object.</param>
        void AllowedTransitionsFromCurrentState(out PowerTransition[] transitions);
    }
}
