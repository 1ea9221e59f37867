/*
 * Wraps an XML payload as a string together with a version label; neither value is parsed or
 * checked, and the Serializable attribute lets runtime serialization copy both private fields.
 */
namespace Intel.EVLEVIA.IsvSdk.Common
{       
    /// <summary>
    /// A xml serializable object which is used to store the data(as xml file) 
    /// that the ISV application wants to exchange with the SDK components 
    /// </summary>
    [System.Serializable]
    public class XmlHolder
    {
        private string _version;
        /// <summary>
        /// Held as plain text, so XmlSerializer writes it as escaped character data rather than as
        /// nested elements.
        /// </summary>
        private string _innerXml;

		#region Properties
        /// <summary>
        /// Gets or sets the version.
        /// </summary>
        /// <value>The version.</value>
        public string Version
        {
            get { return _version; }
            set { _version = value; }
        }


        /// <summary>
        /// Gets or sets the inner Xml.
        /// </summary>
        /// <value>The inner Xml.</value>
        public string InnerXml
        {
            get { return _innerXml; }
            set { _innerXml = value; }
        }
		#endregion
	}
}
