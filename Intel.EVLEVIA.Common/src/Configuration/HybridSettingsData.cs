/*
 * Loads one settings object for the welcome window and a hybrid entry from a signed XML file
 * chosen by UI culture, caches it statically, and fills null fields with defaults. Each image is
 * kept twice: as a BitmapImage the serializer skips and as a path string it writes. Each setter
 * keeps the pair in step, so reading the XML rebuilds the images.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Windows.Media.Imaging;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.Common.Configuration
{
    [XmlRoot("HybridSettingsData")]
    public class HybridSettingsData : XmlFile<HybridSettingsData>
    {
        /// <summary>
        /// Evaluated once, on first use of the type; Load appends "." plus a culture name and
        /// ".xml", e.g. prefix + ".fr-FR.xml".
        /// </summary>
        protected static string FileNamePrefix = GlobalApplicationInfo.ApplicationDataPath + LocalizedMessages.GetMessage(NonLocalizedMessagesId.HybridSettingsDataFileName);

        [XmlElement("WelcomeWindowText")]
        public string WelcomeWindowText { get; set; }
        [XmlIgnore]
        public BitmapImage WelcomeWindowImage
        {
            get
            {

                return _welcomeWindowImage;
            }
            set
            {
                _welcomeWindowImage = value;
                // Setting the image rewrites the serialized path from its UriSource, so a non-null
                // image needs a UriSource; a null image clears the path.
                _welcomeWindowImageOriginalString = null;
                if (_welcomeWindowImage != null)
                    _welcomeWindowImageOriginalString = _welcomeWindowImage.UriSource.ToString();
            }
        }
        [XmlElement("WelcomeWindowImageFullPath")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public string WelcomeWindowImageOriginalString
        {
            get { return _welcomeWindowImageOriginalString; }
            set
            {
                _welcomeWindowImageOriginalString = value;
                if (_welcomeWindowImageOriginalString != null)
                {
                    try
                    {
                        // The string must parse as an absolute URI; if building the image fails,
                        // the image is null while the string keeps the value.
                        _welcomeWindowImage = new BitmapImage(new Uri(_welcomeWindowImageOriginalString, UriKind.Absolute));
                    }
                    catch
                    {
                        _welcomeWindowImage = null;
                    }
                }
            }
        }

        [XmlElement("PcHealthHybridName")]
        public string PcHealthHybridName { get; set; }
        [XmlIgnore]
        public BitmapImage HybridImage { get { return _hybridImage; } }
        [XmlElement("HybridImageFullPath")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public string HybridImageOriginalString
        {
            get { return _hybridImageOriginalString; }
            set
            {
                _hybridImageOriginalString = value;
                if (_hybridImageOriginalString != null)
                {
                    try
                    {
                        _hybridImage = new BitmapImage(new Uri(_hybridImageOriginalString, UriKind.Absolute));
                    }
                    catch (Exception ex)
                    {
                        // Unlike the welcome image, a failure here is logged.
                        EvleviaLogger.Instance.Error(ex);
                        _hybridImage = null;
                    }
                }
            }
        }
        public string HybridImageTooltip { get; set; }
        public string HybridLaunchCommand { get; set; }
        public string HybridLaunchCommandArguments { get; set; }
        private static HybridSettingsData _hybridSettingsData;
        private BitmapImage _welcomeWindowImage;
        private string _welcomeWindowImageOriginalString;
        private BitmapImage _hybridImage;
        private string _hybridImageOriginalString;
        public static HybridSettingsData LoadDefaultWelcomeWindowEmpty(string defaultPcHealthAppName)
        {
            // Passing "" means a missing WelcomeWindowText becomes an empty string, and later
            // calls with another default leave it as is.
            return Load("", defaultPcHealthAppName);
        }
        public static HybridSettingsData Reload(string defaultPcHealthAppName)
        {
            // Clearing the cache makes the next Load read the file again instead of returning the
            // first result.
            _hybridSettingsData = null;
            return LoadDefaultWelcomeWindowEmpty(defaultPcHealthAppName);
        }
        public static HybridSettingsData Load(string defaultWelcomeWindowText, string deaultPcHealthAppName)
        {
            if (_hybridSettingsData == null)
            {
                try
                {
                    string uiCulture = LocalizedMessages.Culture.Name;
                    // Falls back to en-US when the current UI culture has no file, e.g. de-DE
                    // without prefix.de-DE.xml present.
                    if (!System.IO.File.Exists(FileNamePrefix + "." + uiCulture + ".xml"))
                        uiCulture = "en-US";

                    _hybridSettingsData = Load(FileNamePrefix + "." + uiCulture + ".xml", XmlFileSecurity.Signed);
                    // Statuses other than OK and NewFileCreated are turned into an exception, so
                    // the catch replaces the result with a blank instance and callers never get
                    // null.
                    if (_hybridSettingsData.FileLoadStatus != ConfigurationFileLoadStatus.OK &&
                        _hybridSettingsData.FileLoadStatus != ConfigurationFileLoadStatus.NewFileCreated)
                    {
                        throw new Exception("Invalid XML file.");
                    }
                }
                catch (Exception ex)
                {
                    _hybridSettingsData = new HybridSettingsData();
                    EvleviaLogger.Instance.Error(ex);
                }
            }
            // These defaults run on every call, cached or not, but fill only fields that are still
            // null, so the first caller's defaults stick.
            if (_hybridSettingsData.WelcomeWindowText == null)
                _hybridSettingsData.WelcomeWindowText = defaultWelcomeWindowText;
            if (_hybridSettingsData.WelcomeWindowImage == null)
            {
                string defaultBackground = "/IntelSmallBusinessAdvantage;component/Views/Images/img_home.png";
                if (GlobalApplicationInfo.IsKlingonLang)
                {
                    defaultBackground = "/IntelSmallBusinessAdvantage;component/Views/Images/Kimg_home.png";
                }
                // This is a relative pack URI; assigning it through the setter also copies it into
                // WelcomeWindowImageOriginalString.
                _hybridSettingsData.WelcomeWindowImage = new BitmapImage(new Uri(defaultBackground, UriKind.Relative));
            }
            if (_hybridSettingsData.PcHealthHybridName == null)
                _hybridSettingsData.PcHealthHybridName = deaultPcHealthAppName;

            return _hybridSettingsData;
        }
    }
}
