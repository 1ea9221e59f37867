/*
 * Controls and reads the managed machine's power through the SOAP remote control service of Intel
 * AMT firmware. The constructor prepares the service proxy and records the host, the firmware
 * version and the AMT instance. GetSystemPowerState maps the firmware's state word through
 * PowerStatetable. ApplyPowerTransition sends a remote control command; for power up, reset and
 * power cycle it also sends the boot settings stored on the instance's BootControlManager and then
 * clears them. When a command returns nonzero, IsCommandAllowed re-reads the power state and
 * checks it against PowerCommonImpl's allowed transitions to choose the error message.
 */
using System;
using Intel.Manageability.InternalSPI.Realms;
using RemoteControlInterface;
using Intel.Manageability.Exceptions;
using Intel.Manageability.Power;
using HLAPI.Implementation;
using Intel.Manageability.Impl;
using Intel.Manageability.CimFrameworkSPIImpl;

namespace Intel.Manageability.EOI
{
/// <summary>
/// Class for power state control operations using AMT Web Service Interface (RemoteControl Service)
/// </summary>   
    internal class EOIPowerImpl : IPowerRealm
    {
        /// <summary>
        /// SOAP proxy set up once in the constructor and used by every call to the device.
        /// </summary>
        private RemoteControlService remoteControlService;
        /// <summary>
        /// Host name, used only to name the machine in error messages.
        /// </summary>
        private string host;
        /// <summary>
        /// Firmware version as "major.minor" text, for example major 3 and minor 0 give "3.0";
        /// PowerCommonImpl uses it to decide the allowed transitions.
        /// </summary>
        private string version;
        /// <summary>
        /// The AMT instance; its BootControl, cast to BootControlManager, holds the boot settings
        /// that ApplyPowerTransition sends and clears.
        /// </summary>
        private IAMTInstance amt;
       
        /// <summary>
        /// Initialize the EOIPowerImpl with an AMTConnection to AMT's WSManager.
        /// </summary>
        /// <param name="context"></param>
        public EOIPowerImpl(AMTInstanceManager context)
        {
            host = context.WsManClient.Connection.Host;
            remoteControlService = new RemoteControlService();
            // Configures the proxy with the instance's connection info before any remote call is
            // made.
            HLAPI.General.SOAPConnection.SOAPServiceInit(remoteControlService, context.ConnectionInfoEX);
            version = context.MajorVersion + "." + context.MinorVersion;
            amt = context;
        }

        /// <summary>
        /// Gets the system power state
        /// </summary>
        /// <param name="state"></param> 
        public void GetSystemPowerState(out PowerState state)
        {
            try
            {
                uint stateWord = 0;
                remoteControlService.GetSystemPowerState(out stateWord);
                // Only the low four bits carry the state; for example a state word of 0x25 gives
                // index 5, which maps to Off.
                uint index = stateWord & 0xF;
                // The table has entries for 0 to 14, so index 15 falls outside it and becomes
                // Unexpected.
                state = (index < PowerStatetable.Length) ? PowerStatetable[index] : PowerState.Unexpected;
            }
            catch (Exception e)
            {
                // Any failure, including one from the SOAP call, reaches the caller as
                // ManageabilityException, with the host in the message and the cause as inner
                // exception.
                throw new ManageabilityException("Could not obtain power state for " + host, e);
            }
        }

        /// <summary>
        /// Command numbers sent to RemoteControl; the members after Reset count up implicitly, so
        /// PowerUp is 17, PowerDown 18 and PowerCycleReset 19.
        /// </summary>
        private enum RemoteControlCommand
        {
            Reset = 16,
            PowerUp,
            PowerDown,
            PowerCycleReset,
            SetBootOptions = 33,
        }

