using System;

namespace Intel.Manageability.Storage
{
    /// <summary>
    /// Identity an application presents to storage: enterprise, vendor, name and UUID, plus the
    /// handle it logs in with.
    /// </summary>
    public interface IApplicationInfo
    {
        // Summary:
        //     Gets the enterprise.
        //
        // Returns:
        //     A string.
        string Enterprise { get; }

        // Summary:
        //     Gets the name of the vendor.
        //
        // Returns:
        //     A string.
        string Vendor { get; }

        // Summary:
        //     Get the name of the application.
        //
        // Returns:
        //     A string.
        string Application { get; }

        // Summary:
        //     Gets the global unique identifier of the application.
        //
        // Returns:
        //     A Guid.
        Guid UUID { get; }

        // Summary:
        //     Gets the unique handle to the application.
        //
        // Returns:
        //     The unique id.
        //
        // Remarks:
        //     HandleValid does not imply that this Handle is valid, the handle could be invalid
        //     even if HandleValid returns true. HandleValid is true so that the application
        //     does not need to resolve it's handle before logging into the storage app. If Handle
        //     is invalid, the application will fail at login. Applications can always call
        //     IStorage.GetCurrentApplicationHandle to replace the handle.
        uint Handle { get; }

        // Summary:
        //     Gets a value indicating whether the unique Handle is valid.
        //
        // Returns:
        //     true if valid, false if not.
        //
        // Remarks:
        //     This gate can be used to make sure the code will be able to login with the current
        //     handle. If HandleValid is false, use the function IStorage.GetCurrentApplicationHandle
        //     to obtain a valid handle (note that by definition, HandleValid is always true
        //     outside of a login session)
        bool HandleValid { get; }
    }
}
