/*
 * Gets and sets whether the redirection listener is enabled, as a boolean.
 */
namespace Intel.Manageability.InternalSPI.Realms
{
    internal interface IRedirectionRealm
    {
        void SetRedirectionListenerStatus(bool enabled);
        bool GetRedirectionListenerStatus();
    }
} 
