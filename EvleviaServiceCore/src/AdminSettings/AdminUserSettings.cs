/*
 * Exposes AdminLogin as a WCF service through one shared instance, which can be hosted on a
 * named-pipe endpoint and on an HTTPS web endpoint. Each service method forwards to AdminLogin and
 * logs the resulting status at debug level. Both hosts receive the same object from GetInstance,
 * so they share one password record, throttling counter and token manager. IsLoginValid lets other
 * code in the process check a token through the same Login path.
 */
using System;
using System.ComponentModel.Composition;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using EvleviaCommon;
using Consts = EvleviaCommon.Consts;

namespace EvleviaServiceCore.AdminSettings
{
    /// <summary>
    /// Single instance mode is required when a ready-made object is passed to the ServiceHost
    /// constructor, as both hosts below do.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class AdminUserSettings : IAdminUserSettings
    {
        private static AdminUserSettings _instance;
        private readonly AdminLogin _adminLogin;

        [Import(typeof(ILoginTokenFactory))]
        private ILoginTokenFactory _tokenFactory;

        private AdminUserSettings(bool setupForTesting)
        {
            // Falls back to the default factory when no imported one is set. The factory is
            // registered with the shared LoginTokenManager before AdminLogin can issue any token.
            if (_tokenFactory == null)
            {
                _tokenFactory = new LoginTokenFactory();
            }
            LoginTokenManager.Instance.SetTokenFactory(_tokenFactory);
            var serviceDataFile = ServiceDataFile.Instance;
            var throttling = Throttling.Instance;
            _adminLogin = new AdminLogin(serviceDataFile, throttling);
        }

        private static AdminUserSettings GetInstance(bool setupForTesting)
        {
            // Creates the shared instance lazily; later calls return the first one and ignore
            // their argument.
            if (_instance != null)
            {
                return _instance;
            }

            _instance = new AdminUserSettings(setupForTesting);
            return _instance;
        }

        public static ServiceHost CreateServiceHost(bool setupForTesting)
        {
            var binding = AdminUserSettingsPipeConsts.GetBinding();
            var baseAddress = new Uri(AdminUserSettingsPipeConsts.WcfEndPoint);
            var serviceHost = new ServiceHost(GetInstance(setupForTesting));
            serviceHost.AddServiceEndpoint(typeof(IAdminUserSettings), binding, baseAddress);
            return serviceHost;
        }

        public static ServiceHost CreateWebServiceHost(bool setupForTesting)
        {
            var binding = AdminUserSettingsWebConsts.GetBinding();
            var baseAddress = new Uri(AdminUserSettingsWebConsts.WcfEndPoint);
            var serviceHost = new ServiceHost(GetInstance(setupForTesting));
            var serviceEndpoint = serviceHost.AddServiceEndpoint(typeof(IAdminUserSettings), binding, baseAddress);
            // These behaviors are added only to the web endpoint; the pipe host gets none.
            serviceEndpoint.Behaviors.Add(new WebHttpBehavior());
            serviceEndpoint.Behaviors.Add(new EnableCrossOriginResourceSharingBehavior());
            return serviceHost;
        }

        public static Consts.ErrorCodes IsLoginValid(string loginToken)
        {
            // Goes through Login, so a bad token counts against throttling and a 64-character
            // value is checked as a password. The shared instance must already exist from a
            // CreateServiceHost call.
            return (Consts.ErrorCodes) _instance.Login(loginToken).StatusCode;
        }

        public void GetOptions()
        {
        }

        public bool IsAdminPasswordConfigured()
        {
            var configured = _adminLogin.IsAdminPasswordConfigured();
            Logger.WriteDebug("AdminUserSettings.IsAdminPasswordConfigured returned: " + configured.ToString());
            return configured;
        }

        public int[] GetSecurityQuestionIndexes()
        {
            return _adminLogin.GetSecurityQuestionIndexes();
        }

        public AdminCallResponse SetAdminPassword(string newPasswordHash, SecurityQuestionAnswer[] securityQuestionAnswers)
        {
            var result = _adminLogin.SetAdminPassword(newPasswordHash, securityQuestionAnswers);
            Logger.WriteDebug("AdminUserSettings.SetAdminPassword returned: " + result.StatusCode);
            return result;
        }

        public AdminCallResponse ChangeAdminPassword(string oldPasswordHash, string newPasswordHash, SecurityQuestionAnswer[] securityQuestionAnswers)
        {
            var result = _adminLogin.ChangeAdminPassword(oldPasswordHash, newPasswordHash, securityQuestionAnswers);
            Logger.WriteDebug("AdminUserSettings.ChangeAdminPassword returned: " + result.StatusCode);
            return result;
        }

        public AdminCallResponse ResetForgottenAdminPassword(string newPasswordHash, SecurityQuestionAnswer[] securityQuestionAnswers)
        {
            var result = _adminLogin.ForgotAdminPassword(newPasswordHash, securityQuestionAnswers);
            Logger.WriteDebug("AdminUserSettings.ResetForgottenAdminPassword returned: " + result.StatusCode);
            return result;
        }

        public AdminCallResponse Login(string passwordHashOrToken)
        {
            var result = _adminLogin.Login(passwordHashOrToken);
            Logger.WriteDebug("AdminUserSettings.Login returned: " + result.StatusCode);
            return result;
        }

        public int Logout(string loginToken)
        {
            var result = _adminLogin.Logout(loginToken);
            Logger.WriteDebug("AdminUserSettings.Logout returned: " + result);
            return result;
        }
    }
}
