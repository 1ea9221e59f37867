namespace Intel.EVLEVIA.Common.Contracts
{
    /// <summary>
    ///  Represents common interface between plugins and application.
    /// </summary>
    public interface IWmiProvider
    {
        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        string Name {
            get;
        }

        /// <summary>
        /// Registers this instance in WMI.
        /// </summary>
        void Register();

        /// <summary>
        /// Unregisters this instance from WMI.
        /// </summary>
        void Unregister();
    }
}
