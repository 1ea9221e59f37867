/*
 * Loads software monitoring entries from XML files in the application data directory and keeps
 * them in static caches. IntelSoftwareMonitorData reads one fixed file and marks each entry as an
 * Intel app. NonIntelSoftwareMonitorData merges the other files that match the computer-id prefix
 * into one list, and builds a separate per-language dictionary from the same files. Each cache is
 * filled lazily under its class's lock, and Reload clears the non-Intel caches.
 */
using Intel.EVLEVIA.SoftwareMonitor.Common;
using Intel.EVLEVIA.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;
using System.Xml;
using System.Xml.Serialization;
using Intel.EVLEVIA.Common;
using Intel.EVLEVIA.Common.Configuration;

#pragma warning disable 1591
namespace Intel.EVLEVIA.SoftwareMonitor.UI.ViewModel
{
    [XmlRoot("SoftwareMonitorData")]
    public class SoftwareMonitorXmlData : XmlFile<SoftwareMonitorXmlData>
    {
        /// <summary>
        /// Created once in the constructor and exposed only through a getter. The XML serializer
        /// fills a get-only list by adding items to the existing instance.
        /// </summary>
        private readonly List<SoftwareData> _softwareData;

        [XmlElement("SoftwareData")]
        public List<SoftwareData> SoftwareData
        {
            get { return _softwareData; }
        }

        public SoftwareMonitorXmlData()
        {
            this._softwareData = new List<SoftwareData>();
        }
    }

    public class IntelSoftwareMonitorData : SoftwareMonitorXmlData
    {
        /// <summary>
        /// The path is built by plain concatenation, so ApplicationDataPath must end with a
        /// directory separator for it to point inside that directory.
        /// </summary>
        protected static string FileName = GlobalApplicationInfo.ApplicationDataPath + LocalizedMessages.GetMessage(NonLocalizedMessagesId.SwMonitorDataXml);
        private static SoftwareMonitorXmlData _softwareMonitorData = null;
        private static readonly object SynchRoot = new object();

        /// <summary>
        /// Returns null when loading fails, because the catch only logs. The field stays null in
        /// that case, so the next call tries the file again.
        /// </summary>
        public static SoftwareMonitorXmlData Load()
        {
            if (_softwareMonitorData == null)
            {
                lock (SynchRoot)
                {
                    if (_softwareMonitorData == null)
                    {
                        try
                        {
                            // The data is loaded into a local variable first, so threads that
                            // check the field without the lock never see it before every entry has
                            // been flagged.
                            var data = Load(FileName, XmlFileSecurity.None, !LoadDefault);
                            // Update the fact this is Intel App																   
                            foreach (SoftwareData iter in data.SoftwareData)
                            {
                                iter.IsIntelApp = true;
                            }
                            _softwareMonitorData = data;
                        }
                        catch (Exception ex)
                        {
                            EvleviaLogger.Instance.Error(ex);
                        }
                    }
                }
            }

            return _softwareMonitorData;
        }
    }

    public class NonIntelSoftwareMonitorData : SoftwareMonitorXmlData
    {
        private static readonly object SynchRoot = new object();
        private static SoftwareMonitorXmlData _softwareMonitorData = null;
        /// <summary>
        /// Maps a language name to the merged entries for that language. Keys are compared
        /// case-insensitively, so "en-US" and "EN-us" find the same list.
        /// </summary>
        private static Dictionary<string, List<SoftwareData>> _nonIntelSoftwareDataDictionary = null;


        /// <summary>
        /// Both caches are cleared under the lock. Load then rebuilds the flat list at once, while
        /// the dictionary is rebuilt on its next access.
        /// </summary>
        public static SoftwareMonitorXmlData Reload()
        {
            lock (SynchRoot)
            {
                _softwareMonitorData = null;
                _nonIntelSoftwareDataDictionary = null;
            }
            return Load();
        }

