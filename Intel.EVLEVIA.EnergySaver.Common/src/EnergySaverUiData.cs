using System.Collections.Generic;
using System.Xml.Serialization;
using Intel.EVLEVIA.Common;
using Intel.EVLEVIA.Common.Configuration;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.EnergySaver.Common
{
    /// <summary>
    /// Provides interface to EnergySaverUiData.
    /// </summary>
    [XmlRoot("EnergySaverUiData")]
    public class EnergySaverUiData : XmlFile<EnergySaverUiData>
    {
        private List<EnergySaverDataItem> configurationItems;
        private int timeOfDayMinuteIncrements;

        /// <summary>
        /// Path of the EnergySaverUiData file for Energy Saver.
        /// </summary>
        protected static string FileName = GlobalApplicationInfo.ApplicationDataPath + LocalizedMessages.GetMessage(NonLocalizedMessagesId.MsgEnergySaverUiFileName);

        /// <summary>
        /// Load data from XML file
        /// </summary>
        /// <returns>EnergySaverUiData instance or null</returns>
        public static EnergySaverUiData Load()
        {
            return Load(FileName, XmlFileSecurity.None);
        }

        /// <summary>
        /// Gets EnergySaver configuration items.
        /// </summary>
        /// <value>Energy saver configuration item.</value>
        [XmlElement("EnergySaverDataItem")]
        public List<EnergySaverDataItem> DataItems
        {
            get
            {
                return configurationItems;
            }
        }

        /// <summary>
        /// Gets or sets time increments to use in configuration UI value.
        /// </summary>
        /// <value>Minute increments in configuration UI.</value>
        [XmlElement("TimeOfDayMinuteIncrements")]
        public int TimeOfDayMinuteIncrements
        {
            get
            {
                return timeOfDayMinuteIncrements;
            }

            set
            {
                this.timeOfDayMinuteIncrements = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the EnergySaverUiData class.
        /// </summary>
        public EnergySaverUiData()
        {
            this.configurationItems = new List<EnergySaverDataItem>();
        }
    }
}
