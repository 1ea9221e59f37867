/*
 * Results of the ISV calls that the UI's help advisor makes to the service; 0 is success.
 */
namespace Intel.EVLEVIA.Utils
{
    public enum HelpAdvisorErrors
    {
        Success = 0,
        GetIsvAppCertificateInfoErr
    }
}
