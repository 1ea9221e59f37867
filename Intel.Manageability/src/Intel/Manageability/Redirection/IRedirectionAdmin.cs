namespace Intel.Manageability.Redirection
{
    /// <summary>
    /// Provides methods for the redirection interface state.
    /// </summary>
    public interface IRedirectionAdmin
    {
        /// <summary>
        /// Returns the current redirection interface state.
        /// </summary>
        /// <returns>True for enabled, false for disabled.</returns>
        bool GetInterfaceState();

        /// <summary>
        /// Sets the state of the redirection interface.
        /// </summary>
        /// <param name="enabled">True - Enable, False - Disable</param>
        void SetInterfaceState(bool enabled);
    }
}
