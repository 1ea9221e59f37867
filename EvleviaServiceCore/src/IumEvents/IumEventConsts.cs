/*
 * Holds the endpoint addresses and bindings for the EULA event service. The HTTP endpoint serves
 * web callers, and the named-pipe endpoint is the one IumEventProxy uses; both bindings come from
 * the shared WCF settings.
 */
using System.ServiceModel;
using EvleviaCommon;

namespace EvleviaServiceCore.IumEvents
{
    public static class IumEventWebConsts
    {
        public static readonly string WcfEndPoint = "http://localhost:8089/Evlevia/IumEvent";
        public static WebHttpBinding GetBinding()
        {
            return WcfConsts.GetWcfBaseHttpBinding();
        }
    }

    public static class IumEventPipeConsts
    {
        public const string WcfEndPoint = "net.pipe://localhost/Evlevia/IumEvent";

        public static NetNamedPipeBinding GetBinding()
        {
            return WcfConsts.GetNamedPipeBinding();
        }

    }
}
