/*
 * Names a colleague and holds their CCF colleague id, serialized as the Name and CcfColleagueID
 * elements.
 */
using System;
using System.ComponentModel.Composition;
using System.Security.Cryptography;
using System.Xml.Serialization;

namespace Intel.EVLEVIA.ServiceManager.Common
{
    public class EvleviaColleague
    {


        [XmlElement("Name")]
        public string Name { get; set; }

        [XmlElement("CcfColleagueID")]
        public Guid CcfColleagueID { get; set; }
    }
}
