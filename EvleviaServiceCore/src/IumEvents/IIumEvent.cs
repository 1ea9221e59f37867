using System.ServiceModel;
using System.ServiceModel.Web;

namespace EvleviaServiceCore.IumEvents
{
    [ServiceContract(Namespace = "Evlevia")]
    public interface IIumEvent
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
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/EulaAccepted")]
        void EulaAccepted();
    }
}
