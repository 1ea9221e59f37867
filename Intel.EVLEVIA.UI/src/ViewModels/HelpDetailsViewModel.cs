/*
 * Provides the support contact details shown in the help dialog. Contact data is loaded once into
 * a static cache from three sources in order: reseller UI settings, then UI settings from the
 * service manager, then built-in resource defaults. For either settings file that is not trusted,
 * links are made not clickable and a warning is logged. Every display property reads the cached
 * ContactDetails and returns an empty string, a hidden visibility or null when the field is
 * missing, so the view can collapse empty rows.
 */
namespace Intel.EVLEVIA.UI.ViewModels
{
    using System;
    using System.Windows;
    using Common.Configuration;
    using Common.UI;
    using Common.UI.Properties;
    using ServiceManager.Common;
    using Utils;

    /// <summary>
    /// This is the HelpDetails viewmodel
    /// </summary>
    class HelpDetailsViewModel : ViewModelBase
    {
        /// <summary>
        /// Static and filled only once, so every instance shows the same details for the life of
        /// the process, even if the settings change later.
        /// </summary>
        private static ContactDetails _contactDetails;

        public string CompanyNameTitleString
        {
            get { return LocalizedMessages.GetMessage(MessagesId.Company_Name); }
        }
      
        public string CompanyWebsiteTitleString
        {
            get
            {
                // The title is empty when there is no website, so the label disappears together
                // with the link.
                return (string.IsNullOrEmpty(ContactDetails.CompanyWebsite)) ? "" : LocalizedMessages.GetMessage(MessagesId.Company_Website); 
            }
        }

        public string CompanySupportEmailTitleString
        {
            get
            {
                return (string.IsNullOrEmpty(ContactDetails.SupportEmail)) ? "" : LocalizedMessages.GetMessage(MessagesId.Support_Email);
            }

        }
        public string CompanyMailingAddressTitleString
        {
            get { return LocalizedMessages.GetMessage(MessagesId.MailingAddress); }
        }

        public string CompanySupportPhoneNumberTitleString
        {
            get { return LocalizedMessages.GetMessage(MessagesId.Support_PhoneNumber); }
        }

        public string CompanyName
        {
            get { return (string.IsNullOrEmpty(ContactDetails.CompanyName)) ? "" : ContactDetails.CompanyName; }
        }

        public string SupportPhoneNumbers
        {
            // The label and number are joined with a newline into one string, and both are empty
            // when there is no number.
            get { return (string.IsNullOrEmpty(ContactDetails.SupportPhoneNumber)) ? "" : CompanySupportPhoneNumberTitleString + "\n" + ContactDetails.SupportPhoneNumber; }
        }

        public string SupportEmail
        {
            get { return (string.IsNullOrEmpty(ContactDetails.SupportEmail)) ? "" :  ContactDetails.SupportEmail ; }
        }

        public Uri SupportEmailUri
        {
            get
            {
                if (!string.IsNullOrEmpty(ContactDetails.SupportEmail))
                {
                    Uri uri;
                    // RelativeOrAbsolute lets a plain email address parse as a relative URI; text
                    // that cannot parse at all gives null.
                    if (!Uri.TryCreate(ContactDetails.SupportEmail, UriKind.RelativeOrAbsolute, out uri))
                    {
                        return null;
                    }

                    if (!uri.IsAbsoluteUri)
                    {
                        // Emails must be prefixed with "mailto://"
                        // Otherwise the email will be interpreted as an absolute address with "example@reseller.com:" as the scheme
                        uri = new Uri("mailto://" + ContactDetails.SupportEmail);
                    }

                    // Absolute input such as an address already starting with mailto is returned
                    // unchanged.
                    return uri;
                }
                return null;
            }
        }

        public bool SupportUrlEnabled
        {
            get
            {
                // False whenever the source settings were not trusted, so the view can show the
                // website as plain text.
                return ContactDetails.IsUrlClickable;
            }
        }
        public string CompanyWebsiteLink
        {
            get { return (string.IsNullOrEmpty(ContactDetails.CompanyWebsite)) ? "" : ContactDetails.CompanyWebsite; }
        }

        public string CompanyMailingAddress
        {
            get
            {
                return (string.IsNullOrEmpty(ContactDetails.CompanyMailingAddress)) ? "" : CompanyMailingAddressTitleString + "\n" + ContactDetails.CompanyMailingAddress;
            }
        }

