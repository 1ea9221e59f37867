/*
 * Declares the COM-visible dual interface for storage, which exposes a transfer size and registers
 * or creates applications identified by enterprise, vendor, application name and Guid.
 */
using System;
using System.Runtime.InteropServices;

namespace Intel.Manageability.Storage
{
    [Guid("66CC4AE0-45F3-4a53-9DDC-5045956DE546"), ComVisible(true),
    InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IStorage
    {
        uint MTU { get; }
        /// <summary>
        /// The two RegisterApplication overloads differ only by a trailing string handle and return
        /// an IStorageApplication. CreateApplication instead takes a uint handle with a validity
        /// flag and returns the narrower IApplicationInfo.
        /// </summary>
        IStorageApplication RegisterApplication(string enterpriseName,
            string vendorName,
            string appName,
            Guid uuid,
            string handle);

        IStorageApplication RegisterApplication(string enterpriseName,
            string vendorName,
            string appName,
            Guid uuid);
        /// <summary>
        /// Creates a new application (normally this is only done by admins)
        /// </summary>
        IApplicationInfo CreateApplication(string enterpriseName,
            string vendorName,
            string appName,
            Guid uuid,
            uint handle,
            bool handleIsvalid);
    }
}
