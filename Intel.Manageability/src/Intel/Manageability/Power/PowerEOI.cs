/*
 * Reads and changes a managed machine's power state through a SOAP remote-control service, and
 * lists the power transitions its current state permits. The service client is built lazily from
 * the connection info on first use and released by Dispose. Power-up, reset and power-cycle
 * requests send the boot settings pending on the boot control manager and then zero them, while
 * power-down sends none. A nonzero reply becomes a PowerManagabilityException whose failure kind
 * depends on whether the power manager allows that transition now.
 */
using System;
using System.Management;
using Intel.Manageability.Impl;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
using Intel.Manageability.BootControl;

namespace Intel.Manageability.Power
{
    internal class PowerEOI : IPowerInternal, IDisposable
    {
        #region Members
        /// <summary>
        /// Built as "major.minor" (major 6 and minor 2 give "6.2") and passed to AllowedTransitions
        /// along with the current state.
        /// </summary>
        private String version;
        private AMTInstanceManager amt;
        /// <summary>
        /// Captured once at construction and reported as the machine in every exception raised
        /// here.
        /// </summary>
        private String machineAddress;
        private RemoteControlInterface.RemoteControlService _remoteControlService;
        private bool _disposed;

        public PowerEOI(AMTInstanceManager amtInstanceManager)
        {
            amt = amtInstanceManager;
            version = amt.MajorVersion + "." + amt.MinorVersion;
            machineAddress = amt.ConnectionInfoEX.Host;
        }
        #endregion

        #region Properties
        public RemoteControlInterface.RemoteControlService remoteControlService
        {
            get
            {
                // Created and initialised on first access only. A null set through the setter
                // makes the next read build a fresh client, and Dispose releases whichever
                // instance the field holds at that time.
                if (_remoteControlService == null)
                {
                    _remoteControlService = new RemoteControlInterface.RemoteControlService();
                    HLAPI.General.SOAPConnection.SOAPServiceInit(_remoteControlService, amt.ConnectionInfoEX);
                }
                return _remoteControlService;
            }
            set
            {
                _remoteControlService = value;
            }
        }
#endregion

        #region Methods

        public void GetSystemPowerState(out PowerState state)
        {
            try
            {
                uint powerState;
                remoteControlService.GetSystemPowerState(out powerState);
                // The power state is in the lower 4 bits: 0 gives On, 3 S3, 4 Hibernate, 5 Off,
                // and every other value gives Unexpected.
                uint index = powerState & 0xF;
                // The mask keeps values 0 to 15, but the table has only 15 entries, so 15 fails
                // the bounds check and yields Unexpected. For example, a raw reply of 0x23 masks
                // to 3 and gives S3.
                state = (index < PowerStatetable.Length) ? PowerStatetable[index] : PowerState.Unexpected;
            }
            catch (Exception e)
            {
                // Failures from the service call or from lazy client setup are reported as
                // GeneralError, with the original exception kept as the inner exception.
                throw new PowerManagabilityException("Could not obtain power state for " + machineAddress, "GetSystemPowerState", machineAddress, PowerFailure.GeneralError, "",
                    e);
            }
        }

