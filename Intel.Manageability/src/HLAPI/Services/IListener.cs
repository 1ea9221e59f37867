using System;

namespace HLAPI.Services
{
    /// <summary>
    /// A listener for WS-Management events sent by the platforms' subscriptions.
    /// </summary>
    public interface IListener
    {
        void StartListening();
        void StopListening();
        event EventHandler<WSEventArgs> OnNewEventArrived;
    }
}
