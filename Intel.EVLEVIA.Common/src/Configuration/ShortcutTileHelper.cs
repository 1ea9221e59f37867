/*
 * Creates, retargets and removes the application's Start menu shortcut (tile), and retargets its
 * desktop shortcut. GetEvleviaStartMenuLink builds the folder and .lnk name from
 * GlobalApplicationInfo.ProductName. A customized name gets its own top-level folder, while the
 * default name goes into a fixed vendor subfolder. CreateTile, ChangeDesktopAndStartMenuTarget and
 * AddAppIdToShortcut all build their paths from that result. Every file-system name writes "®" as
 * "(R)".
 */
using System;
using System.IO;
using Intel.EVLEVIA.Utils;
using Intel.EVLEVIA.Common.Configuration;


namespace Intel.EVLEVIA.Common.Configuration
{
    public static class EvleviaShortcutHelper
    {
        public static bool EvleviaStartupLinkExists()
        {
            string productName = LocalizedMessages.GetMessage(MessagesId.IntelProductName);
            // The folder is built from the default localized name, not the customized one, so it
            // matches the default-name layout from GetEvleviaStartMenuLink.
            string linkDirName = Path.Combine(WindowsUtils.GetPublicStartDirectory(), @"Intel\" + productName.Replace("®", "(R)"));

            return Directory.Exists(linkDirName);
        }

        public static LinkFileInfo GetEvleviaStartMenuLink()
        {
            // The executable path is fixed under Program Files. The icon path comes from the UI
            // settings and is empty if unset.
            var linkFileInfo = new LinkFileInfo
                {
                    appExeFileName          = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), @"Intel\Intel(R) Small Business Advantage\UI\IntelSmallBusinessAdvantage.exe"),
                    appDesktopIconFileName  = GlobalApplicationInfo.DesktopIconOriginalString,
                };                  
           
            string productName          = GlobalApplicationInfo.ProductName;            
            string defIntelProductName  = LocalizedMessages.GetMessage(MessagesId.IntelProductName);                        

            // Both names are normalized first, so differences in case or in "(R)" versus "®" alone
            // do not count as customization.
            if (StringUtils.ToLowerReplaceCopyrights(productName) != StringUtils.ToLowerReplaceCopyrights(defIntelProductName))
            {
                linkFileInfo.appStartMenuDirName  = productName.Replace("®","(R)");
                // Example: the customized name "Acme" gives the folder "Acme" and the file "Acme
                // <link name>.lnk".
                linkFileInfo.appStartMenuFileName = (productName + " " + LocalizedMessages.GetMessage(MessagesId.ApplicationLinkIconName) + ".lnk").Replace("®","(R)");                
            }
            else
            {
                linkFileInfo.appStartMenuDirName  = @"Intel\" + defIntelProductName.Replace("®","(R)");                                    
                // The file name has no link-name suffix here, unlike in the customized branch.
                linkFileInfo.appStartMenuFileName = productName.Replace("®", "(R)") + ".lnk";     
            }          
                        
            return linkFileInfo;
        }

        public static void CreateTile()
        {
            LinkFileInfo linkFileInfo = GetEvleviaStartMenuLink();           
            CreateTile(linkFileInfo);
        }

        public static void CreateTile(string appExeFileName, string appStartMenuDirName, string appStartMenuFileName, string appDesktopIconFileName)
        {            
            // Packs the separate strings into a LinkFileInfo and uses the same creation rules.
            CreateTile(new LinkFileInfo
            {               
                appDesktopIconFileName  = appDesktopIconFileName,    
                appExeFileName          = appExeFileName,                              
                appStartMenuDirName     = appStartMenuDirName,               
                appStartMenuFileName    = appStartMenuFileName
            });
        }
        
        public static void CreateTile(LinkFileInfo linkFileInfo)
        {
            string publicStartDir   = WindowsUtils.GetPublicStartDirectory();            
            var publicstartInfo     = new DirectoryInfo(publicStartDir);

            //check is EVLEVIA.exe has start menu shortcut
            if (WindowsUtils.IsExecutableShorcutExist(publicStartDir, GlobalApplicationInfo.EvleviaExecutableName))
            {
                // Any existing shortcut to the executable in the public Start directory stops
                // creation, whatever folder it sits in.
                return;
            }

            // The public Start directory string is joined to the folder name with no separator
            // added. A missing folder is created relative to that directory.
            if (!Directory.Exists(publicStartDir + linkFileInfo.appStartMenuDirName))
            {
                publicstartInfo.CreateSubdirectory(linkFileInfo.appStartMenuDirName);			    
            }

            string shortcutFilename = publicStartDir + linkFileInfo.appStartMenuDirName + @"\" + linkFileInfo.appStartMenuFileName;	

            if (!File.Exists(shortcutFilename) 
                && !File.Exists(StringUtils.ToLowerReplaceCopyrights(shortcutFilename))
                && !File.Exists(StringUtils.ToLowerReplaceWithCopyrights(shortcutFilename)))
            {
                WindowsUtils.CreateStartMenuShortcut(linkFileInfo.appExeFileName, shortcutFilename, linkFileInfo.appDesktopIconFileName);
            }
        }

