/*
 * Read once through XmlFile from the UI culture's file and cached in a static until Reload drops
 * it. Setting the logo path makes the bitmap at once, so ResellerLogo is null when the path is
 * null or no image could be made.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Media.Imaging;
using System.Xml.Serialization;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.Common.Configuration
{
    /// <summary>
    /// The reseller's logo and support contact, per language. The service reads the file with its
    /// signature checked and records whether it is signed and trusted.
    /// </summary>
    [XmlRoot("ResellerUiSettingsData")]
    public class ResellerUiSettingsData : XmlFile<ResellerUiSettingsData>
    {
        protected static new string FileName = GlobalApplicationInfo.ApplicationDataPath + LocalizedMessages.GetMessage(NonLocalizedMessagesId.ResellerUiSettingsData);

        private static ResellerUiSettingsData _resellerUiSettingsData;
        private BitmapImage _resellerLogoImage;
        private string _resellerLogoOriginalString;

        public static bool Exists()
        {
            return File.Exists(FileName);
        }

        public static ResellerUiSettingsData Load()
        {
            // The third argument forces the localized load, so the culture's subfolder file wins
            // over the default whatever Localized says. The first result, even a failed one, stays
            // cached.
            return _resellerUiSettingsData ?? (_resellerUiSettingsData = Load(FileName, XmlFileSecurity.NoCheck, true));
        }

        public static ResellerUiSettingsData Reload()
        {
            _resellerUiSettingsData = null;
            return Load();
        }

        [XmlIgnore]
        public bool IsEmpty
        {
            // True when the file gave neither a logo path nor contact details, as for a new object
            // when no file exists.
            get { return ResellerLogoOriginalString == null && ContactDetails == null; }
        }

        [XmlElement("IsSigned")]
        public Boolean? IsSigned { get; set; }
        /// <summary>
        /// XmlSerializer calls ShouldSerializeX for property X, so a null IsSigned writes no
        /// element.
        /// </summary>
        public Boolean ShouldSerializeIsSigned()
        {
            return IsSigned != null;
        }

        [XmlElement("IsTrusted")]
        public Boolean? IsTrusted { get; set; }
        public Boolean ShouldSerializeIsTrusted()
        {
            return IsTrusted != null;
        }

        [XmlIgnore]
        public BitmapImage ResellerLogo
        {
            get { return _resellerLogoImage; }
        }

        [XmlElement("ResellerLogoFullPath")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public string ResellerLogoOriginalString
        {
            get
            {
                return _resellerLogoOriginalString;
            }
            set
            {
                _resellerLogoOriginalString = value;
                // The old image is dropped first, so a failed conversion leaves ResellerLogo null
                // rather than the previous logo.
                _resellerLogoImage = null;
                if (_resellerLogoOriginalString != null)
                {
                    try
                    {
                        _resellerLogoImage = WindowsUtils.CreateBitmapImageFromIconFile(new Uri(_resellerLogoOriginalString, UriKind.RelativeOrAbsolute).LocalPath);
                    }
                    catch (Exception e)
                    {
                        EvleviaLogger.Instance.Error(e);
                    }
                }
            }
        }

        [XmlElement("ContactDetails")]
        public ContactDetails ContactDetails { get; set; }
    }
}
