/*
 * The product's shortcuts under its current (customized) name: the Start-menu one, which also
 * carries the application id that toasts are shown under, and the one on the public desktop.
 */
using System;
using System.IO;
using Intel.EVLEVIA.Common.Configuration;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.UI.ConfigurationWizard.Internal
{
    public static class ShortcutsManager
    {
        /// <summary>
        /// Makes the missing shortcuts; false when that fails.
        /// </summary>
        public static bool CreateShortcuts()
        {
            try
            {
                EvleviaShortcutHelper.CreateTile();
                EvleviaShortcutHelper.AddAppIdToShortcut();

                var link = EvleviaShortcutHelper.GetEvleviaStartMenuLink();
                var desktopShortcut = Path.Combine(WindowsUtils.GetPublicDesktopDirectory(), link.appStartMenuFileName);
                if (!File.Exists(desktopShortcut))
                {
                    WindowsUtils.CreateStartMenuShortcut(link.appExeFileName, desktopShortcut, link.appDesktopIconFileName);
                }
                return true;
            }
            catch (Exception ex)
            {
                EvleviaLogger.Instance.Error(ex, "Failed to create the shortcuts");
                return false;
            }
        }
    }
}
