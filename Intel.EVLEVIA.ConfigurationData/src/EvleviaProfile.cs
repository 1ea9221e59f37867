/*
 * Holds an exportable profile: platform, build and host identifiers, a version number and a list
 * of per-app entries, each with a data object of any type. Callers fill it with AddApp and turn it
 * into XML text and back through the static Serialize and DeSerialize helpers, which pass the work
 * to StringSerializer. The public key is kept only in memory and does not survive that round trip.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Xml.Serialization;
using Intel.EVLEVIA.Common;
using Intel.EVLEVIA.Common.Configuration;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.ConfigurationData
{
    [XmlRoot("EvleviaProfile")]
    public class EvleviaProfile
    {
        //************************** control data *************************
        public string EvleviaPlatform { get; set; }
        public string BuildVersion { get; set; }
        public bool IsManagerProfile { get; set; }
        public String HostName = String.Empty;

        public void AddApp(Guid appID, String appName, Boolean isActive, Object appData)
        {
            // Appends without looking for an entry with the same ID, so repeated calls give
            // duplicate entries.
            Apps.Add(new App(appID, appName, isActive, appData));
        }

        //this class contain all data relevant to a single app, for any config data support.

        [XmlInclude(typeof(Intel.EVLEVIA.ServiceManager.Common.SecData))]
        [XmlInclude(typeof(Intel.EVLEVIA.ServiceManager.Common.MailConfigFullData))]
        [XmlInclude(typeof(Intel.EVLEVIA.UsbBlocker.Common.UsbPolicy))]
        [XmlInclude(typeof(Intel.EVLEVIA.ServiceManager.Common.ImportedAssociateData))]
        [XmlInclude(typeof(List<Intel.EVLEVIA.SoftwareMonitor.Common.SoftwareData>))]
        [XmlInclude(typeof(List<Intel.EVLEVIA.PCHealthCenter.Common.BaseTaskData>))]
        [XmlInclude(typeof(List<Intel.EVLEVIA.EnergySaver.Common.EnergySaverDataItem>))]
        [Serializable]
        public class App
        {
            /// <summary>
            /// XmlSerializer needs this parameterless constructor to create entries while reading.
            /// </summary>
            public App() { }
            public App(Guid appID, String appName, Boolean isActive, Object appData)
            {
                _appID = appID;
                _appName = appName;
                _isActive = isActive;
                _appData = appData;
            }

            [XmlElement("ID")]
            public Guid _appID;

            [XmlElement("Name")]
            public String _appName;

            /// <summary>
            /// When the IsActive element is missing from the XML, the field keeps this initial
            /// true.
            /// </summary>
            [XmlElement("IsActive")]
            public Boolean _isActive = true;

            /// <summary>
            /// Typed as Object, so XmlSerializer can only write or read values whose runtime type
            /// is in the XmlInclude list on this class.
            /// </summary>
            [XmlElement("Data")]
            public Object _appData;
        }
        /// <summary>
        /// Created up front so AddApp works on a new instance, and XmlSerializer adds the entries
        /// it reads to it.
        /// </summary>
        public List<App> Apps = new List<App>();

        [XmlIgnore] // System.Security.Cryptography.RSAParameters is not serializable via XmlSerializer
        public RSAParameters PublicKey { get; set; }
        
        //**************** Methods ************
        public static string Serialize(EvleviaProfile exportData)
        {
            return StringSerializer.SerializeObject<EvleviaProfile>(exportData);
        }
        public static EvleviaProfile DeSerialize(string xml)
        {
            return (EvleviaProfile)StringSerializer.DeserializeObject(xml, typeof(EvleviaProfile));
        }

        public int Version { get; set; }

    }
}
