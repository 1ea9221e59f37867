/*
 * Language-independent UI settings, kept as plain unsigned XML in the application data folder.
 * Load also reports whether the file was missing, in which case the constructor's defaults apply.
 */
using System.IO;
using System.Xml.Serialization;

namespace Intel.EVLEVIA.Common.Configuration
{
    /// <summary>
    /// UI settings that don't depend on the language.
    /// </summary>
    [XmlRoot("CommonUiSettingsData")]
    public class CommonUiSettingsData : XmlFile<CommonUiSettingsData>
    {
        protected static new string FileName = GlobalApplicationInfo.ApplicationDataPath + "CommonUiSettingsData.xml";

        public CommonUiSettingsData()
        {
            ShowUnconfigurePopup = true;
        }

        public static bool FileExists
        {
            get { return File.Exists(FileName); }
        }

        public static CommonUiSettingsData Load(out bool fileNotFound)
        {
            var commonUiSettingsData = Load(FileName, XmlFileSecurity.None);
            // XmlFile gives NewFileCreated only when no file existed, so a file that exists but
            // fails to read does not count as not found.
            fileNotFound = commonUiSettingsData.FileLoadStatus == ConfigurationFileLoadStatus.NewFileCreated;
            return commonUiSettingsData;
        }

        public bool ShowUnconfigurePopup { get; set; }
    }
}
