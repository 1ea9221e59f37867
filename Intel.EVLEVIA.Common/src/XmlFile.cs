using System;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Xml;
using System.Xml.Serialization;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.Common
{
    /// <summary>
    /// Base of the product's XML data files: a derived class is the file's content, read and written
    /// with the XmlSerializer. The file is plain XML, signed XML (Signed: the signature and the
    /// signing certificate are checked; NoCheck: only the signature) or DPAPI-protected XML, and
    /// the load never throws: FileLoadStatus tells how it went, and a file that could not be read
    /// gives an empty object. A localized file lies in the culture's subfolder beside the default
    /// file (Data\de-DE\X.xml for Data\X.xml); where it is missing, the default file is read.
    /// </summary>
    /// <typeparam name="T">The derived class.</typeparam>
    public abstract class XmlFile<T> where T : XmlFile<T>, new()
    {
        protected readonly object _syncObject = new object();

        #region Properties

        /// <summary>
        /// Loads that don't say otherwise read the file of the UI culture.
        /// </summary>
        public static bool Localized { get; set; }

        /// <summary>
        /// Loads that don't say otherwise read the default file, whatever Localized says.
        /// </summary>
        public static bool LoadDefault { get; set; }

        /// <summary>
        /// The file read, and written by Save.
        /// </summary>
        [XmlIgnore]
        public string FileName { get; set; }

        [XmlIgnore]
        public XmlFileSecurity Security { get; set; }

        [XmlIgnore]
        public ConfigurationFileLoadStatus FileLoadStatus { get; set; }

        #endregion

        #region Load

        public static T Load(string fileName)
        {
            return Load(fileName, XmlFileSecurity.None);
        }

        public static T Load(string fileName, XmlFileSecurity security)
        {
            return Load<T>(fileName, security);
        }

        public static TFile Load<TFile>(string fileName, XmlFileSecurity security) where TFile : XmlFile<TFile>, new()
        {
            return Load<TFile>(fileName, security, XmlFile<TFile>.Localized && !XmlFile<TFile>.LoadDefault);
        }

        public static T Load(string fileName, XmlFileSecurity security, bool localized)
        {
            return Load<T>(fileName, security, localized);
        }

        public static TFile Load<TFile>(string fileName, XmlFileSecurity security, bool localized) where TFile : XmlFile<TFile>, new()
        {
            var culture = LocalizedMessages.Culture ?? CultureInfo.CurrentUICulture;
            return localized ? LoadSpecificLocal<TFile>(fileName, security, culture.Name) : Read<TFile>(fileName, security);
        }

        public static T LoadSpecificLocal(string fileName, XmlFileSecurity security, string culture)
        {
            return LoadSpecificLocal<T>(fileName, security, culture);
        }

        public static TFile LoadSpecificLocal<TFile>(string fileName, XmlFileSecurity security, string culture) where TFile : XmlFile<TFile>, new()
        {
            var localizedFileName = Path.Combine(Path.GetDirectoryName(fileName) ?? string.Empty, culture, Path.GetFileName(fileName));
            return Read<TFile>(File.Exists(localizedFileName) ? localizedFileName : fileName, security);
        }

        /// <summary>
        /// Loads the file; a DPAPI file that can't be read is taken from the backup that
        /// SaveDpApiBackup wrote, and failing that the object is empty.
        /// </summary>
        public static T LoadOrClear(string fileName, XmlFileSecurity security)
        {
            var data = Load(fileName, security);
            if (data.FileLoadStatus == ConfigurationFileLoadStatus.Corrupted ||
                data.FileLoadStatus == ConfigurationFileLoadStatus.FailedValidation ||
                data.FileLoadStatus == ConfigurationFileLoadStatus.Failed)
            {
                if (security == XmlFileSecurity.DpApi && File.Exists(BackupFileName(fileName)))
                {
                    var backup = Read<T>(BackupFileName(fileName), security);
                    if (backup.FileLoadStatus == ConfigurationFileLoadStatus.OK)
                    {
                        backup.FileName = fileName;
                        return backup;
                    }
                }
            }
            return data;
        }

        private static TFile Read<TFile>(string fileName, XmlFileSecurity security) where TFile : XmlFile<TFile>, new()
        {
            var status = ConfigurationFileLoadStatus.NewFileCreated;
            var data = new TFile();
            try
            {
                if (File.Exists(fileName))
                {
                    var content = File.ReadAllBytes(fileName);
                    if (security == XmlFileSecurity.DpApi)
                    {
                        content = ProtectedData.Unprotect(content, null, DataProtectionScope.LocalMachine);
                    }

                    XmlDocument document;
                    using (var stream = new MemoryStream(content))
                    {
                        if (security == XmlFileSecurity.Signed || security == XmlFileSecurity.NoCheck)
                        {
                            var certifiedXml = CertifiedXml.Load(stream, security == XmlFileSecurity.Signed);
                            document = certifiedXml.XmlDocument;
                            status = certifiedXml.ConfigurationFileLoadStatus;
                        }
                        else
                        {
                            document = new XmlDocument();
                            document.Load(stream);
                            status = ConfigurationFileLoadStatus.OK;
                        }
                    }

                    if (status != ConfigurationFileLoadStatus.Corrupted)
                    {
                        data = (TFile)new XmlSerializer(typeof(TFile)).Deserialize(new XmlNodeReader(document));
                    }
                }
            }
            catch (CryptographicException ex)
            {
                status = Failure(ex, ConfigurationFileLoadStatus.FailedValidation);
            }
            catch (XmlException ex)
            {
                status = Failure(ex, ConfigurationFileLoadStatus.Corrupted);
            }
            catch (InvalidOperationException ex)
            {
                // The serializer's error for content that doesn't fit the class.
                status = Failure(ex, ConfigurationFileLoadStatus.Corrupted);
            }
            catch (Exception ex)
            {
                status = Failure(ex, ConfigurationFileLoadStatus.Failed);
            }

            data.FileName = fileName;
            data.Security = security;
            data.FileLoadStatus = status;
            return data;
        }

        private static ConfigurationFileLoadStatus Failure(Exception ex, ConfigurationFileLoadStatus status)
        {
            EvleviaLogger.Instance.Error(ex);
            return status;
        }

        #endregion

        #region Save

        /// <summary>
        /// Writes the object to its file with the file's security; a signed file is written
        /// unsigned, since only the signing tool signs.
        /// </summary>
        public void Save()
        {
            lock (_syncObject)
            {
                Write(FileName, Security);
            }
        }

        /// <summary>
        /// Writes the object, DPAPI-protected, to the backup that LoadOrClear falls back on.
        /// </summary>
        public void SaveDpApiBackup(string fileName)
        {
            lock (_syncObject)
            {
                Write(BackupFileName(fileName), XmlFileSecurity.DpApi);
            }
        }

        private void Write(string fileName, XmlFileSecurity security)
        {
            byte[] content;
            using (var stream = new MemoryStream())
            {
                new XmlSerializer(typeof(T)).Serialize(stream, this);
                content = stream.ToArray();
            }
            if (security == XmlFileSecurity.DpApi)
            {
                content = ProtectedData.Protect(content, null, DataProtectionScope.LocalMachine);
            }

            var directory = Path.GetDirectoryName(fileName);
            if (!string.IsNullOrEmpty(directory))
            {
                Directory.CreateDirectory(directory);
            }
            File.WriteAllBytes(fileName, content);
        }

        /// <summary>
        /// The protected files of the data folder end in .bin.
        /// </summary>
        private static string BackupFileName(string fileName)
        {
            return Path.ChangeExtension(fileName, ".bin");
        }

        #endregion
    }
}
