namespace Intel.Manageability.Impl
{
    using System;
    using Intel.Manageability.Heci;
    using Intel.Manageability.Exceptions;
    using Intel.Manageability.RemoteAccess;
    
    /// <summary>
    /// Local access path: every call goes through a PTHICommand on this machine, and each failure
    /// comes back as a RemoteAccessManageabiltyException tagged with the firmware version.
    /// </summary>
    internal class RemoteAccessLocalManager : BaseImpl, IRemoteAccessLocal
    {
        // Remember machine's origin for more descriptive exceptions
        private string machineOrigin;

        // Encapsulate HECI command
        private PTHICommand heci;

        /// <summary>
        /// Construction fails if the driver cannot be initialized, so a built instance always has
        /// an initialized PTHICommand.
        /// </summary>
        public RemoteAccessLocalManager(AMTInstanceManager amtInstanceMng)
            : base(amtInstanceMng)
        {
            // Firmware version used as the machine origin in every exception, e.g. major 6 and
            // minor 2 give "6.2".
            machineOrigin = AMTInstance.MajorVersion + "." + AMTInstance.MinorVersion;
            heci = new PTHICommand();

            try
            {
                // Any driver error is wrapped with the constructor's name and kept as the inner
                // exception.
                heci.Init();
            }
            catch (Exception e)
            {
                throw new RemoteAccessManageabiltyException("Failed to initialize heci driver.",
                        "RemoteAcceessLocalManager", machineOrigin,
                        RemoteAccessFailures.GeneralError, String.Empty, e);
            }
        }
        
        /// <summary>
        /// Send open user initiated connection command
        /// (close connection first if one is open)
        /// </summary>
        /// <exception cref="Intel.Manageability.Exceptions.ManageabilityException" />
        public void OpenUserInitiatedConnection()
        {
            bool status;

            try
            {
                // Two distinct failure paths: a thrown exception (wrapped with its cause) and a
                // false return (thrown without an inner exception).
                status = heci.OpenUserinitiatedConnection();
            }
            catch (Exception e)
            {
                // Something bad happened
                // We will return the same exception we caught, but with more information
                throw new RemoteAccessManageabiltyException("Failed to open user initiated connection.",
                        "OpenUserInitiatedConnection", machineOrigin,
                        RemoteAccessFailures.GeneralError, String.Empty, e);
            }

            // A false status means the command was rejected without an exception, so there is no
            // inner exception to attach.
            if (!status)
            {
                throw new RemoteAccessManageabiltyException("Failed to open user initiated connection.",
                        "OpenUserInitiatedConnection", machineOrigin,
                        RemoteAccessFailures.GeneralError, String.Empty);
            }
        }

        /// <summary>
        /// Get remote access cloud connecton status
        /// </summary>
        /// <returns>
        /// Connection status class
        /// </returns>
        /// <exception cref="Intel.Manageability.Exceptions.ManageabilityException" />
        public ConnectionSettings GetRemoteAccessConnectionSettings()
        {
            bool status;

            PTHICommand.NetworkConnectionType networkStatus;
            PTHICommand.ConnectionStatus remoteStatus;
            PTHICommand.ConnectionTrigger remoteTrigger;
            String mpsname;

            try
            {
                // The out values are only read after status is confirmed true, since a false
                // status throws first.
                status = heci.GetRemoteAccessConnectionStatus(
                                out networkStatus,
                                out remoteStatus,
                                out remoteTrigger,
                                out mpsname);
            }
            catch (Exception e)
            {
                // Something bad happened
                // We will return the same exception we caught, but with more information
                throw new RemoteAccessManageabiltyException("Failed to get remote access connection status.",
                        "GetRemoteAccessConnectionStatus", machineOrigin,
                        RemoteAccessFailures.GeneralError, String.Empty, e);
            }

            // Callers never receive settings built from a failed query.
            if (!status)
            {
                throw new RemoteAccessManageabiltyException("Failed to get remote access connection status.",
                        "GetRemoteAccessConnectionStatus", machineOrigin,
                        RemoteAccessFailures.GeneralError, String.Empty);
            }

            return new ConnectionSettings(networkStatus, remoteStatus, remoteTrigger, mpsname);
        }

        /// <summary>
        /// Send close user initiated connection command
        /// (if has no effect if STATUS != "Remote Connection Open")
        /// </summary>
        /// <exception cref="Intel.Manageability.Exceptions.ManageabilityException" />
        public void CloseUserInitiatedConnection()
        {
            bool status;

            try
            {
                // Same two failure paths as opening: a thrown error is wrapped, and a false status
                // throws without a cause.
                status = heci.CloseUserInitiatedConnection();
            }
            catch (Exception e)
            {
                // Something bad happened
                // We will return the same exception we caught, but with more information
                throw new RemoteAccessManageabiltyException("Failed to close user initiated connection.",
                        "CloseUserInitiatedConnection", machineOrigin,
                        RemoteAccessFailures.GeneralError, String.Empty, e);
            }

            if (!status)
            {
                throw new RemoteAccessManageabiltyException("Failed to close user initiated connection.",
                        "CloseUserInitiatedConnection", machineOrigin,
                        RemoteAccessFailures.GeneralError, String.Empty);
            }
        }
    }
}
