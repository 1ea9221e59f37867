/*
 * Client of the service's EVLEVIA_ServiceManager WMI class (root\SynoLor): enrolment, passwords,
 * state and UI data. Each method returns the service's status code (ReturnValue).
 */
using System;
using System.Management;

namespace Intel.EVLEVIA.ServiceManager.Common.WMI
{
    /// <summary>
    /// Static wrappers for the EVLEVIA_ServiceManager methods; all go through Invoke, so they share
    /// StaticScope and the class name, and each returns the WMI ReturnValue while out arguments
    /// carry the method's named out-parameters.
    /// </summary>
    public class ServiceManager : WmiClassBase
    {
        private const string CreatedClassName = "EVLEVIA_ServiceManager";

        public ServiceManager(ManagementBaseObject lateBoundObject) : base(lateBoundObject)
        {
        }

        /// <summary>
        /// While this is null, each call builds a new scope for root\SynoLor through WmiClassBase.
        /// </summary>
        public static ManagementScope StaticScope { get; set; }

        #region Methods

        public static int AcceptUnsignedapplications(bool accept, char[] servicePassword)
        {
            // In-parameters go as name then value; InvokeMethod sets each into the parameter
            // object that GetMethodParameters returns for this method.
            return ReturnValue(Invoke("AcceptUnsignedapplications", "accept", accept, "servicePassword", servicePassword));
        }

        public static int ChangeServicePassword(string computerName, char[] currentServicePassword, bool isManager, char[] newServicePassword)
        {
            // isManager travels between the two passwords, both of which are char arrays.
            return ReturnValue(Invoke("ChangeServicePassword", "computerName", computerName, "currentServicePassword", currentServicePassword,
                "isManager", isManager, "newServicePassword", newServicePassword));
        }

        public static int CheckForUpdate(out bool availableUpdate)
        {
            // With no arguments, InvokeMethod passes a null parameter object, so the WMI method
            // runs without in-parameters.
            var outParams = Invoke("CheckForUpdate");
            // Convert.ToBoolean maps a null out-parameter to false, so the flag alone cannot tell
            // "no update" from an unset value; check the returned code as well.
            availableUpdate = Convert.ToBoolean(outParams["availableUpdate"]);
            return ReturnValue(outParams);
        }

        public static int EnrollServiceFull(string computerName, bool forceFwConfiguration, bool isManager, char[] remediationAnswer, string remediationQuestion, char[] servicePassword)
        {
            // Six in-parameters are sent; the remediation answer and service password go as char
            // arrays, the rest as strings and booleans.
            return ReturnValue(Invoke("EnrollServiceFull", "computerName", computerName, "forceFwConfiguration", forceFwConfiguration,
                "isManager", isManager, "remediationAnswer", remediationAnswer, "remediationQuestion", remediationQuestion,
                "servicePassword", servicePassword));
        }

        public static int GetAllUiApplications(string lang, out string uiApplications)
        {
            // Shares InvokeForString with GetResellerUiSettings and GetUiSettings: one lang
            // in-parameter and a string out-parameter named uiApplications.
            return InvokeForString("GetAllUiApplications", lang, out uiApplications);
        }

        public static int GetComputerName(out string computerName)
        {
            var outParams = Invoke("GetComputerName");
            computerName = (string)outParams["computerName"];
            return ReturnValue(outParams);
        }

        public static int GetIntegrationMode(out int integrationMode)
        {
            var outParams = Invoke("GetIntegrationMode");
            // An unset integrationMode reads as 0.
            integrationMode = Convert.ToInt32(outParams["integrationMode"]);
            return ReturnValue(outParams);
        }

        public static int GetRemediationQuestion(out string remediationQuestion)
        {
            var outParams = Invoke("GetRemediationQuestion");
            remediationQuestion = (string)outParams["remediationQuestion"];
            return ReturnValue(outParams);
        }

        public static int GetResellerUiSettings(string lang, out string uiApplications)
        {
            // The out argument is named uiApplications because InvokeForString always reads that
            // out-parameter, whichever method it calls.
            return InvokeForString("GetResellerUiSettings", lang, out uiApplications);
        }

        public static int GetUiSettings(string lang, out string uiApplications)
        {
            return InvokeForString("GetUiSettings", lang, out uiApplications);
        }

        public static int IgnoreMessage(string applicationId, string applicationName, int applicationSeverityLevel, int eventId, int eventSeverityLevel, string eventSubId, string eventTitle, bool ignore, string message)
        {
            // All nine fields of a message go as separate in-parameters; only the status code
            // returns.
            return ReturnValue(Invoke("IgnoreMessage", "applicationId", applicationId, "applicationName", applicationName,
                "applicationSeverityLevel", applicationSeverityLevel, "eventId", eventId, "eventSeverityLevel", eventSeverityLevel,
                "eventSubId", eventSubId, "eventTitle", eventTitle, "ignore", ignore, "message", message));
        }