        public void ApplyPowerTransition(PowerTransition transition)
        {
            try
            {
                UInt32 intelReturn = 0;
                // If BootControl is not a BootControlManager, this cast throws, and the general
                // catch below reports that as GeneralError.
                BootControlManager BCM = (BootControlManager) amt.BootControl;

                //Sending special command for 1 time use and clear
                switch (transition)
                {
                    case PowerTransition.PowerUp:
                        // Sends the pending special command, its parameters, the boot options and
                        // the OEM parameter, each paired with a true flag.
                        intelReturn = remoteControlService.RemoteControl(17, 343, BCM.specialCommand, true,
                            BCM.specialCommandParameters, true, BCM.bootOptions, true, BCM.oemParam, true);
                        // Clearing runs only after the call returns, so if the call throws, the
                        // settings remain pending for the next transition.
                        BCM.specialCommand = 0;
                        BCM.specialCommandParameters = BCM.bootOptions = BCM.oemParam = (UInt16)0;
                        break;
                    case PowerTransition.PowerDown:
                        // Sends zeros with false flags and leaves the pending boot settings
                        // untouched.
                        intelReturn = remoteControlService.RemoteControl(18, 343, 0, false, 0, false, 0, false, 0,
                            false);
                        break;
                    case PowerTransition.Reset:
                        intelReturn = remoteControlService.RemoteControl(16, 343, BCM.specialCommand, true,
                            BCM.specialCommandParameters, true, BCM.bootOptions, true, BCM.oemParam, true);
                        BCM.specialCommand = 0;
                        BCM.specialCommandParameters = BCM.bootOptions = BCM.oemParam = (UInt16)0;
                        break;
                    case PowerTransition.PowerCycle:
                        intelReturn = remoteControlService.RemoteControl(19, 343, BCM.specialCommand, true,
                            BCM.specialCommandParameters, true, BCM.bootOptions, true, BCM.oemParam, true);
                        BCM.specialCommand = 0;
                        BCM.specialCommandParameters = BCM.bootOptions = BCM.oemParam = (UInt16)0;
                        break;
                }


                if (intelReturn != 0)
                {
                    // The allowed-command check runs only after a failed reply, and it decides
                    // between NotAllowedInCurrentState and GeneralError.
                    if (!((PowerManager) amt.Power).IsCommandAllowed(transition))
                    {
                        throw new PowerManagabilityException(
                            "Requested operation is not allowed in AMT system's current state.", "ApplyPowerTransition",
                            machineAddress, PowerFailure.NotAllowedInCurrentState, "");
                    }
                    else
                    {
                        throw new PowerManagabilityException(
                            String.Format("Fail to perform power transition: {0}.", transition), "ApplyPowerTransition",
                            machineAddress, PowerFailure.GeneralError, "");
                    }
                }
            }
            catch (PowerManagabilityException pe)
            {
                // Rethrows exceptions of this type, including the two above, tagged with this
                // method name. The origin, failure kind, tip and inner exception are kept.
                throw new PowerManagabilityException(pe.Message, "ApplyPowerTransition", pe.MachineOrigin, pe.Failure,
                    pe.Tip, pe.InnerException);
            }
            catch (Exception e)
            {
                // Any other exception keeps only its message and is reported as GeneralError.
                throw new PowerManagabilityException(e.Message, "ApplyPowerTransition", machineAddress,
                    PowerFailure.GeneralError, "");
            }
        }

        public PowerTransition[] GetAvailableRequestedPowerStates()
        {
            PowerState state;
            PowerTransition[] transitions;
            // The state is read first, so a failed read propagates as the exception from
            // GetSystemPowerState, and no transition list is returned.
            GetSystemPowerState(out state);
            HLAPI.Implementation.PowerCommonImpl.AllowedTransitions(state, out transitions, version);
            return transitions;
        }
        #endregion

        #region Disposing
        protected virtual void Dispose(bool disposing)
        {
            // A second call does nothing, so an instance can be disposed safely more than once.
            if (_disposed)
                return;

            // With disposing false, nothing is released, but the instance is still marked as
            // disposed.
            if (disposing)
            {
                // Get rid of managed resources
                if (_remoteControlService != null)
                    _remoteControlService.Dispose();
            }

            _disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Holds 15 entries, which cover the masked indexes 0 to 14.
        /// </summary>
        private static PowerState[] PowerStatetable =
        {
            PowerState.On,
            PowerState.Unexpected,
            PowerState.Unexpected,
            PowerState.S3,
            PowerState.Hibernate,
            PowerState.Off,
            PowerState.Unexpected,
            PowerState.Unexpected,
            PowerState.Unexpected,
            PowerState.Unexpected,
            PowerState.Unexpected,
            PowerState.Unexpected,
            PowerState.Unexpected,
            PowerState.Unexpected,
            PowerState.Unexpected
        };
#endregion
    }
}
