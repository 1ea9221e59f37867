/*
 * Holds the local named-pipe address and binding shared by the service host and the proxy.
 */
using System.ServiceModel;
using EvleviaCommon;

namespace EvleviaServiceCore.AdminSettings
{
    public static class AdminUserSettingsPipeConsts
    {
        public const string WcfEndPoint = "net.pipe://localhost/Evlevia/AdminSettings";
        public static NetNamedPipeBinding GetBinding()
        {
            return WcfConsts.GetNamedPipeBinding();
        }
    }
}