        public static void ChangeDesktopAndStartMenuTarget()
        {
            // Both shortcuts are retargeted from the same computed link info. The desktop path
            // reuses the Start menu file name.
            LinkFileInfo linkInfo = GetEvleviaStartMenuLink();
            ChangeStartLinkTarget(linkInfo);
            ChangeDesktopLinkTarget(linkInfo);
        }

        private static void ChangeDesktopLinkTarget(LinkFileInfo linkInfo)
        {
            // Failures are logged as warnings and not rethrown, so the Start menu step in
            // ChangeDesktopAndStartMenuTarget still finishes.
            try
            {
                string pathToShortcut = Path.Combine(WindowsUtils.GetPublicDesktopDirectory(), linkInfo.appStartMenuFileName);
                WindowsUtils.Change32BitTo64BitShortcutLocation(pathToShortcut);
            }
            catch (Exception ex)
            {
                EvleviaLogger.Instance.Warning(ex);
                EvleviaLogger.Instance.Warning("Failed to change the target path of the desktop shortcut");
            }
        }

        public static void ChangeStartLinkTarget(LinkFileInfo linkFileInfo)
        {            
            // Errors are logged and swallowed, so the desktop shortcut is still processed
            // afterward.
            try
            {
                string pathToShortcut = WindowsUtils.GetPublicStartDirectory() + linkFileInfo.appStartMenuDirName + @"\" + linkFileInfo.appStartMenuFileName;
                WindowsUtils.Change32BitTo64BitShortcutLocation(pathToShortcut);
            }
            catch (Exception ex)
            {
                EvleviaLogger.Instance.Warning(ex);
                EvleviaLogger.Instance.Warning("Failed to change the target path of the desktop shortcut");
            }
        }

        public static void RemoveTile()
        {
            try
            {
                string productName = LocalizedMessages.GetMessage(MessagesId.IntelProductName);
                // Uses the same default-name folder as EvleviaStartupLinkExists, but the file name
                // comes from the current ProductName.
                var tilePath = Path.Combine(WindowsUtils.GetPublicStartDirectory(), @"Intel\" + productName.Replace("®", "(R)"));

                var tileDirectory = new DirectoryInfo(tilePath);
                var tileShortcutPath = String.Concat(tileDirectory, "\\", GlobalApplicationInfo.ProductName.Replace("®", "(R)"), ".lnk");
                try
                {
                    FileSystemAccessControl.ClearFileAcls(tileShortcutPath);
                }
                // Ignore errors, will attempt to remove file regardless
                catch (Exception) {}
              
                // Deletion is skipped when the file is absent. Any other error goes to the outer
                // catch and is logged.
                if (File.Exists(tileShortcutPath))
                {
                    File.Delete(tileShortcutPath);                    
                }
            }
            catch (Exception ex)
            {
                EvleviaLogger.Instance.Error(ex,"failed to remove the Windows 8 tile.");
            }
        }

        public static void AddAppIdToShortcut()
        {
            try
            {
                LinkFileInfo fileInfo   = GetEvleviaStartMenuLink();                           
                string startAppFolder1  = Path.Combine(WindowsUtils.GetPublicStartDirectory(), fileInfo.appStartMenuDirName);                
                string shortcutLnk      = startAppFolder1+ "\\" + fileInfo.appStartMenuFileName;                
                // A fixed application ID written into the Start menu shortcut built by
                // GetEvleviaStartMenuLink.
                string appID            = "Intel.EVLEVIA";
                
                EvleviaLogger.Instance.Verbose(String.Format("shortcutLnk:'{0}' ",shortcutLnk));
                EvleviaLogger.Instance.Verbose(String.Format("appID: '{0}' ",appID));

                WindowsUtils.AddAppIdToShortcut(shortcutLnk, appID);
            }
            catch (Exception ex)
            {
                EvleviaLogger.Instance.Error(ex,"failed to add App ID to shortcat link.");
            }
        }
    }

    /// <summary>
    /// Mutable holder for shortcut data. appStartMenuDirName is relative to the public Start
    /// directory.
    /// </summary>
    public class LinkFileInfo
    {
        public string  appExeFileName;
        public string  appStartMenuDirName;
        public string  appStartMenuFileName;
        public string  appDesktopIconFileName;
    }


}
