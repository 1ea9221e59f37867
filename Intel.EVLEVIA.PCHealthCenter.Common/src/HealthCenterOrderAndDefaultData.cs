/*
 * Loads one process-wide set of task priority and recommendation entries from an XML file in the
 * application data folder and hands it out sorted. Load builds the instance on the first call and
 * caches it in a static field, so later calls return the same object without rereading the file.
 * Any failure while reading yields an empty instance, which is cached the same way.
 */
using System;
using System.Xml.Serialization;
using Intel.EVLEVIA.Common;
using Intel.EVLEVIA.Common.Configuration;
using System.Collections.Generic;

using Intel.EVLEVIA.Utils;
using Intel.EVLEVIA.ServiceManager.Common;

namespace Intel.EVLEVIA.PCHealthCenter.Common
{
    [XmlRoot("HealthCenterOrderAndDefaultData")]
    public class HealthCenterOrderAndDefaultData : XmlFile<HealthCenterOrderAndDefaultData>
    {

        /// <summary>
        /// Cached result of Load; nothing in this class clears it once it is set.
        /// </summary>
        private static HealthCenterOrderAndDefaultData _healthCeneterOrderAndDefaultData;
        /// <summary>
        /// Full path is the application data folder followed by a file name taken from the message
        /// table.
        /// </summary>
        protected static String OrderAndDefaultDataFileName = GlobalApplicationInfo.ApplicationDataPath + LocalizedMessages.GetMessage(NonLocalizedMessagesId.HealthCenterOrderAndDefaultDataFileName);

        private List<HealthCenterTaskPriorityAndIsRecommended> _taskPrioritiesAndIsRecommended;

        public HealthCenterOrderAndDefaultData()
        {
            // Created here so the property getter never returns null, even for an instance built
            // after a failed load.
            _taskPrioritiesAndIsRecommended = new List<HealthCenterTaskPriorityAndIsRecommended>();
        }

        /// <summary>
        /// Load the instance from the xml file
        /// </summary>
        /// <returns>An instance of HealthCenterOrderAndDefaultData</returns>
        public new static HealthCenterOrderAndDefaultData Load()
        {
            if (_healthCeneterOrderAndDefaultData == null)
            {
                try
                {
                    _healthCeneterOrderAndDefaultData = XmlFile<HealthCenterOrderAndDefaultData>.Load(OrderAndDefaultDataFileName, XmlFileSecurity.None);
                }
                catch
                {
                    // A missing or unreadable file is not reported to the caller, who gets an
                    // empty list instead of an exception.
                    _healthCeneterOrderAndDefaultData = new HealthCenterOrderAndDefaultData();
                }
            }

            return _healthCeneterOrderAndDefaultData;
        }

 
        /// <summary>
        /// Lists the health center tasks priotity and isRecommended 
        /// </summary>
        [XmlElement("TaskPriorityAndIsRecommended")]
        public List<HealthCenterTaskPriorityAndIsRecommended> TaskPrioritiesAndIsRecommended
        {
            get
            {
                // Sorts in place on every read, so the stored list itself is reordered, using the
                // element type's default ordering.
                _taskPrioritiesAndIsRecommended.Sort();
                return _taskPrioritiesAndIsRecommended;
            }
  
        }

    }
}
