/*
 * Serves power queries and transitions for an AMT device by delegating to a power realm chosen
 * once from the firmware version. It adds a guard against cutting power while a redirection
 * session is active. PowerDown and PowerCycle throw if IDE-R or SOL reports a live connection, SOL
 * reports available data, or a supported KVM session is open. AllowedTransitions removes the same
 * power-off transitions from its list under those conditions. Powerup and Reset are passed through
 * without that check.
 */
using System;
using System.Collections.Generic;
using Intel.Manageability.Power;
using Intel.Manageability.Exceptions;
using Intel.Manageability.ErrorCodes;
using Intel.Manageability.Redirection;
using Intel.Manageability.Cim.Typed;

using Intel.Manageability.InternalSPI.Realms;
using Intel.Manageability.EOI;
using Intel.Manageability.CimFrameworkSPIImpl;
namespace Intel.Manageability.Impl
{
    internal class PowerImpl : BaseImpl
    {
        string version;
        private IPowerRealm _power;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="context">Represent The context of AMT remote device</param>
        internal PowerImpl(AMTInstanceManager context) : base(context) { }

        #region Private Helper Functions


        /// <summary>
        /// Chosen on first access and then reused. Version 3.2 or later (e.g. 3.2 or 4.0) gets
        /// CimPowerImpl, and anything earlier (e.g. 3.1 or 2.6) gets EOIPowerImpl.
        /// </summary>
        protected IPowerRealm Power
        {
            get
            {
                if (_power == null)
                {
                    if (AMTInstance.MajorVersion > 3 || (AMTInstance.MajorVersion == 3 && AMTInstance.MinorVersion >= 2))
                    {
                        _power = new CimPowerImpl(AMTInstance);
                    }
                    else
                    {
                        _power = new EOIPowerImpl(AMTInstance);
                    }
                }
                return _power;
            }
        }

        #endregion
        #region IPower Members


        /// <summary>
        /// Get the Current Power state
        /// </summary>
        /// <returns>Power State</returns>
        public PowerState CurrentPowerState
        {
            get
            {
                PowerState powerState;
                    
                // Asked of the realm on every read; the state itself is not cached.
                Power.GetSystemPowerState(out powerState);
                return powerState;
            }
        }
        private static string EX_POWER_ERROR = "Requested operation is not allowed in AMT system's current state.";

        /// <summary>
        /// Power up the device
        /// </summary>
        public void Powerup()
        {
            Power.ApplyPowerTransition(PowerTransition.PowerUp);
        }

        /// <summary>
        /// Power down the device
        /// </summary>
        public void PowerDown()
        {
            var sessionState = (SOLState)AMTInstance.RedirectionSOL.CurrentSessionState;
        
            // KVMSetup is queried only when the device lists KVM among its supported features,
            // because the && stops before the call otherwise.
            if ((AMTInstance.RedirectionIDER.CurrentSessionState == IDERState.ConnectionAlive) ||
                (AMTInstance.RedirectionSOL.CurrentSessionState == SOLState.ConnectionAlive) ||
                sessionState == SOLState.DataAvailable ||
                (AMTInstance.SupportedFeatures.Contains(AMTFeatures.KVM) && AMTInstance.KVMSetup.GetCurrentSessionState() == Intel.Manageability.KVM.KVMSessionState.Open))
            {
                throw new ManageabilityException("Power cycle or power down commands are invalid if there is an active redirection session (SOL, IDE-R or KVM)");
            }
            Power.ApplyPowerTransition(PowerTransition.PowerDown);
        }

        /// <summary>
        /// Reset the device
        /// default poweron if flow is shut down
        /// </summary>
        public void Reset()
        {
            Power.ApplyPowerTransition(PowerTransition.Reset);
        }

        /// <summary>
        /// Power cycle the device
        /// </summary>
        public void PowerCycle()
        {
            var sessionState = (SOLState)AMTInstance.RedirectionSOL.CurrentSessionState;

            if ((AMTInstance.RedirectionIDER.CurrentSessionState == IDERState.ConnectionAlive) ||
                (AMTInstance.RedirectionSOL.CurrentSessionState == SOLState.ConnectionAlive) ||
                sessionState == SOLState.DataAvailable ||
                (AMTInstance.SupportedFeatures.Contains(AMTFeatures.KVM) && AMTInstance.KVMSetup.GetCurrentSessionState() == Intel.Manageability.KVM.KVMSessionState.Open))
            {
                throw new ManageabilityException("Power cycle or power down commands are invalid if there is an active redirection session (SOL, IDE-R or KVM)");
            }
            // Reached only after the same session check as PowerDown, so a cycle is refused under
            // the same conditions.
            Power.ApplyPowerTransition(PowerTransition.PowerCycle);
        }

        /// <summary>
        /// Get the Power Control Capabilities
        /// </summary>
        public void AllowedTransitions(PowerState currentState, out PowerTransition[] transitions)
        {
            // The realm's list is fetched first and filtered afterwards; when no session is active
            // it is returned exactly as the realm gave it.
            Power.AllowedTransitions(currentState, out transitions);
            var sessionState = (SOLState)AMTInstance.RedirectionSOL.CurrentSessionState;

            if ((AMTInstance.RedirectionIDER.CurrentSessionState == IDERState.ConnectionAlive) ||
                (AMTInstance.RedirectionSOL.CurrentSessionState == SOLState.ConnectionAlive) ||
                sessionState == SOLState.DataAvailable ||
                (AMTInstance.SupportedFeatures.Contains(AMTFeatures.KVM) && AMTInstance.KVMSetup.GetCurrentSessionState() == Intel.Manageability.KVM.KVMSessionState.Open))
            {
                var t = new List<PowerTransition>(transitions);
                // List.Remove drops only the first match of each value. For example, [PowerUp,
                // PowerDown, Reset, PowerCycle] becomes [PowerUp, Reset].
                t.Remove(PowerTransition.PowerCycle);
                t.Remove(PowerTransition.PowerDown);
                t.Remove(PowerTransition.PowerDownPowerUp);
                transitions = new PowerTransition[t.Count];
                t.CopyTo(transitions, 0);
            }
        }

        public void AllowedTransitionsFromCurrentState(out PowerTransition[] transitions)
        {
            // Reads the power state from the device, then applies the same session filtering as
            // AllowedTransitions.
            AllowedTransitions(this.CurrentPowerState, out transitions);
        }
        #endregion
    }
}
