/*
 * Hosts the named-pipe endpoint that UninstallHelper reaches through WcfEndPoint. Uninstall checks
 * the login token against the admin settings, then has each loaded plug-in unconfigure itself with
 * that token. Once the token check passes, the result is Success, whether or not the plug-ins
 * could be listed or unconfigured.
 */
using System;
using System.ServiceModel;
using EvleviaCommon;
using EvleviaCommon.Plugins;
using EvleviaServiceCore.AdminSettings;
using ErrorCodes = EvleviaCommon.Consts.ErrorCodes;

namespace EvleviaServiceCore
{
    /// <summary>
    /// Pipe service that the uninstaller calls to unconfigure every plug-in once the administrator
    /// is logged in.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class UninstallUnconfigure : IUninstallUnconfigure
    {
        /// <summary>
        /// UninstallHelper builds its client from this same constant, so the host and the client
        /// always agree on the pipe address.
        /// </summary>
        public const string WcfEndPoint = "net.pipe://localhost/Evlevia/UninstallUnconfigure";

        public static ServiceHost CreateServiceHost()
        {
            var binding = WcfConsts.GetNamedPipeBinding();
            var address = new Uri(WcfEndPoint);
            // There are no base addresses because the endpoint address below is absolute.
            var service = new ServiceHost(new UninstallUnconfigure(), new Uri[] { });
            service.AddServiceEndpoint(typeof(IUninstallUnconfigure), binding, address);
            return service;
        }

        /// <summary>
        /// Unconfigures the plug-ins when the token is logged in, or when no administrator password
        /// was ever set; otherwise returns the login error.
        /// </summary>
        public int Uninstall(string loginToken)
        {
            var loginStatus = AdminUserSettings.IsLoginValid(loginToken);
            // NotConfigured is accepted because, with no administrator password set,
            // UninstallHelper skips login and sends an empty token.
            if (loginStatus != ErrorCodes.Success && loginStatus != ErrorCodes.NotConfigured)
            {
                Logger.WriteDebug("UninstallUnconfigure refused, login status: " + loginStatus);
                return (int)loginStatus;
            }

            var pluginManager = PluginManager<IServicePlugin>.Instance;
            try
            {
                foreach (var pluginName in pluginManager.GetPluginNames())
                {
                    // Each plug-in has its own catch, so one that throws is logged and the rest
                    // are still unconfigured.
                    try
                    {
                        Logger.WriteDebug("Unconfiguring plug-in: " + pluginName);
                        pluginManager.GetPlugin(pluginName).Unconfigure(loginToken);
                    }
                    catch (Exception e)
                    {
                        Logger.WriteDebug("Error while unconfiguring plug-in: " + pluginName, e);
                    }
                }
            }
            catch (Exception e)
            {
                // This is reached when listing the plug-ins fails; it is logged, and the call
                // still returns Success.
                Logger.WriteDebug("No plug-ins loaded to unconfigure.", e);
            }

            // Plug-in failures are not reported here, so the caller sees an error only when the
            // login check refuses it.
            return (int)ErrorCodes.Success;
        }
    }
}
