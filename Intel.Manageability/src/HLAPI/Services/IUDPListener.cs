using System;

namespace HLAPI.Services
{
    /// <summary>
    /// A listener for the platform event traps (SNMP) that PET subscriptions send.
    /// </summary>
    public interface IUDPListener
    {
        void StartListening();
        void StopListening();
        event EventHandler<PETEventArgs> OnNewEventArrived;
    }
}
