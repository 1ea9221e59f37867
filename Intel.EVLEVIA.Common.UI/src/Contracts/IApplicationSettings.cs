/*
 * What the applets ask of the main program's settings: the main program exports the one
 * implementation through MEF, and the applets import it.
 */
using System;

namespace Intel.EVLEVIA.Common.UI.Contracts
{
    public interface IApplicationSettings
    {
        /// <summary>
        /// True when the service is configured; otherwise the user is led to the dialog that sets
        /// the password, and the result says whether it was set.
        /// </summary>
        bool CheckConfiguredAndDirectToSetPasswordDialog();

        /// <summary>
        /// An action that opens a new application settings window.
        /// </summary>
        Action GenerateNewApplicationSettingsView();

        /// <summary>
        /// Opens the alert center showing the alerts of the named application.
        /// </summary>
        void OpenAlertCenter(string applicationName);
    }
}
