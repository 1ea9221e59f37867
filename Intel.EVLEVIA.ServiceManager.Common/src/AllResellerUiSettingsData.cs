/*
 * Holds the reseller's localized UI settings in the same shape as the general UI settings;
 * SetNewUiSettingsData refills the existing dictionary instead of replacing it.
 */
using System;
using System.Collections.Generic;
using Intel.EVLEVIA.Utils;
using Intel.EVLEVIA.IsvSdk.Common;

namespace Intel.EVLEVIA.ServiceManager.Common
{
    [Serializable]
    public class AllResellerUiSettingsData
    {
        #region Properties

        public XmlSerializableDictionary<string, string> AllLocalizedUiSettingsData { get; set; }

        #endregion

        public AllResellerUiSettingsData()
        {
            AllLocalizedUiSettingsData = new XmlSerializableDictionary<string, string>();
        }
        public void SetNewUiSettingsData(XmlSerializableDictionary<string, string> newAllLocalizedUiSettingsData)
        {
            // Clear before copying so that keys missing from the new set disappear; a null
            // argument throws as soon as the foreach starts.
            AllLocalizedUiSettingsData.Clear();
            foreach (KeyValuePair<string, string> localizedData in newAllLocalizedUiSettingsData)
            {
                AllLocalizedUiSettingsData.Add(localizedData.Key, localizedData.Value);
            }
        }
    }
}
