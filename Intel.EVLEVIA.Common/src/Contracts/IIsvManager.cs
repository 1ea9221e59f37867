using System.Collections.Generic;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.IsvSdk.Common;

namespace Intel.EVLEVIA.Common.Contracts
{
    public interface IIsvManager
    {
        /// <summary>
        /// Registers ISV application
        /// </summary>
        /// <param name="registrationInformation">ISV data</param>
        /// <returns>Application GUID</returns>
        string RegisterIsvApplication(string registrationInformation);

        /// <summary>
        /// Unregisters ISV application
        /// </summary>
        /// <param name="appGuidPass">Application GUID</param>
        /// <returns>-1 if error has occured, GUID otherwise</returns>
        int UnregisterIsvApplication(string appGuidPass);

        /// <summary>
        /// Updates IsvApplication Registration.
        /// CompletionDate in case of task
        /// and LastLaunchDate in case of Sw
        /// </summary>
        /// <param name="appGuid">The application unique identifier.</param>
        /// <param name="registrationInformation">The isv data.</param>
        int UpdateIsvRegistration(string appGuid, string registrationInformation);

        /// <summary>
        /// Gets the name of the isv application.
        /// </summary>
        /// <param name="guid">The unique identifier.</param>
        /// <returns>The name iof the ISV application</returns>
        string GetIsvApplicationName(string guid);

        /// <summary>
        /// Updates teh severity status of ISV application.
        /// </summary>
        /// <param name="guid">The application GUID</param>
        void UpdateIsvAppSeverityStatus(string guid);

        /// <summary>
        /// Sets the application and updates status.
        /// </summary>
        /// <param name="applicationId">The application unique identifier.</param>
        /// <param name="applicationRequest">The application request.</param>
        int SetIsvApplicationAndUpdate(string applicationId, string applicationRequest);

        /// <summary>
        /// Generates teh ISV token.
        /// </summary>
        /// <param name="guid">The GUID.</param>
        char[] GenerateIsvToken(string guid);

        /// <summary>
        /// Ignores teh message.
        /// </summary>
        /// <param name="message">The message.</param>
        void IgnoreMessage(EvleviaMessage message);

        /// <summary>
        /// Determines whether [is isv application already exist] [the specified application request].
        /// </summary>
        /// <param name="applicationRequest">The application request.</param>
        bool IsIsvAppAlreadyExist(string applicationRequest);

        /// <summary>
        /// Determines whether teh ISV application is locked and prevent status change due to the frequency rules.
        /// </summary>
        /// <param name="applicationKey">The application unique key.</param>
        /// <returns>True if isv app locked</returns>
        bool IsIsvAppLocked(string applicationKey);

        /// <summary>
        /// Updates teh ISV lock data.
        /// </summary>
        /// <param name="appHash">The application unique hash code.</param>
        /// <param name="appId">The application unique Identifier.</param>
        void UpdateIsvLockData(string appHash, string appId);

        /// <summary>
        /// Enumerates teh ISV Health tasks.
        /// </summary>
        /// <returns>ISV health Task Data.</returns>
        IEnumerable<IsvTaskData> EnumerateIsvHealthTasks();

        /// <summary>
        /// Enumerates ISV software applications.
        /// </summary>
        /// <returns>ISV software data</returns>
        IEnumerable<IsvSoftwareData> EnumerateIsvSwApplications();

        /// <summary>
        /// Enumerates ISV carousel applications.
        /// </summary>
        /// <returns>ISV carousel application data</returns>
        IEnumerable<IsvUIApplication> EnumerateIsvCarouselApplications();

        /// <summary>
        /// Gets the ISV application certificate info.
        /// </summary>
        /// <param name="guid">The application GUID.</param>
        /// <param name="tmpStr">Temporary string</param>
        /// <returns></returns>
        int GetIsvApplicationCertificateInfo(string guid, out string tmpStr);
    }
}
