/*
 * Declares loading application data, optionally including unsigned entries, and returning it as a
 * string for one language.
 */
namespace Intel.EVLEVIA.ServiceManager.Common.Contracts
{
    public interface IApplicationConfigurationManager
    {
        string GetApplicationsData(string lang);

        void AcceptUnsignedapplications(bool accept);

        void LoadApplicationData(bool loadAlsoUnsigned, bool serviceConfigured);
    }
}
