/*
 * Tells the code which platform it runs on and which optional features that platform has. Both
 * come from the configuration file of the program: "Platform" holds one of the names in Platform
 * (UNSPECIFIED when absent) and "PlatformFeatures" a comma-separated list of PlatformFeature
 * names. "TabletTesting" set to true makes the tablet checks pass on any machine for testing.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;

namespace Intel.EVLEVIA.Utils
{
    public class PlatformFeatureManager
    {
        private const string PlatformSettingName = "Platform";
        private const string FeaturesSettingName = "PlatformFeatures";
        private const string TabletTestingSettingName = "TabletTesting";

        private static readonly PlatformFeatureManager _instance = new PlatformFeatureManager();

        private readonly HashSet<PlatformFeature> _features = new HashSet<PlatformFeature>();
        private readonly bool _tabletTesting;

        private PlatformFeatureManager()
        {
            var platform = ConfigurationManager.AppSettings[PlatformSettingName];
            MyPlatform = string.IsNullOrWhiteSpace(platform) ? Platform.UNSPECIFIED : platform.Trim();

            var features = ConfigurationManager.AppSettings[FeaturesSettingName] ?? string.Empty;
            foreach (var name in features.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(name => name.Trim()))
            {
                PlatformFeature feature;
                if (Enum.TryParse(name, true, out feature))
                {
                    _features.Add(feature);
                }
                else
                {
                    EvleviaLogger.Instance.Warning("Unknown platform feature in the settings: " + name);
                }
            }

            bool.TryParse(ConfigurationManager.AppSettings[TabletTestingSettingName], out _tabletTesting);
        }

        public static PlatformFeatureManager Instance
        {
            get { return _instance; }
        }

        public string MyPlatform { get; private set; }

        public bool HasFeature(PlatformFeature feature)
        {
            return _features.Contains(feature);
        }

        public bool TabletTesting()
        {
            return _tabletTesting;
        }
    }
}
