namespace Intel.Manageability.RemoteAccess
{
    /// <summary>
    /// Provides methods for the user initiated connection from the local system.
    /// </summary>
    public interface IRemoteAccessLocal
    {
        /// <summary>
        /// Opens a user initiated connection.
        /// </summary>
        void OpenUserInitiatedConnection();

        /// <summary>
        /// Gets the remote access connection settings.
        /// </summary>
        ConnectionSettings GetRemoteAccessConnectionSettings();

        /// <summary>
        /// Closes the user initiated connection.
        /// </summary>
        void CloseUserInitiatedConnection();
    }
}
