/*
 * Declares loading UI settings, optionally unsigned, and returning them as a string per language.
 */
namespace Intel.EVLEVIA.ServiceManager.Common.Contracts
{
    public interface IUiSettingsConfigurationManager
    {
        string GetUiSettingsData(string lang);

        void LoadUiSettingsData(bool loadAlsoUnsigned, bool serviceConfigured);
    }
}
