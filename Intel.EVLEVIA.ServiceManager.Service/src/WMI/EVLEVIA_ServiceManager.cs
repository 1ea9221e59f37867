/*
 * Publishes the service manager as the WMI class EVLEVIA_ServiceManager: each static
 * ManagementTask method turns its marshaled arguments (char[] secrets, GUID strings, integer enum
 * codes) into typed values and does the work inside a delegate passed to SafeRunWmiTask or
 * SafeRunWmiTaskNoAuthRequired, returning that wrapper's int as the result code. The delegates
 * reach the running service through Imports, whose members match those of EnrollmentWmiImports,
 * the base class's type argument. Many tasks also give the wrapper the service password as a
 * SecureString plus three flags whose combination varies per task. Results come back through out
 * parameters, converted to int, uint[] or char[] where WMI needs it.
 */
namespace Intel.EVLEVIA.ServiceManager.Service.WMI
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Management.Instrumentation;
    using System.Security;
    using System.Threading;

    using SynoLor;

    using Intel.EVLEVIA.Common.Contracts;
    using Intel.EVLEVIA.Common.Unsafe;
    using Intel.EVLEVIA.ServiceManager.Common;
    using Intel.EVLEVIA.Utils;

    /// <summary>
    /// WMI identifies instances by the Version key. Singleton is false, yet Enumerate publishes
    /// just one instance. Every task below is static, so a call doesn't depend on which instance a
    /// client binds to.
    /// </summary>
    [ManagementEntity(Name = "EVLEVIA_ServiceManager", Singleton = false)]
    public class EVLEVIA_ServiceManager : WmiImportedBase<EnrollmentWmiImports>
    {
        /// <summary>
        /// Key value of the instance Enumerate yields. The bind constructor stores whatever key it
        /// receives without comparing it with this value.
        /// </summary>
        private static readonly string ServiceVersion = "1.0.0";

        /// <summary>
        /// Treated as success: GetFwUserPassword and GetRequiredRealms convert their outputs only
        /// when the wrapper returns this value, and otherwise leave them null.
        /// </summary>
        private const int WmiOkResult = 0;

        /// <summary>
        /// Returned straight to the caller when SetMessageFilter or SwitchServiceCulture rejects an
        /// argument, without running any task or converting the password.
        /// </summary>
        private const int WmiInvalidArgumentResult = -2146893822;

        /// <summary>
        /// Together with ServiceReadyRetryDelay this bounds ValidateNotReadyAndRetry. Three
        /// attempts allow at most two one-second sleeps, so a service that never becomes ready
        /// makes IsServiceReady wait about 2 seconds plus the time of the three checks.
        /// </summary>
        private const int ServiceReadyAttempts = 3;

        private static readonly TimeSpan ServiceReadyRetryDelay = TimeSpan.FromSeconds(1);

        /// <summary>
        /// Bind constructor that WMI uses to rebuild an instance from its key. It only records the
        /// key, since all tasks are static and hold no per-instance state.
        /// </summary>
        [ManagementBind]
        public EVLEVIA_ServiceManager([ManagementName("Version")]string version)
        {
            Version = version;
        }

        [ManagementKey]
        public string Version { get; set; }

        /// <summary>
        /// Enumeration yields exactly one instance, built from ServiceVersion. The iterator creates
        /// it lazily, once the caller starts enumerating.
        /// </summary>
        [ManagementEnumerator]
        public static IEnumerable<EVLEVIA_ServiceManager> Enumerate()
        {
            var serviceManager = new EVLEVIA_ServiceManager(ServiceVersion);
            yield return serviceManager;
        }

        #region WMI Methods

        /// <summary>
        /// Builds a message from the raw WMI arguments and adds it through Imports.Messages. The
        /// service password is converted to a SecureString before SafeRunWmiTask is called, and is
        /// handed to it with three true flags.
        /// </summary>
        [ManagementTask]
        public static int AddMessage(char[] servicePassword, string applicationName, string applicationId, int eventId, string eventTitle, string message, int eventSeverityLevel, int applicationSeverityLevel)
        {
            return SafeRunWmiTask(
                    () =>
                    {
                        // applicationId must parse as a Guid. A null or malformed string makes the
                        // Guid constructor throw inside the delegate, so the failure is reported
                        // however SafeRunWmiTask reports failures. The severity casts accept any
                        // integer; only SetMessageFilter checks Enum.IsDefined. Timestamp is local
                        // time, taken when the delegate runs.
                        var evleviaMessage = new EvleviaMessage()
                        {
                            Timestamp = DateTime.Now,
                            ApplicationName = applicationName,
                            ApplicationId = new Guid(applicationId),
                            EventId = eventId,
                            EventTitle = eventTitle,
                            Message = message,
                            EventSeverityLevel = (SeverityLevel)eventSeverityLevel,
                            ApplicationSeverityLevel = (SeverityLevel)applicationSeverityLevel,
                        };

                        Imports.Messages.AddMessage(evleviaMessage);
                    },
                    SecurityUtilsUnsafe.ConvertToSecureString(servicePassword),
                    true,
                    true,
                    true);
        }

        /// <summary>
        /// Same as AddMessage, except that the message also carries subEventId as its EventSubId.
        /// The same parsing and casting rules apply.
        /// </summary>
        [ManagementTask]
        public static int AddMessageWithSubEvent(char[] servicePassword, string applicationName, string applicationId, int eventId, string eventTitle, string message, int eventSeverityLevel, int applicationSeverityLevel, string subEventId)
        {
            return SafeRunWmiTask(
                    () =>
                    {
                        var evleviaMessage = new EvleviaMessage()
                        {
                            Timestamp = DateTime.Now,
                            ApplicationName = applicationName,
                            ApplicationId = new Guid(applicationId),
                            EventId = eventId,
                            EventTitle = eventTitle,
                            Message = message,
                            EventSeverityLevel = (SeverityLevel)eventSeverityLevel,
                            ApplicationSeverityLevel = (SeverityLevel)applicationSeverityLevel,
                            EventSubId = subEventId
                        };

                        Imports.Messages.AddMessage(evleviaMessage);
                    },
                    SecurityUtilsUnsafe.ConvertToSecureString(servicePassword),
                    true,
                    true,
                    true);
        }

        /// <summary>
        /// Marks a message as ignored or not ignored through Imports.ServiceManager rather than
        /// Imports.Messages. Unlike the add tasks, it takes no password and passes null with all
        /// three flags false. The message is rebuilt from the same fields, with a fresh local
        /// Timestamp.
        /// </summary>
        [ManagementTask]
        public static int IgnoreMessage(string applicationName, string applicationId, int eventId, string eventTitle, string message, int eventSeverityLevel, int applicationSeverityLevel, string eventSubId, bool ignore)
        {
            return SafeRunWmiTask(
                     () =>
                     {
                         var evleviaMessage = new EvleviaMessage()
                         {
                             Timestamp = DateTime.Now,
                             ApplicationName = applicationName,
                             ApplicationId = new Guid(applicationId),
                             EventId = eventId,
                             EventTitle = eventTitle,
                             Message = message,
                             EventSeverityLevel = (SeverityLevel)eventSeverityLevel,
                             ApplicationSeverityLevel = (SeverityLevel)applicationSeverityLevel,
                             EventSubId = eventSubId
                         };

                         Imports.ServiceManager.IgnoreMessage(evleviaMessage, ignore);
                     },
                    null,
                    false,
                    false,
                    false);
        }

        /// <summary>
        /// Uses the single-argument SafeRunWmiTask overload, so no password or flags are supplied.
        /// eventId is cast to MessagesId without checking that it is defined, and applicationId
        /// must parse as a Guid.
        /// </summary>
        [ManagementTask]
        public static int Repair(string applicationId, int eventId, string eventSubId)
        {
            return SafeRunWmiTask(
                     () =>
                     {
                         Imports.ServiceManager.Repair(new Guid(applicationId), (MessagesId)eventId, eventSubId);
                     });
        }

        [ManagementTask]
        public static int SetMessageFilter(char[] servicePassword, int destinationId, string applicationId, int blockedSeverityLevel)
        {
            // Both enum codes are checked before any work. For example, a destinationId with no
            // matching MessageDestination member returns WmiInvalidArgumentResult at once, before
            // the password is converted. applicationId isn't checked here; a bad Guid fails inside
            // the delegate instead.
            if (!Enum.IsDefined(typeof(MessageDestination), destinationId) || !Enum.IsDefined(typeof(SeverityLevel), blockedSeverityLevel))
            {
                return WmiInvalidArgumentResult;
            }

            return SafeRunWmiTask(
                    () =>
                    {
                        Imports.Messages.SetMessageFilter(
                            new MessagesFilterSettings
                                {
                                    DestinationId = (MessageDestination)destinationId,
                                    BlockedSeverityLevel = (SeverityLevel)blockedSeverityLevel,
                                    ApplicationId = new Guid(applicationId) 
                                });
                    },
                    SecurityUtilsUnsafe.ConvertToSecureString(servicePassword),
                    true,
                    true,
                    true);
        }

        /// <summary>
        /// Enrollment entry point that supplies no Fw user password (null) but lets the caller
        /// choose forceFwConfiguration. With seven arguments, the call resolves to the private
        /// SecureString overload, not the public six-argument one.
        /// </summary>
        [ManagementTask]
        public static int EnrollServiceFull(char[] servicePassword, string remediationQuestion, char[] remediationAnswer, bool isManager, bool forceFwConfiguration, string computerName)
        {
            return EnrollService(null, SecurityUtilsUnsafe.ConvertToSecureString(servicePassword), remediationQuestion, SecurityUtilsUnsafe.ConvertToSecureString(remediationAnswer), isManager, forceFwConfiguration, computerName);
        }

        /// <summary>
        /// Enrollment entry point that takes a Fw user password and fixes forceFwConfiguration to
        /// false. All secrets are converted to SecureString before the private overload runs.
        /// </summary>
        [ManagementTask]
        public static int EnrollService(char[] serviceFwUserPassword, char[] servicePassword, string remediationQuestion, char[] remediationAnswer, bool isManager, string computerName)
        {
            return EnrollService(SecurityUtilsUnsafe.ConvertToSecureString(serviceFwUserPassword),
                    SecurityUtilsUnsafe.ConvertToSecureString(servicePassword),
                    remediationQuestion,
                    SecurityUtilsUnsafe.ConvertToSecureString(remediationAnswer),
                    isManager,
                    false,
                    computerName);
        }

        /// <summary>
        /// Shared enrollment path for both public overloads. IsUserIntegratedWithIec is computed
        /// and stored on the service manager first, outside the SafeRunWmiTask delegate, so it is
        /// set before EnrollService runs and an exception from DiscoveryZoneHandler doesn't go
        /// through the wrapper. The wrapper gets no password (null) and flags false, false, true.
        /// serviceFwUserPassword is null when called from EnrollServiceFull.
        /// </summary>
        private static int EnrollService(SecureString serviceFwUserPassword, SecureString servicePassword, string remediationQuestion, SecureString remediationAnswer, bool isManager, bool forceFwConfiguration, string computerName)
        {
            Imports.ServiceManager.IsUserIntegratedWithIec = DiscoveryZoneHandler.IsEvleviaIntegratedWithIEC();

            return SafeRunWmiTask(
                    () =>
                    {
                        Imports.ServiceManager.EnrollService(serviceFwUserPassword, servicePassword, remediationQuestion, remediationAnswer, isManager, forceFwConfiguration, computerName);
                    },
                    null,
                    false,
                    false,
                    true);
        }

        /// <summary>
        /// Returns the configured flag through the out parameter, using the value-returning
        /// SafeRunWmiTask overload with no password and all flags false.
        /// </summary>
        [ManagementTask]
        public static int IsServiceConfigured(out bool isServiceConfigured)
        {
            return SafeRunWmiTask(
                    () =>
                    {
                        // UpdateTimer is called on every query, before the flag is read.
                        Imports.ServiceManager.UpdateTimer();
                        return Imports.ServiceManager.ServiceConfigured;
                    },
                    out isServiceConfigured,
                    null,
                    false,
                    false,
                    false);
        }

        /// <summary>
        /// Uses SafeRunWmiTaskNoAuthRequired, which takes no password or flags.
        /// </summary>
        [ManagementTask]
        public static int IsFwConfigured(out bool isFwConfigured)
        {
            return SafeRunWmiTaskNoAuthRequired(
                    () =>
                    {
                        return Imports.ServiceManager.FwConfigured;
                    },
                    out isFwConfigured);
        }

        /// <summary>
        /// The candidate password is given only to IsServicePasswordOK, not to the wrapper. The
        /// no-auth wrapper is used, so a wrong password comes back as the out value.
        /// </summary>
        [ManagementTask]
        public static int IsServicePasswordOK(char[] servicePassword, out bool isServicePasswordOK)
        {
            isServicePasswordOK = false;

            return SafeRunWmiTaskNoAuthRequired(
                    () =>
                    {
                        return Imports.ServiceManager.IsServicePasswordOK(SecurityUtilsUnsafe.ConvertToSecureString(servicePassword));
                    },
                    out isServicePasswordOK);
        }

        /// <summary>
        /// Returns the manager role through the value-returning wrapper with no password and flags
        /// false, false, true, the same combination GetComputerName and the enrollment path use.
        /// </summary>
        [ManagementTask]
        public static int IsManager(out bool isManager)
        {
            isManager = false;

            return SafeRunWmiTask(
                    () =>
                    {
                        return Imports.ServiceManager.IsManager();
                    },
                    out isManager,
                    null,
                    false,
                    false,
                    true);
        }

        [ManagementTask]
        public static int GetComputerName(out string computerName)
        {
            computerName = string.Empty;

            return SafeRunWmiTask(
                    () =>
                    {
                        return Imports.ServiceManager.GetComputerName();
                    },
                    out computerName,
                    null,
                    false,
                    false,
                    true);
        }

        /// <summary>
        /// Only currentServicePassword is handed to the wrapper. It is converted separately for the
        /// wrapper and for the delegate, and newServicePassword is converted only when the delegate
        /// runs.
        /// </summary>
        [ManagementTask]
        public static int ChangeServicePassword(char[] newServicePassword, char[] currentServicePassword, bool isManager, string computerName)
        {
            return SafeRunWmiTask(
                    () =>
                    {
                        Imports.ServiceManager.ChangeServicePassword(SecurityUtilsUnsafe.ConvertToSecureString(newServicePassword), SecurityUtilsUnsafe.ConvertToSecureString(currentServicePassword), isManager, computerName);
                    },
                    SecurityUtilsUnsafe.ConvertToSecureString(currentServicePassword),
                    true,
                    true,
                    true);
        }

        /// <summary>
        /// Resets the password using the remediation answer. No service password is given to the
        /// wrapper (null), and the flags are false, true, true, the combination
        /// IsRemediationAnswerOk and GetRemediationQuestion also use.
        /// </summary>
        [ManagementTask]
        public static int ResetServicePassword(char[] newServicePassword, char[] remediationAnswer)
        {
            return SafeRunWmiTask(
                    () =>
                    {
                        Imports.ServiceManager.ResetServicePassword(SecurityUtilsUnsafe.ConvertToSecureString(newServicePassword), SecurityUtilsUnsafe.ConvertToSecureString(remediationAnswer));
                    },
                    null,
                    false,
                    true,
                    true);
        }

        /// <summary>
        /// Replaces the remediation question and answer. The service password is both handed to the
        /// wrapper and passed to ResetRemediationInfo, each from its own conversion.
        /// </summary>
        [ManagementTask]
        public static int ResetRemediationInfo(char[] servicePassword, string remediationQuestion, char[] remediationAnswer)
        {
            return SafeRunWmiTask(
                    () =>
                    {
                        Imports.ServiceManager.ResetRemediationInfo(
                            SecurityUtilsUnsafe.ConvertToSecureString(servicePassword),
                            remediationQuestion,
                            SecurityUtilsUnsafe.ConvertToSecureString(remediationAnswer));
                    },
                    SecurityUtilsUnsafe.ConvertToSecureString(servicePassword),
                    true,
                    true,
                    true);
        }

        [ManagementTask]
        public static int IsRemediationAnswerOk(char[] remediationAnswer, out bool isRemediationAnswerOk)
        {
            isRemediationAnswerOk = false;

            return SafeRunWmiTask(
                    () =>
                    {
                        return Imports.ServiceManager.IsRemediationAnswerOk(SecurityUtilsUnsafe.ConvertToSecureString(remediationAnswer));
                    },
                    out isRemediationAnswerOk,
                    null,
                    false,
                    true,
                    true);
        }

        /// <summary>
        /// Takes no input. The stored question comes back through the out parameter, with the same
        /// wrapper flags as IsRemediationAnswerOk.
        /// </summary>
        [ManagementTask]
        public static int GetRemediationQuestion(out string remediationQuestion)
        {
            remediationQuestion = string.Empty;

            return SafeRunWmiTask(
                    () =>
                    {
                        return Imports.ServiceManager.GetRemediationQuestion();
                    },
                    out remediationQuestion,
                    null,
                    false,
                    true,
                    true);
        }

        /// <summary>
        /// Takes the service password both for the wrapper (flags true, true, true) and for
        /// UnconfigureService itself.
        /// </summary>
        [ManagementTask]
        public static int UnconfigureService(char[] servicePassword)
        {
            return SafeRunWmiTask(
                    () =>
                    {
                        Imports.ServiceManager.UnconfigureService(SecurityUtilsUnsafe.ConvertToSecureString(servicePassword));
                    },
                    SecurityUtilsUnsafe.ConvertToSecureString(servicePassword),
                    true,
                    true,
                    true);
        }

        [ManagementTask]
        public static int IsEvleviaMachine(out bool isEvleviaMachine)
        {
            isEvleviaMachine = false;

            return SafeRunWmiTaskNoAuthRequired(
                    () =>
                    {
                        return Imports.ServiceManager.IsEvleviaMachine();
                    },
                    out isEvleviaMachine);
        }

        /// <summary>
        /// The stored Fw user password first comes back from the wrapper as a SecureString. Only
        /// when the result equals WmiOkResult is it turned into a char[]; otherwise fwUserPassword
        /// stays null alongside the error code.
        /// </summary>
        [ManagementTask]
        public static int GetFwUserPassword(char[] servicePassword, out char[] fwUserPassword)
        {
            fwUserPassword = null;

            SecureString fwUserPasswordSecure;
            int result = SafeRunWmiTask(
                () =>
                {
                    return Imports.ServiceManager.GetFwUserPassword(SecurityUtilsUnsafe.ConvertToSecureString(servicePassword));
                },
                out fwUserPasswordSecure,
                SecurityUtilsUnsafe.ConvertToSecureString(servicePassword),
                true,
                true,
                true);

            if (result == WmiOkResult)
            {
                fwUserPassword = SecurityUtils.ToCharArray(fwUserPasswordSecure); //conversion required for WMI marshaling
            }

            return result;
        }

        [ManagementTask]
        public static int SwitchServiceCulture(string languageTag)
        {
            // languageTag must equal one of LocalizationHelper.SupportedLanguages, ignoring case
            // under the invariant culture. For example, if "en-US" is listed, "EN-us" passes,
            // while a tag not in the list returns WmiInvalidArgumentResult without running the
            // task.
            if (LocalizationHelper.SupportedLanguages.Any(lang => lang.Equals(languageTag, StringComparison.InvariantCultureIgnoreCase)))
            {
                return SafeRunWmiTask(() => Imports.ServiceManager.SwitchServiceCulture(languageTag));
            }

            return WmiInvalidArgumentResult;
        }

        [ManagementTask]
        public static int UnScheduleNotifier()
        {
            return SafeRunWmiTask(() => Imports.ServiceManager.UnScheduleNotifier());
        }

        /// <summary>
        /// integrationMode is cast to IntegrationMode without an Enum.IsDefined check, unlike
        /// SetMessageFilter's arguments.
        /// </summary>
        [ManagementTask]
        public static int SetIntegrationMode(int integrationMode)
        {
            return SafeRunWmiTask(
                    () =>
                    {
                        Imports.ServiceManager.SetIntegrationMode((IntegrationMode)integrationMode);
                    },
                    null,
                    false,
                    false,
                    true);
        }

        [ManagementTask]
        public static int GetIntegrationMode(out int integrationMode)
        {
            // Initialised to default(IntegrationMode). If the delegate fails before
            // GetIntegrationMode writes it, the caller gets 0 together with the error result.
            IntegrationMode integrationModeTemp = default(IntegrationMode);

            // The lambda captures integrationModeTemp, so the value GetIntegrationMode writes
            // lands in this local. It is cast to int afterwards for WMI.
            int result = SafeRunWmiTask(() => Imports.ServiceManager.GetIntegrationMode(out integrationModeTemp), null, false, false, true);
            integrationMode = (int)integrationModeTemp;

            return result;
        }

        [ManagementTask]
        public static int GetRequiredRealms(out uint[] realms)
        {
            List<Realm> realmList = null;

            realms = null;
            // No password, all flags false. realmList is filled by GetRequiredRealms through the
            // captured local.
            int result = SafeRunWmiTask(() => Imports.ServiceManager.GetRequiredRealms(out realmList), null, false, false, false);

            // On success, each Realm is cast to uint in list order; for example, a two-element
            // list gives a two-element array. On failure, realms stays null.
            if (result == WmiOkResult)
            {
                realms = new uint[realmList.Count];
                for (int i = 0; i < realmList.Count; i++)
                {
                    realms[i] = (uint)realmList[i];
                }
            }

            return result;
        }

        /// <summary>
        /// Unlike the other secret-taking tasks, the password arrives as a string and is converted
        /// with SecurityUtils rather than SecurityUtilsUnsafe. No service password goes to the
        /// wrapper.
        /// </summary>
        [ManagementTask]
        public static int SetIntegrationAccount(string userName, string password)
        {
            return SafeRunWmiTask(
                    () =>
                    {
                        Imports.ServiceManager.SetIntegrationAccount(userName, SecurityUtils.ConvertToSecureString(password));
                    },
                    null,
                    false,
                    false,
                    true
                );
        }

        /// <summary>
        /// The service password goes to the wrapper with flags true, false, false, a combination no
        /// other task here uses. The delegate itself doesn't use the password.
        /// </summary>
        [ManagementTask]
        public static int AcceptUnsignedapplications(bool accept, char[] servicePassword)
        {
            return SafeRunWmiTask(
                     () =>
                     {
                         Imports.ApplicationConfigurationManager.AcceptUnsignedapplications(accept);
                     },
                     SecurityUtilsUnsafe.ConvertToSecureString(servicePassword),
                     true,
                     false,
                     false);
        }

        /// <summary>
        /// Each of the three UI data tasks runs through the no-auth wrapper and forwards lang
        /// unchanged. The data comes back as a string through the out parameter.
        /// </summary>
        [ManagementTask]
        public static int GetAllUiApplications(string lang, out string uiApplications)
        {
            uiApplications = string.Empty;

            return SafeRunWmiTaskNoAuthRequired(
                () =>
                {
                    return Imports.ApplicationConfigurationManager.GetApplicationsData(lang);
                },
                out uiApplications);
        }

        [ManagementTask]
        public static int GetUiSettings(string lang, out string uiApplications)
        {
            uiApplications = string.Empty;

            return SafeRunWmiTaskNoAuthRequired(
                () =>
                {
                    return Imports.UiSettingsConfigurationManager.GetUiSettingsData(lang);
                },
                out uiApplications);
        }

        [ManagementTask]
        public static int GetResellerUiSettings(string lang, out string uiApplications)
        {
            uiApplications = string.Empty;

            return SafeRunWmiTaskNoAuthRequired(
                () =>
                {
                    return Imports.ResellerUiSettingsConfigurationManager.GetResellerUiSettingsData(lang);
                },
                out uiApplications);
        }

        /// <summary>
        /// The delegate yields true only after ValidateNotReadyAndRetry returns. If the third
        /// readiness check still throws ServiceNotReadyException, that exception reaches
        /// SafeRunWmiTaskNoAuthRequired, and the call's outcome is whatever that wrapper makes of
        /// it.
        /// </summary>
        [ManagementTask]
        public static int IsServiceReady(out bool isServiceReady)
        {
            isServiceReady = false;

            int result = SafeRunWmiTaskNoAuthRequired(
                () =>
                {
                    ValidateNotReadyAndRetry();
                    return true;
                },
                out isServiceReady);

            return result;
        }

        /// <summary>
        /// Uses the two-argument wrapper overload, which takes no password or flags.
        /// IsUpdateAvailable below uses the no-auth variant instead.
        /// </summary>
        [ManagementTask]
        public static int CheckForUpdate(out bool availableUpdate)
        {
            return SafeRunWmiTask(() => Imports.ServiceManager.CheckForUpdate(), out availableUpdate);
        }

        [ManagementTask]
        public static int IsUpdateAvailable(out bool isUpdateAvailable)
        {
            return SafeRunWmiTaskNoAuthRequired(() => Imports.ServiceManager.IsUpdateAvailable(), out isUpdateAvailable);
        }

        /// <summary>
        /// Calls ServiceManager directly rather than through Imports, within the single-argument
        /// wrapper.
        /// </summary>
        [ManagementTask]
        public static int ZeroLastUpdateDate()
        {
            return SafeRunWmiTask(() => ServiceManager.ZeroLastUpdateDate());
        }

        #endregion WMI Methods

        /// <summary>
        /// Gives a service that is still starting a few moments to get ready; throws
        /// ServiceNotReadyException if it doesn't.
        /// </summary>
        private static void ValidateNotReadyAndRetry()
        {
            // attempt starts at 1, and the filter lets the catch run only while attempt is below
            // ServiceReadyAttempts. With 3, attempts 1 and 2 sleep and retry, while a
            // ServiceNotReadyException on attempt 3 fails the filter and leaves the method
            // uncaught. Other exception types are never caught here.
            for (int attempt = 1; ; attempt++)
            {
                try
                {
                    ServiceManager.ValidateServiceReady();
                    return;
                }
                catch (ServiceNotReadyException) when (attempt < ServiceReadyAttempts)
                {
                    // Blocks the calling WMI thread for the whole delay.
                    Thread.Sleep(ServiceReadyRetryDelay);
                }
            }
        }
    }
}
