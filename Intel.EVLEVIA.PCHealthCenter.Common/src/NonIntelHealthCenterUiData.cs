/*
 * Gathers Health Center task definitions from every task XML file in the application data folder
 * except the Intel task file, loading each one through the signed-file path. Load merges all tasks
 * into one HealthCenterUiData, while NonIntelHealthCenterTasksDictionary builds a separate task
 * list for each supported language. Both results are built once and cached in static fields, and a
 * file that fails to load is logged and skipped. Reload clears only the merged result; the
 * per-language dictionary stays cached once built.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Intel.EVLEVIA.Common;
using Intel.EVLEVIA.Common.Configuration;
using Intel.EVLEVIA.Utils;
using Intel.EVLEVIA.ServiceManager.Common;

namespace Intel.EVLEVIA.PCHealthCenter.Common
{
    public class NonIntelHealthCenterUiData : HealthCenterUiData
    {
        /// <summary>
        /// Guards the first build in Load; the dictionary property takes no lock.
        /// </summary>
        private static readonly object SynchRoot = new object();

        private static HealthCenterUiData _healthCenterData;

        /// <summary>
        /// Clearing the cache first makes Load reread every task file and build a new object.
        /// </summary>
        public static HealthCenterUiData Reload()
        {
            _healthCenterData = null;
            return Load();
        }

        /// <summary>
        /// Language-keyed cache; once set, the getter never rebuilds it.
        /// </summary>
        private static Dictionary<string, List<HealthCenterConfigurationItem>> _nonIntelHealthCenterTasksDictionary = null;
        
        [System.Xml.Serialization.XmlIgnore]
        public static Dictionary<string, List<HealthCenterConfigurationItem>> NonIntelHealthCenterTasksDictionary
        {
            get
            {
                if (_nonIntelHealthCenterTasksDictionary != null)
                {
                    return _nonIntelHealthCenterTasksDictionary;
                }

                // Keys ignore case, so a lookup with "EN-us" finds the list stored under "en-US".
                var tasksDictionary = new Dictionary<string, List<HealthCenterConfigurationItem>>(
                    StringComparer.InvariantCultureIgnoreCase);

                try
                {
                    DirectoryInfo directory = new DirectoryInfo(GlobalApplicationInfo.ApplicationDataPath);

                    if (!directory.Exists)
                    {
                        // Although this returns early, the finally block still runs and caches
                        // this empty dictionary, so the folder is not checked again.
                        return tasksDictionary;
                    }

                    foreach (var lang in LocalizationHelper.SupportedLanguages)
                    {
                        // The folder is scanned again for each language, so each language list
                        // holds the same files' tasks loaded for that language.
                        List<FileInfo> nonIntelHealthTaskFilesInfo = directory.GetFiles(LocalizedMessages.GetMessage(NonLocalizedMessagesId.HealthCenterTaskFileNamePrefix) + "*.xml").ToList();

                        List<HealthCenterConfigurationItem> taskList = new List<HealthCenterConfigurationItem>();
                        foreach (var taskFileInfo in nonIntelHealthTaskFilesInfo)
                        {
                            if (taskFileInfo.Name != LocalizedMessages.GetMessage(NonLocalizedMessagesId.IntelHealthCenterTasksFileName))
                            {
                                try
                                {
                                    // The lambda captures this copy, so each call loads its own
                                    // file.
                                    var localTaskFileInfo = taskFileInfo;
                                    HealthCenterUiData healthCenterData =
                                        CertifiedXml.LoadOrConfirmUnsigned(() => XmlFile<HealthCenterUiData>.LoadSpecificLocal(localTaskFileInfo.FullName,
                                            XmlFileSecurity.Signed,
                                            lang));
                                    var localizedTasks = healthCenterData.HealthCenterTasks;
                                    if (localizedTasks != null)
                                    {
                                        taskList.AddRange(localizedTasks);
                                    }

                                }
                                catch (Exception ex)
                                {
                                    // A bad file costs only its own tasks; the other files and
                                    // languages still load.
                                    EvleviaLogger.Instance.Error(ex);
                                }
                            }
                        }

                        // If two supported languages differ only in case, Add throws, the outer
                        // catch logs it, and the remaining languages are skipped.
                        tasksDictionary.Add(lang, taskList);
                    }
                }
                catch (Exception exception)
                {
                    EvleviaLogger.Instance.Error(exception);
                }
                finally
                {
                    // Whatever was built before a failure is published, so the getter never
                    // returns null.
                    _nonIntelHealthCenterTasksDictionary = tasksDictionary;
                }

                return _nonIntelHealthCenterTasksDictionary;
            }
        }

        /// <summary>
        /// Returns the cached list itself, so changes a caller makes to it show up in later calls.
        /// </summary>
        public static List<HealthCenterConfigurationItem> LoadLocalizedHealthCenterTasks(String language)
        {
            List<HealthCenterConfigurationItem> resultTasks;

            // A null language makes TryGetValue throw ArgumentNullException.
            if (!NonIntelHealthCenterTasksDictionary.TryGetValue(language, out resultTasks))
            {
                // An unknown language gets a new empty list that is not stored in the cache.
                return new List<HealthCenterConfigurationItem>();
            }

            return resultTasks;
        }

        /// <summary>
        /// Load the health center data from file.
        /// </summary>
        /// <returns>HealthCenterUiData: the data read from the configuration file.</returns>
        public static HealthCenterUiData Load()
        {
            if (_healthCenterData == null)
            {
                lock (SynchRoot)
                {
                    // Checked a second time inside the lock so that a thread that waited does not
                    // rebuild what another thread just published.
                    if (_healthCenterData == null)
                    {
                        HealthCenterUiData loadedData = new HealthCenterUiData();
                        try
                        {
                            // Published once reading ends, so on any failure callers still get a
                            // non-null object with whatever tasks were merged so far.

                            DirectoryInfo taskDataDirectory = new DirectoryInfo(GlobalApplicationInfo.ApplicationDataPath);

                            if (!taskDataDirectory.Exists)
                            {
                                // As in the dictionary getter, the finally block caches this empty
                                // object even on this early return.
                                return loadedData;
                            }

                            FileInfo[] serializedTaskFilesInfo =
                                taskDataDirectory.GetFiles(
                                    LocalizedMessages.GetMessage(NonLocalizedMessagesId.HealthCenterTaskFileNamePrefix) + "*.xml");

                            foreach (var taskFileInfo in serializedTaskFilesInfo)
                            {
                                if (taskFileInfo.Name != LocalizedMessages.GetMessage(NonLocalizedMessagesId.IntelHealthCenterTasksFileName))
                                {
                                    try
                                    {
                                        var localTaskFileInfo = taskFileInfo;

                                        // Files are loaded with signature checking here, as in
                                        // the per-language loader above.
                                        HealthCenterUiData healthCenterData =
                                            CertifiedXml.LoadOrConfirmUnsigned(() => XmlFile<HealthCenterUiData>.Load(localTaskFileInfo.FullName,
                                                XmlFileSecurity.Signed,
                                                !XmlFile<HealthCenterUiData>.LoadDefault));

                                        // If a loaded file has a null task list, AddRange throws
                                        // and the per-file catch logs it and skips that file.
                                        loadedData.HealthCenterTasks.AddRange(healthCenterData.HealthCenterTasks);
                                    }
                                    catch (Exception ex)
                                    {
                                        EvleviaLogger.Instance.Error(ex);
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            EvleviaLogger.Instance.Error(ex);
                        }
                        finally
                        {
                            _healthCenterData = loadedData;
                        }
                    }
                }
            }

            return _healthCenterData;
        }
    }
}
