/*
 * Contract for registering, updating and unregistering an ISV application by its GUID or GUID
 * string.
 */
using System;

namespace Intel.EVLEVIA.Common
{
    public interface IIsvApplication
    {
        void UnregisterIsvApplication(string appGuidPass);
        void RegisterIsvApplication(Guid guid);
        void UpdateIsvRegistration(string appGuid);
    }
}