        /// <summary>
        /// Sets the System Power Transition. 
        /// </summary>        
        public void ApplyPowerTransition(PowerTransition transition)
        {
            try 
            {
                // Stays 0 when the switch matches no case, so an unlisted transition sends nothing
                // and raises no error.
                uint temp = 0;
                switch (transition)
                {
                    case PowerTransition.PowerUp:
                        // Sends the stored special command, its parameters, the boot options and
                        // the OEM parameter, each flagged as present. After the call returns they
                        // are set back to 0 so a later transition does not repeat them; a throwing
                        // call leaves them in place.
                        temp = remoteControlService.RemoteControl(
                            (byte)RemoteControlCommand.PowerUp,
                            (uint)343,
                            (((BootControl.BootControlManager)amt.BootControl).specialCommand), true,
                            (((BootControl.BootControlManager)amt.BootControl).specialCommandParameters), true,
                            (((BootControl.BootControlManager)amt.BootControl).bootOptions), true,
                            (((BootControl.BootControlManager)amt.BootControl).oemParam), true);
                        (((BootControl.BootControlManager)amt.BootControl).specialCommand) = 0;
                        (((BootControl.BootControlManager)amt.BootControl).specialCommandParameters) =
                        (((BootControl.BootControlManager)amt.BootControl).bootOptions) =
                        (((BootControl.BootControlManager)amt.BootControl).oemParam) = 0;
                        break;
                    case PowerTransition.PowerDown:
                        // Power down sends zeros with every presence flag false and leaves the
                        // stored boot settings as they are.
                        temp = remoteControlService.RemoteControl(
                            (byte)RemoteControlCommand.PowerDown, (uint)343,
                           0, false, 0, false, 0, false, 0, false);
                        break;

                    case PowerTransition.Reset:
                        // Reset and power cycle follow the same pattern as power up: send the
                        // stored boot settings, then clear them.
                        temp = remoteControlService.RemoteControl(
                            (byte)RemoteControlCommand.Reset,
                            (uint)343,
                            (((BootControl.BootControlManager)amt.BootControl).specialCommand), true,
                            (((BootControl.BootControlManager)amt.BootControl).specialCommandParameters), true,
                            (((BootControl.BootControlManager)amt.BootControl).bootOptions), true,
                            (((BootControl.BootControlManager)amt.BootControl).oemParam), true);
                        (((BootControl.BootControlManager)amt.BootControl).specialCommand) = 0;
                        (((BootControl.BootControlManager)amt.BootControl).specialCommandParameters) =
                        (((BootControl.BootControlManager)amt.BootControl).bootOptions) =
                        (((BootControl.BootControlManager)amt.BootControl).oemParam) = 0;
                        break;
                    case PowerTransition.PowerCycle:
                        temp = remoteControlService.RemoteControl(
                            (byte)RemoteControlCommand.PowerCycleReset, 
                            (uint)343,
                           (((BootControl.BootControlManager)amt.BootControl).specialCommand), true,
                            (((BootControl.BootControlManager)amt.BootControl).specialCommandParameters), true,
                            (((BootControl.BootControlManager)amt.BootControl).bootOptions), true,
                            (((BootControl.BootControlManager)amt.BootControl).oemParam), true);
                        (((BootControl.BootControlManager)amt.BootControl).specialCommand) = 0;
                        (((BootControl.BootControlManager)amt.BootControl).specialCommandParameters) =
                        (((BootControl.BootControlManager)amt.BootControl).bootOptions) =
                        (((BootControl.BootControlManager)amt.BootControl).oemParam) = 0;
                        break;
                    default:
                        break;
                }
                // A nonzero result is a firmware status; the state is re-read to tell a transition
                // the current state forbids apart from any other failure.
                if (temp != 0)
                {
                    if (!IsCommandAllowed(transition))
                    {
                        // Both exceptions thrown in this block are caught by the catch below and
                        // wrapped again, so the caller gets the generic message with this one as
                        // inner exception.
                        throw new ManageabilityException(EX_POWER_ERROR);

                    }
                    else
                    {
                        throw new ManageabilityException(String.Format("Fail to perform power transition: {0}.", transition));
                    }
                }
            }
            catch (Exception e)
            {
                throw new ManageabilityException(String.Format("Fail to perform power transition: {0}.", transition), e);
            }
        }

        /// <summary>
        /// Get permissible power state transitions.
        /// </summary>
        /// <param name="currentState">Current Power state</param>
        /// <param name="transitions">Permissible power state transitions</param>
        public void AllowedTransitions(PowerState currentState, out PowerTransition[] transitions)
        {
            // The allowed set depends on both the current state and the firmware version string.
            PowerCommonImpl.AllowedTransitions(currentState, out transitions, version);
        }

        /// <summary>
        /// Makes a second remote call to read the power state; if that call fails, its exception
        /// goes up through ApplyPowerTransition's catch.
        /// </summary>
        private bool IsCommandAllowed(PowerTransition action)
        {
            PowerTransition[] allowences;
            PowerState currentState;
            GetSystemPowerState(out currentState);
            AllowedTransitions(currentState, out allowences);

            // A null list means no transition is known to be allowed, so the command counts as
            // forbidden.
            if (allowences == null) { return false; }

            foreach (PowerTransition transition in allowences)
            {
                if (transition == action)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Message used when a nonzero result comes with a transition the current state does not
        /// permit.
        /// </summary>
        private static string EX_POWER_ERROR = "Requested operation is not allowed in AMT system's current state.";
        
        // Lower 4 bits of remote control power state return value is actually
        // a different enumeration than the vPro T&N defined power state
        // so we need to translate it.
        private static PowerState[] PowerStatetable = {PowerState.On,           // 0 
                                                       PowerState.Unexpected,   // 1    
                                                       PowerState.Unexpected,   // 2    
                                                       PowerState.S3,           // 3    
                                                       PowerState.Hibernate,    // 4    
                                                       PowerState.Off,          // 5    
                                                       PowerState.Unexpected,   // 6    
                                                       PowerState.Unexpected,   // 7
                                                       PowerState.Unexpected,   // 8
                                                       PowerState.Unexpected,   // 9
                                                       PowerState.Unexpected,   // 10
                                                       PowerState.Unexpected,   // 11
                                                       PowerState.Unexpected,   // 12
                                                       PowerState.Unexpected,   // 13
                                                       PowerState.Unexpected }; // 14
    }
}
