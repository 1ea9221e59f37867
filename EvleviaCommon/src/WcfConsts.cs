/*
 * Gathers the localhost addresses and WCF bindings that hosts and clients share: a plain HTTP
 * base, HTTPS and WebSocket addresses built from the port constants, a named-pipe base, and one
 * factory per binding that returns a new instance on each call.
 */
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Configuration;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace EvleviaCommon
{
    public static class WcfConsts
    {
        // ------- Http endpoint ---------------

        // http endpoint
        public const int WebSocketPort = 8091;
        public const int HttpsPort = 8090;
        /// <summary>
        /// Port 8089 is written only inside this string, unlike the other two ports, which have
        /// their own constants.
        /// </summary>
        public const string WcfBaseHttpEndPoint = "http://localhost:8089/Evlevia/";
        public static readonly string WcfBaseHttpsEndPoint = "https://localhost:" + HttpsPort + "/Evlevia/";
        public static readonly string WebSocketEndPoint = "ws://localhost:" + WebSocketPort;
        public const string WcfBaseNamedPipeEndPoint = "net.pipe://localhost/Evlevia/";

        public static NetNamedPipeBinding GetNamedPipeBinding()
        {
            return new NetNamedPipeBinding();
        }


        public static WebHttpBinding GetWcfBaseHttpBinding()
        {
            return new WebHttpBinding { CrossDomainScriptAccessEnabled = true };
        }

        public static WebHttpBinding GetWcfBaseHttpsBinding()
        {
            // The security mode is also passed to the constructor: Mono picks the transport there.
            return new WebHttpBinding(WebHttpSecurityMode.Transport)
            {
                CrossDomainScriptAccessEnabled = true,
                Security =
                {
                    Mode = WebHttpSecurityMode.Transport,
                    Transport =
                    {
                        ClientCredentialType = HttpClientCredentialType.None
                    }
                }
            };
        }
    }
    
}
