/*
 * Holds the UI branding settings (background theme, product name, icons, logos, license text,
 * contact details, accent colour and languages) as an XML-serialized object, with one instance
 * cached in a static field. Load reads the file once through the base XmlFile loader and reports a
 * corrupt or failed read through its out flag. Reload empties the cache first, so the following
 * Load reads the file again. Each image is kept twice: a BitmapImage for the UI, marked XmlIgnore,
 * and a path string that is what the XML holds. Setting a path string, as deserialization does,
 * loads the matching bitmap.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using System.Xml.Serialization;
using Intel.EVLEVIA.Utils;
using Intel.EVLEVIA.Common;


namespace Intel.EVLEVIA.Common.Configuration
{
    [XmlRoot("UiSettingsData")]
    public class UiSettingsData : XmlFile<UiSettingsData>
    {
        #region Variables

        /// <summary>
        /// Cached instance shared by Load and Reload; while it is null, the next Load reads the
        /// file.
        /// </summary>
        private static UiSettingsData _uiSettingsData;
        /// <summary>
        /// Each bitmap field pairs with the path string after it; the path is what gets saved, and
        /// the bitmap is rebuilt from it on load.
        /// </summary>
        private BitmapImage _desktopIconImage;
        private string _desktopIconOriginalString;

        private BitmapImage _trayIconSuccessImage;
        private string _trayIconSuccessOriginalString;

        private BitmapImage _trayIconWarningImage;
        private string _trayIconWarningOriginalString;

        private BitmapImage _trayIconErrorImage;
        private string _trayIconErrorOriginalString;

        /// <summary>
        /// Bitmap behind OemLogo, paired with _oemLogoOriginalString.
        /// </summary>
        private BitmapImage _eomLogoImage;
        private string _oemLogoOriginalString;
        private BitmapImage _resellerLogoImage;
        private string _resellerLogoOriginalString;

        /// <summary>
        /// Backing list for Languages, created on first read of the property.
        /// </summary>
        private List<String> _languages;

        #endregion


        /// <summary>
        /// IsSigned and IsTrusted start null, so their ShouldSerialize methods keep them out of the
        /// XML until some code sets a value.
        /// </summary>
        public UiSettingsData()
        {
            IsSigned = null;
            IsTrusted = null;
        }

        /// <summary>
        /// Empties the cache and loads the file again. With forceLight, the returned object gets
        /// the Light background in memory only; nothing is written here. The corruption flag from
        /// Load is discarded.
        /// </summary>
        public static UiSettingsData Reload(bool forceLight = false)
        {
            // mark null so that on the next load we will reload
            _uiSettingsData = null;
            bool unused;
            // call load
            UiSettingsData uiSettingsData = Load(out unused);
            // The null check covers a load that threw, where Load logs and returns null.
            if(forceLight && uiSettingsData != null)
            {
                uiSettingsData.BackgroundColor = BackgroundColorTheme.Light;
            }

            return uiSettingsData;
        }

        /// <summary>
        /// When a cached instance exists, it is returned and corrupted stays false, even if the
        /// earlier read was corrupt. Otherwise it loads FileName with XmlFileSecurity.None and
        /// caches the result. It sets corrupted when the base loader marks the file Corrupted or
        /// when loading throws.
        /// </summary>
        public static UiSettingsData Load(out bool corrupted)
        {
            //Load the UiSettingsData
            corrupted = false;
            if (_uiSettingsData == null)
            {
                try
                {
                    // When LoadDefault is false, the inherited Localized flag is set before the
                    // base loader runs.
                    if (!LoadDefault)
                    {
                        Localized = true;
                    }
                    // A corrupt file still yields a cached object here; only its FileLoadStatus
                    // tells the caller.
                    _uiSettingsData = Load(FileName, XmlFileSecurity.None);

                    if (_uiSettingsData != null && _uiSettingsData.FileLoadStatus == ConfigurationFileLoadStatus.Corrupted)
                    {
                        corrupted = true;
                    }
                }
                catch (Exception e)
                {
                    // The error is logged and reported as corruption. The cache stays null, so the
                    // next Load tries the file again.
                    EvleviaLogger.Instance.Error(e);
                    corrupted = true;
                }
            }

            return _uiSettingsData;
        }

        /// <summary>
        /// Resets the branding values. The Set* icon methods with null clear both bitmap and path,
        /// and assigning null to the logo properties clears their paths as well. Languages,
        /// IsSigned and IsTrusted keep their values.
        /// </summary>
        public void SetDefaults()
        {
            BackgroundColor = BackgroundColorTheme.Light;
            SetDesktopIcon(null);
            SetTrayIconSuccess(null);
            SetTrayIconWarning(null);
            SetTrayIconError(null);
            ResellerLogo = null;
            OemLogo = null;
            LicenseAgreement = null;
            ProductName = null;
            ContactDetails = new ContactDetails();
            AccentColor = null;
            AppUpStoreDisplayed = false;
        }

        #region Properties

        [XmlElement("BackgroundColor")]
        public BackgroundColorTheme BackgroundColor { get; set; }

        [XmlElement("ProductName")]
        public string ProductName { get; set; }

        [XmlElement("IsTrusted")]
        public Boolean? IsTrusted { get; set; }
        /// <summary>
        /// XmlSerializer calls ShouldSerializeIsTrusted before writing IsTrusted; a null value is
        /// left out of the file.
        /// </summary>
        public Boolean ShouldSerializeIsTrusted()
        {
            return IsTrusted != null;
        }

        [XmlElement("IsSigned")]
        public Boolean? IsSigned { get; set; }
        /// <summary>
        /// Same rule for IsSigned: it is written only when it holds a value.
        /// </summary>
        public Boolean ShouldSerializeIsSigned()
        {
            return IsSigned != null;
        }

        /// <summary>
        /// Setting this bitmap directly leaves DesktopIconOriginalString as it was, so a save still
        /// writes the earlier path.
        /// </summary>
        [XmlIgnore]
        public BitmapImage DesktopIcon
        {
            get
            {
                return _desktopIconImage;
            }
            set
            {
                _desktopIconImage = value;
            }
        }

        /// <summary>
        /// Loads the desktop icon from a file path. The path is cleared first and stored only after
        /// the bitmap loads, so a failed load leaves both null after logging. A null, empty or
        /// whitespace-only path clears the icon.
        /// </summary>
        public void SetDesktopIcon(string absoluteFileName)
        {
            _desktopIconOriginalString = null;
            if (StringUtils.IsTrimmedStringNullOrEmpty(absoluteFileName))
            {
                _desktopIconImage = null;
                return;
            }
            try
            {
                _desktopIconImage = ImageUtils.GetBitmapFromUri(absoluteFileName);
                _desktopIconOriginalString = absoluteFileName;
            }
            catch (Exception e)
            {
                EvleviaLogger.Instance.Error(e);
                _desktopIconImage = null;
            }
        }

        /// <summary>
        /// Serialized form of the desktop icon, named DesktopIconFullPath in the XML. The setter
        /// loads the bitmap from the path. A null value keeps the current bitmap. A failed load
        /// logs the error and clears the bitmap but keeps the path, so the path is written back on
        /// save.
        /// </summary>
        [XmlElement("DesktopIconFullPath")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public string DesktopIconOriginalString
        {
            get
            {
                return _desktopIconOriginalString;
            }
            set
            {
                _desktopIconOriginalString = value;
                if (_desktopIconOriginalString != null)
                {
                    try
                    {
                        _desktopIconImage = ImageUtils.GetBitmapFromUri(_desktopIconOriginalString);
                    }
                    catch (Exception e)
                    {
                        EvleviaLogger.Instance.Error(e);
                        _desktopIconImage = null;
                    }
                }
            }
        }

        /// <summary>
        /// As with DesktopIcon, assigning the bitmap leaves the saved path unchanged.
        /// </summary>
        [XmlIgnore]
        public BitmapImage TrayIconSuccess
        {
            get
            {
                return _trayIconSuccessImage;
            }
            set
            {
                _trayIconSuccessImage = value;
            }
        }

        /// <summary>
        /// Same steps as SetDesktopIcon: clear the path, load, and keep the path only when the load
        /// succeeds.
        /// </summary>
        public void SetTrayIconSuccess(string absoluteFileName)
        {
            _trayIconSuccessOriginalString = null;
            if (StringUtils.IsTrimmedStringNullOrEmpty(absoluteFileName))
            {
                _trayIconSuccessImage = null;
                return;
            }
            try
            {
                _trayIconSuccessImage = ImageUtils.GetBitmapFromUri(absoluteFileName);
                _trayIconSuccessOriginalString = absoluteFileName;
            }
            catch (Exception e)
            {
                EvleviaLogger.Instance.Error(e);
                _trayIconSuccessImage = null;
            }
        }

        /// <summary>
        /// Deserialization target for the success tray icon; it loads the bitmap the same way
        /// DesktopIconOriginalString does.
        /// </summary>
        [XmlElement("TrayIconSuccessFullPath")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public string TrayIconSuccessOriginalString
        {
            get
            {
                return _trayIconSuccessOriginalString;
            }
            set
            {
                _trayIconSuccessOriginalString = value;
                if (_trayIconSuccessOriginalString != null)
                {
                    try
                    {
                        _trayIconSuccessImage = ImageUtils.GetBitmapFromUri(_trayIconSuccessOriginalString);
                    }
                    catch (Exception e)
                    {
                        EvleviaLogger.Instance.Error(e);
                        _trayIconSuccessImage = null;
                    }
                }
            }
        }

        /// <summary>
        /// Assigning this bitmap leaves TrayIconWarningOriginalString unchanged.
        /// </summary>
        [XmlIgnore]
        public BitmapImage TrayIconWarning
        {
            get
            {
                return _trayIconWarningImage;
            }
            set
            {
                _trayIconWarningImage = value;
            }
        }

        /// <summary>
        /// Same steps as SetDesktopIcon, for the warning tray icon.
        /// </summary>
        public void SetTrayIconWarning(string absoluteFileName)
        {
            _trayIconWarningOriginalString = null;
            if (StringUtils.IsTrimmedStringNullOrEmpty(absoluteFileName))
            {
                _trayIconWarningImage = null;
                return;
            }
            try
            {
                _trayIconWarningImage = ImageUtils.GetBitmapFromUri(absoluteFileName);
                _trayIconWarningOriginalString = absoluteFileName;
            }
            catch (Exception e)
            {
                EvleviaLogger.Instance.Error(e);
                _trayIconWarningImage = null;
            }
        }

        /// <summary>
        /// Loads the warning tray icon from the saved path; on failure it logs and keeps the path
        /// with a null bitmap.
        /// </summary>
        [XmlElement("TrayIconWarningFullPath")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public string TrayIconWarningOriginalString
        {
            get
            {
                return _trayIconWarningOriginalString;
            }
            set
            {
                _trayIconWarningOriginalString = value;
                if (_trayIconWarningOriginalString != null)
                {
                    try
                    {
                        _trayIconWarningImage = ImageUtils.GetBitmapFromUri(_trayIconWarningOriginalString);
                    }
                    catch (Exception e)
                    {
                        EvleviaLogger.Instance.Error(e);
                        _trayIconWarningImage = null;
                    }
                }
            }
        }

        /// <summary>
        /// Assigning this bitmap leaves TrayIconErrorOriginalString unchanged.
        /// </summary>
        [XmlIgnore]
        public BitmapImage TrayIconError
        {
            get
            {
                return _trayIconErrorImage;
            }
            set
            {
                _trayIconErrorImage = value;
            }
        }

        /// <summary>
        /// Same steps as SetDesktopIcon, for the error tray icon.
        /// </summary>
        public void SetTrayIconError(string absoluteFileName)
        {
            _trayIconErrorOriginalString = null;
            if (StringUtils.IsTrimmedStringNullOrEmpty(absoluteFileName))
            {
                _trayIconErrorImage = null;
                return;
            }
            try
            {
                _trayIconErrorImage = ImageUtils.GetBitmapFromUri(absoluteFileName);
                _trayIconErrorOriginalString = absoluteFileName;
            }
            catch (Exception e)
            {
                EvleviaLogger.Instance.Error(e);
                _trayIconErrorImage = null;
            }
        }

        /// <summary>
        /// Loads the error tray icon from the saved path, following the same rules as the other
        /// tray icons.
        /// </summary>
        [XmlElement("TrayIconErrorFullPath")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public string TrayIconErrorOriginalString
        {
            get
            {
                return _trayIconErrorOriginalString;
            }
            set
            {
                _trayIconErrorOriginalString = value;
                if (_trayIconErrorOriginalString != null)
                {
                    try
                    {
                        _trayIconErrorImage = ImageUtils.GetBitmapFromUri(_trayIconErrorOriginalString);
                    }
                    catch (Exception e)
                    {
                        EvleviaLogger.Instance.Error(e);
                        _trayIconErrorImage = null;
                    }
                }
            }
        }

        /// <summary>
        /// Unlike the icons, setting a logo bitmap also rewrites the saved path from its UriSource,
        /// so bitmap and path stay paired. A null bitmap clears the path. A non-null bitmap needs a
        /// UriSource, because its ToString is read.
        /// </summary>
        [XmlIgnore]
        public BitmapImage OemLogo
        {
            get
            {
                return _eomLogoImage;
            }
            set
            {
                _eomLogoImage = value;
                _oemLogoOriginalString = null;
                if (_eomLogoImage != null)
                {
                    _oemLogoOriginalString = _eomLogoImage.UriSource.ToString();
                }
            }
        }

        [XmlElement("OemLogoFullPath")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public string OemLogoOriginalString
        {
            get
            {
                return _oemLogoOriginalString;
            }
            set
            {
                // The string is first parsed as a relative-or-absolute URI and its LocalPath is
                // loaded as an icon file. If that throws for any reason, it is parsed once more as
                // an absolute URI. A second failure sets the bitmap to null without logging. A
                // null value keeps the current bitmap.
                _oemLogoOriginalString = value;
                if (_oemLogoOriginalString != null)
                {
                    try
                    {
                        _eomLogoImage = WindowsUtils.CreateBitmapImageFromIconFile(new Uri(_oemLogoOriginalString, UriKind.RelativeOrAbsolute).LocalPath);
                    }
                    catch
                    {
                        try
                        {
                            _eomLogoImage = WindowsUtils.CreateBitmapImageFromIconFile(new Uri(_oemLogoOriginalString, UriKind.Absolute).LocalPath);
                        }
                        catch
                        {
                            _eomLogoImage = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Keeps bitmap and path paired the same way OemLogo does.
        /// </summary>
        [XmlIgnore]
        public BitmapImage ResellerLogo
        {
            get
            {
                return _resellerLogoImage;
            }
            set
            {
                _resellerLogoImage = value;
                _resellerLogoOriginalString = null;
                if (_resellerLogoImage != null)
                {
                    _resellerLogoOriginalString = _resellerLogoImage.UriSource.ToString();
                }
            }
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
                // Same two-attempt load as OemLogoOriginalString, with no logging of failures.
                _resellerLogoOriginalString = value;
                if (_resellerLogoOriginalString != null)
                {
                    try
                    {
                        _resellerLogoImage = WindowsUtils.CreateBitmapImageFromIconFile(new Uri(_resellerLogoOriginalString, UriKind.RelativeOrAbsolute).LocalPath);
                    }
                    catch
                    {
                        try
                        {
                            _resellerLogoImage = WindowsUtils.CreateBitmapImageFromIconFile(new Uri(_resellerLogoOriginalString, UriKind.Absolute).LocalPath);
                        }
                        catch
                        {
                            _resellerLogoImage = null;
                        }
                    }
                }
            }
        }
        [XmlIgnore]
        [XmlElement("AppUpStoreDisplayed")]
        public Boolean AppUpStoreDisplayed { get; set; }

        /// <summary>
        /// SetDefaults replaces this with a new, empty ContactDetails rather than null.
        /// </summary>
        [XmlElement("ContactDetails")]
        public ContactDetails ContactDetails { get; set; }

        [XmlElement("AccentColor")]
        public AccentColor AccentColor { get; set; }

        [XmlElement("LicenseAgreement")]
        public String LicenseAgreement { get; set; }

        /// <summary>
        /// The getter never returns null: it creates an empty list on first read, so callers can
        /// add items without a null check. Assigning null only makes the next read create a fresh
        /// list.
        /// </summary>
        [XmlElement("Languages")]
        public List<String> Languages
        {
            get
            {
                if(_languages == null)
                    _languages = new List<string>();
                return _languages;
            }
            set
            {
                _languages = value;
            }
        }
        #endregion

        /// <summary>
        /// Hides the base FileName with a path under the application data folder, taking the file
        /// name from a message lookup. As a static initializer, it is computed once, when the class
        /// is first used.
        /// </summary>
        protected static new string FileName = GlobalApplicationInfo.ApplicationDataPath + LocalizedMessages.GetMessage(NonLocalizedMessagesId.UiSettingsXmlFileName);
    }
}
