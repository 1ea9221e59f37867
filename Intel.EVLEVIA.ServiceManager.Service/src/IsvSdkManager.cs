/*
 * Manages the registration of third-party applications with the service. Each serialized
 * registration request is deserialized, stamped with the app guid and enriched with Authenticode
 * signature data. It is then merged into three shared stores: health-center tasks,
 * software-monitor entries and carousel UI apps. The stores are persisted through
 * _serviceData.Save() and the change is pushed to every imported IIsvApplication. Credentials are
 * random passwords kept in enrollment data, and for pre-bundled apps also written under HKLM;
 * those registry keys are deleted when such an app re-registers or the service is unconfigured.
 * Severity is recomputed from each app's messages, and AV lock entries are tracked per application
 * hash.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Security.Principal;
using Intel.EVLEVIA.Common;
using Intel.EVLEVIA.Common.Configuration;
using Intel.EVLEVIA.Common.Contracts;
using Intel.EVLEVIA.ConfigurationData;
using Intel.EVLEVIA.IsvSdk.Common;
using Intel.EVLEVIA.Security.Authenticode;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.ServiceManager.Common.Contracts;
using Intel.EVLEVIA.Utils;
using Microsoft.Win32;
using FileCertInfo = Intel.EVLEVIA.Security.Authenticode.FileCertInfo;
using SecurityUtilsUnsafe = Intel.EVLEVIA.Common.Unsafe.SecurityUtilsUnsafe;

namespace Intel.EVLEVIA.ServiceManager.Service
{
    /// <summary>
    /// Exported under both IIsvManager and IUnconfigure, so the unconfigure pass can reach the
    /// registry cleanup in Unconfigure.
    /// </summary>
    [Export(typeof(IIsvManager))]
    [Export(typeof(IUnconfigure))]
    class IsvSdkManager : IIsvManager, IUnconfigure
    {
        private readonly ILogger _logger;
        /// <summary>
        /// Lazy, so each application is only created when a registration change first touches its
        /// Value.
        /// </summary>
        private readonly IEnumerable<Lazy<IIsvApplication>> _isvApplications;
        private readonly EnrollmentData _enrollmentData;
        private readonly IMessages _messages;
        private readonly IServiceData _serviceData;
        /// <summary>
        /// The health-task, software-monitor and carousel stores all tag their entries with the
        /// owning app's guid string, which is the key used for every lookup and removal below.
        /// </summary>
        private readonly IsvHealthCenterData _isvHealthCenterData;
        private readonly IsvCarouselData _isvCarouselData;
        private readonly IsvSwMonitorData _isvSwMonitorData;
        /// <summary>
        /// Persisted lock entries; this class reads and writes only the AvAction entries, keyed by
        /// application hash in Key2.
        /// </summary>
        private readonly LockerData _lockerData;
        private readonly IActionLocker _isvActionLocker;

        [ImportingConstructor]
        public IsvSdkManager(ILogger logger, [ImportMany] IEnumerable<Lazy<IIsvApplication>> isvApplications, IMessages messages, IServiceData serviceData, IsvHealthCenterData isvHealthCenterData, IsvCarouselData isvCarouselData, IsvSwMonitorData isvSwMonitorData, EnrollmentData enrollmentData, LockerData lockerData, IActionLocker isvActionLocker)
        {
            _logger = logger;
            _isvApplications = isvApplications;
            _enrollmentData = enrollmentData;
            _messages = messages;
            _serviceData = serviceData;
            _isvHealthCenterData = isvHealthCenterData;
            _isvCarouselData = isvCarouselData;
            _isvSwMonitorData = isvSwMonitorData;
            _lockerData = lockerData;
            _isvActionLocker = isvActionLocker;
        }

        /// <summary>
        /// A request whose UI app is Empty never collides, and Empty carousel entries are skipped.
        /// The match is on LaunchCommand through String.Equals, which compares case-sensitively.
        /// </summary>
        public bool IsIsvAppAlreadyExist(String serializedApplicationRequest)
        {
            var appRegistrationRequest = (ApplicationRegistrationRequest)Serializer.DeserializeObject(serializedApplicationRequest, typeof(ApplicationRegistrationRequest));
            return _isvCarouselData.CarouselApplications.Any(isvApp => !isvApp.Empty && !appRegistrationRequest.UIApp.Empty && isvApp.LaunchCommand.Equals(appRegistrationRequest.UIApp.LaunchCommand));
        }

        /// <summary>
        /// An unknown guid is ignored without error.
        /// </summary>
        public void UpdateIsvAppSeverityStatus(String guid)
        {
            IsvUIApplication isvCarouselApplication = _isvCarouselData.CarouselApplications.Find(app => app.Guid == guid);
            if (isvCarouselApplication != null)
                UpdateIsvAppSeverityStatus(isvCarouselApplication);
        }

        /// <summary>
        /// Issues a fresh credential for a pre-bundled app that is not yet in the carousel; a guid
        /// already registered there is rejected. The same password is held in enrollment data,
        /// mirrored to the registry, and returned as a char array.
        /// </summary>
        public Char[] GenerateIsvToken(String guid)
        {
            try
            {
                if (_isvCarouselData.CarouselApplications.Any(app => app.Guid == guid))
                    throw new ApplicationAlreadyExistException("The pre-bundle application is already registered");

                // The argument 9 is passed straight to the password generator; each call replaces
                // any earlier credential for this guid.
                var password = SecurityUtilsUnsafe.GenerateRandomStrongPassword(9);

                // Adds on first issue and updates on reissue, so calling twice for one guid keeps
                // one credential entry.
                if (!_enrollmentData.ServiceCredentials.IsvCredentials.ContainsKey(guid))
                    _enrollmentData.ServiceCredentials.AddIsvCredentials(guid, password);
                else
                    _enrollmentData.ServiceCredentials.UpdateIsvCredentials(guid, password);

                SaveIsvCredentialsToRegistry(guid, password);

                return IsvCommomnUtils.SecureStringToCharArray(password);
            }
            catch (Exception exception)
            {
                _logger.Error("Failed to update isv application");
                _logger.Error(exception);
                throw;
            }
        }

        /// <summary>
        /// Writes the guid and token under both the native and the Wow6432Node paths, so 32-bit and
        /// 64-bit readers find the same values. Both keys must open before anything is written,
        /// otherwise InvalidOperationException is thrown and neither key gets values. The token is
        /// stored as a plain string converted from the SecureString.
        /// </summary>
        private void SaveIsvCredentialsToRegistry(string guid, System.Security.SecureString isvToken)
        {
            const string softwareRegistryPath = "Software\\Intel\\Intel(R) Small Business Advantage\\IsvGuids\\" + "";
            const string wow6432SoftwareRegistryPath = "Software\\Wow6432Node\\Intel\\Intel(R) Small Business Advantage\\IsvGuids\\" + "";

            using (RegistryKey rk = Registry.LocalMachine.CreateSubKey(softwareRegistryPath + guid))
            using (RegistryKey rk64 = Registry.LocalMachine.CreateSubKey(wow6432SoftwareRegistryPath + guid))
            {
                // CreateSubKey opens an existing key or creates a new one, so rerunning for the
                // same guid overwrites the values.
                if (rk == null || rk64 == null)
                {
                    _logger.Error("Couldn't save isv parameters");
                    throw new InvalidOperationException();
                }

                // Allow only Admins & the system user to access the registry.
                SetRegistryAccessControl(rk64);
                rk64.SetValue("guid", guid);
                rk64.SetValue("token", SecurityUtils.ConvertToString(isvToken));

                SetRegistryAccessControl(rk);
                rk.SetValue("guid", guid);
                rk.SetValue("token", SecurityUtils.ConvertToString(isvToken));
            }
        }

        /// <summary>
        /// Replaces the key's security descriptor with exactly two rules. The current process user
        /// gets FullControl; SetAccessRule replaces any rule already held for that SID. Built-in
        /// Administrators get ExecuteKey, the read rights. SetAccessRuleProtection(true, false)
        /// stops inheritance from the parent and discards inherited rules, so no other account
        /// keeps access through the parent key.
        /// </summary>
        private void SetRegistryAccessControl(RegistryKey reg)
        {
            var adminSid = new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null);

            var identity = WindowsIdentity.GetCurrent();
            var sid = identity.User;

            var rs = new RegistrySecurity();
            rs.SetAccessRule(new RegistryAccessRule(sid, RegistryRights.FullControl, InheritanceFlags.None, PropagationFlags.None, AccessControlType.Allow));
            rs.AddAccessRule(new RegistryAccessRule(adminSid, RegistryRights.ExecuteKey, InheritanceFlags.None, PropagationFlags.None, AccessControlType.Allow));
            rs.SetAccessRuleProtection(true, false);
            reg.SetAccessControl(rs);
        }

        /// <summary>
        /// The message's ApplicationId is compared as a string with the carousel guid, and the
        /// app's severity is recomputed from its messages, including their Ignore flags.
        /// </summary>
        public void IgnoreMessage(EvleviaMessage message)
        {
            IsvUIApplication isvCarouselApplication = _isvCarouselData.CarouselApplications.Find(app => app.Guid == message.ApplicationId.ToString());
            if (isvCarouselApplication != null)
                UpdateIsvAppSeverityStatus(isvCarouselApplication);
        }

        /// <summary>
        /// Replaces an app's registration in place, or turns a pre-bundled token holder into a full
        /// registration. When the guid is already in the carousel, old entries are removed from all
        /// three stores and the new data is inserted at the app's old carousel position. Otherwise
        /// the request is registered as new, without name and icon validation, and every pre-bundle
        /// token is wiped from the registry. It returns 0 on success; failures are logged and
        /// rethrown.
        /// </summary>
        public int UpdateIsvRegistration(string appGuid, string serializeUpdateRequest)
        {
            int res;
            try
            {
                var appRegistrationRequest = (ApplicationRegistrationRequest)Serializer.DeserializeObject(serializeUpdateRequest, typeof(ApplicationRegistrationRequest));
                // The guid is stamped first so every task and software entry in the request
                // already carries appGuid when it is added below.
                SetIsvGuidAndDefaultData(appGuid, appRegistrationRequest);
                // The app's own current entry is excluded, so keeping the same launch command on
                // update is allowed.
                if (_isvCarouselData.CarouselApplications.Any(isvApp => !isvApp.Empty && !appRegistrationRequest.UIApp.Empty && isvApp.LaunchCommand.Equals(appRegistrationRequest.UIApp.LaunchCommand) && isvApp.Guid != appGuid))
                    throw new ApplicationAlreadyExistException();

                if (_isvCarouselData.CarouselApplications.Any(carousel => carousel.Guid == appGuid))
                {
                    // The second argument enforces name and icon for updates of existing apps; the
                    // pre-bundle path below passes false.
                    ValidateIsvInputData.ValidateAllFieldsFilled(appRegistrationRequest, true);
                    _isvHealthCenterData.TasksData.RemoveAll(task => task.Guid == appGuid);
                    _isvSwMonitorData.IsvSoftwareData.RemoveAll(sw => sw.Guid == appGuid);
                    // The index is taken before RemoveAll so the reinserted entry keeps its slot;
                    // an app at position 2 goes back to position 2 and carousel order does not
                    // change.
                    var currentAppIndex = _isvCarouselData.CarouselApplications.FindIndex(carousel => carousel.Guid == appGuid);
                    _isvCarouselData.CarouselApplications.RemoveAll(carousel => carousel.Guid == appGuid);
                    SetFileCertificateInfoProperty(appRegistrationRequest.IsvHealthCenterData);
                    SetFileCertificateInfoProperty(appRegistrationRequest.UIApp);
                    _isvHealthCenterData.TasksData.AddRange(appRegistrationRequest.IsvHealthCenterData.TasksData);
                    _isvSwMonitorData.IsvSoftwareData.AddRange(appRegistrationRequest.IsvSwMonitorData.IsvSoftwareData);
                    // A request without a UI part still leaves a carousel entry holding only the
                    // guid, so later lookups by guid, such as update and unregister, still find
                    // the app.
                    _isvCarouselData.CarouselApplications.Insert(currentAppIndex, !appRegistrationRequest.UIApp.Empty ? appRegistrationRequest.UIApp : new IsvUIApplication { Guid = appGuid });
                    // Saved before notifying listeners, so they see the persisted state.
                    _serviceData.Save();

                    foreach (var isvApplication in _isvApplications)
                    {
                        isvApplication.Value.UpdateIsvRegistration(appGuid);
                    }
                    _messages.AddMessageWithNoUiAlert(CreateIsvUpdateMessage(MessagesId.IsvAppSuccessfullyUpdated, appGuid));
                    UpdateIsvAppSeverityStatus(appGuid);
                }
                else
                {
                    SetIsvApplication(appGuid, serializeUpdateRequest, false);
                    _messages.AddMessageWithNoUiAlert(CreateIsvUpdateMessage(MessagesId.IsvAppUpdateFromPreBundleToExternalApp, appGuid));
                    // Deletes the whole IsvGuids tree in both registry views, which removes the
                    // tokens of every pre-bundled guid, not only this one.
                    DeletePreBundleTokensFromRegistry();
                }

                _logger.Verbose(string.Format("Isv SDK application {0} was updated successfully", appGuid));
                res = 0;
            }
            catch (Exception exception)
            {
                _logger.Error("Failed to update isv application");
                _logger.Error(exception);
                throw;
            }
            return res;
        }

        /// <summary>
        /// The notice is attributed to the product's own UI guid, with the affected app's guid as
        /// its text, Info severity and local time.
        /// </summary>
        private static EvleviaMessage CreateIsvUpdateMessage(Utils.MessagesId eventId, string guid)
        {
            return new EvleviaMessage
            {
                Timestamp = DateTime.Now,
                Message = guid,
                ApplicationId = GlobalApplicationInfo.EvleviaUiGuid,
                ApplicationName = GlobalApplicationInfo.ProductName,
                EventId = (int)eventId,
                ApplicationSeverityLevel = SeverityLevel.Info,
            };
        }

        /// <summary>
        /// DeleteSubKeyTree throws when the tree is absent; every error here is logged and
        /// swallowed, so the update itself still succeeds.
        /// </summary>
        private void DeletePreBundleTokensFromRegistry()
        {
            try
            {
                Registry.LocalMachine.DeleteSubKeyTree("Software\\Intel\\Intel(R) Small Business Advantage\\IsvGuids");
                Registry.LocalMachine.DeleteSubKeyTree("Software\\Wow6432Node\\Intel\\Intel(R) Small Business Advantage\\IsvGuids");
            }
            catch(Exception exception)
            {
                _logger.Error("Unable to clean Isv Token from registry");
                _logger.Error(exception);
            }
        }

        /// <summary>
        /// Deletes the product's whole key under the native view only; the Wow6432Node copy written
        /// by SaveIsvCredentialsToRegistry is not touched here. Errors are logged and swallowed.
        /// </summary>
        public void RemoveIsvTokensFromRegistry()
        {
            try
            {
                Registry.LocalMachine.DeleteSubKeyTree("Software\\Intel\\Intel(R) Small Business Advantage");
            }
            catch (Exception exception)
            {
                _logger.Error("Unable to clean Isv Tokens from registry");
                _logger.Error(exception);
            }
        }

        /// <summary>
        /// Only non-Empty carousel entries count; null is returned both for an unknown guid and for
        /// an app with no name.
        /// </summary>
        public String GetIsvApplicationName(String guid)
        {
            IsvUIApplication isvUiApplication = _isvCarouselData.CarouselApplications.FirstOrDefault(app => app.Guid == guid && !app.Empty);
            if (isvUiApplication != null && null != isvUiApplication.ApplicationName)
            {
                return isvUiApplication.ApplicationName;
            }

            return null;
        }

        /// <summary>
        /// Scans the app's messages newest first and keeps only the first, that is the newest,
        /// message per EventId in the bookkeeper. For example, a newer Warning and an older
        /// Critical with the same EventId count only as Warning. The bookkeeper's overall State
        /// becomes the app's SeverityLevel. It is then posted as an Unknown-id message and saved.
        /// new Guid throws FormatException if the stored guid is not a valid guid string.
        /// </summary>
        private void UpdateIsvAppSeverityStatus(IsvUIApplication isvCarouselApplication)
        {
            if (isvCarouselApplication == null)
                return;

            var applicationMessages = _messages.EnumerateMessages().
                                                Where(msg => (msg.ApplicationId.ToString() == isvCarouselApplication.Guid)).
                                                OrderByDescending(msg => msg.Timestamp).ToList();

            var severityState = new SeverityStateBookkeeper<int>();
            foreach (var message in applicationMessages)
            {
                if (!severityState.Contains(message.EventId))
                {
                    severityState.Set(message.EventId, message.EventSeverityLevel, message.Ignore);
                }
            }

            isvCarouselApplication.SeverityLevel = (int)severityState.State;
            _messages.AddMessageWithNoUiAlert(new Guid(isvCarouselApplication.Guid), isvCarouselApplication.ApplicationName, Utils.MessagesId.Unknown, (SeverityLevel)isvCarouselApplication.SeverityLevel);
            _serviceData.Save();
        }

        /// <summary>
        /// Registers with name and icon validation enabled, then posts an Info notice under the
        /// product's UI guid; it returns 0, and any failure surfaces as an exception.
        /// </summary>
        public int SetIsvApplicationAndUpdate(String applicationId, String serializedApplicationRequest)
        {
            SetIsvApplication(applicationId, serializedApplicationRequest, true);
            _messages.AddMessageWithNoUiAlert(GlobalApplicationInfo.EvleviaUiGuid, GlobalApplicationInfo.ProductName, MessagesId.IsvRegisteredThroughHelpAdvisor, SeverityLevel.Info);
            return 0;
        }

        /// <summary>
        /// Adds a new app to all three stores, persists them, and notifies every IIsvApplication.
        /// Validation and the duplicate check run before anything is added, so a rejected request
        /// leaves the stores unchanged.
        /// </summary>
        private void SetIsvApplication(String applicationId, String serializedApplicationRequest, bool validateNameAndIcon)
        {
            // Parsing throws FormatException for a non-guid id. The stored guid is
            // appGuid.ToString(), the lowercase hyphenated form, which may differ in case from
            // applicationId.
            var appGuid = new Guid(applicationId);
            var appRegistrationRequest = (ApplicationRegistrationRequest)Serializer.DeserializeObject(serializedApplicationRequest, typeof(ApplicationRegistrationRequest));

            ValidateIsvInputData.ValidateAllFieldsFilled(appRegistrationRequest, validateNameAndIcon);

            // Deserializes the request a second time, only to reuse the shared launch-command
            // duplicate check.
            if (IsIsvAppAlreadyExist(serializedApplicationRequest))
                throw new ApplicationAlreadyExistException();

            SetIsvGuidAndDefaultData(appGuid.ToString(), appRegistrationRequest);

            SetFileCertificateInfoProperty(appRegistrationRequest.IsvHealthCenterData);
            SetFileCertificateInfoProperty(appRegistrationRequest.UIApp);

            _isvHealthCenterData.TasksData.AddRange(appRegistrationRequest.IsvHealthCenterData.TasksData);
            _isvSwMonitorData.IsvSoftwareData.AddRange(appRegistrationRequest.IsvSwMonitorData.IsvSoftwareData);
            _isvCarouselData.CarouselApplications.Add(!appRegistrationRequest.UIApp.Empty ? appRegistrationRequest.UIApp : new IsvUIApplication { Guid = appGuid.ToString() });
            _serviceData.Save();

            foreach (var isvApplication in _isvApplications)
            {
                isvApplication.Value.RegisterIsvApplication(appGuid);
            }
        }

        /// <summary>
        /// Records each task's current Authenticode signature so checkCompromisedTasks can later
        /// compare against it. When no signature info is returned for a path, that task keeps
        /// whatever FileCertInfoObject it already had. A null data object is skipped.
        /// </summary>
        private static void SetFileCertificateInfoProperty(IsvHealthCenterData isvHealthCenterData)
        {
            if (isvHealthCenterData == null)
                return;

            foreach (var taskData in isvHealthCenterData.TasksData)
            {
                var fileCertInfo = Authenticode.GetFileSignature(taskData.ExecutionCommandPath);
                if (fileCertInfo == null)
                    continue; 
                
                // Fields are copied into ISVTaskCertificateInfo, the form stored with the task
                // data.
                taskData.FileCertInfoObject = new ISVTaskCertificateInfo
                {
                    FileExist = fileCertInfo.FileExist,
                    FileHash = fileCertInfo.FileHash,
                    IsCompromised = fileCertInfo.IsCompromised,
                    IsSign = fileCertInfo.IsSign,
                    RootThumbprint = fileCertInfo.RootThumbprint,
                    RootThumbprintRetrievedFailedBecauseNoNetworkAndWereOKWithThat = fileCertInfo.RootThumbprintRetrievedFailedBecauseNoNetworkAndWereOKWithThat,
                    Subject = fileCertInfo.Subject,
                    SubjectThumbprint = fileCertInfo.SubjectThumbprint,
                    CN = fileCertInfo.CN
                };
            }
        }

        /// <summary>
        /// Empty UI apps and apps with no launch command are skipped, leaving FileCertInfoObject as
        /// it was.
        /// </summary>
        private static void SetFileCertificateInfoProperty(IsvUIApplication isvUIApplication)
        {
            if (isvUIApplication.Empty || string.IsNullOrEmpty(isvUIApplication.LaunchCommand))
                return;

            var fileCertInfo = Authenticode.GetFileSignature(isvUIApplication.LaunchCommand);
            if (fileCertInfo != null)
            {
                isvUIApplication.FileCertInfoObject = new ISVTaskCertificateInfo
                {
                    FileExist = fileCertInfo.FileExist,
                    FileHash = fileCertInfo.FileHash,
                    IsCompromised = fileCertInfo.IsCompromised,
                    IsSign = fileCertInfo.IsSign,
                    RootThumbprint = fileCertInfo.RootThumbprint,
                    RootThumbprintRetrievedFailedBecauseNoNetworkAndWereOKWithThat = fileCertInfo.RootThumbprintRetrievedFailedBecauseNoNetworkAndWereOKWithThat,
                    Subject = fileCertInfo.Subject,
                    SubjectThumbprint = fileCertInfo.SubjectThumbprint,
                    CN = fileCertInfo.CN
                };
            }
        }

        /// <summary>
        /// Reserves a new guid and credential for an app that will register later. The random
        /// password is RSA-encrypted with the caller's public key, so only the holder of the
        /// private key can read it. The plain password goes into enrollment data, which is saved.
        /// The app is not added to the carousel here. It returns the serialized guid and encrypted
        /// password.
        /// </summary>
        public String RegisterIsvApplication(String serializedPublicKey)
        {
            try
            {
                var appGuid = GenerateIsvGuidAppGuid();
                var password = SecurityUtilsUnsafe.GenerateRandomStrongPassword(9);
                var encPass = EncryptIsvPassword(password, serializedPublicKey);

                var encryptedApplicationRegisterInfo = new EncryptedApplicationRegistrationInfo { Guid = appGuid.ToString(), EncryptedPassword = encPass };

                _enrollmentData.ServiceCredentials.AddIsvCredentials(appGuid.ToString(), password);
                _serviceData.Save();
                return Serializer.SerializeObject(encryptedApplicationRegisterInfo);
            }
            catch (Exception exception)
            {
                _logger.Error("Failed to register isv application");
                _logger.Error(exception);
                throw;
            }
        }

        /// <summary>
        /// The public key arrives as a serialized RSAParameters object; deserializing into a
        /// different shape fails at the cast.
        /// </summary>
        public static byte[] EncryptIsvPassword(System.Security.SecureString appKey, string serializedPublicKey)
        {
            var serializedPublicRsaParams = (RSAParameters)Serializer.DeserializeObject(serializedPublicKey, typeof(RSAParameters));
            return SecurityUtilsUnsafe.EncryptSymmetricKeyWithPublicKey(appKey, serializedPublicRsaParams);
        }

        /// <summary>
        /// Retries Guid.NewGuid until the value matches no carousel entry; guids that hold only
        /// credentials are not checked.
        /// </summary>
        private Guid GenerateIsvGuidAppGuid()
        {
            Guid appGuid;
            do
            {
                appGuid = Guid.NewGuid();
            }
            while (_isvCarouselData.CarouselApplications.Any(carousel => carousel.Guid == appGuid.ToString()));

            return appGuid;
        }

        /// <summary>
        /// Removes the app from all three stores, saves, notifies every IIsvApplication, posts a
        /// notice, drops its credential and clears both of its lock kinds. An unknown guid changes
        /// nothing and returns the fixed nonzero code instead of 0. Exceptions are logged and
        /// rethrown.
        /// </summary>
        public int UnregisterIsvApplication(string appGuidPass)
        {
            int res;
            try
            {
                if (_isvCarouselData.CarouselApplications.Any(carousel => carousel.Guid == appGuidPass))
                {
                    _isvHealthCenterData.TasksData.RemoveAll(task => task.Guid == appGuidPass);
                    _isvCarouselData.CarouselApplications.RemoveAll(app => app.Guid == appGuidPass);
                    _isvSwMonitorData.IsvSoftwareData.RemoveAll(sw => sw.Guid == appGuidPass);
                    _serviceData.Save();

                    foreach (var isvApplicatin in _isvApplications)
                    {
                        isvApplicatin.Value.UnregisterIsvApplication(appGuidPass);
                    }

                    _messages.AddMessageWithNoUiAlert(CreateIsvUpdateMessage(MessagesId.IsvAppSuccessfullyUnregistered, appGuidPass));
                    _enrollmentData.ServiceCredentials.RemoveIsvCredentials(appGuidPass);

                    RemoveActionLock(appGuidPass);
                    res = 0;
                }
                else
                {
                    // Returned without throwing, so callers must check the value.
                    res = -214689300;
                }
            }
            catch (Exception exception)
            {
                _logger.Error("Failed to Unregister isv application");
                _logger.Error(exception);
                throw;
            }
            return res;
        }

        /// <summary>
        /// Clears both lock kinds keyed by the app guid: the carousel-launch lock and the AV lock.
        /// </summary>
        private void RemoveActionLock(string appGuidPass)
        {
            _isvActionLocker.RemoveActionLock(LockAction.CarouselLaunchAction, appGuidPass);
            _isvActionLocker.RemoveActionLock(LockAction.AvAction, appGuidPass);
        }

        /// <summary>
        /// The request must carry non-null health, software-monitor and UI parts, otherwise this
        /// throws NullReferenceException. Every part takes the guid, and the UI app's severity is
        /// reset to Info so a fresh registration starts at the lowest level.
        /// </summary>
        private static void SetIsvGuidAndDefaultData(String guid, ApplicationRegistrationRequest applicationRegistrationRequest)
        {
            applicationRegistrationRequest.IsvHealthCenterData.TasksData.ForEach(task => { task.Guid = guid; });
            applicationRegistrationRequest.IsvSwMonitorData.IsvSoftwareData.ForEach(sw => { sw.Guid = guid; });
            applicationRegistrationRequest.UIApp.Guid = guid;
            applicationRegistrationRequest.UIApp.SeverityLevel = (int)SeverityLevel.Info;
        }

        /// <summary>
        /// Returns the live list, so callers see later changes made by this class.
        /// </summary>
        public IEnumerable<IsvSoftwareData> EnumerateIsvSwApplications()
        {
            return _isvSwMonitorData.IsvSoftwareData;
        }

        public IEnumerable<IsvUIApplication> EnumerateIsvCarouselApplications()
        {
            // Lazily filtered on each enumeration; Empty placeholder entries are hidden.
            return _isvCarouselData.CarouselApplications.Where(app => !app.Empty);
        }

        /// <summary>
        /// Signatures are re-verified on every call, so the returned tasks carry fresh
        /// IsCompromised flags; the result is not saved here.
        /// </summary>
        public IEnumerable<IsvTaskData> EnumerateIsvHealthTasks()
        {
            checkCompromisedTasks();
            return _isvHealthCenterData.TasksData;
        }

        /// <summary>
        /// Only tasks whose recorded info says signed are checked. The recorded fields are rebuilt
        /// as a FileCertInfo and compared with the signature read now from ExecutionCommandPath. If
        /// no signature can be read now, or IsSignaturePartiallyEqualAndUpdate reports a mismatch,
        /// the task is marked compromised. A later matching check clears the flag again, because
        /// the result is written to both the record and the task.
        /// </summary>
        private void checkCompromisedTasks()
        {
            foreach (IsvTaskData task in _isvHealthCenterData.TasksData)
            {
                if (task.FileCertInfoObject != null && task.FileCertInfoObject.IsSign)
                {
                    var savedCertInfo = Authenticode.GetFileSignature(task.ExecutionCommandPath);
                    FileCertInfo taskFileCertInfo =
                        new FileCertInfo()
                        {
                            FileExist = task.FileCertInfoObject.FileExist,
                            FileHash = task.FileCertInfoObject.FileHash,
                            IsCompromised = task.FileCertInfoObject.IsCompromised,
                            IsSign = task.FileCertInfoObject.IsSign,
                            RootThumbprint = task.FileCertInfoObject.RootThumbprint,
                            RootThumbprintRetrievedFailedBecauseNoNetworkAndWereOKWithThat = task.FileCertInfoObject.RootThumbprintRetrievedFailedBecauseNoNetworkAndWereOKWithThat,
                            Subject = task.FileCertInfoObject.Subject,
                            SubjectThumbprint = task.FileCertInfoObject.SubjectThumbprint,
                            CN = task.FileCertInfoObject.CN
                        };

                    var isCompromised = savedCertInfo == null || !savedCertInfo.IsSignaturePartiallyEqualAndUpdate(taskFileCertInfo);
                    if (isCompromised)
                    {
                        _logger.Error(task.ExecutionCommandPath + " signature is compromised");
                    }

                    task.FileCertInfoObject.IsCompromised = task.IsCompromised = isCompromised;
                }
            }

        }

        /// <summary>
        /// Nothing is set up here; registry entries are written only when GenerateIsvToken runs.
        /// </summary>
        public void Configure()
        {
        }

        public void Unconfigure()
        {
            // Removes the product's registry key during unconfigure, with errors only logged.
            RemoveIsvTokensFromRegistry();
        }

        /// <summary>
        /// The out value is set to empty first, so a failed call still returns a defined string
        /// with the error code. An unknown guid leaves app null, and the exception that follows is
        /// caught and mapped to GetIsvAppCertificateInfoErr. An app without recorded signature data
        /// yields a default FileCertInfo.
        /// </summary>
        public int GetIsvApplicationCertificateInfo(string guid, out String serializedCertificateInfoStr)
        {
            serializedCertificateInfoStr = String.Empty;

            try
            {
                var app = _isvCarouselData.CarouselApplications.Find(a => a.Guid == guid);

                var certInfo = app.FileCertInfoObject == null 
                    ? new FileCertInfo() 
                    : new FileCertInfo {
                        FileExist = app.FileCertInfoObject.FileExist,
                        FileHash = app.FileCertInfoObject.FileHash,
                        IsCompromised = app.FileCertInfoObject.IsCompromised,
                        IsSign = app.FileCertInfoObject.IsSign,
                        RootThumbprint = app.FileCertInfoObject.RootThumbprint,
                        RootThumbprintRetrievedFailedBecauseNoNetworkAndWereOKWithThat = app.FileCertInfoObject.RootThumbprintRetrievedFailedBecauseNoNetworkAndWereOKWithThat,
                        Subject = app.FileCertInfoObject.Subject,
                        SubjectThumbprint = app.FileCertInfoObject.SubjectThumbprint,
                        CN = app.FileCertInfoObject.CN
                    };

                serializedCertificateInfoStr = Utils.StringSerializer.SerializeObject(certInfo);
                return (int)Utils.HelpAdvisorErrors.Success;
            }
            catch
            {
                _logger.Verbose("Failed in GetIsvApplicationCertificateInfo");
                return (int)Utils.HelpAdvisorErrors.GetIsvAppCertificateInfoErr;
            }
        }

        /// <summary>
        /// Checks and takes the AV lock for a hash in one step. On the first call for a hash it
        /// adds an entry with Counter 1, ClearBehaviour Once and the current ticks, saves it, and
        /// returns false. Every later call returns true while that entry exists. Calling twice with
        /// hash "h" returns false, then true.
        /// </summary>
        public bool IsIsvAppLocked(string appHash)
        {
            var dataItem = _lockerData.DataItems.FirstOrDefault(data => (data.Action == LockAction.AvAction && data.Key2 == appHash));
            if (dataItem == null)
            {
                dataItem = new LockDataItem
                {
                    Action = LockAction.AvAction,
                    ClearBehaviour = LockClearBehaviour.Once,
                    Key2 = appHash,
                    Counter = 1,
                    LockStartTimeStamp = DateTime.Now.Ticks
                };
                _lockerData.DataItems.Add(dataItem);
                _serviceData.Save();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Links an existing AV lock entry for the hash to an app id in Key1 and saves; when no
        /// entry exists for the hash, nothing changes.
        /// </summary>
        public void UpdateIsvLockData(String appHash, String appId)
        {
            var dataItem = _lockerData.DataItems.FirstOrDefault(data => (data.Action == LockAction.AvAction && data.Key2 == appHash));
            if (dataItem != null)
            {
                dataItem.Key1 = appId;
                _serviceData.Save();
            }
        }
    }
}
