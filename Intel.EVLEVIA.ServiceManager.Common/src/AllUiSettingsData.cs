/*
 * Holds the localized UI settings as one XML-serializable string dictionary; SetNewUiSettingsData
 * swaps in new contents while keeping the same dictionary instance.
 */
using System;
using System.Collections.Generic;
using Intel.EVLEVIA.Utils;
using Intel.EVLEVIA.IsvSdk.Common;

namespace Intel.EVLEVIA.ServiceManager.Common
{
    [Serializable]
    public class AllUiSettingsData
    {
        #region Properties

        public XmlSerializableDictionary<string, string> AllLocalizedUiSettingsData { get; set; }

        #endregion

        public AllUiSettingsData()
        {
            AllLocalizedUiSettingsData = new XmlSerializableDictionary<string, string>();
        }
        public void SetNewUiSettingsData(XmlSerializableDictionary<string, string> newAllLocalizedUiSettingsData)
        {
            // Clearing first makes the copy a full replacement, not a merge; passing this object's
            // own dictionary therefore leaves it empty.
            AllLocalizedUiSettingsData.Clear();
            foreach(KeyValuePair<string, string> localizedData in newAllLocalizedUiSettingsData)
            {
               AllLocalizedUiSettingsData.Add(localizedData.Key, localizedData.Value);
            }
        }
    }


}
