using System.Xml.Serialization;

namespace Intel.EVLEVIA.Common.Configuration
{
    /// <summary>
    /// When the notifier reminds the user to configure the product; without a file, the first
    /// reminder comes after a day and two more follow a week apart.
    /// </summary>
    [XmlRoot("NotifierConfigurationData")]
    public class NotifierConfigurationData : XmlFile<NotifierConfigurationData>
    {
        protected static new string FileName = GlobalApplicationInfo.ApplicationDataPath + "NotifierConfigurationData.xml";

        private static NotifierConfigurationData _instance;

        public NotifierConfigurationData()
        {
            DelayBeforeFirstNotificationInDays = 1;
            NotificationsNumber = 3;
            IntervalBetweenNotificationsInDays = 7;
        }

        public static NotifierConfigurationData Instance
        {
            get { return _instance ?? (_instance = Load(FileName, XmlFileSecurity.None)); }
        }

        public int DelayBeforeFirstNotificationInDays { get; set; }

        public int NotificationsNumber { get; set; }

        public short IntervalBetweenNotificationsInDays { get; set; }
    }
}
