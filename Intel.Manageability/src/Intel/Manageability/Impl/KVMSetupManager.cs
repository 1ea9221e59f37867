/*
 * Implements the KVM setup and admin operations for one AMT instance. It checks arguments locally
 * and passes each call to an IKVMSetupInternal created over WS-Management. Invalid input fails
 * before any call reaches the device. Only KVMManageabilityException from the internal layer is
 * caught and rethrown; other exception types pass through unchanged. Monitor-related calls also
 * check the firmware version against 8.0.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using Intel.Manageability.Exceptions;
using Intel.Manageability.KVM;
using HLAPI.Implementation.InternalSPI.Realms;
using Intel.Manageability.CimFrameworkSPIImpl;
using Intel.Manageability.Utils;

namespace Intel.Manageability.Impl {

    internal class KVMSetupManager : BaseImpl, IKVMSetup, IKVMAdmin {

        private const string INVALID_RFB_PASS_EXCEPTION = "RFB Password is invalid. \nPassword must be 8 characters long and contain at least one capital letter, regular letter, digit and special character.";
        private const string INVALID_TIMEOUT_EXCEPTION = "The valid range is {0} to {1} seconds.";
        private const string INVALID_SCREEN_EXCEPTION = "Visible Screen value is invalid.";
        /// <summary>
        /// The lookaheads require at least one digit, one lowercase letter, one uppercase letter
        /// and one character outside a-z, A-Z and 0-9, and they forbid whitespace; length is
        /// checked separately.
        /// </summary>
        private const string RFB_PASS_PATTERN = @"^(?=.*\d)(?=.*[a-z])(?=.*[A-Z])(?=.*[^a-zA-Z0-9])(?!.*\s).*$";
        private const uint RFB_PASSWORD_VALID_LENGTH = 8;
        private const uint OPT_IN_TIMEOUT_MIN_VALUE = 10;
        private const uint OPT_IN_TIMEOUT_MAX_VALUE = 4095;
        private const uint SESSION_TIMEOUT_MIN_VALUE = 0;
        private const uint SESSION_TIMEOUT_MAX_VALUE = 255;
        /// <summary>
        /// Minimum firmware version, compared as a version string, for choosing a third monitor and
        /// for listing available monitors.
        /// </summary>
        private const string SUPPORTED_THREE_SCREENS = "8.0";
        
        /// <summary>
        /// Holds the result of the last GetCapabilities call; each call overwrites it.
        /// </summary>
        private KVMCapabilities capabilities;
        private IKVMSetupInternal kvmSetupInternal;

        internal KVMSetupManager(AMTInstanceManager amtInstanceMng)
            :base(amtInstanceMng) {


                // Creates the WS-Management backed implementation that all the public methods
                // delegate to.
                if (kvmSetupInternal == null)
                    kvmSetupInternal = new KVMSetupWSMan(AMTInstance);        
        }
        #region IKVMSetup Members
        /// <summary>
        /// Set the KVM ports state on the machine.
        /// </summary>
        /// <param name="state"> KVMPortsState - Either KvmEnabled, SolEnabled, KvmSolEnabled or KvmSolDisabled.</param>
        public void SetPortsState(KVMPortsState state) {
            // Rejects numeric values cast to KVMPortsState that match no named member.
            if (!Enum.IsDefined(typeof(KVMPortsState), state))
                throw new ManageabilityIllegalInputException("KVMPortState");
            try {
                kvmSetupInternal.SetKVMPorts(state);
            } catch (KVMManageabilityException e) {
                // Rethrows with this public method's name and MachineAddress. It carries over the
                // caught exception's message, failure, tip, status and inner exception; the other
                // wrappers in this class follow the same pattern.
                throw new KVMManageabilityException(e.Message, "SetPortsState", MachineAddress, e.Failure, e.Tip, e.PT_STATUS, e.InnerException);
            }
        }
        /// <summary>
        /// Changes the RFB password.
        /// </summary>
        /// <param name="password">New password.</param>
        public void SetRFBPassword(string password) {
            if (password != null) {
                // Requires both the pattern and exactly 8 characters. "Abcdef1!" passes;
                // "abcdef1!" fails for lack of a capital letter, and "Abcdef1!x" fails on length.
                if (!Regex.IsMatch(password, RFB_PASS_PATTERN) || password.Length != RFB_PASSWORD_VALID_LENGTH)
                    throw new ManageabilityIllegalInputException("RFB Password");
                try {
                    kvmSetupInternal.ChangeRFBPassword(password);
                } catch (KVMManageabilityException e) {
                    throw new KVMManageabilityException(e.Message, "SetRFBPassword", MachineAddress, e.Failure, e.Tip, e.PT_STATUS, e.InnerException);
                }

            } else {
                throw new ManageabilityIllegalInputException("RFB Password cannot be null");
            }
        }
        /// <summary>
        /// Set the UserOptQuietTimeout
        /// </summary>
        /// <param name="timeout"> UserOptQuietTimeout in seconds. [10 - 4095]</param>
        public void SetOptInTimeout(ushort timeout) {
            // Rejects values below 10 or above 4095. For 5 the message reads "OptIn timeout, The
            // valid range is 10 to 4095 seconds."
            if (timeout < OPT_IN_TIMEOUT_MIN_VALUE || timeout > OPT_IN_TIMEOUT_MAX_VALUE)
                throw new ManageabilityIllegalInputException("OptIn timeout, " + String.Format(INVALID_TIMEOUT_EXCEPTION, OPT_IN_TIMEOUT_MIN_VALUE, OPT_IN_TIMEOUT_MAX_VALUE));

            try {
                    kvmSetupInternal.ChangeOptInTimeout(timeout);
            } catch (KVMManageabilityException e) {
                    throw new KVMManageabilityException(e.Message, "SetOptInTimeout", MachineAddress, e.Failure, e.Tip, e.PT_STATUS, e.InnerException);
            }

        }
        public void SetSessionTimeout(ushort timeout) {
            // The value is unsigned and the minimum is 0, so in effect only values above 255 are
            // rejected, for example 300.
            if (timeout < SESSION_TIMEOUT_MIN_VALUE || timeout > SESSION_TIMEOUT_MAX_VALUE)
                throw new ManageabilityIllegalInputException("TCP Session timeout, " + String.Format(INVALID_TIMEOUT_EXCEPTION, SESSION_TIMEOUT_MIN_VALUE, SESSION_TIMEOUT_MAX_VALUE));
            try {
                    kvmSetupInternal.ChangeSessionTimeout(timeout);
            } catch (KVMManageabilityException e) {
                    throw new KVMManageabilityException(e.Message, "SetSessionTimeout", MachineAddress, e.Failure, e.Tip, e.PT_STATUS, e.InnerException);
            }            
        }
        public void SetDefaultMonitor(VisibleScreen screen) {
            if (!Enum.IsDefined(typeof(VisibleScreen), screen))
                throw new ManageabilityIllegalInputException("Default Monitor");
            // Monitor2 needs firmware 8.0 or later, with the version built from MajorVersion and
            // MinorVersion. On 7.0 it fails with Notsupported before any call is made.
            if (screen == VisibleScreen.Monitor2 && Utils.Utils.CompareVersions(AMTInstance.MajorVersion + "." + AMTInstance.MinorVersion, SUPPORTED_THREE_SCREENS) < 0) {
                throw new KVMManageabilityException("The third monitor supported from AMT 8.0 and later releases", "SetDefaultMonitor", MachineAddress, KVMFailures.Notsupported, String.Empty, null, null);
            }
            // Unknown passes the IsDefined check, so it is refused here explicitly as
            // IllegalInput.
            if (screen == VisibleScreen.Unknown) {
                throw new KVMManageabilityException("Attempt to set an invalid value for default screen ", "SetDefaultMonitor", MachineAddress, KVMFailures.IllegalInput, String.Empty, null, null);
            }
            try { 
                    kvmSetupInternal.ChangeDefaultMonitor(screen);
            } catch (KVMManageabilityException e) {
                    throw new KVMManageabilityException(e.Message, "SetDefaultMonitor", MachineAddress, e.Failure, e.Tip, e.PT_STATUS, e.InnerException);
            }                
        }
        /// <summary>
        /// Has no local validation; either bool value is passed on.
        /// </summary>
        public void SetOptInPolicy(bool enable) {
            try {
                    kvmSetupInternal.ChangeOptInPolicy(enable);
            } catch (KVMManageabilityException e) {
                    throw new KVMManageabilityException(e.Message, "SetOptInPolicy", MachineAddress, e.Failure, e.Tip, e.PT_STATUS, e.InnerException);
            }            
        }
        public KVMCapabilities GetCapabilities() {
            try {
                    // Stores the result in the capabilities field, then returns it.
                    kvmSetupInternal.GetCapabilities(out capabilities);
                    return capabilities;
            } catch (KVMManageabilityException e) {
                    throw new KVMManageabilityException(e.Message, "GetCapabilities", MachineAddress, e.Failure, e.Tip, e.PT_STATUS, e.InnerException);
            }           
        }
        public List<VisibleScreen> GetAvailableMonitors() {
            // Uses the base Version string rather than the MajorVersion.MinorVersion pair used by
            // SetDefaultMonitor. Any version that compares below 8.0 is refused with Notsupported
            // before the device is asked.
            if (Utils.Utils.CompareVersions(Version, SUPPORTED_THREE_SCREENS) < 0)
                throw new KVMManageabilityException("Retrieving the available monitors is not supported in Intel AMT FW versions earlier than 8.0.", "GetAvailableMonitors", MachineAddress, KVMFailures.Notsupported, String.Empty);
                        
            try {
                return kvmSetupInternal.GetAvailableMonitors();            
            } catch (KVMManageabilityException e) {
                throw new KVMManageabilityException(e.Message, "GetAvailableMonitors", MachineAddress, e.Failure, e.Tip, e.PT_STATUS, e.InnerException);
            }
        }
        /// <summary>
        /// Returns whether the KVM Redirection feature is enabled or not. 
        /// Enabled/ Disabled the Remote FrameBuffer (capability) is determined with KVMPortsState.
        /// If the KVM Port state is KvmEnabled/SolEnabled/KvmSolEnabled, the feature is enabled.
        /// If the KVM Port state is KvmSolDisabled, the feature is disabled.
        /// </summary>
        /// <returns> True if the feature is enabled, else False.</returns>
        public bool GetInterfaceState() {
            try {
                // Whether KVM counts as enabled is decided in the internal layer from the ports
                // state; this method only relays the result.
                return kvmSetupInternal.GetInterfaceState();
            } catch (KVMManageabilityException e) {
                    throw new KVMManageabilityException(e.Message, "GetInterfaceState", MachineAddress, e.Failure, e.Tip, e.PT_STATUS, e.InnerException);
            }            
        }
        /// <summary>
        /// Enables/Disables the KVM redirection feature.
        /// Enabling the KVM redirection set the KVM Port state to its initial state (according to V10 spec).
        /// Disabling the KVM redirection set the KVM Port state to KvmSolDisabled.
        /// </summary>
        /// <param name="enabled">True, to enable the KVM redirection. False, to disable the KVM redirection.</param>
        public void SetInterfaceState(bool enabled) {
            try {
                // False sets the ports state to KvmSolDisabled in the internal layer; true
                // restores the initial state.
                kvmSetupInternal.SetInterfaceState(enabled);
            } catch (KVMManageabilityException e) {
                    throw new KVMManageabilityException(e.Message, "SetInterfaceState", MachineAddress, e.Failure, e.Tip, e.PT_STATUS, e.InnerException);
            }            
        }
        /// <summary>
        /// Returns the current KVM session state.
        /// </summary>
        /// <returns>The session state.</returns>
        public KVMSessionState GetCurrentSessionState() {
            try {
                // Returns the session state reported by the internal layer, with no local caching.
                return kvmSetupInternal.GetSessionState();
            } catch (KVMManageabilityException e) {
                    throw new KVMManageabilityException(e.Message, "GetCurrentSessionState", MachineAddress, e.Failure, e.Tip, e.PT_STATUS, e.InnerException);
            }   
        }

        #endregion        
    }
}
