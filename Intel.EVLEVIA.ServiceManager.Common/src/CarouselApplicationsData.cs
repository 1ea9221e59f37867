/*
 * Holds the localized carousel application entries plus whether the user agreed to run unsigned
 * applications; SetNewCarouselData replaces the entries but leaves that flag unchanged.
 */
using System;
using System.Collections.Generic;
using Intel.EVLEVIA.Utils;
using Intel.EVLEVIA.IsvSdk.Common;

namespace Intel.EVLEVIA.ServiceManager.Common
{
    [Serializable]
    public class CarouselApplicationsData
    {
        #region Properties

        public XmlSerializableDictionary<string, string> AllLocalizedApplications { get; set; }

        // Indicate whether a user has accepted to work with unsigned applications 
        public bool UserAcceptedUnsignedApplications { get; set; }

        #endregion

        public CarouselApplicationsData()
        {
            // Keys compare case-insensitively and culture-invariantly, so "Mail" and "MAIL" count
            // as one key; a source set that holds such a pair collides during the copy below.
            AllLocalizedApplications = new XmlSerializableDictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
        }

        public void SetNewCarouselData(XmlSerializableDictionary<string, string> newAllLocalizedUiSettingsData)
        {
            AllLocalizedApplications.Clear();
            foreach (KeyValuePair<string, string> localizedData in newAllLocalizedUiSettingsData)
            {
                AllLocalizedApplications.Add(localizedData.Key, localizedData.Value);
            }
        }
    }
}
