/*
 * Describes one application entry (names, descriptions, launch command, store and description
 * links, images and flags) for XML serialization and UI binding. Each image has a BitmapImage for
 * display and a path string for the XML. Setting the bitmap rewrites the path from its UriSource,
 * and setting the path loads the bitmap. For the large and description images, environment
 * variables are expanded first. Uri values go to and from the XML through string properties whose
 * names start with an underscore. In this class, only Status raises PropertyChanged.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Media.Imaging;
using System.Xml.Serialization;
using System.Reflection;
using Intel.EVLEVIA.Security.Authenticode;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.Common.Contracts
{
    public class ApplicationModelBase : IApplicationModel, INotifyPropertyChanged
    {
        #region Private Variables
        private string _longDescription;
        private string _longName;

        private BitmapImage _smallImage;
        private BitmapImage _largeImage;

        private string _largeImageOriginalString;
        private string _smallImageOriginalString;

        private BitmapImage _descriptionImage;
        private string _descriptionImageOriginalString;

        private ApplicationStatus _status;

        #endregion

        #region Constructor

        /// <summary>
        /// Company defaults to the AssemblyCompany attribute of the assembly that defines the
        /// runtime type, so a subclass in another assembly reports that assembly's company. With no
        /// such attribute, Company stays null. The copy constructor does not run this code.
        /// </summary>
        public ApplicationModelBase()
        {
            var company = ReflectionHelper.GetCustomAttribute<AssemblyCompanyAttribute>(GetType().Assembly);

            if (company != null)
            {
                Company = company.Company;
            }

            IsPreBundle = false;
        }

        #endregion

        #region Properties
        public string ApplicationName { get; set; }

        [XmlElement("GUID")]
        public Guid Guid { get; set; }

        public string CommandLineIdentifier { get; set; }

        [XmlIgnore]
        public string LongName
        {
            get
            {
                // Falls back to ApplicationName whenever the stored long name is null or empty, so
                // assigning an empty string brings the fallback back.
                if (!String.IsNullOrEmpty(_longName))
                {
                    return _longName;
                }

                return ApplicationName;
            }
            set
            {
                _longName = value;
            }
        }

        [XmlIgnore]
        public string Company { get; set; }

        [XmlIgnore]
        public string ShortDescription { get; set; }

        [XmlIgnore]
        public string LongDescription
        {
            get
            {
                // Falls back to ShortDescription in the same way.
                if (!String.IsNullOrEmpty(_longDescription))
                {
                    return _longDescription;
                }
                return ShortDescription;
            }
            set
            {
                _longDescription = value;
            }
        }

        [XmlIgnore]
        public string Category { get; set; }

        public string LaunchCommand { get; set; }

        public string LaunchCommandArguments { get; set; }

        [XmlIgnore]
        public int SortPriority { get; set; }

        [XmlIgnore]
        public int Rating { get; set; }

        /// <summary>
        /// The setter is private; outside code sets this through _StoreUrl.
        /// </summary>
        [XmlIgnore]
        public Uri StoreUrl { get; private set; }

        /// <summary>
        /// String form of StoreUrl for the XML. The setter uses new Uri(value), which throws
        /// UriFormatException for a relative string such as a bare file name. Null maps to null in
        /// both directions.
        /// </summary>
        [XmlElement("StoreUrl")]
        public string _StoreUrl
        {
            get
            {
                return StoreUrl == null ? null : StoreUrl.ToString();
            }
            set
            {
                StoreUrl = value == null ? null : new Uri(value);
            }
        }

        [XmlIgnore]
        public BitmapImage SmallImage
        {
            get
            {
                return _smallImage;
            }
            // Rewrites the saved path from the bitmap's UriSource, so a non-null bitmap must have
            // one. Null clears the path.
            set
            {
                _smallImage = value;
                _smallImageOriginalString = null;
                if (_smallImage != null)
                {
                    _smallImageOriginalString = _smallImage.UriSource.ToString();
                }
            }
        }

        [XmlIgnore]
        public BitmapImage LargeImage
        {
            get
            {
                return _largeImage;
            }
            set
            {
                _largeImage = value;
                _largeImageOriginalString = null;
                if (_largeImage != null)
                {
                    _largeImageOriginalString = _largeImage.UriSource.ToString();
                }
            }
        }

        [XmlElement("ApplicationIconFullPath")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public string LargeImageOriginalString
        {
            get
            {
                return _largeImageOriginalString;
            }
            // Expands environment variables first; for example, %ProgramFiles% becomes the real
            // folder. If the result names an existing file, it is replaced by its full path, so a
            // relative name resolves against the current directory. The string is then read as an
            // absolute URI, and its LocalPath is loaded. Any failure sets the bitmap to null but
            // keeps the stored path.
            set
            {
                _largeImageOriginalString = value == null ? null : Environment.ExpandEnvironmentVariables(value);
                if (_largeImageOriginalString != null)
                {
                    try
                    {
                        if (File.Exists(_largeImageOriginalString))
                        {
                            FileInfo fileInfo = new FileInfo(_largeImageOriginalString);
                            _largeImageOriginalString = fileInfo.FullName;
                        }
                        _largeImage = WindowsUtils.CreateBitmapImageFromIconFile(new Uri(_largeImageOriginalString, UriKind.Absolute).LocalPath);
                    }
                    catch
                    {
                        _largeImage = null;
                    }
                }
            }
        }

        [XmlElement("SmallApplicationIconFullPath")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public string SmallImageOriginalString
        {
            get
            {
                return _smallImageOriginalString;
            }
            set
            {
                // Unlike the large image, there is no variable expansion or relative path
                // resolution: the value must already parse as an absolute URI, or the bitmap
                // becomes null.
                _smallImageOriginalString = value;
                if (_smallImageOriginalString != null)
                {
                    try
                    {
                        _smallImage = WindowsUtils.CreateBitmapImageFromIconFile(new Uri(_smallImageOriginalString, UriKind.Absolute).LocalPath);
                    }
                    catch
                    {
                        _smallImage = null;
                    }
                }
            }
        }

        [XmlElement("IsPreBundle")]
        public bool IsPreBundle { get; set; }
        /// <summary>
        /// IsPreBundle is written only when true, so a missing element reads back as false.
        /// </summary>
        public bool ShouldSerializeIsPreBundle()
        {
            return IsPreBundle;
        }

        public string Description { get; set; }

        [XmlIgnore]
        public BitmapImage DescriptionImage
        {
            get
            {
                return _descriptionImage;
            }
            set
            {
                _descriptionImage = value;
                _descriptionImageOriginalString = null;
                if (_descriptionImage != null)
                {
                    _descriptionImageOriginalString = _descriptionImage.UriSource.ToString();
                }
            }
        }

        [XmlElement("DescriptionImageFullPath")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public string DescriptionImageOriginalString
        {
            get
            {
                return _descriptionImageOriginalString;
            }
            set
            {
                // A null value is ignored and keeps the current path and bitmap, whereas
                // LargeImageOriginalString stores null. Any other value is expanded, resolved and
                // loaded as the large image is.
                if (value == null)
                {
                    return;
                }

                _descriptionImageOriginalString = Environment.ExpandEnvironmentVariables(value);
                if (_descriptionImageOriginalString != null)
                {
                    try
                    {
                        if (File.Exists(_descriptionImageOriginalString))
                        {
                            FileInfo fileInfo = new FileInfo(_descriptionImageOriginalString);
                            _descriptionImageOriginalString = fileInfo.FullName;
                        }
                        _descriptionImage = WindowsUtils.CreateBitmapImageFromIconFile(new Uri(_descriptionImageOriginalString, UriKind.Absolute).LocalPath);
                    }
                    catch
                    {
                        _descriptionImage = null;
                    }
                }
            }
        }

        public bool IsResellerApp { get; set; }

        public bool IsBackUp { get; set; }
        /// <summary>
        /// IsBackUp is written only when true.
        /// </summary>
        public bool ShouldSerializeIsBackUp()
        {
            return IsBackUp;
        }

        [XmlIgnore]
        public Uri DescriptionLinkUri { get; set; }

        /// <summary>
        /// String form of DescriptionLinkUri; the setter likewise needs an absolute URI or null.
        /// </summary>
        [XmlElement("DescriptionLinkUri")]
        public string _DescriptionLinkUri
        {
            get
            {
                return DescriptionLinkUri == null ? null : DescriptionLinkUri.ToString();
            }
            set
            {
                DescriptionLinkUri = value == null ? null : new Uri(value);
            }
        }

        public string DescriptionLinkText { get; set; }

        /// <summary>
        /// Copies app member by member. For each image, the bitmap is assigned first, which sets
        /// the path from its UriSource, and the path is then assigned, which reloads the bitmap
        /// from that path. LongName and LongDescription are read through their getters, so a
        /// fallback value is stored as a real value in the copy. FileCertInfoObject and
        /// PropertyChanged handlers are not copied.
        /// </summary>
        public ApplicationModelBase(ApplicationModelBase app)
        {
            // look at all the member variables and fill it out here
            // add to this as we add things to ApplicationBase that we want to copy
            DescriptionLinkText = app.DescriptionLinkText;
            ApplicationName = app.ApplicationName;
            CommandLineIdentifier = app.CommandLineIdentifier;
            _StoreUrl = app._StoreUrl;
            Category = app.Category;
            Company = app.Company;
            Description = app.Description;
            DescriptionImage = app.DescriptionImage;
            DescriptionImageOriginalString = app.DescriptionImageOriginalString;
            DescriptionLinkUri = app.DescriptionLinkUri;
            LongDescription = app.LongDescription;
            ShortDescription = app.ShortDescription;
            Guid = app.Guid;
            LargeImage = app.LargeImage;
            LargeImageOriginalString = app.LargeImageOriginalString;
            LaunchCommand = app.LaunchCommand;
            LaunchCommandArguments = app.LaunchCommandArguments;
            LongName = app.LongName;
            Rating = app.Rating;
            ShortDescription = app.ShortDescription;
            SmallImage = app.SmallImage;
            SmallImageOriginalString = app.SmallImageOriginalString;
            SortPriority = app.SortPriority;
            // Raises PropertyChanged, but no handler can be attached yet during construction.
            Status = app.Status;
            IsPreBundle = app.IsPreBundle;
            IsBackUp = app.IsBackUp;
            IsSigned = app.IsSigned;
            IsResellerApp = app.IsResellerApp;
        }

        #endregion

        [XmlIgnore]
        public ApplicationStatus Status
        {
            get
            {
                return _status;
            }
            // Raises PropertyChanged on every assignment, even when the value does not change.
            set
            {
                _status = value;
                NotifyPropertyChanged("Status");
            }
        }
        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged with the given name only when at least one handler is attached;
        /// derived classes can override it.
        /// </summary>
        protected virtual void NotifyPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        public bool IsSigned { get; set; }
        /// <summary>
        /// IsSigned is written only when true.
        /// </summary>
        public bool ShouldSerializeIsSigned()
        {
            return IsSigned;
        }
        /// <summary>
        /// The copy constructor does not copy this value.
        /// </summary>
        public FileCertInfo FileCertInfoObject { get; set; }

    }
}