        [XmlIgnore]
        public static Dictionary<string, List<SoftwareData>> NonIntelSoftwareDataDictionary
        {
            get
            {
                // This check is a fast path that skips the lock once the dictionary is built. It
                // is repeated inside the lock, so only the first of several racing threads builds
                // the dictionary.
                if (_nonIntelSoftwareDataDictionary != null)
                    return _nonIntelSoftwareDataDictionary;

                lock (SynchRoot)
                {
                    if (_nonIntelSoftwareDataDictionary != null)
                        return _nonIntelSoftwareDataDictionary;

                    var dictionary = new Dictionary<string, List<SoftwareData>>(StringComparer.InvariantCultureIgnoreCase);
                    try
                    {
                        // Open the SWMData directory and get all the XMLs
                        var dirInfo = new DirectoryInfo(GlobalApplicationInfo.ApplicationDataPath);
                        // Returning here still runs the finally block. The empty dictionary is
                        // cached, and the directory is not checked again until Reload.
                        if (!dirInfo.Exists)
                            return dictionary;
                        foreach (string language in LocalizationHelper.SupportedLanguages)
                        {
                            // The directory is scanned again for each language, so every
                            // prefix-matched file is parsed once per supported language.
                            var fileList = dirInfo.GetFiles(LocalizedMessages.GetMessage(NonLocalizedMessagesId.CurrentComputerId) + "*.xml").ToList();
                            List<SoftwareData> localizedSoftwareData = new List<SoftwareData>();
                            foreach (var fileIter in fileList)
                            {
                                // Skips the fixed file that IntelSoftwareMonitorData reads, in
                                // case it matches the prefix, so its entries are not counted as
                                // non-Intel.
                                if (fileIter.Name == LocalizedMessages.GetMessage(NonLocalizedMessagesId.SwMonitorDataXml))
                                    continue;
                                try
                                {
                                    // A file that fails to parse is logged and skipped, and the
                                    // remaining files still contribute to this language's list.
                                    var currentSoftwareMonitorData = LoadSpecificLocal(fileIter.FullName, XmlFileSecurity.None, language);
                                    var currentSoftwareData = currentSoftwareMonitorData.SoftwareData;
                                    if (currentSoftwareData != null)
                                        localizedSoftwareData.AddRange(currentSoftwareData);
                                }
                                catch (Exception exception)
                                {
                                    EvleviaLogger.Instance.Error(exception);
                                }
                            }
                            // Localization was already made on data extraction (lanugage string)
                            // Save in the dictionary.
                            dictionary.Add(language, localizedSoftwareData);
                        }
                    }
                    catch (Exception ex)
                    {
                        EvleviaLogger.Instance.Error(ex);
                    }
                    finally
                    {
                        // The assignment sits in finally, so whatever was collected is cached even
                        // after an outer error. For example, Add throws on a language repeated in
                        // SupportedLanguages, and the partly filled dictionary is still kept.
                        _nonIntelSoftwareDataDictionary = dictionary;
                    }

                    return _nonIntelSoftwareDataDictionary;
                }
            }
        }

        /// <summary>
        /// An unknown language gets a new empty list that is not stored. A known language gets the
        /// cached list itself, so changes to it alter what later callers receive.
        /// </summary>
        public static List<SoftwareData> LoadLocalizedSwMonitor(string language)
        {
            List<SoftwareData> swData;
            if (!NonIntelSoftwareDataDictionary.TryGetValue(language, out swData))
            {
                return new List<SoftwareData>();
            }
            else
            {
                return swData;
            }
        }

        public static SoftwareMonitorXmlData Load()
        {
            if (_softwareMonitorData == null)
            {
                lock (SynchRoot)
                {
                    if (_softwareMonitorData == null)
                    {
                        var softwareMonitorData = new SoftwareMonitorXmlData();
                        try
                        {
                            // Open the SWMData directory and get all the XMLs
                            var dirInfo = new DirectoryInfo(GlobalApplicationInfo.ApplicationDataPath);
                            if (!dirInfo.Exists)
                                return softwareMonitorData;
                            var fileList = dirInfo.GetFiles(LocalizedMessages.GetMessage(NonLocalizedMessagesId.CurrentComputerId) + "*.xml");
                            foreach (var fileIter in fileList)
                            {
                                if (fileIter.Name == LocalizedMessages.GetMessage(NonLocalizedMessagesId.SwMonitorDataXml))
                                    continue;
                                try
                                {
                                    // Entries are appended in the order GetFiles returns the
                                    // files, and entries repeated across files are all kept.
                                    var currentSoftwareMonitorData = Load(fileIter.FullName, XmlFileSecurity.None, !LoadDefault);
                                    var currentSoftwareData = currentSoftwareMonitorData.SoftwareData;
                                    if (currentSoftwareData != null)
                                        softwareMonitorData.SoftwareData.AddRange(currentSoftwareData);
                                }
                                catch (Exception exception)
                                {
                                    EvleviaLogger.Instance.Error(exception);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            EvleviaLogger.Instance.Error(ex);
                        }
                        finally
                        {
                            // The list is published only after all files are read, so readers
                            // outside the lock see either null or the finished list.
                            _softwareMonitorData = softwareMonitorData;
                        }
                    }
                }
            }

            return _softwareMonitorData;
        }
    }

}
#pragma warning restore 1591
