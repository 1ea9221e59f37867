/*
 * Implements the client side of the admin settings contract over the local named pipe. Every
 * method opens a new channel, makes one call and closes the channel on success. On any exception
 * it aborts the channel and rethrows the error wrapped in EvleviaException. SecurityQuestionAnswer
 * and AdminCallResponse are the data contracts carried by these calls in both directions.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;
using EvleviaCommon;
using Consts = EvleviaCommon.Consts;

namespace EvleviaServiceCore.AdminSettings
{
    public class AdminUserSettingsProxy : IAdminUserSettings
    {
        public void GetOptions()
        {
        }

        public bool IsAdminPasswordConfigured()
        {
            IAdminUserSettings channel = null;
            try
            {
                // A fresh channel per call means no connection state carries over between calls;
                // only the login token in the responses links them.
                channel = ChannelFactory<IAdminUserSettings>.CreateChannel(
                    AdminUserSettingsPipeConsts.GetBinding(),
                    new EndpointAddress(AdminUserSettingsPipeConsts.WcfEndPoint));
                var result = channel.IsAdminPasswordConfigured();
                ((ICommunicationObject)channel).Close();
                return result;
            }
            catch (Exception e)
            {
                // The channel is aborted rather than closed after a failure because Close on a
                // faulted channel throws. The channel is null if creating it failed.
                if (channel != null)
                    ((ICommunicationObject)channel).Abort();
                throw new EvleviaException("UsbBlocking GetDevices Communication exception", e);
            }
        }

        public int[] GetSecurityQuestionIndexes()
        {
            IAdminUserSettings channel = null;
            try
            {
                channel = ChannelFactory<IAdminUserSettings>.CreateChannel(
                    AdminUserSettingsPipeConsts.GetBinding(),
                    new EndpointAddress(AdminUserSettingsPipeConsts.WcfEndPoint));
                var result = channel.GetSecurityQuestionIndexes();
                ((ICommunicationObject)channel).Close();
                return result;
            }
            catch (Exception e)
            {
                if (channel != null)
                    ((ICommunicationObject)channel).Abort();
                throw new EvleviaException("UsbBlocking GetDevices Communication exception", e);
            }
        }

        public AdminCallResponse SetAdminPassword(string newPasswordHash, SecurityQuestionAnswer[] securityQuestionAnswers)
        {
            IAdminUserSettings channel = null;
            try
            {
                channel = ChannelFactory<IAdminUserSettings>.CreateChannel(
                    AdminUserSettingsPipeConsts.GetBinding(),
                    new EndpointAddress(AdminUserSettingsPipeConsts.WcfEndPoint));
                // Rejections come back as status codes inside the response, so only communication
                // failures reach the catch block.
                var result = channel.SetAdminPassword(newPasswordHash, securityQuestionAnswers);
                ((ICommunicationObject)channel).Close();
                return result;
            }
            catch (Exception e)
            {
                if (channel != null)
                    ((ICommunicationObject)channel).Abort();
                throw new EvleviaException("UsbBlocking GetDevices Communication exception", e);
            }
        }

        public AdminCallResponse ChangeAdminPassword(string oldPasswordHash, string newPasswordHash, SecurityQuestionAnswer[] securityQuestionAnswers)
        {
            IAdminUserSettings channel = null;
            try
            {
                channel = ChannelFactory<IAdminUserSettings>.CreateChannel(
                    AdminUserSettingsPipeConsts.GetBinding(),
                    new EndpointAddress(AdminUserSettingsPipeConsts.WcfEndPoint));
                // An empty new hash is passed through unchanged, and the service treats it as
                // keeping the current password.
                var result = channel.ChangeAdminPassword(oldPasswordHash, newPasswordHash, securityQuestionAnswers);
                ((ICommunicationObject)channel).Close();
                return result;
            }
            catch (Exception e)
            {
                if (channel != null)
                    ((ICommunicationObject)channel).Abort();
                throw new EvleviaException("UsbBlocking GetDevices Communication exception", e);
            }
        }

        public AdminCallResponse ResetForgottenAdminPassword(string newPasswordHash, SecurityQuestionAnswer[] securityQuestionAnswers)
        {
            IAdminUserSettings channel = null;
            try
            {
                channel = ChannelFactory<IAdminUserSettings>.CreateChannel(
                    AdminUserSettingsPipeConsts.GetBinding(),
                    new EndpointAddress(AdminUserSettingsPipeConsts.WcfEndPoint));
                // The service handles this with ForgotAdminPassword, which requires every answer
                // to match the saved ones in the same order.
                var result = channel.ResetForgottenAdminPassword(newPasswordHash, securityQuestionAnswers);
                ((ICommunicationObject)channel).Close();
                return result;
            }
            catch (Exception e)
            {
                if (channel != null)
                    ((ICommunicationObject)channel).Abort();
                throw new EvleviaException("UsbBlocking GetDevices Communication exception", e);
            }
        }

        public AdminCallResponse Login(string passwordHashOrToken)
        {
            IAdminUserSettings channel = null;
            try
            {
                channel = ChannelFactory<IAdminUserSettings>.CreateChannel(
                    AdminUserSettingsPipeConsts.GetBinding(),
                    new EndpointAddress(AdminUserSettingsPipeConsts.WcfEndPoint));
                // The argument may be a 64-character password hash or an earlier login token; a
                // successful response carries the token to use afterwards.
                var result = channel.Login(passwordHashOrToken);
                ((ICommunicationObject)channel).Close();
                return result;
            }
            catch (Exception e)
            {
                if (channel != null)
                    ((ICommunicationObject)channel).Abort();
                throw new EvleviaException("UsbBlocking GetDevices Communication exception", e);
            }
        }

        public int Logout(string loginToken)
        {
            IAdminUserSettings channel = null;
            try
            {
                channel = ChannelFactory<IAdminUserSettings>.CreateChannel(
                    AdminUserSettingsPipeConsts.GetBinding(),
                    new EndpointAddress(AdminUserSettingsPipeConsts.WcfEndPoint));
                // Returns a bare status code rather than an AdminCallResponse.
                var result = channel.Logout(loginToken);
                ((ICommunicationObject)channel).Close();
                return result;
            }
            catch (Exception e)
            {
                if (channel != null)
                    ((ICommunicationObject)channel).Abort();
                throw new EvleviaException("UsbBlocking GetDevices Communication exception", e);
            }
        }
    }

    /// <summary>
    /// Wire form of one chosen question and its answer hash. The defaults of index -1 and an empty
    /// hash fail validation unless the answer is reused during a change.
    /// </summary>
    [DataContract]
    public class SecurityQuestionAnswer
    {
        [DataMember]
        public int QuestionIndex { get; set; }
        [DataMember]
        public string AnswerHash { get; set; }

        public SecurityQuestionAnswer()
        {
            QuestionIndex = -1;
            AnswerHash = string.Empty;
        }

        public SecurityQuestionAnswer(int index, string answerHash)
        {
            QuestionIndex = index;
            AnswerHash = answerHash;
        }

        /// <summary>
        /// toCopy.AnswerHash must not be null, because string.Copy throws on null.
        /// </summary>
        public static SecurityQuestionAnswer Copy(SecurityQuestionAnswer toCopy)
        {
            return new SecurityQuestionAnswer { QuestionIndex = toCopy.QuestionIndex, AnswerHash = string.Copy(toCopy.AnswerHash) };
        }
    }

    /// <summary>
    /// Carries the result of an admin call: a status code from the shared error codes and, on
    /// success, a login token.
    /// </summary>
    [DataContract]
    public class AdminCallResponse
    {
        [DataMember]
        public int StatusCode { get; set; }
        [DataMember]
        public string LoginToken { get; set; }

        public AdminCallResponse()
        {
        }

        /// <summary>
        /// Error responses carry an empty token, never null.
        /// </summary>
        public AdminCallResponse(Consts.ErrorCodes errorCode)
        {
            StatusCode = (int)errorCode;
            LoginToken = string.Empty;
        }

        /// <summary>
        /// Any call that produces a token is reported as success.
        /// </summary>
        public AdminCallResponse(string loginToken)
        {
            StatusCode = (int)Consts.ErrorCodes.Success;
            LoginToken = loginToken;
        }
    }
}
