using System.IO;
using System.Xml.Serialization;

namespace Intel.EVLEVIA.Common.Configuration
{
    /// <summary>
    /// The settings of a hybrid installation, where the computer maker's software shows the
    /// product: its look, its carousel and which applications may pop up. As with HybridSettingsData,
    /// only a file whose signature holds counts; otherwise the defaults apply.
    /// </summary>
    [XmlRoot("HybridCommonSettingData")]
    public class HybridCommonSettingData : XmlFile<HybridCommonSettingData>
    {
        protected static new string FileName = GlobalApplicationInfo.ApplicationDataPath + "HybridCommonSettingData.xml";

        public HybridCommonSettingData()
        {
            HybridFiltering = new HybridFiltering();
        }

        public static bool FileExists
        {
            get { return File.Exists(FileName); }
        }

        public static HybridCommonSettingData Load()
        {
            var hybridCommonSettingData = Load(FileName, XmlFileSecurity.Signed);
            return hybridCommonSettingData.FileLoadStatus == ConfigurationFileLoadStatus.OK
                ? hybridCommonSettingData
                : new HybridCommonSettingData();
        }

        public bool HideCarousel { get; set; }

        public HybridBackgroundColorTheme? BackgroundColor { get; set; }

        [XmlIgnore]
        public bool BackgroundColorExists
        {
            get { return BackgroundColor.HasValue; }
        }

        public HybridSoftware HybridSoftware { get; set; }

        public HybridFiltering HybridFiltering { get; set; }
    }
}
