/*
 * Keeps one serialized UI settings string per supported language in the service data, and returns
 * it by language. LoadUiSettingsData reads each language's settings file through
 * GetAllLocalizedUiSettings, then chooses per language between the file's data and the entry
 * already stored. File data counts as trusted when signed or in audit mode. An unsigned file gives
 * way to stored data that was trusted, so it can't overwrite signed settings. The chosen strings
 * replace the whole stored set at once, and the service data is saved.
 */
namespace Intel.EVLEVIA.ServiceManager.Service
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.IO;
    using Intel.EVLEVIA.Common;
    using Intel.EVLEVIA.ConfigurationData;
    using Intel.EVLEVIA.IsvSdk.Common;
    using Intel.EVLEVIA.ServiceManager.Common;
    using Intel.EVLEVIA.ServiceManager.Common.Contracts;
    using Intel.EVLEVIA.Utils;
    using Configuration = Intel.EVLEVIA.Common.Configuration;

    /// <summary>
    /// Keeps the UI settings of each supported language in the service data, as the reseller UI
    /// settings are kept: a signed settings file (or any file in audit mode) is trusted, an
    /// unsigned one does not replace settings that were trusted before.
    /// </summary>
    [Export(typeof(IUiSettingsConfigurationManager))]
    class UiSettingsConfigurationManager : IUiSettingsConfigurationManager
    {
        private readonly AllUiSettingsData _allUiSettingsData;
        private readonly IServiceData _serviceData;

        [ImportingConstructor]
        public UiSettingsConfigurationManager(AllUiSettingsData allUiSettingsData, IServiceData serviceData)
        {
            _allUiSettingsData = allUiSettingsData;
            _serviceData = serviceData;
        }

        /// <summary>
        /// Throws InvalidOperationException instead of returning null when no settings were loaded
        /// for the language.
        /// </summary>
        public string GetUiSettingsData(string lang)
        {
            if (_allUiSettingsData.AllLocalizedUiSettingsData.ContainsKey(lang))
            {
                return _allUiSettingsData.AllLocalizedUiSettingsData[lang];
            }
            throw new InvalidOperationException("The current language doesn't exist");
        }

        public void LoadUiSettingsData(bool isAuditMode, bool serviceConfigured)
        {
            // Once the service is configured and any language has data, the files are not read
            // again. An unconfigured service reloads on every call.
            if (serviceConfigured && _allUiSettingsData.AllLocalizedUiSettingsData.Count > 0)
            {
                return;
            }

            try
            {
                var allUiSettingsSerialized = new XmlSerializableDictionary<string, string>();
                // Example in normal mode: an unsigned "fr" file, with a stored "fr" entry marked
                // trusted, keeps the stored string. If there is no stored entry, the unsigned data
                // is used with IsTrusted false.
                foreach (KeyValuePair<string, Configuration.UiSettingsData> uiData in GetAllLocalizedUiSettings(isAuditMode))
                {
                    try
                    {
                        if ((uiData.Value.IsSigned != null && (bool)uiData.Value.IsSigned) || isAuditMode)
                        {
                            uiData.Value.IsTrusted = true;
                            allUiSettingsSerialized.Add(uiData.Key, Serializer.SerializeObject(uiData.Value));
                        }
                        else if (IsStoredDataTrusted(uiData.Key))
                        {
                            // The stored string is copied as it is, so its IsTrusted flag stays
                            // true for the next load.
                            allUiSettingsSerialized.Add(uiData.Key, _allUiSettingsData.AllLocalizedUiSettingsData[uiData.Key]);
                        }
                        else
                        {
                            allUiSettingsSerialized.Add(uiData.Key, Serializer.SerializeObject(uiData.Value));
                        }
                    }
                    catch (Exception e)
                    {
                        // A language that throws is logged and left out of the new set, so its old
                        // entry is dropped when the set is replaced.
                        EvleviaLogger.Instance.Error(e);
                    }
                }

                // The new set replaces every language, not just the changed ones. If the data
                // folder is missing, the set is empty, and that empty set is saved.
                _allUiSettingsData.SetNewUiSettingsData(allUiSettingsSerialized);
                _serviceData.Save();
            }
            catch (Exception e)
            {
                EvleviaLogger.Instance.Error("An error occur while trying to load the UI settings");
                EvleviaLogger.Instance.Error(e);
            }
        }

        private bool IsStoredDataTrusted(string lang)
        {
            string stored;
            // A missing or null entry counts as not trusted, so unsigned file data is used.
            if (!_allUiSettingsData.AllLocalizedUiSettingsData.TryGetValue(lang, out stored) || stored == null)
            {
                return false;
            }
            var uiSettingsData = (Configuration.UiSettingsData)Serializer.DeserializeObject(stored, typeof(Configuration.UiSettingsData));
            // IsTrusted is compared with true, so a null value counts as not trusted.
            return uiSettingsData != null && uiSettingsData.IsTrusted == true;
        }

        private static Dictionary<string, Configuration.UiSettingsData> GetAllLocalizedUiSettings(bool isAuditMode)
        {
            var localizedUiSettings = new Dictionary<string, Configuration.UiSettingsData>();
            var dataFolder = new DirectoryInfo(Configuration.GlobalApplicationInfo.ApplicationDataPath);
            if (!dataFolder.Exists)
            {
                return localizedUiSettings;
            }
            // The file name is appended straight to the folder's full path. Each language's file
            // is then found from this one path by LoadSpecificLocal.
            string xmlPath = dataFolder.FullName + LocalizedMessages.GetMessage(NonLocalizedMessagesId.UiSettingsXmlFileName);
            foreach (string lang in LocalizationHelper.SupportedLanguages)
            {
                // The file is loaded without a security check. Its signature result is read from
                // FileLoadStatus on the next line.
                var uiSettingsData = XmlFile<Configuration.UiSettingsData>.LoadSpecificLocal(xmlPath, XmlFileSecurity.NoCheck, lang);
                uiSettingsData.IsSigned = uiSettingsData.FileLoadStatus == ConfigurationFileLoadStatus.Success;
                // Audit mode trusts every file. Otherwise only a file that loaded with Success
                // status is trusted.
                uiSettingsData.IsTrusted = isAuditMode ? true : uiSettingsData.IsSigned;
                localizedUiSettings.Add(lang, uiSettingsData);
            }
            return localizedUiSettings;
        }
    }
}
