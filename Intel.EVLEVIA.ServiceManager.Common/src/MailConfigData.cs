/*
 * Holds per-application mail settings plus the computer name for XML storage. The list is created
 * in the constructor and exposed without a setter, so callers and the serializer add to that same
 * list instead of replacing it.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Xml.Serialization;
using Intel.EVLEVIA.Common;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.ServiceManager.Common
{
    [PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.Shared)]
    public class MailConfigData
    {
        private List<AppMailSettings> _appMailSettings;

        [XmlElement("AppMailSettings")]
        public List<AppMailSettings> AppMailSettings
        {
            get { return _appMailSettings; }
        }

        [XmlElement("ComputerName")]
        public string ComputerName { get; set; }

        public MailConfigData()
        {
            _appMailSettings = new List<AppMailSettings>();
        }
    }
}
