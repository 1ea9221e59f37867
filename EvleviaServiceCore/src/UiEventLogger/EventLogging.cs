/*
 * Hosts one EventLogging object at the EventLogging web endpoint and passes each message from the
 * web UI to Logger. The message type picks the Logger method, and the function name, file and line
 * are passed along unchanged.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Description;
using EvleviaCommon;

namespace EvleviaServiceCore.UiEventLogger
{
    /// <summary>
    /// Local service that writes the web UI's log messages to the service log.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class EventLogging : IEventLogging
    {
        public static ServiceHost CreateWebServiceHost()
        {
            var binding = WcfConsts.GetWcfBaseHttpBinding();
            var address = new Uri(WcfConsts.WcfBaseHttpEndPoint + "EventLogging");
            // The instance holds no state, so the single object created here serves every request.
            var service = new ServiceHost(new EventLogging(), new Uri[] { });
            var endpoint = service.AddServiceEndpoint(typeof(IEventLogging), binding, address);

            // WebHttpBehavior lets the web UI call the endpoint over plain HTTP, and the CORS
            // behavior lets a browser page from another origin call it.
            endpoint.Behaviors.Add(new WebHttpBehavior());
            endpoint.Behaviors.Add(new EnableCrossOriginResourceSharingBehavior());
            Logger.WriteDebug("EventLogging service running at: " + address.AbsoluteUri);
            return service;
        }

        public void GetOptions()
        {
        }

        /// <summary>
        /// Logs the message at the level named by messageType (error, warning, info); any other type
        /// is logged as debug.
        /// </summary>
        public void LogEvent(string messageType, string message, string functionName, string file, int line)
        {
            // The match is exact and case-sensitive. For example, "Error", "ERROR" or a null type
            // all fall to the default case and are logged as debug.
            switch (messageType)
            {
                case "error":
                    Logger.LogJavascriptErrorMessage(message, functionName, file, line);
                    break;
                case "warning":
                    Logger.LogJavascriptWarningMessage(message, functionName, file, line);
                    break;
                case "info":
                    Logger.LogJavascriptInfoMessage(message, functionName, file, line);
                    break;
                default:
                    Logger.LogJavascriptDebugMessage(message, functionName, file, line);
                    break;
            }
        }
    }
}
