/*
 * Declares the web contract the locale-setting service exposes and the ids used to fetch message
 * strings; LocalizedUtils turns each id's member name into a resource key.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace EvleviaCommon.Localization
{
    [ServiceContract(Namespace = "Evlevia")]
    public interface ILocaleSetter
    {
        /// <summary>
        /// Answers CORS preflight OPTIONS requests on any path; the implementation does nothing.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "OPTIONS", UriTemplate = "*")]
        void GetOptions();

        /// <summary>
        /// The wrapped request body is a JSON object with uiCulture and culture properties.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "/SetServiceLocale", Method = "POST",
        ResponseFormat = WebMessageFormat.Json,
        BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        void SetServiceLocale(string uiCulture, string culture);
    }

    /// <summary>
    /// Member names are the resource keys looked up in StringTable, so renaming one breaks its
    /// string.
    /// </summary>
    public enum LocalizedMessagesId
    {
        CriticalError,
        GenericError,
        ProductName,
        ProductNameWithNoRestrictedMark,
        LocaleSettingError,
        UsbBlocker_DeviceBlocked,
        EvleviaService_Starting,
        EvleviaService_Started,
        EvleviaService_Stopping,
        EvleviaService_Stopped,
        EvleviaServicePlugins_Starting,
        EvleviaServicePlugins_Started,
        ServiceVersion,
        Uninstaller_NoService_ExitError,
        Uninstaller_Throttled_ExitError,
        Uninstaller_Password_ExitError,
        Version_String,
        TelemetryError,
    }

    /// <summary>
    /// The following Ids should not be localized. Please put any newly defined message ids that needs
    /// localization in <code>LocalizedMessagesId</code> In a localized string files.
    /// </summary>
    public enum NonLocalizedMessagesId
    {
        /// <summary>
        /// Looked up in NonLocalizedStringTable with en-US, separate from its namesake above.
        /// </summary>
        LocaleSettingError,
        AppDataPath,
        ProgramDataFolderName,
        ServiceDataFileName,
        Hello_HelloServiceReturnValue,
    }
}