        public Visibility ShowSupportEmail
        {
            get
            {
                // Hidden rather than Collapsed, so the email row keeps its layout space when
                // empty.
                return (SupportEmail == "") ? Visibility.Hidden : Visibility.Visible;
            }
        }

        public string CompanyWebsiteDescription
        {
            get
            {
                // Formatted with an empty argument array, so the localized text is used as it
                // stands, provided it has no placeholders.
                return (string.IsNullOrEmpty(CompanyWebsiteLink)) ? "" : string.Format(LocalizedMessages.GetMessage(MessagesId.WebsiteLink), new object [] {});
            }
        }
        
        private ContactDetails ContactDetails
        {
            get
            {
                if(_contactDetails == null)
                {
                    // Reseller settings take priority, but only when they were read, are not empty
                    // and contain contact details.
                    ResellerUiSettingsData resellerProperties = GetResellerUiSettingsData();

                    // Check if contact info is populated (not empty or null)
                    if (resellerProperties != null && !resellerProperties.IsEmpty && resellerProperties.ContactDetails != null)
                    {
                        //Make clickable
                        resellerProperties.ContactDetails.IsUrlClickable = true;

                        // IsTrusted is nullable, and an unknown trust state is treated the same as
                        // untrusted.
                        if ((resellerProperties.IsTrusted == false) || (resellerProperties.IsTrusted == null))
                        {
                            resellerProperties.ContactDetails.IsUrlClickable = false;
                            if (!StringUtils.IsNullOrEmpty(resellerProperties.ContactDetails.CompanyWebsite))
                                EvleviaLogger.Instance.Warning("Company Website is not clickable because of untrusted UiSettingsData.xml file!");

                            if(resellerProperties.ContactDetails.SupportPhoneNumber.IsTextContainWebSite())
                                EvleviaLogger.Instance.Warning("URLs parts is not clickable in the Support Phone Number because of untrusted UiSettingsData.xml file!");
                        }
                        _contactDetails = resellerProperties.ContactDetails;
                    }
                    else
                    {
                        UiSettingsData uiSettingsData = GetUiSettingsData();

                        //The below branch will be the case when contact info is not specfied in the downloaded file or is empty.
                        if (uiSettingsData == null || uiSettingsData.ContactDetails == null)
                        {
                            // Built-in fallback used when neither source supplies contact details;
                            // it has no phone number or mailing address, so those properties
                            // return empty strings.
                            _contactDetails = new ContactDetails
                            {
                                CompanyName = Resources.IntelContactInfo_CompanyName,
                                CompanyWebsite = Resources.IntelContactInfo_Website,
                                SupportEmail = Resources.IntelContactInfo_Email
                            };
                        }
                        else
                        {
                            // Enable clickable
                            uiSettingsData.ContactDetails.IsUrlClickable = true;

                            // Check if file is trusted or not
                            if ((uiSettingsData.IsTrusted == false) || (uiSettingsData.IsTrusted == null))
                            {
                                uiSettingsData.ContactDetails.IsUrlClickable = false;
                                if (!StringUtils.IsNullOrEmpty(uiSettingsData.ContactDetails.CompanyWebsite))
                                    EvleviaLogger.Instance.Warning("Company Website is not clickable because of untrusted UiSettingsData.xml file!");

                                if (uiSettingsData.ContactDetails.SupportPhoneNumber.IsTextContainWebSite())
                                    EvleviaLogger.Instance.Warning("URLs parts is not clickable in the Support Phone Number because of untrusted UiSettingsData.xml file!");
                            }
                            _contactDetails = uiSettingsData.ContactDetails;
                        }
                    }
                }
                return _contactDetails; 
            }
        }

        /// <summary>
        /// Any exception from the service manager becomes null, which sends the ContactDetails
        /// getter to its built-in defaults.
        /// </summary>
        private static UiSettingsData GetUiSettingsData()
        {
            try
            {
                var serviceManager = new ServiceManager();
                return serviceManager.GetUiSettings();
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Any exception becomes null, which makes the ContactDetails getter fall through to the
        /// general UI settings.
        /// </summary>
        private static ResellerUiSettingsData GetResellerUiSettingsData()
        {
            try
            {
                var serviceManager = new ServiceManager();
                return serviceManager.GetResellerUiSettings();
            }
            catch
            {
                return null;
            }
        }
    }
}
