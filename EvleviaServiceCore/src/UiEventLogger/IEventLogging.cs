using System.ServiceModel;
using System.ServiceModel.Web;

namespace EvleviaServiceCore.UiEventLogger
{
    [ServiceContract(Namespace = "Evlevia")]
    public interface IEventLogging
    {
        #region same origin header for development

        /// <summary>
        /// function used for dealing with Same-origin policy during development of the
        /// Driver Update UI
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "OPTIONS", UriTemplate = "*")]
        void GetOptions();
        #endregion

        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, RequestFormat = WebMessageFormat.Json)]
        void LogEvent(string messageType, string message, string functionName, string file, int line);
    }
}
