/*
 * Web service contract through which the UI reports app start and exit, the telemetry opt-in
 * choice and named events; every call returns void, so nothing comes back to the caller.
 */
using System.ServiceModel;
using System.ServiceModel.Web;

namespace EvleviaServiceCore.Telemetry
{
    [ServiceContract(Namespace = "Evlevia")]
    interface ITelemetry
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

        /// <summary>
        /// WrappedRequest means the JSON body names its argument, for example {"telemetryOptIn":
        /// true}.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, RequestFormat = WebMessageFormat.Json)]
        void AppStarted(bool telemetryOptIn);

        /// <summary>
        /// With no UriTemplate, the web binding uses the method name as the path.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Bare)]
        void AppExited();

        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, RequestFormat = WebMessageFormat.Json)]
        void TelemetryOptIn(bool telemetryOptIn);

        /// <summary>
        /// The body wraps all three strings by name, for example
        /// {"eventName":"x","argName":"y","argVal":"z"}.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, RequestFormat = WebMessageFormat.Json)]
        void RecordEvent(string eventName, string argName, string argVal);
    }
}
