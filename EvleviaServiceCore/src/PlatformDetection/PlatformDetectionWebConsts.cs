/*
 * Gives platform detection the same base HTTP binding that the Telemetry and EventLogging web
 * endpoints use.
 */
using System.ServiceModel;
using EvleviaCommon;

namespace EvleviaServiceCore.PlatformDetection
{
    public static class PlatformDetectionWebConsts
    {
        public static WebHttpBinding GetBinding()
        {
            return WcfConsts.GetWcfBaseHttpBinding();
        }
    }
}
