/*
 * Maintains the stored per-language application lists in CarouselApplicationsData, where each key
 * maps to a serialized List<ApplicationModelBase> string and the IntelDictionaryKey entry holds a
 * separate list. LoadApplicationData takes the source lists from the static AllLocalizedApps cache
 * and either replaces the stored data wholesale through LoadAllApps or merges only signed apps
 * through ReloadSignedApps. AcceptUnsignedapplications records the user's choice and strips
 * unsigned apps from storage when it is declined. GetApplicationsData reads one language's string
 * back, falling back to en-US. The changing methods persist through _serviceData.Save() once their
 * changes succeed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Intel.EVLEVIA.Common.Configuration;
using Intel.EVLEVIA.Common.Contracts;
using Intel.EVLEVIA.ConfigurationData;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.ServiceManager.Common.Contracts;
using Intel.EVLEVIA.Utils;
using Intel.EVLEVIA.IsvSdk.Common;

namespace Intel.EVLEVIA.ServiceManager.Service
{
    [Export(typeof(IApplicationConfigurationManager))]
    internal class ApplicationConfigurationManager : IApplicationConfigurationManager
    {
        /// <summary>
        /// Key of the list built from IntelApps; this entry escapes unsigned-app filtering and
        /// never falls back to en-US.
        /// </summary>
        public static string IntelDictionaryKey = "intel";

        private readonly CarouselApplicationsData _carouselApplicationsData;
        private readonly IServiceData _serviceData;

        [ImportingConstructor]
        public ApplicationConfigurationManager(CarouselApplicationsData carouselApplicationsData, IServiceData serviceData)
        {
            _carouselApplicationsData = carouselApplicationsData;
            _serviceData = serviceData;
        }

        public string GetApplicationsData(string lang)
        {
            // The cast uses the stored dictionary's own comparer; dictionaries built here ignore
            // case, so "EN-us" finds "en-US".
            if (((Dictionary<string, string>)_carouselApplicationsData.AllLocalizedApplications).ContainsKey(lang))
            {
                return ((Dictionary<string, string>)_carouselApplicationsData.AllLocalizedApplications)[lang];
            }
            // A missing IntelDictionaryKey entry throws instead of falling back; this check is an
            // exact, case-sensitive comparison.
            if (lang == IntelDictionaryKey)
            {
                throw new InvalidOperationException("Failed to load Intel apps");
            }
            // A missing en-US throws, so the recursion below adds at most one call; an absent
            // "fr-FR" returns the en-US string.
            if(lang.Equals("en-US", StringComparison.InvariantCultureIgnoreCase))
                throw new InvalidOperationException("The current language doesn't exist");
           
            return GetApplicationsData("en-US");
        }

        /// <summary>
        /// Declining strips stored unsigned apps right away; accepting only sets the flag and
        /// restores nothing.
        /// </summary>
        public void AcceptUnsignedapplications(bool accept)
        {
            _carouselApplicationsData.UserAcceptedUnsignedApplications = accept;
            if (!accept)
            {
                RemoveUnsignedApplications();
            }

            _serviceData.Save();
        }

        private void RemoveUnsignedApplications()
        {
            // A replacement dictionary is built instead of editing the one being enumerated; like
            // LoadAllApps' dictionary, it ignores key case.
            var newDictionary = new XmlSerializableDictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
            foreach (var kpp in (Dictionary<string, string>)_carouselApplicationsData.AllLocalizedApplications)
            {
                try
                {
                    var appList = StringSerializer.DeserializeObject<List<ApplicationModelBase>>(kpp.Value);
                    // The IntelDictionaryKey list is copied unfiltered.
                    if (!kpp.Key.Equals(IntelDictionaryKey, StringComparison.CurrentCultureIgnoreCase))
                    {
                        appList.RemoveAll(app => !app.IsSigned);
                    }
                    newDictionary.Add(kpp.Key, StringSerializer.SerializeObject(appList));
                }
                catch (Exception ex)
                {
                    // A language whose string fails to deserialize is logged and left out of the
                    // new dictionary, so it vanishes from storage.
                    EvleviaLogger.Instance.Error(ex, "An error occurred while trying to remove unsigned applications.");
                }
            }

            _carouselApplicationsData.AllLocalizedApplications = newDictionary;
        }

        /// <summary>
        /// Any exception is logged and skips the save, leaving changes made before the failure
        /// unsaved.
        /// </summary>
        public void LoadApplicationData(bool loadAlsoUnsigned, bool serivceConfigured)
        {
            try
            {
                var allApplictions = AllLocalizedApps;
                if (loadAlsoUnsigned)
                {
                    LoadAllApps(allApplictions);
                }
                else
                {
                    ReloadSignedApps(allApplictions, serivceConfigured);
                }

                _serviceData.Save();
            }
            catch (Exception ex)
            {
                EvleviaLogger.Instance.Error("An error occur while trying to load the customized applications");
                EvleviaLogger.Instance.Error(ex);
            }
        }

        private void ReloadSignedApps(Dictionary<string, List<ApplicationModelBase>> allApplications, bool isConfigured)
        {
            foreach (var kpp in allApplications)
            {
                try
                {
                    // The IntelDictionaryKey list is copied whole, but once the service is
                    // configured an existing stored copy is kept.
                    if (kpp.Key.Equals(IntelDictionaryKey, StringComparison.InvariantCultureIgnoreCase))
                    {
                        if (!isConfigured || !((Dictionary<string, string>)_carouselApplicationsData.AllLocalizedApplications).ContainsKey(IntelDictionaryKey))
                        {
                            _carouselApplicationsData.AllLocalizedApplications.AddOrSet(kpp.Key, StringSerializer.SerializeObject(kpp.Value));
                        }
                        continue;
                    }
                    // ToList fixes both subsets once, so the Any inside RemoveAll below doesn't
                    // re-filter kpp.Value per stored app.
                    IEnumerable<ApplicationModelBase> newSignedApplications = kpp.Value.Where(app => app.IsSigned).ToList();
                    IEnumerable<ApplicationModelBase> newUnsignedApplications = kpp.Value.Where(app => !app.IsSigned).ToList();

                    // A language not yet stored receives only its signed apps.
                    if (((Dictionary<string, string>)_carouselApplicationsData.AllLocalizedApplications).ContainsKey(kpp.Key))
                    {
                        var savedApps = StringSerializer.DeserializeObject(((Dictionary<string, string>)_carouselApplicationsData.AllLocalizedApplications)[kpp.Key], typeof(List<ApplicationModelBase>)) as List<ApplicationModelBase> ?? new List<ApplicationModelBase>();
                        // Stored [S1, U1, U2] with source [S2, U1, U3] becomes [U1, S2]: U1 stays
                        // because its Guid is still offered, U2 goes, S1 is replaced by the
                        // source's signed apps and U3 is not added.
                        savedApps.RemoveAll(savedApp => !savedApp.IsSigned
                                                           && !newUnsignedApplications.Any(newApp => savedApp.Guid == newApp.Guid));
                        savedApps.RemoveAll(app => app.IsSigned);
                        savedApps.AddRange(newSignedApplications);
                        ((Dictionary<string, string>)_carouselApplicationsData.AllLocalizedApplications)[kpp.Key] = StringSerializer.SerializeObject(savedApps);
                    }
                    else
                    {
                        ((Dictionary<string, string>)_carouselApplicationsData.AllLocalizedApplications).Add(kpp.Key, StringSerializer.SerializeObject(newSignedApplications));
                    }
                }
                catch (Exception ex)
                {
                    // A failure in one language is logged and the loop continues with the next.
                    EvleviaLogger.Instance.Error(ex);
                }
            }
        }

        private void LoadAllApps(Dictionary<string, List<ApplicationModelBase>> allApplications)
        {
            // Starting from an empty case-insensitive dictionary drops languages absent from the
            // source and stores unsigned apps too.
            _carouselApplicationsData.SetNewCarouselData(new XmlSerializableDictionary<string, string>(StringComparer.InvariantCultureIgnoreCase));
            foreach (var kpp in allApplications)
            {
                try
                {
                    ((Dictionary<string, string>)_carouselApplicationsData.AllLocalizedApplications).Add(kpp.Key, StringSerializer.SerializeObject(kpp.Value));
                }
                catch (Exception ex)
                {
                    // Add throws when two source keys differ only by case; that language is logged
                    // and skipped, keeping the first one added.
                    EvleviaLogger.Instance.Error(ex);
                }
            }
        }


        /// <summary>
        /// Static cache shared by all instances, built on the first read and not rebuilt
        /// afterwards.
        /// </summary>
        private static Dictionary<string, List<ApplicationModelBase>> _allLocalizedApps = null;
        private static Dictionary<string, List<ApplicationModelBase>> AllLocalizedApps
        {
            get
            {
                if (_allLocalizedApps != null)
                    return _allLocalizedApps;

                _allLocalizedApps = new Dictionary<string, List<ApplicationModelBase>>();
                var uiAllApplicationsData = new UiAllApplicationsData();
                
                // NonIntelAppsDictionary is read statically, while IntelApps comes from the new
                // instance.
                var nonIntelApps = UiAllApplicationsData.NonIntelAppsDictionary;
                foreach (var app in nonIntelApps)
                {
                    _allLocalizedApps.Add(app.Key, app.Value);
                }

                var apps = uiAllApplicationsData.IntelApps;
                // Add throws if NonIntelAppsDictionary already uses this key.
                _allLocalizedApps.Add(IntelDictionaryKey, apps);

                return _allLocalizedApps;
            }
        }
    }
}
