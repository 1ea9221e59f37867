/*
 * Web service contract for platform queries: two JSON POST endpoints that return strings, plus a
 * catch-all OPTIONS handler.
 */
using System.ServiceModel;
using System.ServiceModel.Web;

namespace EvleviaServiceCore.PlatformDetection
{
    [ServiceContract(Namespace = "Evlevia")]
    public interface IPlatformDetection
    {
        /// <summary>
        /// UriTemplate "*" matches every path, so any cross-origin preflight request reaches this
        /// handler.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "OPTIONS", UriTemplate = "*")]
        void GetOptions();

        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare,
            UriTemplate = "/GetEvleviaType")]
        string GetEvleviaType();

        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare,
            UriTemplate = "/GetLegacyEvleviaPath")]
        string GetLegacyEvleviaPath();

        /// <summary>
        /// This method has no OperationContract, so it is not exposed as a service operation; only
        /// in-process callers can reach it.
        /// </summary>
        string GetChassisType();
    }
}
