using System.Xml.Serialization;
using Intel.EVLEVIA.Common;
using Intel.EVLEVIA.Common.Configuration;

namespace Intel.EVLEVIA.ServiceManager.Service
{
    /// <summary>
    /// Whether the service's automatic check for updates is turned off; without a file it is on.
    /// </summary>
    [XmlRoot("AutoUpdateData")]
    public class AutoUpdateData : XmlFile<AutoUpdateData>
    {
        protected static new string FileName = GlobalApplicationInfo.ApplicationDataPath + "AutoUpdateData.xml";

        public static AutoUpdateData Load()
        {
            return Load(FileName, XmlFileSecurity.None);
        }

        public bool DisableAutoUpdate { get; set; }
    }
}
