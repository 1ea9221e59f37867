/*
 * Provides the HTTPS binding and address for the web admin endpoint, built from the shared base
 * address.
 */
using System.ServiceModel;
using EvleviaCommon;

namespace EvleviaServiceCore.AdminSettings
{
    public static class AdminUserSettingsWebConsts
    {
        public static WebHttpBinding GetBinding()
        {
            return WcfConsts.GetWcfBaseHttpsBinding();
        }

        public static readonly string WcfEndPoint = WcfConsts.WcfBaseHttpsEndPoint + "AdminSettings";
    }
}
