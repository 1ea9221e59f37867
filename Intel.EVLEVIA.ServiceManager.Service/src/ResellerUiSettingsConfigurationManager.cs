/*
 * Builds and serves per-language reseller UI settings, each kept as a serialized string.
 * LoadResellerUiSettingsData reads one settings XML for each supported language from the
 * application data folder and marks each entry signed or trusted. It merges these with the stored
 * entries, replaces the whole stored set and saves the service data. GetResellerUiSettingsData
 * afterwards returns the stored string for one language, so a load must have filled that language
 * first. Loading errors are logged, not thrown to the caller.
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

    [Export(typeof(IResellerUiSettingsConfigurationManager))]
    class ResellerUiSettingsConfigurationManager : IResellerUiSettingsConfigurationManager
    {
        private readonly AllResellerUiSettingsData _allUiSettingsData;
        private readonly IServiceData _serviceData;
        public static string IntelDictionaryKey = "intel";

        [ImportingConstructor]
        public ResellerUiSettingsConfigurationManager(AllResellerUiSettingsData allUiSettingsData, IServiceData serviceData)
        {
            _allUiSettingsData = allUiSettingsData;
            _serviceData = serviceData;
        }

        public string GetResellerUiSettingsData(string lang)
        {
            // A language that was never loaded, or whose entry was dropped during the last load,
            // ends in the exception below.
            if (_allUiSettingsData.AllLocalizedUiSettingsData.ContainsKey(lang))
            {
                return _allUiSettingsData.AllLocalizedUiSettingsData[lang];
            }
            throw new InvalidOperationException("The current language doesn't exist");
        }

        public void LoadResellerUiSettingsData(bool isAuditMode, bool serviceConfigured)
        {
            // Disk is read again unless the service is configured and something is already stored.
            // For example, configured but with an empty store still triggers a load.
            if (serviceConfigured && _allUiSettingsData.AllLocalizedUiSettingsData.Count > 0)
            {
                return;
            }

            try
            {
                Dictionary<string, Configuration.ResellerUiSettingsData> allUiSettings =
                    GetAllLocalizedUiSettings(isAuditMode);
                LoadAllUiSettings(allUiSettings, isAuditMode);
                // Reached only if reading and merging let no exception escape; otherwise the error
                // is logged and nothing is saved.
                _serviceData.Save();
            }
            catch (Exception e)
            {
                EvleviaLogger.Instance.Error("An error occur while trying to load the customized applications");
                EvleviaLogger.Instance.Error(e);
            }
        }

        private void LoadAllUiSettings(Dictionary<string, Configuration.ResellerUiSettingsData> allUiSettings, bool isAuditMode)
        {
            XmlSerializableDictionary<string, string> allAppsSerialized = new XmlSerializableDictionary<string, string>();
            foreach (KeyValuePair<string, Configuration.ResellerUiSettingsData> uiData in allUiSettings)
            {
                try
                {
                    // IsSigned is nullable, and null counts as unsigned. Audit mode accepts every
                    // entry as trusted whatever its signature.
                    if ((uiData.Value.IsSigned != null && (bool) uiData.Value.IsSigned) || isAuditMode)
                    {
                        uiData.Value.IsTrusted = true;
                        allAppsSerialized.Add(uiData.Key, Serializer.SerializeObject(uiData.Value));
                    }
                    else
                    {
                        // Prefer the previously stored data when it was trusted
                        Configuration.ResellerUiSettingsData resellerData = null;
                        // For an unsigned entry, the previously stored string for the same
                        // language is reused unchanged if it deserializes to a trusted entry.
                        if (_allUiSettingsData.AllLocalizedUiSettingsData.ContainsKey(uiData.Key))
                        {
                            string serializedResellerPackage = _allUiSettingsData.AllLocalizedUiSettingsData[uiData.Key];
                            if (serializedResellerPackage != null)
                            {
                                resellerData = (Configuration.ResellerUiSettingsData) Serializer.DeserializeObject(
                                    serializedResellerPackage,
                                    typeof (Configuration.ResellerUiSettingsData));
                            }
                        }
                        if (resellerData != null && resellerData.IsTrusted != null && (bool)resellerData.IsTrusted)
                        {
                            allAppsSerialized.Add(
                            uiData.Key,
                            _allUiSettingsData.AllLocalizedUiSettingsData[uiData.Key]);
                        }
                        else
                        {
                            // With no trusted predecessor, the unsigned data is stored as read.
                            // Its IsTrusted value from loading lets a later load tell it was not
                            // trusted.
                            allAppsSerialized.Add(uiData.Key, Serializer.SerializeObject(uiData.Value));
                        }
                    }
                }
                catch (Exception e)
                {
                    // A failure here leaves only this language out of the new set, and the other
                    // languages still get stored.
                    EvleviaLogger.Instance.Error(e);
                }
            }

            // Replaces the entire stored set. If the data folder is missing, the set read is
            // empty, so every stored language is dropped and later lookups throw.
            _allUiSettingsData.SetNewUiSettingsData(allAppsSerialized);
        }

        private static Dictionary<string, Configuration.ResellerUiSettingsData> GetAllLocalizedUiSettings(bool isAuditMode)
        {
            Dictionary<string, Configuration.ResellerUiSettingsData> localizedUiSettings =
                new Dictionary<string, Configuration.ResellerUiSettingsData>();
            try
            {
                DirectoryInfo apppackage = new DirectoryInfo(Configuration.GlobalApplicationInfo.ApplicationDataPath);
                // With no data folder, an empty dictionary is returned without logging.
                if (!apppackage.Exists)
                {
                    return localizedUiSettings;
                }
                foreach (string lang in LocalizationHelper.SupportedLanguages)
                {
                    // The path is the same for every language, and the language is passed to the
                    // loader separately. The folder path and message text are concatenated with no
                    // separator added.
                    string xmlPath = apppackage.FullName + LocalizedMessages.GetMessage(NonLocalizedMessagesId.ResellerUiSettingsData);
                    Configuration.ResellerUiSettingsData resUiSettingsData = new Configuration.ResellerUiSettingsData();
                    try
                    {
                        resUiSettingsData = XmlFile<Configuration.ResellerUiSettingsData>.LoadSpecificLocal(xmlPath, XmlFileSecurity.NoCheck, lang);
                        // Signing comes only from the load status: Success means signed, and any
                        // other status means unsigned.
                        resUiSettingsData.IsSigned = resUiSettingsData.FileLoadStatus == ConfigurationFileLoadStatus.Success;
                        // Audit mode overrides trust to true even when the file was not signed.
                        resUiSettingsData.IsTrusted = isAuditMode ? true : resUiSettingsData.IsSigned;
                    }
                    catch (Exception e)
                    {
                        EvleviaLogger.Instance.Error(e);
                    }
                    // After a failed load, the default-constructed object is still added for this
                    // language, with IsSigned and IsTrusted not set here.
                    localizedUiSettings.Add(lang, resUiSettingsData);
                }
            }
            catch (Exception e)
            {
                // An error outside the per-language handling returns whatever languages were
                // collected before it.
                EvleviaLogger.Instance.Error(e);
            }
            return localizedUiSettings;
        }
    }
}
