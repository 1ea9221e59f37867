using System.ServiceModel;
using System.ServiceModel.Web;

namespace EvleviaServiceCore.AdminSettings
{
    [ServiceContract(Namespace = "Evlevia")]
    public interface IAdminUserSettings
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
        #region administrator password

        /// <summary>
        /// Gets whether or not the administrator password has already been configured
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/IsAdminPasswordConfigured")]
        bool IsAdminPasswordConfigured();

        /// <summary>
        /// Returns the index of the security questions that should be setup.  Security questions can have
        /// contain text two.  If this text is supposed to be mapped to a locale file, then the index in
        /// for the string name should be passed here.  i.e.
        /// 251    My first car model should uses the SecurityQuestion_1 string from the String table as
        /// the security question's text.  If string table is not found, the string in the resource table
        /// with the key of SecurityQuestion_1 will also be used.  The friendly name in the call is used
        /// for debugging purposes and not anywhere else.
        /// </summary>
        /// <returns>array of indexes that are used to setup the security questions</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/GetSecurityQuestionIndexes")]
        int[] GetSecurityQuestionIndexes();

        /// <summary>
        /// Called when password has never been setup before.  Used to setup the password after the user has defined a password
        /// </summary>
        /// <param name="newPasswordHash">Hash of new password to be used</param>
        /// <param name="securityQuestionAnswers">the answers to the security questions</param>
        /// <returns>The error code</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.WrappedRequest, UriTemplate = "/SetAdminPassword")]
        AdminCallResponse SetAdminPassword(string newPasswordHash, SecurityQuestionAnswer[] securityQuestionAnswers);

        /// <summary>
        /// Called when the password is already set and it is to be changed..
        /// </summary>
        /// <param name="oldPasswordHash">Hash of last known admin password</param>
        /// <param name="newPasswordHash">Hash of new password to be used</param>
        /// <param name="securityQuestionAnswers">the answers to the security questions</param>
        /// <returns>The error code</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.WrappedRequest, UriTemplate = "/ChangeAdminPassword")]
        AdminCallResponse ChangeAdminPassword(string oldPasswordHash, string newPasswordHash, SecurityQuestionAnswer[] securityQuestionAnswers);

        /// <summary>
        /// Allows the end user to change the password from a forgotten password session.
        /// </summary>
        /// <param name="newPasswordHash">Hash of new password to be used</param>
        /// <param name="securityQuestionAnswers">the answers to the security questions</param>
        /// <returns>The error code</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.WrappedRequest, UriTemplate = "/ResetForgottenAdminPassword")]
        AdminCallResponse ResetForgottenAdminPassword(string newPasswordHash, SecurityQuestionAnswer[] securityQuestionAnswers);
        #endregion

        #region session management

        /// <summary>
        /// Called when the user wants to login to the admin console.  This can also be called when we want to have the
        /// service attempt to reauthenticate.
        /// </summary>
        /// <param name="passwordHashOrToken">if you are the admin, send the hash of the password, otherwise, get the token that was generated from the web server
        ///  or login token that was returned from the IsAdmin call</param>
        /// <returns>The response of the call.  If the error code is 0, then the call was successful and the returned login token should be used.
        /// The login token may be empty, if the call is made with a login token and the admin isn't expected to be different.  If an error is returned
        /// the error string should be checked as well as for the error code.  The return token string should be used
        /// for all other admin calls</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.WrappedRequest, UriTemplate = "/Login")]
        AdminCallResponse Login(string passwordHashOrToken);

        /// <summary>
        /// Called when the web client wants to end their admin session.
        /// </summary>
        /// <param name="loginToken">The login token that you are using for your admin session</param>
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.WrappedRequest, UriTemplate = "/Logout")]
        int Logout(string loginToken);
        #endregion
    }
}