        public static int IsEvleviaMachine(out bool isEvleviaMachine)
        {
            // InvokeForBoolean serves the parameterless queries that return one boolean; the
            // out-parameter name is passed in because each method names it differently.
            return InvokeForBoolean("IsEvleviaMachine", "isEvleviaMachine", out isEvleviaMachine);
        }

        public static int IsFwConfigured(out bool isFwConfigured)
        {
            return InvokeForBoolean("IsFwConfigured", "isFwConfigured", out isFwConfigured);
        }

        public static int IsManager(out bool isManager)
        {
            return InvokeForBoolean("IsManager", "isManager", out isManager);
        }

        public static int IsRemediationAnswerOk(char[] remediationAnswer, out bool isRemediationAnswerOk)
        {
            // Unlike the InvokeForBoolean queries, this one needs an in-parameter, so it reads its
            // boolean here directly, as IsServicePasswordOK does.
            var outParams = Invoke("IsRemediationAnswerOk", "remediationAnswer", remediationAnswer);
            isRemediationAnswerOk = Convert.ToBoolean(outParams["isRemediationAnswerOk"]);
            return ReturnValue(outParams);
        }

        public static int IsServiceConfigured(out bool isServiceConfigured)
        {
            return InvokeForBoolean("IsServiceConfigured", "isServiceConfigured", out isServiceConfigured);
        }

        public static int IsServicePasswordOK(char[] servicePassword, out bool isServicePasswordOK)
        {
            var outParams = Invoke("IsServicePasswordOK", "servicePassword", servicePassword);
            isServicePasswordOK = Convert.ToBoolean(outParams["isServicePasswordOK"]);
            return ReturnValue(outParams);
        }

        public static int IsServiceReady(out bool isServiceReady)
        {
            return InvokeForBoolean("IsServiceReady", "isServiceReady", out isServiceReady);
        }

        public static int IsUpdateAvailable(out bool isUpdateAvailable)
        {
            return InvokeForBoolean("IsUpdateAvailable", "isUpdateAvailable", out isUpdateAvailable);
        }

        public static int Repair(string applicationId, int eventId, string eventSubId)
        {
            // The message to repair is picked by applicationId, eventId and eventSubId.
            return ReturnValue(Invoke("Repair", "applicationId", applicationId, "eventId", eventId, "eventSubId", eventSubId));
        }

        public static int ResetRemediationInfo(char[] remediationAnswer, string remediationQuestion, char[] servicePassword)
        {
            return ReturnValue(Invoke("ResetRemediationInfo", "remediationAnswer", remediationAnswer,
                "remediationQuestion", remediationQuestion, "servicePassword", servicePassword));
        }

        public static int ResetServicePassword(char[] newServicePassword, char[] remediationAnswer)
        {
            // Takes the remediation answer instead of the current password, both as char arrays.
            return ReturnValue(Invoke("ResetServicePassword", "newServicePassword", newServicePassword, "remediationAnswer", remediationAnswer));
        }

        public static int SwitchServiceCulture(string languageTag)
        {
            // languageTag is passed through as given, with no check made here.
            return ReturnValue(Invoke("SwitchServiceCulture", "languageTag", languageTag));
        }

        public static int UnconfigureService(char[] servicePassword)
        {
            // The service password is the only in-parameter.
            return ReturnValue(Invoke("UnconfigureService", "servicePassword", servicePassword));
        }

        public static int UnScheduleNotifier()
        {
            return ReturnValue(Invoke("UnScheduleNotifier"));
        }

        public static int ZeroLastUpdateDate()
        {
            return ReturnValue(Invoke("ZeroLastUpdateDate"));
        }

        #endregion

        /// <summary>
        /// Every public method goes through here, binding StaticScope and EVLEVIA_ServiceManager;
        /// nameValuePairs must alternate name and value, since InvokeMethod reads index i as a name
        /// and i + 1 as its value, e.g. ("accept", true, "servicePassword", pw) sets accept at i =
        /// 0 and servicePassword at i = 2, while an odd count throws IndexOutOfRangeException at
        /// the last name.
        /// </summary>
        private static ManagementBaseObject Invoke(string methodName, params object[] nameValuePairs)
        {
            return InvokeStaticMethod(StaticScope, CreatedClassName, methodName, nameValuePairs);
        }

        private static int InvokeForBoolean(string methodName, string outName, out bool value)
        {
            var outParams = Invoke(methodName);
            // An out-parameter that is null reads as false.
            value = Convert.ToBoolean(outParams[outName]);
            return ReturnValue(outParams);
        }

        private static int InvokeForString(string methodName, string lang, out string uiApplications)
        {
            var outParams = Invoke(methodName, "lang", lang);
            // Null stays null through the cast, so a missing uiApplications value reaches the
            // caller as null.
            uiApplications = (string)outParams["uiApplications"];
            return ReturnValue(outParams);
        }
    }
}
