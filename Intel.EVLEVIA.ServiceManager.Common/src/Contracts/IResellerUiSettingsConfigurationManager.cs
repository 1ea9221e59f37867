/*
 * Declares loading reseller UI settings, optionally with unsigned data, and returning them as a
 * string per language.
 */
namespace Intel.EVLEVIA.ServiceManager.Common.Contracts
{
    public interface IResellerUiSettingsConfigurationManager
    {
        string GetResellerUiSettingsData(string lang);

        void LoadResellerUiSettingsData(bool loadAlsoUnsigned, bool serviceConfigured);
    }
}
