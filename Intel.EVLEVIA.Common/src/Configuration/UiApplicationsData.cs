/*
 * Holds one deserialized application list file: each Application element becomes an entry in
 * Applications, which the serializer fills through the getter because the list is created in the
 * constructor and has no setter.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Intel.EVLEVIA.Common.Contracts;

namespace Intel.EVLEVIA.Common.Configuration
{
    [XmlRoot("UiApplicationsData")]
    [XmlInclude(typeof(List<ApplicationModelBase>))]
    public class UiApplicationsData : XmlFile<UiApplicationsData>
    {
        private readonly List<ApplicationModelBase> _applications;

        [XmlElement("Application")]
        public List<ApplicationModelBase> Applications { get { return _applications; } }

        public UiApplicationsData()
        {
            _applications = new List<ApplicationModelBase>();
        }
    }
}
