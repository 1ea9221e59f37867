using System.Xml.Serialization;

namespace Intel.EVLEVIA.Common.Configuration
{
    /// <summary>
    /// The support contact that the help dialog shows.
    /// </summary>
    public class ContactDetails
    {
        public string CompanyName { get; set; }

        public string CompanyWebsite { get; set; }

        public string SupportEmail { get; set; }

        public string SupportPhoneNumber { get; set; }

        public string CompanyMailingAddress { get; set; }

        /// <summary>
        /// Set by the UI, which makes links only of details from a trusted file.
        /// </summary>
        [XmlIgnore]
        public bool IsUrlClickable { get; set; }
    }
}
