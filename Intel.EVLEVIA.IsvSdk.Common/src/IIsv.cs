using System.Security;

namespace Intel.EVLEVIA.IsvSdk.Common
{
    /// <summary>
    /// Enum that representing the results of test call.
    /// </summary>
    public enum IsvStatus : int
    {
        /// <summary>
        /// Values with the 0x8009 prefix and the 0xF33419 family are stored as negative ints via
        /// unchecked casts, because they exceed int.MaxValue.
        /// </summary>
        UserDeclined = unchecked((int)0x80090013),
        Failed = unchecked((int)0x80090001),
        /// <summary>
        /// Zero is the only success value; all other members are failures.
        /// </summary>
        Succeed = unchecked((int)0x00000000),
        InvalidPassword = unchecked((int)0xF33419E8),
        InvalidInput = unchecked((int)0xF33419E9),
        Unsigned = unchecked((int)0xF33419EA),
        NotConfigured = unchecked((int)0xF33419EB),
        InvalidParameter = unchecked((int)0x80090002),
        Unauthorized = unchecked((int)0x80090008),
        InvalidOperation = unchecked((int)0x80090005),
        NotExists = unchecked((int)0xF33419EC),
        AlreadyExists = unchecked((int)0xF33419ED),
        AppDoesntExist = unchecked((int)0xF33419EE),

        /// <summary>
        /// Names the proxy (IsvExtensions.ThrowOnError), the service (WMI return values) and the UI
        /// (pipe replies, sent by name) use for the codes above.
        /// </summary>
        Success = Succeed,
        Fail = Failed,
        UnhandledError = Failed,
        UserAborted = UserDeclined,
        UnauthorizedAccess = Unauthorized,
        InvalidEvleviaPassword = InvalidPassword,
        EvleviaNotConfigured = NotConfigured,
        IsvNotAuthenticated = Unsigned,
        NotAValidGuid = NotExists,
        NullOrEmptyApplicationRegistrationInfo = InvalidInput,
        NullOrEmptyapplicationId = InvalidParameter,
        AppAlreadyExistException = AlreadyExists,
        AppDoesntExistException = AppDoesntExist,
        EVLEVIA_ISV_UNKNOWN_ERROR = Failed,
        ERROR_REQUIRE_ELEVATION = Unauthorized,
        ERROR_UNABLE_TO_VERIFY_SIGNATURE = Unsigned,
        ERROR_ISV_REGISTRATION_WITHOUT_CW_SETUP = NotConfigured,
        ERROR_ISV_USER_NOT_AUTHENTICATED = Unsigned,
        ERROR_ISV_USER_NOT_AUTHORIZED_TO_INVITE = UserDeclined
    }

    /// <summary>
    /// Enum that represents type of the result of the MaTestLib library call.
    /// </summary>
    public enum ExcecutableType : int
    {
        Process = 0,
        Service = 1,
    }


    public enum MessageSeverityLevel : int
    {
        /// <summary>
        /// Each named value from 0 through 3 passes Enum.IsDefined in IsSeverityLevelValid,
        /// including None.
        /// </summary>
        None = 0,
        Normal = 1,
        Warning = 2,
        Error = 3
    }

    #region IISV

    /// <summary>
    /// ISV external library
    /// </summary>
    public interface IIsv
    {
        /// <summary>
        /// register the app
        /// </summary>
        /// <param name="request">application resgistration request</param>
        /// <param name="applicationName">application name</param>
        /// <returns>return value - send to client app</returns>
        ApplicationRegistrationInfo RegisterApplication(ApplicationRegistrationRequest request, string applicationName);

        /// <summary>
        /// unregister the app
        /// </summary>
        /// <param name="isvToken">igc isv token</param>
        /// <param name="guid">id of the app</param>        
        void UnregisterApplication(SecureString isvToken, string guid);

        /// <summary>
        /// Takes the same ApplicationRegistrationRequest type that RegisterApplication receives.
        /// </summary>
        void UpdateIsvRegistration(SecureString isvToken, string guid, ApplicationRegistrationRequest request);

        void AddMessage(SecureString isvToken, string guid, int eventId, MessageSeverityLevel eventSeverityLevel, string eventTitle, string message);

        string GetApplicationsStatus();

        string GetAlerts(string guid);

        /// <summary>
        ///  this function exports the ISV information to the profile stored under IGC
        /// </summary>
        byte[] ExportProfile(SecureString servicePassword);

        /// <summary>
        ///  this function imports the ISV information to the profile and recalculates the stored registration 
        /// </summary>
        /// <param name="encryptionPassword">this is the only password that needs to be given when IGC is on</param>
        /// <param name="servicePassword">this is the service password Equals (int8)-1 to leave the old password</param>
        /// <param name="overridePasswordSettings">setting that indicates what to do with the password in the profile,
        /// if true will override, otherwise the service password will remain</param>
        /// <param name="profileData">the content of the profile</param>
        void ImportProfile(
                SecureString encryptionPassword, 
                SecureString servicePassword,
                bool overridePasswordSettings, 
                byte[] profileData);

        /// <summary>
        /// Takes the same password and profile bytes as ImportProfile, and returns an int result.
        /// </summary>
        int CheckProfile(SecureString encryptionPassword, byte[] profileData);
       }
    #endregion
}
