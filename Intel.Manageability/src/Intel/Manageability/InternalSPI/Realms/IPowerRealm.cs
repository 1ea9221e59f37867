using Intel.Manageability.Power;

namespace Intel.Manageability.InternalSPI.Realms
{
    internal interface IPowerRealm : IRealm
    {
        /// <summary>
        /// get the current system power meter state
        /// </summary>
        void GetSystemPowerState(out PowerState state);

        /// <summary>
        /// get a list of power transition the system can perform in the current power state
        /// </summary>
        void AllowedTransitions(PowerState currentState, out PowerTransition[] transitions);

        /// <summary>
        /// perform a power transition to the chosen state
        /// </summary>
        void ApplyPowerTransition(PowerTransition transition);
    }
}
