/*
 * Exposes WMI tasks through which a registered application posts messages and manages its own
 * registration, and through which the service side generates tokens and registers new
 * applications. Every task wraps its work in IsvSafeRunWmiTask or SafeRunWmiTask and returns that
 * wrapper's int status. Tasks that take a password run ServiceManager.ValidateIsvAccess or
 * ValidateAccess inside the wrapped lambda, ahead of the manager call. AddIsvMessage also passes
 * through Imports.ActionLocker, keyed by application id. Enumerate yields a single instance keyed
 * by a fixed version string.
 */
using System;
using System.Collections.Generic;
using System.Management.Instrumentation;
using Intel.EVLEVIA.Common.Contracts;
using Intel.EVLEVIA.Common.Unsafe;
using Intel.EVLEVIA.IsvSdk.Common;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.ServiceManager.Service.WMI
{
    [ManagementEntity(Name = "EVLEVIA_IsvSdkManager", Singleton = false)]
    public class EVLEVIA_IsvSdkManager : WmiImportedBase<EnrollmentWmiImports>
    {
        /// <summary>
        /// Key value of the one instance that Enumerate yields.
        /// </summary>
        private static readonly string ServiceVersion = "1.0.0";

        /// <summary>
        /// Built once and shared by every AddIsvMessage call. The uint-to-uint table is handed to
        /// the locker unchanged, and SortedDictionary keeps its keys in ascending order.
        /// </summary>
        private static readonly LockActionSetting addIsvMessageLockSettings = new LockActionSetting(LockAction.DelayFriendlyExit, LockClearBehaviour.AlwaysClearLock, new SortedDictionary<uint, uint>()
                                       {
                                           { 0x04, 300 },
                                           { 0x07, 300 },
                                           { 0x09, 300 },
                                           { 0x0A, 540 },
                                       });


        /// <summary>
        /// Stores whatever version WMI binds with; it is not compared against ServiceVersion.
        /// </summary>
        [ManagementBind]
        public EVLEVIA_IsvSdkManager([ManagementName("Version")] string version)
        {
            Version = version;
        }

        [ManagementKey]
        public string Version { get; set; }

        [ManagementEnumerator]
        public static IEnumerable<EVLEVIA_IsvSdkManager> Enumerate()
        {
            // Enumerate is an iterator, so this instance is only created when the caller starts
            // iterating.
            var isvSdkManager = new EVLEVIA_IsvSdkManager(ServiceVersion);

            yield return isvSdkManager;
        }

        [ManagementTask]
        public static int AddIsvMessage(char[] isvPassword, string applicationId, int eventId, string eventTitle, string message, int eventSeverityLevel)
        {
            // The work is wrapped in a delegate rather than run here, so it runs only if and when
            // ActionLocker.ProcessAction invokes it.
            Func<int> action = () => IsvSafeRunWmiTask(() =>
            {
                // The access check comes first, so a caller who fails it never reaches input
                // validation, the name lookup or storage.
                ServiceManager.ValidateIsvAccess(applicationId, SecurityUtilsUnsafe.ConvertToSecureString(isvPassword));
                ValidateIsvInputData.IsAddMessageParametersValid(applicationId, eventTitle, message);

                // A null name means the id has no registered application, and throwing here keeps
                // the message from being stored.
                string applicationName = Imports.IsvManager.GetIsvApplicationName(applicationId);
                if (applicationName == null)
                {
                    throw new InvalidOperationException();
                }

                // new Guid throws FormatException if applicationId is not in a GUID format. Both
                // severity fields take the same caller value, and the enum cast does not
                // range-check it.
                var evleviaMessage = new EvleviaMessage
                {
                    Timestamp = DateTime.Now,
                    ApplicationName = applicationName,
                    ApplicationId = new Guid(applicationId),
                    EventId = eventId,
                    EventTitle = eventTitle,
                    Message = message,
                    EventSeverityLevel = (SeverityLevel)eventSeverityLevel,
                    ApplicationSeverityLevel = (SeverityLevel)eventSeverityLevel
                };

                Imports.Messages.AddMessage(evleviaMessage);
                // Runs only after the message has been added, and for the same application id.
                Imports.IsvManager.UpdateIsvAppSeverityStatus(applicationId);
            });
            // The applicationId is the lock key. The call also passes default(int), which is 0,
            // and the OperationLocked status code.
            return Imports.ActionLocker.ProcessAction(addIsvMessageLockSettings, applicationId, action, default(int), (int)Status.OperationLocked);
        }

        [ManagementTask]
        public static int IsIsvAppAlreadyExist(string serializedApplicationRequest, out bool isvAppExist)
        {
            // C# forbids using an out parameter inside a lambda, so the lambda writes to this
            // local and the result is copied out afterwards.
            bool temp = false;
            isvAppExist = false;
            // A null or empty request is rejected before the wrapper runs, and isvAppExist stays
            // false.
            if (String.IsNullOrEmpty(serializedApplicationRequest))
            {
                return (int)Status.InvalidParameter;
            }

            int internalResult = IsvSafeRunWmiTask(() =>
            {
                temp = Imports.IsvManager.IsIsvAppAlreadyExist(serializedApplicationRequest);
            });

            // If the wrapped call throws before it assigns temp, the caller receives false.
            isvAppExist = temp;

            return internalResult;
        }

        [ManagementTask]
        public static int UnregisterIsvApplication(char[] isvPassword, string applicationId)
        {
            // Only emptiness and null are checked here. The id's format and the password itself
            // are checked inside the wrapper.
            if (String.IsNullOrEmpty(applicationId) || (isvPassword == null))
            {
                return (int)Status.InvalidParameter;
            }

            return IsvSafeRunWmiTask(() =>
            {
                ServiceManager.ValidateIsvAccess(applicationId, SecurityUtilsUnsafe.ConvertToSecureString(isvPassword));
                Imports.IsvManager.UnregisterIsvApplication(applicationId);
            });
        }

        [ManagementTask]
        public static int SetIsvApplication(char[] isvPassword, string applicationId, string applicationRequest)
        {
            // Same up-front checks as UnregisterIsvApplication, plus a non-empty request string.
            if (String.IsNullOrEmpty(applicationId) || String.IsNullOrEmpty(applicationRequest) || (isvPassword == null))
            {
                return (int)Status.InvalidParameter;
            }

            return IsvSafeRunWmiTask(() =>
                {
                    ServiceManager.ValidateIsvAccess(applicationId, SecurityUtilsUnsafe.ConvertToSecureString(isvPassword));
                    Imports.IsvManager.SetIsvApplicationAndUpdate(applicationId, applicationRequest);
                });
        }

        [ManagementTask]
        public static int UpdateIsvRegistration(char[] isvPassword, string applicationId, string applicationRequest)
        {
            if (String.IsNullOrEmpty(applicationId) || String.IsNullOrEmpty(applicationRequest) || (isvPassword == null))
            {
                return (int)Status.InvalidParameter;
            }

            return IsvSafeRunWmiTask(() =>
            {
                ServiceManager.ValidateIsvAccess(applicationId, SecurityUtilsUnsafe.ConvertToSecureString(isvPassword));
                Imports.IsvManager.UpdateIsvRegistration(applicationId, applicationRequest);
            });
        }

        [ManagementTask]
        public static int GenerateIsvToken(char[] servicePassword, string guid, out char[] isvToken)
        {
            isvToken = null;
            // The token comes back through the wrapper's out value. Access is checked with the
            // service password and three true flags, the same flags RegisterIsvApplication passes
            // to ValidateAccess.
            return SafeRunWmiTask(() => Imports.IsvManager.GenerateIsvToken(guid), out isvToken, servicePassword.ConvertToSecureString(), true, true, true);
        }

        /// <summary>
        /// No up-front parameter check. The service password is validated inside the lambda before
        /// registration, and the returned string becomes registrationInfo.
        /// </summary>
        [ManagementTask]
        public static int RegisterIsvApplication(char[] servicePassword, string applicationRequest, out string registrationInfo)
        {
            registrationInfo = null;
            return IsvSafeRunWmiTask(() =>
            {
                ServiceManager.ValidateAccess(servicePassword.ConvertToSecureString(), true, true, true);
                return Imports.IsvManager.RegisterIsvApplication(applicationRequest);
            }, out registrationInfo);
        }

        [ManagementTask]
        public static int IsIsvAppLocked(string appHash, out bool isLocked)
        {
            bool isLockedTemp = false;
            // No password is required. This uses the same copy-out pattern as
            // IsIsvAppAlreadyExist, so isLocked is false unless the lookup assigns it.
            var internalResult = IsvSafeRunWmiTask (() =>
            {
                isLockedTemp = Imports.IsvManager.IsIsvAppLocked (appHash);
            });

            isLocked = isLockedTemp;

            return internalResult;
        }

        [ManagementTask]
        public static int UpdateIsvLockData(string appHash, string appId)
        {
            // appHash and appId are passed through without validation or a password check.
            return IsvSafeRunWmiTask (() =>
            {
                Imports.IsvManager.UpdateIsvLockData (appHash, appId);
            });
        }
    }
}
