/*
 * Holds a storage application's identity as fixed values. The constructor sets every property
 * once, and the private setters keep the values unchanged afterward. HandleValid tells whether
 * Handle can be used, and this class does not check it.
 */
using System;
using Intel.Manageability.Storage;

namespace Intel.Manageability.WSManClientWrapper.Impl
{
    /// <summary>
    /// A storage application as the firmware names it: enterprise, vendor, application, its
    /// identifier and its handle.
    /// </summary>
    internal class ApplicationInfoImpl : IApplicationInfo
    {
        public ApplicationInfoImpl(string enterprise, string vendor, string application, Guid uuid, uint handle, bool handleValid)
        {
            Enterprise = enterprise;
            Vendor = vendor;
            Application = application;
            UUID = uuid;
            Handle = handle;
            // Handle is stored as given even when handleValid is false.
            HandleValid = handleValid;
        }

        public string Enterprise { get; private set; }

        public string Vendor { get; private set; }

        public string Application { get; private set; }

        public Guid UUID { get; private set; }

        public uint Handle { get; private set; }

        public bool HandleValid { get; private set; }
    }
}
