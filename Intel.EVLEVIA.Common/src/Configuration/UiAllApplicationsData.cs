/*
 * Keeps an ordered list of ApplicationPriority entries read from one unsigned XML file, and builds
 * application lists from the UiApplicationsData files found in the application data folder.
 * IntelApps comes from one or two fixed file names. NonIntelApps, CustomApps, AllNonIntelApps and
 * NonIntelAppsDictionary come from every other file that matches the customized prefix. Every list
 * is built on first access and cached in a field, two of them static and shared by all instances.
 * AllApplications joins IntelApps and NonIntelApps, and the remove and update methods change only
 * that joined list.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Xml.Serialization;
using Intel.EVLEVIA.Common.Contracts;
using Intel.EVLEVIA.Utils;
using System.Linq;

namespace Intel.EVLEVIA.Common.Configuration
{
    [XmlRoot("UiApplicationsOrderData")]
    public class UiAllApplicationsData : XmlFile<UiAllApplicationsData>
    {
        protected static string FileName = GlobalApplicationInfo.ApplicationDataPath + LocalizedMessages.GetMessage(NonLocalizedMessagesId.UiApplicationsOrderDataFileName);
        /// <summary>
        /// The two fixed file names share the customized prefix, so every scan of prefix*.xml must
        /// exclude them by name.
        /// </summary>
        public static string IntelApplicationFileName = LocalizedMessages.GetMessage(NonLocalizedMessagesId.CustomizedFilePrefix) + 
            LocalizedMessages.GetMessage(NonLocalizedMessagesId.IntelApplicationFileName) + ".xml";
        public static string IntelCwFileName = LocalizedMessages.GetMessage(NonLocalizedMessagesId.CustomizedFilePrefix) + 
            LocalizedMessages.GetMessage(NonLocalizedMessagesId.IntelApplicationFileName) + "CW.xml";

        public static bool LoadDefaultFile { get; set; }
        /// <summary>
        /// Any exception from reading the order file yields an empty instance, so the caller always
        /// gets an object with an empty priority list.
        /// </summary>
        public static UiAllApplicationsData LoadOrder()
        {
            try
            {
                return Load(FileName, XmlFileSecurity.None);
            }
            catch
            {
                return new UiAllApplicationsData();
            }
        }
        [XmlElement("ApplicationPriority")]
        public List<ApplicationPriority> ApplicationsPriority
        {
            get
            {
                // Sorts in place on every read, using ApplicationPriority's own ordering; there is
                // no setter, so the serializer fills the list through this getter by adding to it.
                _applicationsPriority.Sort();
                return _applicationsPriority;
            }
        }

        public void ReloadAllApplications()
        {
            // Only the joined list is cleared; IntelApps and NonIntelApps keep their cached lists.
            // The next read of AllApplications rebuilds from them without rereading files, and
            // entries removed earlier come back.
            _allApplications = null;
        }

        [XmlIgnore]
        public List<ApplicationModelBase> AllApplications
        {
            get
            {
                try
                {
                    if (_allApplications == null)
                    {
                        _allApplications = new List<ApplicationModelBase>();
                        // The joined list holds the same objects as the source lists but is a
                        // separate list, so adding or removing here leaves IntelApps and
                        // NonIntelApps unchanged.
                        _allApplications.AddRange(IntelApps);
                        _allApplications.AddRange(NonIntelApps);
                    }
                }
                catch (Exception ex)
                {
                    EvleviaLogger.Instance.Error(ex);
                    // If IntelApps or NonIntelApps throws, the partly built list stays cached and
                    // is returned.
                    return _allApplications;
                }
                return _allApplications;
            }
        }
        [XmlIgnore]
        public List<ApplicationModelBase> IntelApps
        {
            get
            {
                // The list is assigned before anything can fail, so an error or a missing folder
                // caches an empty list and the files are not retried.
                if (_intelApps == null)
                {
                    try
                    {
                        _intelApps = new List<ApplicationModelBase>();
                        var directory = new DirectoryInfo(GlobalApplicationInfo.ApplicationDataPath);
                        if (!directory.Exists)
                        {
                            return _intelApps;
                        }
                        UiApplicationsData intelApps = null;
                        if (File.Exists(GlobalApplicationInfo.ApplicationDataPath + IntelCwFileName))
                        {
                            intelApps = Load<UiApplicationsData>(GlobalApplicationInfo.ApplicationDataPath + IntelCwFileName, XmlFileSecurity.Signed);
                        }
                        // The CW file wins when it exists and lists at least one application; if
                        // it is missing, empty, or has a null list, the default file is read
                        // instead.
                        if (intelApps == null || intelApps.Applications == null || intelApps.Applications.Count == 0)
                        {
                            intelApps = Load<UiApplicationsData>(GlobalApplicationInfo.ApplicationDataPath + IntelApplicationFileName, XmlFileSecurity.Signed);
                        }
                        if (intelApps.Applications != null && intelApps.Applications.Count > 0)
                        {
                            // IsSigned is true only when the file loaded with status OK, so an
                            // entry from a file with any other status is marked unsigned.
                            intelApps.Applications.ForEach(app => app.IsSigned = intelApps.FileLoadStatus == ConfigurationFileLoadStatus.OK);
                            _intelApps.AddRange(intelApps.Applications);
                        }
                    }
                    catch (Exception ex)
                    {
                        EvleviaLogger.Instance.Error(ex);
                    }
                }
                return _intelApps;
            }
        }

        [XmlIgnore]
        public static List<ApplicationModelBase> CustomApps
        {
            get
            {
                // This static cache is shared across instances and kept apart from NonIntelApps,
                // though both come from LoadNonIntelApps; filling one does not fill the other.
                if (_customApps != null) return _customApps;
                return _customApps = LoadNonIntelApps();
            }
        }

        private static List<ApplicationModelBase> LoadNonIntelApps()
        {
            var nonIntelApps = new List<ApplicationModelBase>();
            var directory = new DirectoryInfo(GlobalApplicationInfo.ApplicationDataPath);
            if (!directory.Exists)
            {
                return nonIntelApps;
            }
            var files = directory.GetFiles(LocalizedMessages.GetMessage(NonLocalizedMessagesId.CustomizedFilePrefix)  + "*.xml").ToList();
            // Each file is loaded on its own, so a bad file is logged and skipped while the others
            // still contribute.
            foreach (var fileInfo in files.Where(fileInfo => fileInfo.Name != IntelApplicationFileName && fileInfo.Name != IntelCwFileName))
            {
                try
                {
                    var fileName = fileInfo.FullName;
                    // Uses signed loading, and the third argument is the negation of the static
                    // LoadDefaultFile flag at the time of the scan.
                    var data = Load<UiApplicationsData>(fileName, XmlFileSecurity.Signed, !LoadDefaultFile);
                    if (data.Applications != null && data.Applications.Count > 0)
                    {
                        data.Applications.ForEach(app => app.IsSigned = data.FileLoadStatus == ConfigurationFileLoadStatus.OK);
                        nonIntelApps.AddRange(data.Applications);
                    }
                }
                catch (Exception ex)
                {
                    EvleviaLogger.Instance.Error(ex);
                    continue;
                }
            }
            return nonIntelApps;
        }

        [XmlIgnore]
        public List<ApplicationModelBase> NonIntelApps
        {
            get
            {
                if (_nonIntelApps != null) return _nonIntelApps;
                return _nonIntelApps = LoadNonIntelApps();
            }
            private set { _nonIntelApps = value; }
        }

        public static List<ApplicationModelBase> LoadLocalizedNonIntelApp(string language)
        {

            List<ApplicationModelBase> apps;
            // Lookup is case-insensitive through the dictionary's comparer; an unknown language
            // gives a new empty list that is not cached.
            if (NonIntelAppsDictionary.TryGetValue(language, out apps))
            {
                return apps;
            }

            return new List<ApplicationModelBase>();
        }

        [XmlIgnore]
        public static Dictionary<string,List<ApplicationModelBase>> NonIntelAppsDictionary
        {
            get
            {
                if (_nonIntelAppsDictionary != null)
                    return _nonIntelAppsDictionary;

                // The dictionary is assigned before scanning, so a failure partway leaves the
                // languages already added cached for good.
                _nonIntelAppsDictionary = new Dictionary<string, List<ApplicationModelBase>>(StringComparer.InvariantCultureIgnoreCase);

                try
                {
                    var directory = new DirectoryInfo(GlobalApplicationInfo.ApplicationDataPath);
                    if (!directory.Exists)
                    {
                        return _nonIntelAppsDictionary;
                    }
                    foreach (var lang in LocalizationHelper.SupportedLanguages)
                    {
                        // The folder is listed again for each language, and every non-fixed file
                        // is read through LoadSpecificLocal with that language, without signature
                        // checking.
                        var files = directory.GetFiles(LocalizedMessages.GetMessage(NonLocalizedMessagesId.CustomizedFilePrefix) + "*.xml").ToList();
                        var nonIntelApps = new List<ApplicationModelBase>();
                        foreach (var fileInfo in files.Where(fileInfo => fileInfo.Name != IntelApplicationFileName && fileInfo.Name != IntelCwFileName))
                        {
                            try
                            {
                                var fileName = fileInfo.FullName;
                                var data = LoadSpecificLocal<UiApplicationsData>(fileName, XmlFileSecurity.None, lang);
                                if (data.Applications != null && data.Applications.Count > 0)
                                {
                                    data.Applications.ForEach(app => app.IsSigned = data.FileLoadStatus == ConfigurationFileLoadStatus.OK);
                                    nonIntelApps.AddRange(data.Applications);
                                }
                            }
                            catch (Exception ex)
                            {
                                EvleviaLogger.Instance.Error(ex);
                            }
                        }
                        // A language repeated in SupportedLanguages makes Add throw; the outer
                        // catch logs it and the loop stops there.
                        _nonIntelAppsDictionary.Add(lang, nonIntelApps);
                    }
                  
                }
                catch (Exception ex)
                {
                    EvleviaLogger.Instance.Error(ex);

                }

                return _nonIntelAppsDictionary;
            }
        }

        [XmlIgnore]
        public List<ApplicationModelBase> AllNonIntelApps
        {
            get
            {
                if (_allNonIntelApps == null)
                {
                    _allNonIntelApps = new List<ApplicationModelBase>();
                    var directory = new DirectoryInfo(GlobalApplicationInfo.ApplicationDataPath);
                    if (!directory.Exists)
                    {
                        return _allNonIntelApps;
                    }
                    var files = directory.GetFiles(LocalizedMessages.GetMessage(NonLocalizedMessagesId.CustomizedFilePrefix) + "*.xml").ToList();
                    foreach (var fileInfo in files.Where(fileInfo => fileInfo.Name != IntelApplicationFileName && fileInfo.Name != IntelCwFileName))
                    {
                        try
                        {
                            var fileName = fileInfo.FullName;
                            // Unlike NonIntelApps, these files are read without signature
                            // checking, and IsSigned is left as loaded.
                            var data = Load<UiApplicationsData>(fileName, XmlFileSecurity.None, !LoadDefaultFile);
                            if (data.Applications != null && data.Applications.Count > 0)
                            {
                                _allNonIntelApps.AddRange(data.Applications);
                            }
                        }
                        catch (Exception ex)
                        {
                            EvleviaLogger.Instance.Error(ex);
                            continue;
                        }
                    }
                }
                return _allNonIntelApps;
            }
            private set { _allNonIntelApps = value; }
        }

        public void RemoveIfExistFromAllApplications(string applicationName)
        {
            // Names are compared after StringUtils.ToLowerReplaceCopyrights on both sides; null
            // entries are skipped and every match is removed.
            AllApplications.RemoveAll(
                application =>
                    application != null &&
                    (StringUtils.ToLowerReplaceCopyrights(application.ApplicationName) == StringUtils.ToLowerReplaceCopyrights(applicationName)));
        }
        public void RemoveIfExistFromAllApplications(Guid guid)
        {
            AllApplications.RemoveAll(application => application != null && application.Guid == guid);
        }
        public void UpdateAllApplications(ApplicationModelBase application)
        {
            // There are three outcomes. If the Guid is not present, the application is appended.
            // If the Guid is present and no entry has the same normalized name, the entry with
            // that Guid takes the new name. If the Guid is present and the name is already used by
            // any entry, including itself, nothing changes. E.g. an entry G named "Old" and an
            // update G named "New" renames the entry.
            if (AllApplications.Exists(app => app != null && application != null && app.Guid == application.Guid))
            {
                if (!AllApplications.Exists(app => app != null && application != null && (StringUtils.ToLowerReplaceCopyrights(app.ApplicationName) == StringUtils.ToLowerReplaceCopyrights(application.ApplicationName))))
                {
                    AllApplications.Find(app => app != null && application != null && app.Guid == application.Guid).ApplicationName = application.ApplicationName;
                }
            }
            else
            {
                // A null application also reaches here, because the Exists check is false for it.
                AllApplications.Add(application);

            }
        }

        public UiAllApplicationsData()
        {
            // Created here so deserialization has a list to add to through the getter.
            _applicationsPriority = new List<ApplicationPriority>();
        }

        private List<ApplicationPriority> _applicationsPriority;
        private List<ApplicationModelBase> _allApplications;
        private List<ApplicationModelBase> _intelApps;
        private List<ApplicationModelBase> _nonIntelApps = null;
        private List<ApplicationModelBase> _allNonIntelApps = null;
        private static List<ApplicationModelBase> _customApps = null;
        private static Dictionary<string, List<ApplicationModelBase>> _nonIntelAppsDictionary = null;

    }
}
