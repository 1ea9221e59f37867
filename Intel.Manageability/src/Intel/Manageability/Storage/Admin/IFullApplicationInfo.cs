namespace Intel.Manageability.Storage.Admin
{
    /// <summary>
    /// Admin view of an application, including partner status and its byte accounting.
    /// </summary>
    public interface IFullApplicationInfo : IApplicationInfo
    {
        // Summary:
        //     Gets a value indicating whether this is a partner application.
        //
        // Returns:
        //     true if partner, false if not.
        bool IsPartner { get; }
        // Summary:
        //     Gets the number of bytes allocated.
        //
        // Returns:
        //     a uint. units are bytes.
        uint AllocatedBytes { get; }
        // Summary:
        //     Gets the available bytes for allocation.
        //
        // Returns:
        //     a uint. units are bytes.
        uint BytesAvailable { get; }
    }
}
