/*
 * Declares reading the mail settings of every app and writing one app's recipient mail
 * configuration back.
 */
namespace Intel.EVLEVIA.ServiceManager.Common.Contracts
{
    using System.Collections.Generic;

    public interface IAppMailSettings
    {
        IEnumerable<AppMailSettings> EnumerateAppMailSettings();

        void SetRecipientMailSettingConfiguration(AppMailSettings appMailSettings);
    }
}
