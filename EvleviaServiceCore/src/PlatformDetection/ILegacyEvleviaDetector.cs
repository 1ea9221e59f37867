/*
 * Reports whether a legacy install exists and where it lives, as one AppInfo value.
 */
namespace EvleviaServiceCore.PlatformDetection
{
    public struct AppInfo
    {
        public bool   IsAppInstalled;
        public string AppInstallDirectory;
        public string AppPath;
    }

    public interface ILegacyEvleviaDetector
    {
        AppInfo GetLegacyEvleviaAppInfo();
    }
}
