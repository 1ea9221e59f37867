namespace Intel.Manageability.Power
{
    internal interface IPowerInternal
    {
        /// <summary>
        /// Get the Power state of the system.
        /// </summary>
        void GetSystemPowerState(out PowerState state);

        /// <summary>
        /// Applies power transition to the system.
        /// </summary>
        /// <param name="transition">PowerTransition.</param>
        void ApplyPowerTransition(PowerTransition transition);

        /// <summary>
        /// Get an array of power transitions that are allowed according to the SUT's operational context
        /// </summary>
        /// <returns> Array of power transitions</returns>
        PowerTransition[] GetAvailableRequestedPowerStates();
    }
}
