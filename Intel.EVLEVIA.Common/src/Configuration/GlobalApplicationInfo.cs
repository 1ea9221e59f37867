/*
 * Central static store for application-wide settings. It lazily loads and caches the UI settings,
 * the default (non-localized) UI settings and the hybrid settings. From them it derives display
 * names, with "(r)"/"(R)" turned into "®", and it also serves logos, notification settings, data
 * paths and fixed identifiers. Each cached load uses a double-checked lock on SynchRoot. The
 * corruption flags are written only as a side effect of those loads. ResetData reloads the hybrid
 * data and clears the UI cache, so the next read goes back to the file.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;
using Intel.EVLEVIA.Utils;


namespace Intel.EVLEVIA.Common.Configuration
{
    public static class GlobalApplicationInfo
    {
        #region --- Members ---

        /// <summary>
        /// Cached settings objects. They are volatile so that the unlocked null checks in the
        /// double-checked loads see a reference published by another thread.
        /// </summary>
        private static volatile UiSettingsData _uiSettingsData;
        private static volatile HybridSettingsData _hybridSettingsData;
        private static volatile UiSettingsData _defaultUiSettingsData;
        /// <summary>
        /// _corrupted is written only by the UISettingsData load, and _defaultCorrupted only by the
        /// NonLocalizedProductName load. Until then both read as false.
        /// </summary>
        private static bool _corrupted;
        private static bool _defaultCorrupted;
        /// <summary>
        /// Guarded by SynchRoot in its property, like _updateAvailable below.
        /// </summary>
        private static bool _unRecoverableErrorFound;
        /// <summary>
        /// Set once any UI settings load has finished. ResetData clears _uiSettingsData but does
        /// not touch this flag.
        /// </summary>
        private static bool _corruptedRetrieved;
        private static bool _updateAvailable;

        /// <summary>
        /// Filled on the first read of CustomLogoLeft/CustomLogoRight. This class never clears
        /// them, so later changes to the settings files do not change a logo already built.
        /// </summary>
        private static BitmapImage _customLogoLeft;
        private static BitmapImage _customLogoRight;

        #endregion

        #region --- Properties ---

        public static BackgroundColorTheme BackgroundColor
        {
            get 
            {
                // Reading this triggers the lazy UI settings load on first use.
                return UISettingsData.BackgroundColor;
            }
        }

        public static string DesktopIconOriginalString
        {
            get
            {
                // A null value from the settings becomes an empty string, so callers such as
                // GetEvleviaStartMenuLink always get a non-null icon path.
                return UISettingsData.DesktopIconOriginalString ?? string.Empty;
            }
        }

        /// <summary>
        /// Loads the UI settings from file only if it was not loaded before
        /// </summary>
        private static UiSettingsData UISettingsData
        {
            get
            {
                // Double-checked locking. The outer check skips the lock once the data is loaded.
                // The inner check stops a thread that waited on the lock from loading a second
                // time.
                if (_uiSettingsData == null)
                {
                    lock (SynchRoot)
                    {
                        if (_uiSettingsData == null)
                        {
                            // A culture-specific file is tried only when a culture with a
                            // non-empty name is set. Its path is ApplicationDataPath plus the
                            // configured UI settings file name.
                            if (LocalizedMessages.Culture != null && !StringUtils.IsNullOrEmpty(LocalizedMessages.Culture.Name))
                            {
                                _uiSettingsData = XmlFile<UiSettingsData>.LoadSpecificLocal(ApplicationDataPath + LocalizedMessages.GetMessage(NonLocalizedMessagesId.UiSettingsFilename), XmlFileSecurity.None, LocalizedMessages.Culture.Name);
                            }

                            // The culture-specific result is kept only if it has a non-blank
                            // product name. Otherwise, or when no culture is set,
                            // UiSettingsData.Load is used instead, and it reports corruption
                            // through its out parameter.
                            if (_uiSettingsData != null && !StringUtils.IsTrimmedStringNullOrEmpty(_uiSettingsData.ProductName))
                            {
                                _corrupted = (_uiSettingsData.FileLoadStatus == ConfigurationFileLoadStatus.Corrupted);
                            }
                            else
                            {
                                _uiSettingsData = UiSettingsData.Load(out _corrupted);
                            }

                            // Marks that a load has run, so UiSettingDataIsCorrupted does not
                            // start another one.
                            _corruptedRetrieved = true;
                        }
                    }
                }

                return _uiSettingsData;
            }
        }


        private static NotifierConfigurationData NotifierConfigurationData
        {
            get
            {
                // Forwards to the shared instance. The three notification properties read through
                // here.
                return NotifierConfigurationData.Instance;
            }
        }

        #endregion

        #region --- Methods ---

        /// <summary>
        /// Reloads the globally cached configuration data.
        /// NOTE: You need to call this method only if you need to abandon changes of the cached data object.
        ///       This method discards any changes done to the cached data object after its load and before its save.
        /// </summary>
        public static void ResetData()
        {
            // Hybrid data is reloaded at once, with the localized default name passed in. UI
            // settings are only cleared and reload lazily on their next read; _corrupted keeps its
            // old value until then.
            _hybridSettingsData = HybridSettingsData.Reload(LocalizedMessages.GetMessage(MessagesId.ProductNameDefaultWithSaveMark));
            _uiSettingsData = null;
        }
        #endregion

        #region --- Public Members ---

        public static string DefaultIntelProductName 
        {
            get
            {
                string modifyProdName = LocalizedMessages.GetMessage(MessagesId.IntelProductName);
                // Example: a message "Name(R) Tool" becomes "Name® Tool". Both letter cases of the
                // marker are replaced.
                return modifyProdName.Replace("(r)", "®").Replace("(R)", "®");
            }
        }

        public static string ProductName
        {
            get
            {
                string productName = LocalizedMessages.GetMessage(MessagesId.IntelProductName);

                // _corrupted is checked before UISettingsData is first read, so on the very first
                // call it is still false. The localized default is used when the flag is set, when
                // the settings are null, or when their product name is blank.
                if (!_corrupted)
                {
                    productName = (UISettingsData == null || StringUtils.IsTrimmedStringNullOrEmpty(UISettingsData.ProductName))
                                      ? LocalizedMessages.GetMessage(MessagesId.IntelProductName)
                                      : UISettingsData.ProductName;
                }
                return productName.Replace("(r)", "®").Replace("(R)", "®");
            }
        }

        public static string NonLocalizedProductName
        {
            get
            {
                // Loads the default settings once, under the same lock as the other cached loads.
                // LoadDefault is a static switch on XmlFile<UiSettingsData>. It is turned on only
                // around this Load call and turned off right after, so later loads read the normal
                // file.
                if (_defaultUiSettingsData == null)
                {
                    lock (SynchRoot)
                    {
                        if (_defaultUiSettingsData == null)
                        {
                            XmlFile<UiSettingsData>.LoadDefault = true;
                            _defaultUiSettingsData = UiSettingsData.Load(out _defaultCorrupted);
                            XmlFile<UiSettingsData>.LoadDefault = false;
                        }
                    }
                }
                // Same fallback rule as ProductName, but it uses the unlocalized message and the
                // default settings file.
                string productName = LocalizedMessages.GetUnlocalizedMessage(MessagesId.IntelProductName);

                if (!_defaultCorrupted)
                {
                    productName = (_defaultUiSettingsData == null || StringUtils.IsTrimmedStringNullOrEmpty(_defaultUiSettingsData.ProductName))
                                      ? LocalizedMessages.GetUnlocalizedMessage(MessagesId.IntelProductName)
                                      : _defaultUiSettingsData.ProductName;
                }
                return productName.Replace("(r)", "®").Replace("(R)", "®");
            }
        }

        public static bool UiSettingDataIsCorrupted
        {
            get
            {
                // Forces the lazy load if none has run yet, because _corrupted only means
                // something after a load.
                if (_uiSettingsData == null && !_corruptedRetrieved)
                {
                    // Loading the settings records whether they are corrupted.
                    _uiSettingsData = UISettingsData;
                }

                return _corrupted;
            }
        }


       

        public static string PcHealthAppName
        {
            get
            {
                // Lazily loads the hybrid data with the same double-checked lock. The default
                // product name is passed in as the fallback.
                if (_hybridSettingsData == null)
                {
                    lock (SynchRoot)
                    {
                        if (_hybridSettingsData == null)
                        {
                            _hybridSettingsData = HybridSettingsData.LoadDefaultWelcomeWindowEmpty(LocalizedMessages.GetMessage(MessagesId.ProductNameDefaultWithSaveMark));
                        }
                    }
                }

                // The hybrid name gets the "®" substitution. The localized fallback is returned as
                // the message has it.
                string pcHealthAppName = _hybridSettingsData != null && !string.IsNullOrEmpty(_hybridSettingsData.PcHealthHybridName) ? 
                    _hybridSettingsData.PcHealthHybridName.Replace("(r)", "®").Replace("(R)", "®") : 
                    LocalizedMessages.GetMessage(MessagesId.ProductNameDefaultWithSaveMark);

                // Names longer than 100 characters are cut to 97 characters plus "...". Example:
                // 120 characters gives 97 + 3 = 100.
                if (pcHealthAppName.Length > 100)
                {
                    pcHealthAppName = pcHealthAppName.Substring(0, 97) + "...";
                }
                return pcHealthAppName;

            }
        }

      

        public static bool UnRecoverableErrorFound
        {
            // Both flag properties read and write under SynchRoot.
            get { lock (SynchRoot) { return _unRecoverableErrorFound; } }
            set { lock (SynchRoot) { _unRecoverableErrorFound = value; } }
        }

        public static bool UpdateAvailable
        {
            get { lock (SynchRoot) { return _updateAvailable; } }
            set { lock (SynchRoot) { _updateAvailable = value; } }
        }

        public static BitmapImage CustomLogoLeft
        {
            get
            {
                // Built only on the first read, with no lock. The bundled logo is the default. The
                // white variant is picked only when the hybrid settings define no background color
                // and the UI settings loaded intact with the dark theme.
                if (_customLogoLeft == null)
                {
                    string logoPath = "/IntelSmallBusinessAdvantage;component/Views/Images/intel-logo.png";
                    bool corrupted;
                    // Loads the settings file directly instead of using the cached UISettingsData,
                    // so this corrupted result is separate from _corrupted.
                    var uiData = UiSettingsData.Load(out corrupted);

                    var hybridSettings = HybridCommonSettingData.Load();
                    if (!hybridSettings.BackgroundColorExists)
                    {
                        if (!corrupted && uiData.BackgroundColor == BackgroundColorTheme.Dark)
                        {
                            logoPath = "/IntelSmallBusinessAdvantage;component/Views/Images/intel_logo_wht.png";
                        }
                    }
                    // A logo from the UI settings is used unless the file was corrupted or holds
                    // no logo.
                    _customLogoLeft = (corrupted || uiData.OemLogo == null)
                                          ? new BitmapImage(new Uri(logoPath, UriKind.Relative))
                                          : uiData.OemLogo;
                }

                return _customLogoLeft;
            }
        }

        public static bool LeftLogoExists
        {
            get
            {
                bool corrupted;
                var uiSettingsData = UiSettingsData.Load(out corrupted);
                // True when reseller data exists and is non-empty. It is also true when the UI
                // settings loaded intact from a file that was neither newly created nor deleted.
                // Both files are re-read on each call, nothing is cached.
                return
                    (ResellerUiSettingsData.Exists() && ResellerUiSettingsData.Load() != null && !ResellerUiSettingsData.Load().IsEmpty) ||
                    ((!corrupted && uiSettingsData != null && uiSettingsData.FileLoadStatus != ConfigurationFileLoadStatus.NewFileCreated &&
                       uiSettingsData.FileLoadStatus != ConfigurationFileLoadStatus.Deleted));
            }
        }

        public static BitmapImage CustomLogoRight
        {
            get
            {
                // Chooses the fallback image by the same rule as CustomLogoLeft.
                if (_customLogoRight == null)
                {
                    string logoPath = "/IntelSmallBusinessAdvantage;component/Views/Images/intel-logo.png";
                    bool corrupted;
                    var uiData = UiSettingsData.Load(out corrupted);

                    var hybridSettings = HybridCommonSettingData.Load();
                    if (!hybridSettings.BackgroundColorExists)
                    {
                        if (!corrupted && uiData.BackgroundColor == BackgroundColorTheme.Dark)
                        {
                            logoPath = "/IntelSmallBusinessAdvantage;component/Views/Images/intel_logo_wht.png";
                        }
                    }
                    // Reseller settings that exist and are non-empty take priority over the UI
                    // settings' reseller logo. If they hold no logo, the bundled image is used.
                    if (ResellerUiSettingsData.Exists() && ResellerUiSettingsData.Load() != null && !ResellerUiSettingsData.Load().IsEmpty)
                    {
                        _customLogoRight = ResellerUiSettingsData.Load().ResellerLogo ?? new BitmapImage(new Uri(logoPath, UriKind.Relative));
                    }
                    else
                    {
                        // Without reseller data, the UI settings' reseller logo is used unless the
                        // file was corrupted or holds none.
                        _customLogoRight = (corrupted || uiData.ResellerLogo == null)
                                      ? new BitmapImage(new Uri(logoPath, UriKind.Relative))
                                      : uiData.ResellerLogo;

                    }
                }

                return _customLogoRight;
            }
        }

        public static int DelayBeforeFirstNotificationInDays
        {
            get { return NotifierConfigurationData.DelayBeforeFirstNotificationInDays; }
        }

        public static int NotificationsNumber
        {
            get { return NotifierConfigurationData.NotificationsNumber; }
        }

        public static short IntervalBetweenNotificationsInDays
        {
            get { return NotifierConfigurationData.IntervalBetweenNotificationsInDays; }
        }

        public static bool IsEvleviaCustomized
        {
            get
            {
                // True only when ProductName, normalized by ToLowerReplaceCopyrights, differs from
                // the default product name in every supported language. With an empty language
                // list, All returns true.
                return LocalizationHelper.SupportedLanguages.Select(
                    lang => LocalizedMessages.GetMessage(MessagesId.IntelProductName, new CultureInfo(lang)))
                                                     .All(intelDefProdName => StringUtils.ToLowerReplaceCopyrights(ProductName)
                                                                            != StringUtils.ToLowerReplaceCopyrights(intelDefProdName));
            }
        }

        public static bool DontRemindOnDriverUpdate
        {
            get
            {
                var value = AllUsersGuiData.Instance.DontRemindOnDriverUpdateNeeded;
                // A missing stored value is read as false.
                return value.HasValue
                           ? AllUsersGuiData.Instance.DontRemindOnDriverUpdateNeeded.Value
                           : false;
            }
            set
            {
                // The setter persists at once, so each assignment writes the shared GUI data to
                // storage.
                AllUsersGuiData.Instance.DontRemindOnDriverUpdateNeeded = value;
                AllUsersGuiData.Instance.Save();

            }
        }
        #endregion

        /// <summary>
        /// Lock for every cached load and both flag properties. The lazy getters read it only after
        /// type initialization has finished, so its place below them does not matter.
        /// </summary>
        private static readonly object SynchRoot = new object();

        /// <summary>
        /// Separator-wrapped application and UI directory names, such as "\A\B\" where A and B come
        /// from non-localized messages. Static initializers run top to bottom, so the path fields
        /// below that use it must stay after it.
        /// </summary>
        public static readonly string DataPathSuffix = Path.DirectorySeparatorChar +
                                                               LocalizedMessages.GetMessage(
                                                                   NonLocalizedMessagesId.ApplicationDirName) +
                                                               Path.DirectorySeparatorChar +
                                                               LocalizedMessages.GetMessage(
                                                                   NonLocalizedMessagesId.ApplicationUiDirName) +
                                                               Path.DirectorySeparatorChar;

        /// <summary>
        /// DataPathSuffix with the GUI directory name and a trailing separator appended.
        /// </summary>
        private static readonly string GuiDataPathSuffix = Path.DirectorySeparatorChar +
                                                               LocalizedMessages.GetMessage(
                                                                   NonLocalizedMessagesId.ApplicationDirName) +
                                                               Path.DirectorySeparatorChar +
                                                               LocalizedMessages.GetMessage(
                                                                   NonLocalizedMessagesId.ApplicationUiDirName) +
                                                               Path.DirectorySeparatorChar +
                                                               LocalizedMessages.GetMessage(
                                                                   NonLocalizedMessagesId.ApplicationUiGuiDirName) +
                                                               Path.DirectorySeparatorChar;

        // EVLEVIA CommonApplicationData data path (~/ProgramData/Intel/IntelSmallBusinessAdvantage/[IntelSmallBusinessAdvantage/])
        //         => saved concurrently for all users

        public static string ApplicationDataPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + DataPathSuffix;

        /// <summary>
        /// Common application data folder plus the GUI suffix, ending in a separator.
        /// </summary>
        public static readonly string ApplicationGuiDataPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + GuiDataPathSuffix;

        // EVLEVIA LocalApplicationData GUI data path (~/Users/[User]/AppData/Local/VirtualStore/ProgramData/Intel/IntelSmallBusinessAdvantage/IntelSmallBusinessAdvantage/Gui/)
        //         => executing separately for each user [virtual store stores the user sid]   

        public static readonly string LocalApplicationGuiDataPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\VirtualStore\ProgramData" + GuiDataPathSuffix;

        // EVLEVIA LocalApplicationData data path (~/Users/[User]/AppData/Local/Intel/IntelSmallBusinessAdvantage/[IntelSmallBusinessAdvantage/])
        //        =>  saved concurrently for all users

        public static readonly string LocalApplicationDataPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + DataPathSuffix;

        /// <summary>
        /// CreateTile looks for an existing shortcut to this executable before creating one.
        /// </summary>
        public static readonly string EvleviaExecutableName = "IntelSmallBusinessAdvantage.exe";

        /// <summary>
        /// Fixed identifiers exposed for other code. This class does not read any of them itself.
        /// </summary>
        public static readonly Guid EvleviaUiGuid = new Guid("0DC6E7AD-35DF-4D5D-9B33-D232CF0059CF");

        public static readonly Guid WirelessDisplayGuid = new Guid("A5EDBA7E-7F2C-4169-A028-175335596974");

        public static readonly Guid SmartConnectGuid = new Guid("979d0512-125d-4f14-9f70-ac70fb177319");

        public static readonly Guid ConnectCenterGuid = new Guid("f2be0ebb-5c02-46e1-99cb-2831ece505a9");

        public static readonly Guid EnergySaverGuid = new Guid("25C328EC-F10E-4150-A5C5-F6B6F64F872B");

        public static readonly Guid PcHealthGuid = new Guid("83C788DF-1876-4F68-8F9F-8E8433C45BDB");

        public static readonly Guid SwMonitorGuid = new Guid("7838EFC4-F8E4-47EF-A6E6-7F0E76605CDD");

        public static readonly Guid UsbBlockerGuid = new Guid("454489D4-58CC-4D6A-8FF9-AD99F94CEF98");

        public static readonly Guid RemoteUsbUnblockGuid = new Guid("1938680F-2F9E-4847-B0C6-56EE39173DF4");

        public static readonly Guid BackupRecoverGuid = new Guid("CF25AB67-B151-4AE6-A9CB-9AB90A1195A5");

        public static readonly Guid MailSettingsGuid = new Guid("c95ccef5-d275-42ed-aec3-a0fd1ef90953");

        public static readonly Guid EvleviaCredentialsGuid = new Guid("af0e99d3-8cff-4c72-adcd-25db4d4fea23");

        public static readonly Guid CcfDataGuid = new Guid("617720e6-1da3-44ba-9ad4-ff0f1f877e18");

        public static readonly Guid SwMonitorMsSecurityEssentialsGuid = new Guid("3118F593-DA3A-4289-8A64-F325B6BEA14F");

        public static readonly Guid SwMonitorSymantecNorton360Guid = new Guid("2925B93A-76B9-4181-83F0-60C194277830");

        public static readonly Guid SwMonitorKingsoftAntivirusGuid = new Guid("EBB0ADDC-9CDB-46EF-8CCB-1FF16BDE3C85");

        public static readonly Guid SwMonitorKingsoft2013AntivirusGuid = new Guid("542a17c1-27d7-44a7-a698-ea3f5b66895b");

        public static readonly Guid SwMonitorTrendSecurityGuid = new Guid("694F43D4-4C48-45B6-B275-4B32E1A0A6E9");

        public static readonly Guid SwMonitorKasperskyAntivirusGuid = new Guid("71CF39A1-118E-427F-96B8-74715DF880C3");

        public static readonly Guid SwMonitorKasperskyAntivirusGuid2012 = new Guid("4CD895BB-901A-4069-A127-67935DC41C50");

        public static readonly Guid SwMonitorMcAfeeSecurityGuid = new Guid("E4FC6A63-9E0C-4C0C-BE52-756474963610");

        public static readonly Guid SwMonitorNortonInternetSecurityGuid = new Guid("8156B05A-6B9C-4F5C-AAAD-41C2B783BAAE");

        public static readonly Guid SwMonitorTrendMicroTitaniumInternetSecurityGuid = new Guid("8451A537-1EEA-4E22-82BB-C8367C3B9E9B");

        public static readonly Guid SwMonitorMcafeeVirusScanPlusMcSvhostGuid = new Guid("F365E883-61E8-4B3A-B8F3-055A5965EB1F");

        public static readonly Guid SwMonitorMcafeeVirusScanPlusMcShieldGuid = new Guid("2C100FF5-FEA2-49AB-B42A-C3F04DE7737F");
 
        public static readonly Guid SwMonitorMcAfeeInternetSecurityMcshieldGuid = new Guid("AFC0FBA8-5C5C-476D-8739-261964B939DC");

        public static readonly Guid SwMonitorMcAfeeInternetSecurityMcsvhostGuid = new Guid("3D5137DB-804F-4373-BF28-011F422A0053");

        public static readonly Guid SoftwareMonitor_McAfee_LiveSafe_Internet_SecurityMcshieldGuid = new Guid("04b0cffe-b377-48a9-9bc5-3a337679f8f8");

        public static readonly Guid SoftwareMonitor_McAfee_LiveSafe_Internet_SecurityMcsvhostGuid = new Guid("02a5992c-1b53-47b2-afb8-e5ccf427bb02");

        public static readonly Guid SwMonitorMcAfeeSaaSEndpointProtectionGuid = new Guid("EB981335-C98D-4EEF-A301-56718E8A0BBF");

        public static readonly Guid SwMonitorFileHistoryGuid = new Guid("EB981335-C98D-4EEF-A301-56718E8A0BBE");

        public static readonly Guid SwMonitorWindowsDefenderGuid = new Guid("9E4A0D34-1773-45FA-A61D-32CD6509D5D4");

        public static readonly Guid PcHealthWindowsUpdateGuid = new Guid("64AC45DE-F95E-426E-B958-6B5BCF7C47BA");

        public static readonly Guid PcHealthWindowsMaintenanceGuid = new Guid("64AC45DE-F95E-426E-B958-6B5BCF7C47BB");

        public static readonly Guid PcHealthDiskDefragmentationGuid = new Guid("95EACB21-9B94-435B-8C2A-1F21342BB79C");

        public static readonly Guid PcHealthDeleteTemporaryInternetFilesGuid = new Guid("9DD3C479-9CBC-4332-A5D2-CDC271A5133E");

        public static readonly Guid PcHealthDeleteCookiesGuid = new Guid("0DB3AB8C-5634-4161-A42D-8EC7125FF5ED");

        public static readonly Guid IntelAppUpGuid = new Guid("782a870a-2979-4ffd-b5fc-5cfdc0744e3e");

        public static readonly Guid IntelAntiTheftGuid = new Guid("052B75F5-7EE3-481A-A0AD-377A278FB881");

        public static readonly Guid OemAppUpGuid = new Guid("e301235b-e8c1-439c-bd01-1be57115046a");

        public static readonly Guid ResellerAppUpGuid = new Guid("6c2051d1-aa02-46f1-a731-5b61454a570e");

        /// <summary>
        /// Public mutable flag, false by default. This class does not read it.
        /// </summary>
        public static bool IsKlingonLang = false;


        /// <summary>
        /// Public, mutable list of version strings. This class does not read it.
        /// </summary>
        public static List<string> validVersions = new List<string>()
                                                       {                          
                                                           "1.0",
                                                           "1.1",
                                                           "2.0",                                                         
                                                           "2.1",                                                          
                                                           "2.2",                                                          
                                                           "3.0",                                                                     
                                                           "3.1",
                                                           "3.2"
                                                       };
    }
}
