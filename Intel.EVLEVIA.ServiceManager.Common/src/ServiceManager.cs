/*
 * Wraps the service's WMI classes in a client-side API. The constructor points every WMI wrapper
 * at one shared management scope. Each method then runs its WMI call in a closure handed to
 * EvleviaServiceController.ServiceRestarter or ServiceGetInstancesRestarter. Closures write into
 * captured locals, which are copied to out parameters or deserialized after the restarter returns,
 * because a lambda cannot use an out parameter. Some methods pass the returned Status to
 * ThrowOnError and return data; others hand the raw status code back. Serialized strings from the
 * service become typed objects through Serializer or StringSerializer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Security;
using Intel.EVLEVIA.Common.Configuration;
using Intel.EVLEVIA.Common.Contracts;
using Intel.EVLEVIA.Common.Unsafe;
using Intel.EVLEVIA.IsvSdk.Common;
using Intel.EVLEVIA.ServiceManager.Common.WMI;
using Intel.EVLEVIA.Utils;
using Intel.EVLEVIA.Common;
namespace Intel.EVLEVIA.ServiceManager.Common
{
    /// <summary>
    /// Instances carry no fields of their own; the only state is the static scope, which the WMI
    /// wrapper classes share, plus whatever the service holds behind WMI.
    /// </summary>
    public class ServiceManager
    {
        /// <summary> Returns the Guid of the ServiceManager Application.
        /// </summary>
        public static readonly Guid ApplicationId = new Guid("D4048369-6AF3-4D1F-B408-27DA2EFC8EFE");

        /// <summary>
        /// Shared by every instance and handed to all the WMI wrapper classes. It stays null until
        /// the first ServiceManager is constructed.
        /// </summary>
        private static ManagementScope _scope;

        #region " --- Constructors ---"

        public ServiceManager()
        {
            // Only the first construction builds the scope and assigns it to the ten wrapper
            // classes below. Later instances find it set and leave it untouched.
            if (_scope == null)
            {
                // A relative namespace path with no server name, so the scope refers to the local
                // machine.
                _scope = new ManagementScope(@"root\SynoLor");

                WMI.ServiceManager.StaticScope = _scope;
                WMI.ApplicationState.StaticScope = _scope;
                WMI.Messages.StaticScope = _scope;
                WMI.MessagesFilterSettings.StaticScope = _scope;
                MailSetting.StaticScope = _scope;
                WMI.AppMailSettings.StaticScope = _scope;
                ExportImport.StaticScope = _scope;
                CcfOperations.StaticScope = _scope;
                IsvSdkManager.StaticScope = _scope;
                IsvCarouselApplications.StaticScope = _scope;
            }
        }

        #endregion

        #region " --- Public methods ---"

        /// <summary>
        /// Static, so calling it sets no scope. Messages.StaticScope is assigned only once some
        /// ServiceManager has been constructed.
        /// </summary>
        public static IEnumerable<EvleviaMessage> GetMessageList()
        {
            Messages.MessagesCollection messages =
                EvleviaServiceController.ServiceGetInstancesRestarter(() => Messages.GetInstances());

            // Select is lazy. The collection is fetched once above, but each WMI object is mapped
            // only as the caller enumerates, and every new enumeration maps again. new Guid throws
            // a FormatException at that point for an ApplicationId that is not a Guid string. The
            // integer levels are cast to SeverityLevel unchecked, so an unknown number survives as
            // that number.
            return messages.Cast<WMI.Messages>().Select(msg => new EvleviaMessage
            {
                ApplicationId = new Guid(msg.ApplicationId),
                ApplicationName = msg.ApplicationName,
                EventId = msg.EventId,
                EventSeverityLevel = (SeverityLevel)msg.EventSeverityLevel,
                EventSubId = msg.EventSubId,
                EventTitle = msg.EventTitle,
                Ignore = msg.Ignore,
                Message = msg.Message,
                Timestamp = msg.Timestamp,
                ApplicationSeverityLevel = (SeverityLevel)msg.ApplicationSeverityLevel,
                NeedRepair = msg.NeedRepair,
                RepairAction = msg.RepairAction
            });
        }

        public List<ApplicationModelBase> GetAllUiApplications()
        {
            List<ApplicationModelBase> apps = new List<ApplicationModelBase>();
            // Stays null until the closure writes it. The closure assigns the service's output to
            // this captured local because it cannot write an out parameter of its own.
            string serializedApplications = null;
            // Starts as UnhandledError, so this is the value left if the closure never assigns it;
            // this default recurs in most methods here.
            int status = (int)Status.UnhandledError;

            Action restarterCallback = () => {
                // The current UI language goes to the service, which returns all applications as
                // one serialized string. ThrowOnError sees the status inside the closure, before
                // any deserialization is attempted.
                status = WMI.ServiceManager.GetAllUiApplications(
                    LocalizationHelper.GetCurrentUILanguage,
                    out serializedApplications)
                    ;
                
                ((Status)status).ThrowOnError();
            };

            EvleviaServiceController.ServiceRestarter(restarterCallback);
            // Runs only after the restarter returns and replaces the empty list created above. A
            // null result passes through the cast as null, while an object of another type makes
            // the cast throw InvalidCastException.
            apps = (List<ApplicationModelBase>)Serializer.DeserializeObject(serializedApplications, typeof(List<ApplicationModelBase>));
            return apps;
        }

        public UiSettingsData GetUiSettings()
        {
            UiSettingsData evleviaUiSettings = new UiSettingsData();
            string serializedUiSettingsData = null;
            int status = (int)Status.UnhandledError;


            Action restarterCallback = () => {
                // Same shape as GetAllUiApplications: the UI language goes in and serialized
                // UiSettingsData comes out, deserialized after the restarter returns.
                status = WMI.ServiceManager.GetUiSettings(
                    LocalizationHelper.GetCurrentUILanguage,
                    out serializedUiSettingsData);
                ((Status)status).ThrowOnError();
            };

            EvleviaServiceController.ServiceRestarter(restarterCallback);
            evleviaUiSettings = (UiSettingsData)Serializer.DeserializeObject(serializedUiSettingsData, typeof(UiSettingsData));
            return evleviaUiSettings;
        }

        public ResellerUiSettingsData GetResellerUiSettings()
        {
            ResellerUiSettingsData evleviaResellerUiSettings = new ResellerUiSettingsData();
            string serializedResellerUiSettingsData = null;
            int status = (int)Status.UnhandledError;


            Action restarterCallback = () => {
                // Differs from GetUiSettings only in the WMI method called and in the target type
                // ResellerUiSettingsData.
                status = WMI.ServiceManager.GetResellerUiSettings(
                    LocalizationHelper.GetCurrentUILanguage,
                    out serializedResellerUiSettingsData);
                ((Status)status).ThrowOnError();
            };

            EvleviaServiceController.ServiceRestarter(restarterCallback);
            evleviaResellerUiSettings = (ResellerUiSettingsData)Serializer.DeserializeObject(serializedResellerUiSettingsData, typeof(ResellerUiSettingsData));
            return evleviaResellerUiSettings;
        }

        public int GenerateIsvToken(string appGuidPass, SecureString password, out SecureString isvToken)
        {            
            char[] isvGeneratedToken = null;
            int status = (int)Status.UnhandledError;

            Action restarterCallback = () => {
                // The status is returned to the caller rather than passed to ThrowOnError, so
                // failure shows up only in the return value.
                status = IsvSdkManager.GenerateIsvToken(appGuidPass, password.SecureStringToCharArray(), out isvGeneratedToken);
            };

            EvleviaServiceController.ServiceRestarter(restarterCallback);

            // The out parameter is always assigned, as C# requires. It is an empty SecureString
            // unless the call returned Succeed and a non-null array, and only then is the array
            // converted.
            isvToken = new SecureString();
            if (status == (int)Status.Succeed && isvGeneratedToken != null)
            {
                isvToken = SecurityUtilsUnsafe.ConvertToSecureString(isvGeneratedToken);                
            }

            return status;
        }

        public IsvStatus RegisterIsvApplication(SecureString servicePassword, string appRegistrationRequest, out string applicationRegistrationInfo)
        {
            string isvRegistrationInfo = null;
            // Stays IsvStatus.UnhandledError if the closure never assigns it; otherwise the
            // service's integer is cast to IsvStatus as is.
            IsvStatus status = IsvStatus.UnhandledError;

            Action restarterCallback = () =>
            {
                status = (IsvStatus)IsvSdkManager.RegisterIsvApplication(
                    appRegistrationRequest, servicePassword.ToCharArray(), out isvRegistrationInfo);
            };

            EvleviaServiceController.ServiceRestarter(restarterCallback);
            applicationRegistrationInfo = isvRegistrationInfo;

            return status;
        }

        public void IgnoreMessage(EvleviaMessage message, bool ignore)
        {
            Action restarterCallback = () => {
                // Every identifying field of the message goes to the service together with the
                // ignore flag. The Guid is sent as a string and both severity levels as integers.
                Status status = (Status)WMI.ServiceManager.IgnoreMessage(
                    message.ApplicationId.ToString(),
                    message.ApplicationName,
                    (int)message.ApplicationSeverityLevel,
                    message.EventId,
                    (int)message.EventSeverityLevel,
                    message.EventSubId,
                    message.EventTitle,
                    ignore,
                    message.Message);
                status.ThrowOnError();
            };

            EvleviaServiceController.ServiceRestarter(restarterCallback);
        }


        public bool IsServiceConfigured()
        {
            // The Func overload of ServiceRestarter returns the closure's result, so no captured
            // local is needed. IsEvleviaMachine, IsFwConfigured, IsUpdateAvailable, IsManager,
            // IsServicePasswordOk and IsRemediationAnswerOk follow the same pattern.
            Func<bool> serviceCaller = () =>
            {
                bool isConfigured;
                Status status = (Status)WMI.ServiceManager.IsServiceConfigured(out isConfigured);
                status.ThrowOnError();
                return isConfigured;
            };

            return EvleviaServiceController.ServiceRestarter(serviceCaller);
        }

        public bool IsEvleviaMachine()
        {
            Func<bool> serviceCaller = () =>
            {
                bool isEvleviaMachine;
                Status status = (Status)WMI.ServiceManager.IsEvleviaMachine(out isEvleviaMachine);
                status.ThrowOnError();
                return isEvleviaMachine;
            };

            return EvleviaServiceController.ServiceRestarter(serviceCaller);
        }

        public bool IsFwConfigured()
        {
            Func<bool> serviceCaller = () =>
            {
                bool isFwConfigured;
                Status status = (Status)WMI.ServiceManager.IsFwConfigured(out isFwConfigured);
                status.ThrowOnError();
                return isFwConfigured;
            };

            return EvleviaServiceController.ServiceRestarter(serviceCaller);
        }

        public IntegrationMode GetIntegrationMode()
        {
            Func<int> serviceCaller = () =>
            {
                int intMode;
                Status status = (Status)WMI.ServiceManager.GetIntegrationMode(out intMode);
                status.ThrowOnError();
                return intMode;
            };

            // The service's integer is cast straight to IntegrationMode. A value with no matching
            // member is kept as that number rather than rejected.
            return (IntegrationMode)EvleviaServiceController.ServiceRestarter(serviceCaller);
        }

        public bool IsServicePasswordOk(SecureString servicePassword)
        {
            Func<bool> serviceCaller = () =>
            {
                bool isPasswordOk;
                // The SecureString is turned into a char array for the WMI call, and the service's
                // verdict comes back through the out flag.
                Status status = (Status)WMI.ServiceManager.IsServicePasswordOK(servicePassword.ToCharArray(), out isPasswordOk);
                status.ThrowOnError();
                return isPasswordOk;
            };

            return EvleviaServiceController.ServiceRestarter(serviceCaller);
        }

        public void ChangeServicePassword(SecureString currentServicePassword, SecureString newServicePassword, bool isManager, string computerName)
        {
            Action restarterCallback = () => {
                // The WMI method takes the computer name first and the new password last, an order
                // different from this method's parameters.
                Status status = (Status)WMI.ServiceManager.ChangeServicePassword(
                    computerName, currentServicePassword.ToCharArray(), isManager, newServicePassword.ToCharArray());
                status.ThrowOnError();
            };

            EvleviaServiceController.ServiceRestarter(restarterCallback);
        }

        public void EnrollServiceFull(
            SecureString remediationAnswer,
            string remediationQuestion,
            SecureString servicePassword,
            bool isManager,
            bool forceFwConfiguration,
            string computerName)
        {
            Action restarterCallback = () =>
            {
                // Arguments are reordered for the WMI method: computer name, force flag, manager
                // flag, remediation answer, question and finally the service password.
                Status status = (Status)WMI.ServiceManager.EnrollServiceFull(
                    computerName,
                    forceFwConfiguration,
                    isManager,
                    remediationAnswer.ToCharArray(),
                    remediationQuestion,
                    servicePassword.ToCharArray());

                status.ThrowOnError();
            };

            EvleviaServiceController.ServiceRestarter(restarterCallback);
        }

        public void UnconfigureService(SecureString servicePassword)
        {
            Action restarterCallback = () => {
                Status status = (Status)WMI.ServiceManager.UnconfigureService(servicePassword.ToCharArray());
                status.ThrowOnError();
            };

            EvleviaServiceController.ServiceRestarter(restarterCallback);
        }

        public void UnScheduleNotifier()
        {
            Action restarterCallback = () => {
                Status status = (Status)WMI.ServiceManager.UnScheduleNotifier();
                status.ThrowOnError();
            };

            EvleviaServiceController.ServiceRestarter(restarterCallback);
        }

        /// <summary>
        /// Client-side projection of WMI.ApplicationState with just the id and severity. Inside
        /// this class the nested name hides the WMI type, which is why the WMI type is always
        /// written with its prefix.
        /// </summary>
        public class ApplicationState
        {
            public Guid ApplicationId { get; set; }
            public SeverityLevel ApplicationSeverityLevel { get; set; }
        }

        public IEnumerable<ApplicationState> ApplicationsState()
        {
            WMI.ApplicationState.ApplicationStateCollection applicationStates =
                EvleviaServiceController.ServiceGetInstancesRestarter(() =>
                WMI.ApplicationState.GetInstances());

            // Lazy like GetMessageList: each enumeration maps again, and an ApplicationId that is
            // not a Guid string throws only when its element is reached.
            return applicationStates.Cast<WMI.ApplicationState>().Select(app => new ApplicationState
            {
                ApplicationId = new Guid(app.ApplicationId),
                ApplicationSeverityLevel = (SeverityLevel)app.ApplicationSeverityLevel
            });
        }

        public void GetRemediationQuestion(out string remediationQuestion)
        {
            // The out value is empty when the service leaves this local unwritten, since it starts
            // as string.Empty.
            string closureRemediationQuestion = string.Empty;

            Action restarterCallback = () =>
            {
                Status status = (Status)WMI.ServiceManager.GetRemediationQuestion(out closureRemediationQuestion);
                status.ThrowOnError();
            };

            EvleviaServiceController.ServiceRestarter(restarterCallback);

            remediationQuestion = closureRemediationQuestion;
        }

        public void ResetServicePassword(SecureString newServicePassword, SecureString remediationAnswer)
        {
            Action restarterCallback = () =>
            {
                // The new password and the remediation answer both go to the service as char
                // arrays; nothing is checked on this side first.
                Status status = (Status)WMI.ServiceManager.ResetServicePassword(newServicePassword.ToCharArray(), remediationAnswer.ToCharArray());
                status.ThrowOnError();
            };

            EvleviaServiceController.ServiceRestarter(restarterCallback);
        }

        public void ResetRemediationInfo(SecureString remediationAnswer, string remediationQuestion, SecureString servicePassword)
        {
            Action restarterCallback = () =>
            {
                Status status = (Status)WMI.ServiceManager.ResetRemediationInfo(
                    remediationAnswer.ToCharArray(), remediationQuestion, servicePassword.ToCharArray());
                status.ThrowOnError();
            };

            EvleviaServiceController.ServiceRestarter(restarterCallback);
        }

        public bool IsUpdateAvailable()
        {
            Func<bool> serviceCaller = () =>
            {
                bool isUpdateAvailable;
                Status status = (Status)WMI.ServiceManager.IsUpdateAvailable(out isUpdateAvailable);
                status.ThrowOnError();
                return isUpdateAvailable;
            };

            return EvleviaServiceController.ServiceRestarter(serviceCaller);
        }

        public bool IsManager()
        {
            Func<bool> serviceCaller = () =>
            {
                bool isManager;
                Status status = (Status)WMI.ServiceManager.IsManager(out isManager);
                status.ThrowOnError();
                return isManager;
            };

            return EvleviaServiceController.ServiceRestarter(serviceCaller);
        }

        public string GetComputerName()
        {
            Func<string> serviceCaller = () =>
            {
                string computerName;

                Status status = (Status)WMI.ServiceManager.GetComputerName(out computerName);
                status.ThrowOnError();

                // If IsTrimmedStringNullOrEmpty accepts the name the service reports, the local
                // Environment.MachineName is returned instead.
                return computerName.IsTrimmedStringNullOrEmpty() ? Environment.MachineName : computerName;
            };

            return EvleviaServiceController.ServiceRestarter(serviceCaller);
        }

        public bool CheckForAvailableUpdate()
        {
            Func<bool> serviceCaller = () =>
            {
                bool availableUpdate;
                // Calls the service's CheckForUpdate, a different WMI method from the
                // IsUpdateAvailable call used above.
                Status status = (Status)WMI.ServiceManager.CheckForUpdate(out availableUpdate);
                status.ThrowOnError();
                return availableUpdate;
            };

            return EvleviaServiceController.ServiceRestarter(serviceCaller);
        }

        public void ZeroLastUpdateDate()
        {
            Action restarterCallback = () => {
                Status status = (Status)WMI.ServiceManager.ZeroLastUpdateDate();
                status.ThrowOnError();
            };

            EvleviaServiceController.ServiceRestarter(restarterCallback);
        }

        public void SwitchServiceCulture(string languageTag)
        {
            Action restarterCallback = () =>
            {
                // The language tag goes to the service unchanged.
                Status status = (Status)WMI.ServiceManager.SwitchServiceCulture(languageTag);
                status.ThrowOnError();
            };

            EvleviaServiceController.ServiceRestarter(restarterCallback);
        }

        public bool IsRemediationAnswerOk(SecureString remediationAnswer)
        {
            Func<bool> serviceCaller = () =>
            {
                bool isRemediationAnswerOk;
                Status status = (Status)WMI.ServiceManager.IsRemediationAnswerOk(remediationAnswer.ToCharArray(), out isRemediationAnswerOk);
                status.ThrowOnError();
                return isRemediationAnswerOk;
            };

            return EvleviaServiceController.ServiceRestarter(serviceCaller);
        }

        public void SetSmtpConfiguration(SecureString servicePassword, SmtpData smtpData, string computerName)
        {
            Action restarterCallback = () =>
            {
                // MailPassword is cast to SecureString. A null password is sent as null; any other
                // value is converted to a plain string just for this call.
                SecureString password = (SecureString)smtpData.MailPassword;
                Status status = (Status)MailSetting.SetSmtpConfiguration(
                    computerName,
                    smtpData.EnableSsl,
                    smtpData.Hostname,
                    smtpData.Login,
                    password == null ? null : SecurityUtils.ConvertToString(password),
                    smtpData.Port,
                    (int)smtpData.ServerAuthentication,
                    servicePassword.ToCharArray());
                status.ThrowOnError();
            };

            EvleviaServiceController.ServiceRestarter(restarterCallback);
        }

        public SmtpData GetSmtpConfiguration(out string computerName)
        {
            // Assigned before the query so the out parameter holds string.Empty when no
            // MailSetting instance exists.
            computerName = string.Empty;

            WMI.MailSetting.MailSettingCollection mailSettings =
                EvleviaServiceController.ServiceGetInstancesRestarter(() => WMI.MailSetting.GetInstances());

            SmtpData smtpData = new SmtpData();

            // Each instance overwrites the fields set by the previous one, so with several
            // instances the last one wins. With none, a default SmtpData is returned. MailPassword
            // is never filled from WMI.
            foreach (WMI.MailSetting mailSetting in mailSettings)
            {
                smtpData.Hostname = mailSetting.Host;
                smtpData.Port = mailSetting.Port;
                smtpData.Login = mailSetting.Login;
                smtpData.EnableSsl = mailSetting.EnableSsl;
                smtpData.ServerAuthentication = (MailServerAuthentication)mailSetting.ServerAuthentication;

                // Uses the same fallback as GetComputerName: a name rejected by
                // IsTrimmedStringNullOrEmpty becomes the local machine name.
                computerName = mailSetting.ComputerName.IsTrimmedStringNullOrEmpty() ? Environment.MachineName : mailSetting.ComputerName;
            }

            return smtpData;
        }

        public string GetSenderMailAddress()
        {
            string senderMailAddress = string.Empty;


            WMI.MailSetting.MailSettingCollection mailSettings =
                EvleviaServiceController.ServiceGetInstancesRestarter(() => WMI.MailSetting.GetInstances());

            // Same last-one-wins loop as GetSmtpConfiguration; the sender address is the Login of
            // the last instance, or string.Empty when there is none.
            foreach (WMI.MailSetting mailSetting in mailSettings)
            {
                senderMailAddress = mailSetting.Login;
            }

            return senderMailAddress;
        }

        public void SetAppMailSettings(SecureString servicePassword, AppMailSettings appMailSettings)
        {
            Action restarterCallback = () =>
            {
                // RecipientMails is copied to an array, and SendMailFrequency travels as its
                // integer value.
                Status status = (Status)WMI.AppMailSettings.SetAppMailSettings(
                    appMailSettings.ApplicationId.ToString(),
                    appMailSettings.RecipientMails.ToArray(),
                    appMailSettings.SendAlerts,
                    (int)appMailSettings.SendMailFrequency,
                    servicePassword.ToCharArray());
                status.ThrowOnError();
            };

            EvleviaServiceController.ServiceRestarter(restarterCallback);
        }

        public AppMailSettings GetAppMailSettings(Guid applicationId)
        {
            WMI.AppMailSettings.AppMailSettingsCollection appMailSettingsCollection =
                EvleviaServiceController.ServiceGetInstancesRestarter(() =>
                {
                    // The filter matches instances whose ApplicationId equals the Guid's default
                    // string form.
                    return WMI.AppMailSettings.GetInstances(String.Format("ApplicationId='{0}'", applicationId));
                });

            // Only the first match is converted and returned; null comes back when the query
            // yields nothing.
            foreach (WMI.AppMailSettings appMailSettings in appMailSettingsCollection)
            {
                AppMailSettings result = new AppMailSettings();
                result.ApplicationId = applicationId;
                result.SendAlerts = appMailSettings.SendAlert;
                result.SendMailFrequency = (SendMailFrequency)appMailSettings.SendMailFrequency;
                // Appends to the RecipientMails list of the new object, so that list must exist
                // once AppMailSettings is constructed.
                result.RecipientMails.AddRange(appMailSettings.RecipientMails.ToList());
                return result;
            }

            return null;
        }

        public void SendTestMail(SmtpData smtpData, string subject, string body)
        {
            Action restarterCallback = () =>
            {
                SecureString password = (SecureString)smtpData.MailPassword;
                // The WMI method takes body first and subject last, the reverse of this method's
                // order. The password is handled as in SetSmtpConfiguration.
                Status status = (Status)MailSetting.SendTestMail(
                    body,
                    password == null ? null : SecurityUtils.ConvertToString(password),
                    smtpData.EnableSsl,
                    smtpData.Hostname,
                    smtpData.Login,
                    smtpData.Port,
                    (int)smtpData.ServerAuthentication,
                                       subject);
                status.ThrowOnError();
            };

            EvleviaServiceController.ServiceRestarter(restarterCallback);
        }

        public void Repair(EvleviaMessage evleviaMessage)
        {
            Action restarterCallback = () =>
            {
                // The service identifies the message to repair only by application id, event id
                // and sub id.
                Status status = (Status)WMI.ServiceManager.Repair(evleviaMessage.ApplicationId.ToString(), evleviaMessage.EventId, evleviaMessage.EventSubId);
                status.ThrowOnError();
            };

            EvleviaServiceController.ServiceRestarter(restarterCallback);
        }

        public int ExportProfile(SecureString servicePassword, out byte[] profileData)
        {
            // The closure writes here and the value is copied out afterwards, because a lambda
            // cannot assign an out parameter. status starts at 0, not UnhandledError.
            byte[] ProfileData = null;
            int status = 0;

            Action restarterCallback = () =>
            {
                // The raw status is returned to the caller; nothing here passes it to
                // ThrowOnError.
                status = ExportImport.ExportProfile(servicePassword.ToCharArray(), out ProfileData);
            };

            EvleviaServiceController.ServiceRestarter(restarterCallback);

            profileData = ProfileData;

            return status;
        }

        public int ImportProfile(SecureString encryptionPassword, byte[] profileData, SecureString servicePassword, bool overridePasswordSettings)
        {
            int status = 0;

            Action restarterCallback = () =>
            {
                // overridePasswordSettings is the second WMI argument, ahead of the profile data,
                // unlike its last place in this method's parameters.
                status = ExportImport.ImportProfile(encryptionPassword.ToCharArray(), overridePasswordSettings,
                                                        profileData, servicePassword.ToCharArray());
            };

            EvleviaServiceController.ServiceRestarter(restarterCallback);

            return status;
        }

        public int ImportProfileByIDs(SecureString encryptionPassword, byte[] profileData, SecureString servicePassword,
            string AppsIDs, string[] currentData, out string appsResults)
        {
            string AppsResults = string.Empty;
            int status = 0;

            Action restarterCallback = () =>
            {
                // AppsIDs and currentData go to the service as given, and its text result is
                // copied to appsResults after the restarter returns.
                status = ExportImport.ImportProfileByIDs(AppsIDs, currentData, encryptionPassword.ToCharArray(), 
                                                            profileData, servicePassword.ToCharArray(), out AppsResults);
            };

            EvleviaServiceController.ServiceRestarter(restarterCallback);

            appsResults = AppsResults;

            return status;
        }

        public int CheckProfile(SecureString encryptionPassword, byte[] profileData, out int profileDataStatus, out string hostName, out bool isManagerProfile)
        {
            int ProfileDataStatus = 0;
            string HostName = string.Empty;
            bool IsManagerProfile = false;
            int status = 0;

            Action restarterCallback = () =>
            {
                // The service returns host name, manager flag and data status in that order; they
                // are copied below to the out parameters in the method's own order.
                status = ExportImport.CheckProfile(encryptionPassword.ToCharArray(), profileData, out HostName,
                    out IsManagerProfile, out ProfileDataStatus);
            };

            EvleviaServiceController.ServiceRestarter(restarterCallback);

            profileDataStatus = ProfileDataStatus;
            hostName = HostName;
            isManagerProfile = IsManagerProfile;

            return status;
        }

        public int GetUserAssociateData(SecureString encryptionPassword, byte[] profileData, out string userAssociateData)
        {
            string UserAssociateData = string.Empty;
            int status = 0;

            Action restarterCallback = () =>
            {
                // The associate data comes back as a string, string.Empty if the service leaves it
                // unwritten.
                status = ExportImport.GetUserAssociateData(encryptionPassword.ToCharArray(), profileData, out UserAssociateData);
            };

            EvleviaServiceController.ServiceRestarter(restarterCallback);

            userAssociateData = UserAssociateData;
            return status;
        }

        public int GetExpImpAppsStatusFromProfile(SecureString encryptionPassword, byte[] profileData, out string expImpAppsStatus)
        {
            // Starts as null, unlike the string.Empty defaults nearby, so an unwritten result
            // reaches the caller as null.
            string ExpImpAppsStatus = null;
            int status = 0;

            Action restarterCallback = () =>
            {
                status = ExportImport.GetExpImpAppsStatusFromProfile(encryptionPassword.ToCharArray(), profileData, out ExpImpAppsStatus);
            };

            EvleviaServiceController.ServiceRestarter(restarterCallback);

            expImpAppsStatus = ExpImpAppsStatus;
            return status;
        }

        public int GetExpImpAppsStatus(out string expImpAppsStatus)
        {
            string ExpImpAppsStatus = null;
            int status = 0;

            Action restarterCallback = () =>
            {
                // Takes no password or profile bytes, unlike GetExpImpAppsStatusFromProfile, and
                // returns the raw status.
                status = ExportImport.GetExpImpAppsStatus(out ExpImpAppsStatus);
            };

            EvleviaServiceController.ServiceRestarter(restarterCallback);

            expImpAppsStatus = ExpImpAppsStatus;
            return status;
        }

        public void AcceptUnsignedapplications(bool accept, SecureString password)
        {
            Action restarterCallback = () =>
            {
                // The accept flag and the password go to the service together; a failing status
                // goes to ThrowOnError.
                Status status = (Status)WMI.ServiceManager.AcceptUnsignedapplications(accept, password.ToCharArray());
                status.ThrowOnError();
            };

            EvleviaServiceController.ServiceRestarter(restarterCallback);
        }

        public List<ApplicationModelBase> GetIntelApps()
        {
            string serializedApplications = null;
            int status = (int)Status.UnhandledError;

            Action restarterCallback = () =>
            {
                // The same WMI call as GetAllUiApplications, but the fixed string "intel" is sent
                // where that method sends the UI language.
                status = WMI.ServiceManager.GetAllUiApplications(
                    "intel",
                    out serializedApplications);
                ((Status)status).ThrowOnError();
            };

            EvleviaServiceController.ServiceRestarter(restarterCallback);
            var apps = (List<ApplicationModelBase>)Serializer.DeserializeObject(
                serializedApplications, typeof(List<ApplicationModelBase>));
            return apps;
        }

        public bool IsServiceReady()
        {
            bool isServiceReady = false;
            int status = (int)Status.UnhandledError;

            EvleviaServiceController.ServiceRestarter(() =>
            {
                // isServiceReady stays false if the closure does not assign it; the status is
                // passed to ThrowOnError.
                status = WMI.ServiceManager.IsServiceReady(out isServiceReady);
                ((Status)status).ThrowOnError();
            });

            return isServiceReady;
        }

        #region " --- CCF ---"
        /// <summary> Sign CCF Message </summary>
        public int CCF_SignMessage(SecureString password, string cleanXmlMessage, out string signedXmlMessage)
        {
            int status = 0;
            string tmpSignedXmlMessage = string.Empty;

            // The raw status is returned; signedXmlMessage stays string.Empty if the service does
            // not write it.
            Action restarterCallback = () => { status = CcfOperations.SignMessage(cleanXmlMessage, password.ToCharArray(), out tmpSignedXmlMessage); };
            EvleviaServiceController.ServiceRestarter(restarterCallback);

            signedXmlMessage = tmpSignedXmlMessage;
            return status;
        }

        public int CCF_AddEvleviaInstanceToTheListOfTrustedSbas(SecureString password, EvleviaAssociate evleviaUser)
        {
            int status = 0;

            Action restarterCallback = () =>
            {
                // The associate is serialized with StringSerializer and sent as a string together
                // with the password as a char array.
                status = CcfOperations.AdddEvleviaUserToTheListOfTrustedPepole(
                    Intel.EVLEVIA.Utils.StringSerializer.SerializeObject<EvleviaAssociate>(evleviaUser), password.ToCharArray());
            };

            EvleviaServiceController.ServiceRestarter(restarterCallback);
            return status;
        }

        /// <summary> Get Associate </summary>
        public EvleviaAssociate CCF_GetAssociate(string ccfID)
        {
            int status = (int)Status.UnhandledError;
            string serializedEvleviaAssociate = string.Empty;

            Action restarterCallback = () =>
            {
                status = CcfOperations.GetAssociate(ccfID, out serializedEvleviaAssociate);
            };

            EvleviaServiceController.ServiceRestarter(restarterCallback);

            // The result depends on the string alone, not on status: null while it is still
            // string.Empty, otherwise the string is deserialized into EvleviaAssociate.
            return serializedEvleviaAssociate == string.Empty ? null 
                : (EvleviaAssociate)Intel.EVLEVIA.Utils.StringSerializer.DeserializeObject(serializedEvleviaAssociate, typeof(EvleviaAssociate));
        }

        public EvleviaAssociate CCF_GetMyAssociate()
        {
            int status = (int)Status.UnhandledError;
            string serializedEvleviaAssociate = string.Empty;

            Action restarterCallback = () =>
            {
                status = CcfOperations.GetMyAssociate(out serializedEvleviaAssociate);
            };

            EvleviaServiceController.ServiceRestarter(restarterCallback);

            // The same empty-string rule as CCF_GetAssociate, applied to the local user's own
            // associate.
            return serializedEvleviaAssociate == string.Empty ? null
                : (EvleviaAssociate)Intel.EVLEVIA.Utils.StringSerializer.DeserializeObject(serializedEvleviaAssociate, typeof(EvleviaAssociate));
        }

        public string CCF_GetAuthenticationMessage(SecureString password)
        {
            int status = 0;
            string tmpMessage = string.Empty;

            Action restarterCallback = () =>
            {
                // Unlike most CCF methods here, this one passes the status to ThrowOnError and
                // returns only the message text.
                status = CcfOperations.GetAuthenticationMessage(password.ToCharArray(), out tmpMessage);
                ((Status)status).ThrowOnError();
            };

            EvleviaServiceController.ServiceRestarter(restarterCallback);
            return tmpMessage;
        }

        public string CCF_UpdateMyData(string serializeData)
        {
            int status = 0;
            string result = string.Empty;

            Action restarterCallback = () =>
            {
                status = CcfOperations.UpdateMyCcfData(serializeData);
            };

            EvleviaServiceController.ServiceRestarter(restarterCallback);
            return result;
        }

        /// <summary> Get List Of Managers </summary>
        public List<EvleviaAssociate> CCF_GetManagersFromTrustedPeople()
        {
            int status = 0;
            string listOfManagerStr = string.Empty;

            Action restarterCallback = () =>
            {
                status = CcfOperations.GetManagersFromTrustedPeople(out listOfManagerStr);
                ((Status)status).ThrowOnError();
            };

            EvleviaServiceController.ServiceRestarter(restarterCallback);

            // Deserialized into List<EvleviaAssociate> after the restarter returns; by then the
            // status has already been through ThrowOnError.
            return (List<EvleviaAssociate>)Intel.EVLEVIA.Utils.StringSerializer.DeserializeObject(listOfManagerStr, typeof(List<EvleviaAssociate>));
        }

        /// <summary> RemoteUsbUnblockDevice </summary>
        public CcfUsbUnblockResult RemoteUsbUnblockDevice(string ccfId, string EncryptedData, SecureString servicePassword)
        {
            Status status = 0;
            // If the closure never runs, 5 is returned. If it runs and the status is not Succeed,
            // 4 overwrites whatever the service wrote. Only on Succeed does the service's own
            // value reach the caller, cast to CcfUsbUnblockResult.
            int actionResult = 5;

            Action restarterCallback = () =>
            {
                status = (Status)CcfOperations.RemoteUsbUnblockDevice(ccfId, EncryptedData,
                    servicePassword.SecureStringToCharArray(), out actionResult);

                if (status != Status.Succeed)
                    actionResult = 4;
            };

            EvleviaServiceController.ServiceRestarter(restarterCallback);
            return (CcfUsbUnblockResult)actionResult;
        }

        /// <summary> CCF_ValidateSignature </summary>
        public int CCF_ValidateSignature(string ccfId, string signedXmlMessage, out string cleanXmlMessage, out bool isTrusted)
        {
            int status = 0;
            string tmpXml = string.Empty;
            // The trust flag defaults to false, so an unassigned result reads as untrusted.
            bool tmpIsTrusted = false;

            Action restarterCallback = () =>
            {
                status = CcfOperations.ValidateSignature(ccfId, signedXmlMessage, out tmpXml, out tmpIsTrusted);
            };

            EvleviaServiceController.ServiceRestarter(restarterCallback);

            cleanXmlMessage = tmpXml;
            isTrusted = tmpIsTrusted;

            return status;
        }

        /// <summary> CCF_RemoveAssociateFromTrustedPeople </summary>
        public int CCF_RemoveAssociateFromTrustedPeople(string ccfAssociateId)
        {
            int status = 0;

            Action restarterCallback = () =>
            {
                status = CcfOperations.RemoveAssociateFromTrustedPeople(ccfAssociateId);
            };

            EvleviaServiceController.ServiceRestarter(restarterCallback);

            return status;
        }

        public int CCF_CheckTrust(string ccfAssociateId, byte[] checkTrustData, out CheckTrustStatus checkTrustStatus)
        {
            int status = 0;
            int checkStatus = -1;
            // Set before the call so the out value is InvalidMessageData whenever status is
            // non-zero. Only status 0 lets the service's number replace it. Aliases share values:
            // a 1 arrives as ManagerDataIncorrect, which is also ManagerHash and Error.
            checkTrustStatus = CheckTrustStatus.InvalidMessageData;

            Action restarterCallback = () =>
            {
                status = CcfOperations.CheckTrust(ccfAssociateId, checkTrustData, out checkStatus);
            };

            EvleviaServiceController.ServiceRestarter(restarterCallback);
            if (status == 0)
                checkTrustStatus = (CheckTrustStatus)checkStatus;
            return status;
        }

        public int CCF_GetCheckTrustData(string ccfManagerId, out byte[] checkTrustData)
        {
            int status = 0;
            // Starts as an empty array, so the caller gets an empty array rather than null when
            // the service does not write this local.
            byte[] tmpCheckTrustData = new byte[0];

            Action restarterCallback = () =>
            {
                status = CcfOperations.GetCheckTrustData(ccfManagerId, out tmpCheckTrustData);
            };

            EvleviaServiceController.ServiceRestarter(restarterCallback);

            checkTrustData = tmpCheckTrustData;
            return status;
        }

        /// <summary> CCF_SignAndEncryptMessage </summary>
        public int CCF_SignAndEncryptMessage(SecureString servicePassword, string cleanXmlMessage, Guid receiverGuid, out string signedXmlMessage)
        {
            int status = 0;
            string tmpXml = string.Empty;

            Action restarterCallback = () =>
            {
                // The receiver Guid goes to the service in its string form, and the password goes
                // as a char array.
                status = CcfOperations.SignAndEncryptMessage(cleanXmlMessage, receiverGuid.ToString(), 
                    servicePassword.SecureStringToCharArray(), out tmpXml);
            };

            EvleviaServiceController.ServiceRestarter(restarterCallback);

            signedXmlMessage = tmpXml;
            return status;
        }

        /// <summary> CCF_ValidateSignatureAndDecryptMessage </summary>
        public int CCF_ValidateSignatureAndDecryptMessage(string ccfId, string signedXmlMessage, SecureString servicePassword, out string decryptedXmlMessage, out bool isTrusted)
        {
            int status = 0;
            string tmpXml = string.Empty;
            bool tmpIsTrusted = false;

            Action restarterCallback = () =>
            {
                // The WMI call takes the password before the signed message, unlike this method's
                // parameter order.
                status = CcfOperations.ValidateSignatureAndDecryptMessage(ccfId, 
                    servicePassword.SecureStringToCharArray(), signedXmlMessage, out tmpXml, out tmpIsTrusted);
            };

            EvleviaServiceController.ServiceRestarter(restarterCallback);

            decryptedXmlMessage = tmpXml;
            isTrusted = tmpIsTrusted;
            return status;
        }

        public int CCF_GetLocalUserRoles(out EvleviaAssociateRole localUserRoles)
        {
            int status = 0;
            string strRoles = string.Empty;
            // Stays No_Role only when the closure does not reach the deserialization line.
            EvleviaAssociateRole tmpRoles = EvleviaAssociateRole.No_Role;

            Action restarterCallback = () =>
            {
                status = CcfOperations.GetLocalUserRoles(out strRoles);
                // Deserialization runs inside the closure, right after the service call, so it
                // runs whatever the status is, and any exception it raises occurs within
                // ServiceRestarter.
                tmpRoles = Intel.EVLEVIA.Utils.StringSerializer.DeserializeObject<EvleviaAssociateRole>(strRoles);
            };

            EvleviaServiceController.ServiceRestarter(restarterCallback);

            localUserRoles = tmpRoles;
            return status;
        }
        #endregion

        #endregion
    }
}
