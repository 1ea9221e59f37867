/*
 * Packs the settings of a set of pluggable exporter/importer components, discovered through MEF,
 * into one profile, and applies such a profile back to those components. Export gathers each
 * component's data, stamps the host, platform, assembly build and an incremented export counter,
 * signs the XML with the service's RSA key and encrypts it with the service password. Import
 * decrypts the profile, checks its signature and authorization, has every selected component
 * validate its data before any is applied, imports credentials first and then the rest, and stores
 * the profile's version and public key. The remaining public methods decrypt a profile only to
 * report status, host name, per-component state or associated user data. The injected
 * ExportImportData is the shared persistent state: the trust and version checks read it, and
 * export and import update it before saving service data.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reflection;
using System.Security;
using System.Security.Cryptography;
using System.Xml;
using Intel.EVLEVIA.Common;
using Intel.EVLEVIA.Common.Configuration;
using Intel.EVLEVIA.ConfigurationData;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.ServiceManager.Common.Contracts;
using Intel.EVLEVIA.Utils;
using EvleviaLogger = Intel.EVLEVIA.Utils.EvleviaLogger;
using Intel.EVLEVIA.IsvSdk.Common;

namespace Intel.EVLEVIA.ServiceManager.Service
{
    [Export(typeof (IExportImportManager))]
    internal class ExportImportManager : IExportImportManager
    {
        private readonly ILogger _logger;
        /// <summary>
        /// Lazy MEF imports, so Value creates a component the first time it is read; every loop
        /// here reads ApplicationId, so each public method instantiates all of them.
        /// </summary>
        private readonly IEnumerable<Lazy<IExporterImporter>> _exporterImporters;
        private readonly IServiceCredentials _serviceCredentials;
        /// <summary>
        /// Holds the ExportedVersion counter plus the ImportedVersion and PublicKey of the last
        /// imported profile; these reach storage only through _serviceData.Save().
        /// </summary>
        private readonly ExportImportData _exportImportData;
        private readonly IServiceManager _serviceManager;
        private readonly IMessages _messages;
        private readonly IServiceData _serviceData;

        [ImportingConstructor]
        public ExportImportManager(ILogger logger, [ImportMany] IEnumerable<Lazy<IExporterImporter>> exporterImporters,
            IServiceCredentials serviceCredentials, ExportImportData exportImportData, IServiceManager serviceManager,
            IMessages messages, IServiceData serviceData)
        {
            _logger = logger;
            _exporterImporters = exporterImporters;
            _serviceCredentials = serviceCredentials;
            _exportImportData = exportImportData;
            _serviceManager = serviceManager;
            _messages = messages;
            _serviceData = serviceData;
        }

        /// <summary>
        /// On any failure the catch queues a failed-export message and rethrows, so callers still
        /// see the exception; the success message is queued only after the data has been saved.
        /// </summary>
        public void ExportProfile(SecureString servicePassword, out byte[] profileData)
        {
            try
            {
                // The password is the encryption key for the output bytes, so an empty one is
                // rejected before any component data is collected.
                if (servicePassword.Length == 0)
                    throw new ArgumentException("Settings can only be exported if a non-blank password is defined");
                var exportData = "";
                var evleviaProfile = new EvleviaProfile();
                foreach (var exporterImporter in _exporterImporters)
                {
                    // Components whose ApplicationId is the CCF id are left out of the exported
                    // profile.
                    if (exporterImporter.Value.ApplicationId != GlobalApplicationInfo.CcfDataGuid) // in case using CCF as plugin
                        evleviaProfile.AddApp(exporterImporter.Value.ApplicationId, exporterImporter.Value.Name,
                            exporterImporter.Value.StatusDetails.IsActive, exporterImporter.Value.ExportData());
                }
                evleviaProfile.HostName = _serviceCredentials.Credentials.MyEvleviaUser.Name;
                evleviaProfile.IsManagerProfile = _serviceCredentials.Credentials.MyEvleviaUser.IsManager;
                evleviaProfile.EvleviaPlatform = PlatformFeatureManager.Instance.MyPlatform.ToString();

                var info = Assembly.GetExecutingAssembly().GetName();
                Version version = info.Version;
                evleviaProfile.BuildVersion = String.Format("{0}.{1}.{2}.{3}", version.Major, version.Minor, version.Build,
                    version.Revision);
                // Pre-increment: the counter is raised before it is stamped, so a stored counter
                // of 0 gives the profile Version 1; the raised value is persisted by the Save
                // below.
                evleviaProfile.Version = ++_exportImportData.ExportedVersion;
                EvleviaLogger.Instance.Verbose("Export-- EVLEVIA Platform=" + evleviaProfile.EvleviaPlatform + " Build Version=" +
                                           evleviaProfile.BuildVersion);
                exportData = EvleviaProfile.Serialize(evleviaProfile);

                // The XML is signed before it is encrypted, so the readers in this class decrypt
                // first and then check the signature through LoadData.
                exportData = SignData(exportData);
                var originalData = SecurityUtils.StrToByteArray(exportData);
                profileData = Encryption.Encrypt(servicePassword, originalData);
                _serviceData.Save();
                _messages.AddMessageWithProductNameAsTitle(MessagesId.EvleviaSettingsExported, MessageEvent.NoGuiRecord,
                    SeverityLevel.Information, SeverityLevel.Information);
            }
            catch
            {
                _messages.AddMessageWithProductNameAsTitle(MessagesId.EvleviaSettingsFailedExport, MessageEvent.NoGuiRecord,
                    SeverityLevel.Error, SeverityLevel.Information);
                throw;
            }
        }

        /// <summary>
        /// AppsIDs is a serialized List&lt;Guid&gt; naming the components to import. appsResults
        /// always receives the per-component messages, even when the import throws, because
        /// ImportProfileMain fills it in a finally block.
        /// </summary>
        public void ImportProfileByIDs(SecureString encryptionPassword, SecureString servicePassword, byte[] profileData,
            string AppsIDs, bool isUserIntegratedWithIec, string[] currentData,

            out string appsResults)
        {
            try
            {
                // If the string does not deserialize to a List<Guid>, the as-cast gives null and
                // ImportProfileMain throws at its first Contains call; the catch below reports
                // that as a failed import.
                var selectedAppsIds = StringSerializer.DeserializeObject(AppsIDs, typeof (List<Guid>)) as List<Guid>;
                ImportProfileMain(encryptionPassword, servicePassword, profileData, selectedAppsIds, currentData,
                    out appsResults);
                _messages.AddMessageWithProductNameAsTitle(
                    isUserIntegratedWithIec ? MessagesId.EvleviaSettingsImportedIecUsers : MessagesId.EvleviaSettingsImported,
                    MessageEvent.NoGuiRecord,
                    SeverityLevel.Information, SeverityLevel.Information);
            }
            catch
            {
                _messages.AddMessageWithProductNameAsTitle(MessagesId.EvleviaSettingsFailedImport, MessageEvent.NoGuiRecord,
                    SeverityLevel.Error, SeverityLevel.Information);
                throw;
            }
        }

        /// <summary>
        /// Selects every loaded component except CCF, and also drops credentials unless
        /// overridePasswordSettings is set; currentData is passed on as null.
        /// </summary>
        public void ImportProfile(SecureString encryptionPassword, SecureString servicePassword, byte[] profileData,
            bool isUserIntegratedWithIec,
            bool overridePasswordSettings)
        {
            try
            {
                var appIdes = _exporterImporters.Select(item => item.Value.ApplicationId).ToList();
                // Once credentials are removed, ImportProfileMain requires the service to be
                // configured already.
                if (!overridePasswordSettings)
                    appIdes.Remove(GlobalApplicationInfo.EvleviaCredentialsGuid);
                appIdes.Remove(GlobalApplicationInfo.CcfDataGuid);
                var appsResults = string.Empty;
                ImportProfileMain(encryptionPassword, servicePassword, profileData, appIdes, null, out appsResults);
                _messages.AddMessageWithProductNameAsTitle(
                    isUserIntegratedWithIec ? MessagesId.EvleviaSettingsImportedIecUsers : MessagesId.EvleviaSettingsImported,
                    MessageEvent.NoGuiRecord,
                    SeverityLevel.Information, SeverityLevel.Information);
                // Queues one more message with no UI alert, under the UI application id and with
                // Success severity, carrying the EvleviaSettingsImportedAndNeedToRunEvlevia event
                // id.
                _messages.AddMessageWithNoUiAlert(new EvleviaMessage
                {
                    Timestamp = DateTime.Now,
                    ApplicationId = GlobalApplicationInfo.EvleviaUiGuid,
                    ApplicationName = GlobalApplicationInfo.ProductName,
                    EventId = (int) MessagesId.EvleviaSettingsImportedAndNeedToRunEvlevia,
                    ApplicationSeverityLevel = SeverityLevel.Success
                });
            }
            catch
            {
                _messages.AddMessageWithProductNameAsTitle(MessagesId.EvleviaSettingsFailedImport, MessageEvent.NoGuiRecord,
                    SeverityLevel.Error, SeverityLevel.Information);
                throw;
            }
        }

        public void ImportProfileMain(SecureString encryptionPassword, SecureString servicePassword,
            byte[] profileData, List<Guid> AppsIDs, string[] currentData,
            out string appsResults)
        {
            // The decryption key is encryptionPassword. A null or empty result is treated as a
            // wrong password.
            var result = Encryption.GetDecryptedData(profileData, encryptionPassword);
            if (result.IsNullOrEmpty())
                throw new UnauthorizedAccessException(
                    "Unable to import profile because of invalid decrypt password!");
            // Throws if the XML is corrupt, the signature fails or the caller is not authorized;
            // the returned profile carries the signer's public key.
            var evleviaProfileToImport = ValidateAndGetProfile(servicePassword, result);
            XmlSerializableDictionary<Guid, string> appsResultsDic = new XmlSerializableDictionary<Guid, string>();
            var dataValidateResult = string.Empty;
            // The import is refused when the service is unconfigured and credentials are not among
            // the selected components.
            if (!AppsIDs.Contains(GlobalApplicationInfo.EvleviaCredentialsGuid) && !_serviceManager.ServiceConfigured)
                throw new ArgumentException(
                    "Unable to import profile because EVLEVIA is not configured and can not override password setting!");
            try
            {
                // Validation pass: each selected component that has an entry in the profile checks
                // its data, and nothing is imported unless all of them pass, so a profile is never
                // applied partly. Selected components with no entry are skipped.
                foreach (var exIm in _exporterImporters)
                {
                    if (!AppsIDs.Contains(exIm.Value.ApplicationId))
                        continue;
                    var appData = evleviaProfileToImport.Apps.Find(app => app._appID == exIm.Value.ApplicationId);
                    // NB: validate profile data before start import to avoid partial profile import
                    if (appData != null)
                    {
                        // CanImportData signals acceptance with an empty string; any other text is
                        // kept as that component's reason.
                        dataValidateResult = exIm.Value.CanImportData(appData._appData);
                        if (dataValidateResult != string.Empty)
                            appsResultsDic.Add(exIm.Value.ApplicationId, dataValidateResult);
                    }
                }
                // Throwing here still runs the finally block, so the caller learns which
                // components rejected their data.
                if (appsResultsDic.Count > 0)
                    throw new ArgumentException(
                        "Unable to import profile some features in the profile data canot be imported!");

                // NB: EvleviaCredentials import first
                if (AppsIDs.Contains(GlobalApplicationInfo.EvleviaCredentialsGuid))
                {
                    var evleviaCredentialsData =
                        evleviaProfileToImport.Apps.Find(
                            app => app._appID == GlobalApplicationInfo.EvleviaCredentialsGuid);
                    if (evleviaCredentialsData != null)
                    {
                        // First throws InvalidOperationException when no loaded component has the
                        // credentials id.
                        var exIm =
                            _exporterImporters.First(t => t.Value.ApplicationId == evleviaCredentialsData._appID);
                        if (exIm != null)
                        {
                            try
                            {
                                dataValidateResult = exIm.Value.ImportData(evleviaCredentialsData._appData,
                                    encryptionPassword,
                                    currentData);
                                if (dataValidateResult != string.Empty)
                                    appsResultsDic.Add(exIm.Value.ApplicationId, dataValidateResult);
                            }
                            catch (Exception ex)
                            {
                                // The message is recorded before the rethrow so that the finally
                                // block still reports the credentials failure in appsResults.
                                appsResultsDic.Add(exIm.Value.ApplicationId, ex.Message);
                                throw;
                            }
                        }
                    }
                }

                // Second pass over the remaining selected components. An exception thrown here
                // propagates without being added to the dictionary.
                foreach (var exIm in _exporterImporters)
                {
                    if (!AppsIDs.Contains(exIm.Value.ApplicationId))
                        continue;
                    var appData = evleviaProfileToImport.Apps.Find(app => app._appID == exIm.Value.ApplicationId);
                    // NB: EvleviaCredentials was imported already
                    if (appData != null && appData._appID == GlobalApplicationInfo.EvleviaCredentialsGuid)
                        continue;
                    if (appData != null)
                    {
                        dataValidateResult = exIm.Value.ImportData(appData._appData, encryptionPassword,
                            currentData);
                        if (dataValidateResult != string.Empty)
                            appsResultsDic.Add(exIm.Value.ApplicationId, dataValidateResult);
                    }
                }
                // Recorded only after every import succeeded. Later, IsProfileTrusted requires
                // this same key and IsProfileVersionMatch requires a version at or above this one.
                // Example: after importing Version 5, a profile with Version 4 fails the version
                // check.
                _exportImportData.ImportedVersion = evleviaProfileToImport.Version;
                _exportImportData.PublicKey = evleviaProfileToImport.PublicKey;
                _serviceData.Save();
            }
            finally
            {
                // Runs on both success and failure, so appsResults is always assigned.
                appsResults = StringSerializer.SerializeObject(appsResultsDic);
            }
        }

        /// <summary>
        /// Returns the serialized associate from the profile's CCF entry. It leaves an empty string
        /// when decryption fails, the signed XML does not load, the entry is missing, or its data
        /// is not an ImportedAssociateData with an associate. Trust and authorization are not
        /// checked.
        /// </summary>
        public void GetUserAssociateData(SecureString encryptionPassword, byte[] profileData,
            out string userAssociateData)
        {
            userAssociateData = string.Empty;
            var result = Encryption.GetDecryptedData(profileData, encryptionPassword);
            if (result.IsNullOrEmpty())
            {
                return;
            }
            var xmlDocument = LoadData(result);
            if (xmlDocument.ConfigurationFileLoadStatus != ConfigurationFileLoadStatus.Success)
            {
                return;
            }
            var evleviaProfile = EvleviaProfile.DeSerialize(xmlDocument.XmlDocument.InnerXml);
            var ccfApp = evleviaProfile.Apps.Find(app => app._appID == GlobalApplicationInfo.CcfDataGuid);
            if (ccfApp != null)
            {
                var cloudData = ccfApp._appData as ImportedAssociateData;
                if (cloudData == null || cloudData.MyEvleviaAssociate == null)
                {
                    return;
                }
                userAssociateData = StringSerializer.SerializeObject(cloudData.MyEvleviaAssociate);
            }
        }

        /// <summary>
        /// Builds ExpImpProfileStatus bit flags. Verified is set when the signed XML loads,
        /// SameSignature when the signer's key also matches the stored one, and MatchServiceVersion
        /// when the version check also passes. Each component's CheckData result is then ORed in.
        /// </summary>
        public void CheckProfile(SecureString encryptionPassword, byte[] profileData,
            out int profileDataStatus, out string hostName, out bool IsManagerProfile)
        {
            profileDataStatus = 0;
            var status = ExpImpProfileStatus.Unknown;
            var decryptedProfileData = Encryption.GetDecryptedData(profileData, encryptionPassword);
            // When decryption fails, only Unknown is reported, with an empty host name and a false
            // manager flag.
            if (decryptedProfileData.IsNullOrEmpty())
            {
                hostName = string.Empty;
                IsManagerProfile = false;
                profileDataStatus = (int) status;
                return;
            }
            var intelSignedXml = LoadData(decryptedProfileData);
            // The profile is deserialized before the load status is tested, and the component
            // checks below run even when Verified is not set.
            var exportImportData = EvleviaProfile.DeSerialize(intelSignedXml.XmlDocument.InnerXml);
            if (intelSignedXml.ConfigurationFileLoadStatus == ConfigurationFileLoadStatus.Success)
            {
                status |= ExpImpProfileStatus.Verified;
                if (IsProfileTrusted(intelSignedXml))
                {
                    status |= ExpImpProfileStatus.SameSignature;
                    if (IsProfileVersionMatch(exportImportData))
                    {
                        status |= ExpImpProfileStatus.MatchServiceVersion;
                    }
                }
            }

            foreach (var exIm in _exporterImporters)
            {
                var appData = exportImportData.Apps.Find(app => app._appID == exIm.Value.ApplicationId);
                if (appData != null)
                    status |= exIm.Value.CheckData(appData._appData);
            }
            hostName = exportImportData.HostName;
            IsManagerProfile = exportImportData.IsManagerProfile;
            profileDataStatus = (int) status;
        }

        /// <summary>
        /// IsConfigured is always true here. IsActive comes from the profile entry's flag, or is
        /// false when the profile has no entry for that component.
        /// </summary>
        public void GetExpImpAppsStatusFromProfile(SecureString encryptionPassword, byte[] profileData,
            out string expImpAppsStatus)
        {
            expImpAppsStatus = "";
            var expImpAppsStatusDic = new XmlSerializableDictionary<Guid, ExpImpAppStatus>();
            var strProfileIn = Encryption.GetDecryptedData(profileData, encryptionPassword);
            var intelSignedXml = LoadData(strProfileIn);
            var exportImportData = EvleviaProfile.DeSerialize(intelSignedXml.XmlDocument.InnerXml);
            foreach (var exIm in _exporterImporters)
            {
                var appData = exportImportData.Apps.Find(app => app._appID == exIm.Value.ApplicationId);
                expImpAppsStatusDic.Add(exIm.Value.ApplicationId, new ExpImpAppStatus
                {
                    Name = exIm.Value.Name,
                    IsConfigured = true,
                    IsActive = (appData != null && appData._isActive)
                });
            }
            expImpAppsStatus = StringSerializer.SerializeObject(expImpAppsStatusDic);
        }

        /// <summary>
        /// Unlike the profile-based variant, this reports each component's live StatusDetails as
        /// they are now.
        /// </summary>
        public void GetExpImpAppsStatus(out string expImpAppsStatus)
        {
            expImpAppsStatus = "";
            var expImpAppsStatusDic = new XmlSerializableDictionary<Guid, ExpImpAppStatus>();
            foreach (var exIm in _exporterImporters)
            {
                expImpAppsStatusDic.Add(exIm.Value.ApplicationId, exIm.Value.StatusDetails);
            }
            expImpAppsStatus = StringSerializer.SerializeObject(expImpAppsStatusDic);
        }

        /// <summary>
        /// Maps load failures to exceptions: InvalidConfigurationFile becomes ArgumentException,
        /// and any other non-success status becomes UnauthorizedAccessException. The signer's
        /// public key is copied onto the profile so that ImportProfileMain can store it.
        /// </summary>
        private EvleviaProfile ValidateAndGetProfile(SecureString servicePassword, string profileData)
        {
            var intelSignedXml = LoadData(profileData);
            if (intelSignedXml.ConfigurationFileLoadStatus != ConfigurationFileLoadStatus.Success)
            {
                if (intelSignedXml.ConfigurationFileLoadStatus ==
                    ConfigurationFileLoadStatus.InvalidConfigurationFile)
                {
                    throw new ArgumentException("EVLEVIA Profile data is corrupted");
                }
                else
                {
                    throw new UnauthorizedAccessException("EVLEVIA profile data signature is invalid");
                }
            }
            var exportImportData = EvleviaProfile.DeSerialize(intelSignedXml.XmlDocument.InnerXml);
            if (!IsAuthorizedToImportData(servicePassword, intelSignedXml, exportImportData))
            {
                throw new UnauthorizedAccessException("Unauthoraized to import EVLEVIA profile data");
            }
            exportImportData.PublicKey = intelSignedXml.PublicKey;
            return exportImportData;
        }

        /// <summary>
        /// An unconfigured service accepts any profile that loaded successfully. A configured one
        /// accepts it if the service password validates, or else only if the profile has the stored
        /// signing key and a version not older than the last import.
        /// </summary>
        private bool IsAuthorizedToImportData(SecureString servicePassword, IntelSignedXml intelSignedXml,
            EvleviaProfile exportImportData)
        {
            if (!_serviceManager.ServiceConfigured)
                return true;
            if (IsServicePasswordOk(servicePassword))
            {
                return true;
            }
            return IsProfileTrusted(intelSignedXml) && IsProfileVersionMatch(exportImportData);
        }

        /// <summary>
        /// A null password fails. Otherwise only the InvalidCredentials cause counts as failure,
        /// and any other access-violation cause still passes.
        /// </summary>
        private bool IsServicePasswordOk(SecureString servicePassword)
        {
            if (servicePassword == null)
            {
                return false;
            }
            AccessViolationCause accessViolationCause;
            _serviceManager.TryValidateAccess(servicePassword, true, false, true, out accessViolationCause);
            return accessViolationCause != AccessViolationCause.InvalidCredentials;
        }

        /// <summary>
        /// Signs with the RSA provider from the service credentials and returns the signed document
        /// as an XML string.
        /// </summary>
        private string SignData(string exportImportData)
        {
            var rsaCryptoServiceProvider =
                _serviceCredentials.Credentials.GetSigningRsaCryptoServiceProvider();
            var xmlDocument = IntelSignedXml.Sign(exportImportData, rsaCryptoServiceProvider);
            return xmlDocument.InnerXml;
        }

        private IntelSignedXml LoadData(string signedExportImportData)
        {
            return IntelSignedXml.LoadXml(signedExportImportData);
        }

        /// <summary>
        /// Checks an RSA signature over the bytes using SHA-1 and the given public key. A
        /// CryptographicException is logged and yields false instead of propagating.
        /// </summary>
        private static bool VerifySignedHash(byte[] dataToVerify, byte[] signature,
            RSAParameters publicKey)
        {
            try
            {
                using (var rsa = new RSACryptoServiceProvider())
                {
                    rsa.ImportParameters(publicKey);
                    return rsa.VerifyData(dataToVerify, new SHA1CryptoServiceProvider(), signature);
                }
            }
            catch (CryptographicException e)
            {
                EvleviaLogger.Instance.Error("an error occur while trying to verify the signature");
                EvleviaLogger.Instance.Error(e);
                return false;
            }
        }

        /// <summary>
        /// A profile counts as trusted when the signer's exponent and modulus are byte-for-byte
        /// equal to the stored key. With no stored modulus, as before any import has been saved, it
        /// is never trusted.
        /// </summary>
        private bool IsProfileTrusted(IntelSignedXml intelSignedXml)
        {
            if (_exportImportData.PublicKey.Modulus == null)
                return false;
            var publicKey = intelSignedXml.PublicKey;
            var isPasswordOk = _exportImportData.PublicKey.Exponent.SequenceEqual(publicKey.Exponent) &&
                               _exportImportData.PublicKey.Modulus.SequenceEqual(publicKey.Modulus);
            return isPasswordOk;
        }

        /// <summary>
        /// Example: with a stored ImportedVersion of 3, a profile Version of 3 or 4 matches and 2
        /// does not.
        /// </summary>
        private bool IsProfileVersionMatch(EvleviaProfile evleviaProfile)
        {
            return (evleviaProfile.Version >= _exportImportData.ImportedVersion);
        }
    }
}
