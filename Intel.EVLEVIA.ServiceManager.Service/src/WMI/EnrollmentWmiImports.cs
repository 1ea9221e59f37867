/*
 * Gathers the services the WMI provider needs into one composed object. The composition container
 * builds it through the importing constructor, which stores each injected service in a property
 * that can't be reassigned from outside. The WMI tasks then reach the service manager, messages,
 * application configuration and UI settings through these properties.
 */
namespace Intel.EVLEVIA.ServiceManager.Service.WMI
{
    using System.ComponentModel.Composition;

    using Intel.EVLEVIA.Common.Contracts;
    using Intel.EVLEVIA.ServiceManager.Common.Contracts;
    using Intel.EVLEVIA.Utils;

    /// <summary>
    /// Exported with its own type as the contract, so an import of EnrollmentWmiImports itself
    /// resolves to it.
    /// </summary>
    [Export]
    public sealed class EnrollmentWmiImports
    {
        /// <summary>
        /// The container must supply all thirteen interfaces from its exports; if any one can't be
        /// satisfied, composition of this part fails. Parameters are assigned in order, with no
        /// null checks.
        /// </summary>
        [ImportingConstructor]
        public EnrollmentWmiImports(
            ILogger logger,
            IServiceManager serviceManager,
            IMessages messages,
            IMailSetting mailSetting,
            IAppMailSettings appMailSettings,
            IMailClient mailClient,
            IExportImportManager exportImportManager,
            IApplicationConfigurationManager applicationConfigurationManager,
            IUiSettingsConfigurationManager uiSettingsConfigurationManager,
            IResellerUiSettingsConfigurationManager resellerUiSettingsConfigurationManager,
            ICcfOperationsManager ccfOperationsManager,
            IIsvManager isvManager,
            IActionLocker actionLocker)
        {
            this.Logger = logger;
            this.ServiceManager = serviceManager;
            this.Messages = messages;
            this.MailSetting = mailSetting;
            // The names differ here: the appMailSettings parameter is stored in AppMailSetting.
            this.AppMailSetting = appMailSettings;
            this.MailClient = mailClient;
            this.ExportImportManager = exportImportManager;
            this.ApplicationConfigurationManager = applicationConfigurationManager;
            this.UiSettingsConfigurationManager = uiSettingsConfigurationManager;
            this.ResellerUiSettingsConfigurationManager = resellerUiSettingsConfigurationManager;
            this.CcfOperationsManager = ccfOperationsManager;
            this.IsvManager = isvManager;
            this.ActionLocker = actionLocker;
        }

        /// <summary>
        /// Setters are private, so once the constructor has run each service stays fixed for the
        /// lifetime of the instance.
        /// </summary>
        public ILogger Logger { get; private set; }

        public IServiceManager ServiceManager { get; private set; }

        public IMessages Messages { get; private set; }

        public IMailSetting MailSetting { get; private set; }

        public IAppMailSettings AppMailSetting { get; private set; }

        public IMailClient MailClient { get; private set; }

        public IExportImportManager ExportImportManager { get; private set; }

        public IApplicationConfigurationManager ApplicationConfigurationManager { get; private set; }

        public IUiSettingsConfigurationManager UiSettingsConfigurationManager { get; private set; }

        public IResellerUiSettingsConfigurationManager ResellerUiSettingsConfigurationManager { get; private set; }

        public ICcfOperationsManager CcfOperationsManager { get; private set; }

        public IIsvManager IsvManager { get; private set; }

        public IActionLocker ActionLocker { get; private set; }
    }
}
