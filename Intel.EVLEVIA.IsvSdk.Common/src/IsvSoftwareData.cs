/*
 * Describes one software item as four plain values that XML serialization writes as child elements
 * named by the XmlElement attributes, so the element names stay fixed even if the properties are
 * renamed.
 */
using System;
using System.Xml.Serialization;

namespace Intel.EVLEVIA.IsvSdk.Common
{
    /// <summary>
    /// an xml serializable object that defines a software item which the Isv
    /// application uses to fill up the qualifications object 
    /// </summary>
	public class IsvSoftwareData
	{
		#region Fields
        private string _executableName;
        private string _applicationName;
	    /// <summary>
	    /// The element name keeps this spelling, so changing the spelling in the attribute would
	    /// stop existing XML from filling this property.
	    /// </summary>
	    private ExcecutableType _excecutableType;
		/// <summary>
		/// A string rather than System.Guid, so any text is accepted and its format is never
		/// checked.
		/// </summary>
		private string _guid;
        #endregion 

        #region Properties

        /// <summary>
        /// The software executable file name, without path,
        /// </summary>
        [XmlElement("ExecutableName")]
        public string ExecutableName
        {
            get { return _executableName; }
            set { _executableName = value; }
        }

        /// <summary>
        /// Th application name as should appear to customer.
        /// </summary>
        [XmlElement("ApplicationName")]
        public string ApplicationName
        {
            get { return _applicationName; }
            set { _applicationName = value; }
        }

        /// <summary>
        /// The type for this executable
        /// </summary>
        [XmlElement("ExcecutableType")]
        public ExcecutableType ExcecutableType
        {
            get { return _excecutableType; }
            set { _excecutableType = value; }
        }

        /// <summary>
        /// GUID of the software. This could be any predefined string associated with this software.
        /// </summary>
        [XmlElement("Guid")]
        public string Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }
		#endregion
	}
}
