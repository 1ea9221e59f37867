/*
 * Declares the service's control surface: enrollment, password and remediation handling, access
 * checks, culture, integration mode, message ignore and repair, and update checks. Secret inputs
 * arrive as SecureString throughout, and some outcomes are returned as int status values.
 */
namespace Intel.EVLEVIA.ServiceManager.Common.Contracts
{
    using System;
    using System.Collections.Generic;
    using System.Security;

    using Intel.EVLEVIA.Utils;

    using SynoLor;

    public interface IServiceManager
    {
        void ChangeServicePassword(SecureString newServicePassword, SecureString currentServicePassword, bool isManager, string computerName);

        /// <summary>
        /// Enrollment takes two passwords, a remediation question with its answer, the manager flag
        /// and the computer name.
        /// </summary>
        void EnrollService(SecureString serviceFwUserPassword, SecureString servicePassword, string remediationQuestion, SecureString remediationAnswer, bool isManager, bool forceFwConfiguration, string computerName);

        SecureString GetFwUserPassword(SecureString servicePassword);

        string GetRemediationQuestion();

        bool IsServicePasswordOK(SecureString servicePassword);

        void ResetRemediationInfo(SecureString servicePassword, string remediationQuestion, SecureString remediationAnswer);

        /// <summary>
        /// Besides the new password, the remediation answer is the only secret this takes, so it
        /// serves when the current service password is not at hand.
        /// </summary>
        void ResetServicePassword(SecureString newServicePassword, SecureString remediationAnswer);

        bool IsRemediationAnswerOk(SecureString remediationAnswer);

        bool ServiceConfigured { get; }

        bool FwConfigured { get; }

        void UnconfigureService(SecureString servicePassword);

        /// <summary>
        /// Returns false with the reason in accessViolationCause; the three flags say which of the
        /// password, admin and configured conditions are required.
        /// </summary>
        bool TryValidateAccess(SecureString servicePassword, bool passwordRequired, bool adminRequired, bool serviceConfiguredRequired, out AccessViolationCause accessViolationCause);

        void SwitchServiceCulture(string languageTag);

        IEnumerable<KeyValuePair<Guid, SeverityLevel>> ApplicationState();

        bool IsEvleviaMachine();

        bool IsManager();

        string GetComputerName();

        void ValidateServiceReady();

        bool IsUserIntegratedWithIec { get; set; }

        /// <summary>
        /// Both IgnoreMessage and Repair report an int status rather than a bool.
        /// </summary>
        int IgnoreMessage(EvleviaMessage evleviaMessage, bool ignore);

        int Repair(Guid appId, MessagesId eventid, string eventSubId);

        void SetIntegrationMode(IntegrationMode integrationMode);

        /// <summary>
        /// GetIntegrationMode returns the mode through an out parameter, although
        /// SetIntegrationMode takes it directly.
        /// </summary>
        void GetIntegrationMode(out IntegrationMode integrationMode);

        void GetRequiredRealms(out List<Realm> realms);

        void SetIntegrationAccount(string userName, SecureString password);

        string GetApplicationsStatus();

        void UpdateTimer();

        void UnScheduleNotifier();

        /// <summary>
        /// CheckForUpdate is a separate call from IsUpdateAvailable, which only asks the state.
        /// </summary>
        bool CheckForUpdate();

        bool IsUpdateAvailable();
    }
}
