namespace Intel.Manageability.Storage
{
    /// <summary>
    /// An application after registration: it owns blocks and holds the session handle used for
    /// every storage call.
    /// </summary>
    public interface IStorageApplication : IApplicationInfo
    {
        /// <summary>
        /// Size is in bytes and is taken from BytesAvailable.
        /// </summary>
        IBlock CreateBlock(string blockName, uint size, bool hidden);
        /// <summary>
        /// Only the owning application, or an admin, may remove a block.
        /// </summary>
        void RemoveBlock(IBlock block);
        /// <summary>
        /// Blocks allocated to this application.
        /// </summary>
        IBlock[] GetBlocks();
        /// <summary>
        /// Ends the session but keeps the application's data.
        /// </summary>
        void Unregister();
        /// <summary>
        /// Permanently removes the application. Its data is zeroed and it cannot start again.
        /// </summary>
        void RemoveApplication();
        //
        // Summary:
        //     Gets the vendor applications that can access this application.
        //
        // Returns:
        //     An array of IVendorApplication.
        IVendorApplication[] VendorApps { get; }
        //
        // Summary:
        //     Gets the available bytes for application creation.
        //
        // Returns:
        //     An integer.
        uint BytesAvailable { get; }
        //
        // Summary:
        //     Gets the session handle.
        //
        // Returns:
        //     A string.
        string SessionHandle { get; }
    }
}
