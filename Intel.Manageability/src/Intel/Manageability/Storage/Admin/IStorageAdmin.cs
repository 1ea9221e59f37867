using System.Runtime.InteropServices;

namespace Intel.Manageability.Storage.Admin
{
    /// <summary>
    /// Exposed to COM as a dual interface. Keep the GUID fixed for registered clients.
    /// </summary>
    [Guid("6889B251-64E8-4141-96CD-B854CC015288"), ComVisible(true),
    InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IStorageAdmin
    {
        // Summary:
        //     Gets the list of enterprises.
        //
        // Returns:
        //     All the registered enterprises. Does not include the current Identity.
        string[] Enterprises { get; }
        // Summary:
        //     Gets the list of known applications.
        //
        // Returns:
        //     All of the registered applications, includeing ones that have already run and
        //     ones that are curretly running.
        IFullApplicationInfo[] KnownApplications { get; }
        //
        // Summary:
        //     Gets the statistics.
        //
        // Returns:
        //     Current system statistics.
        StorageStatistics Statistics { get; }
        //
        // Summary:
        //     Adds the enterprise.
        //
        // Parameters:
        //   enterpriseName:
        //     Name of the enterprise.
        //
        //   isDuplicate:
        //     true to is duplicate.
        void AddEnterprise(string enterpriseName, out bool isDuplicate);
        //
        // Summary:
        //     Removes the enterprise.
        //
        // Parameters:
        //   enterpriseName:
        //     Name of the enterprise.
        void RemoveEnterprise(string enterpriseName);
        //
        // Summary:
        //     Change application allocation.
        //
        // Parameters:
        //   application:
        //     The application object to change.
        //
        //   newSize:
        //     Size of the new. units are bytes.
        void ChangeApplicationAllocation(IFullApplicationInfo application, uint newSize);
        //
        // Summary:
        //     Sets the storage limits.
        //
        // Parameters:
        //   maxPartnerBytesCapacity:
        //     The maximum partner bytes capacity. units are bytes.
        //
        //   maxNonParterByteLimit:
        //     The maximum non parter byte limit. units are bytes.
        void SetStorageLimits(uint maxPartnerBytesCapacity, uint maxNonParterByteLimit);
        //
        // Summary:
        //     Adds the partner application.
        //
        // Parameters:
        //   vendorName:
        //     Name of the vendor.
        //
        //   appName:
        //     Name of the application.
        //
        //   bytesToAllocate:
        //     The bytes to allocate.
        //
        //   appAlreadyExists:
        //     true to application already exists.
        void AddPartnerApplication(string vendorName, string appName, uint bytesToAllocate, out bool appAlreadyExists);
        //
        // Summary:
        //     Removes the application.
        //
        // Parameters:
        //   oldApp:
        //     The old application to be removed.
        void RemoveApplication(IFullApplicationInfo oldApp);
        //
        // Summary:
        //     Removes the all applications.
        void RemoveAllApplications();
        //
        // Summary:
        //     Removes the all enterprises.
        void RemoveAllEnterprises();
    }
}
