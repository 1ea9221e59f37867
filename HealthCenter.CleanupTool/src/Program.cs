/*
 * Deletes cached internet files and cookies on the machine, chosen by a one- or two-letter code in
 * the first command-line argument. For the folder modes, Main calls CleanInternetTemporaryFiles,
 * which pairs each WMI Win32_UserProfile entry with its HKEY_USERS hive to find that profile's
 * Cache or Cookies shell folder. DeleteAction then empties that folder and, when the alsoFireFox
 * flag is set, searches further profile folders through FindFolderAndDelete. The entry modes
 * instead call DeleteCachEntries, which walks the WinINet URL cache through the declarations in
 * NativeMethods. All file deletion funnels into DeleteFolderContent, which swallows per-item
 * errors so one locked file does not stop the sweep.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Management;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using Intel.EVLEVIA.Utils;
using Microsoft.Win32;

namespace HealthCenter.CleanupTool
{
    /// <summary>
    /// Holds only static members; all state is passed through parameters and locals rather than
    /// fields.
    /// </summary>
    internal class Program
    {
        /// <summary>
        /// Returns 1 when no argument is given. "T" and any unknown code clean temporary-file
        /// folders, and "C" cleans cookie folders; both then return 0 when no process named FireFox
        /// was found, and 0x0F18EF08 otherwise. "TE" and "CE" return the 0 or 1 from
        /// DeleteCachEntries directly.
        /// </summary>
        [STAThread]
        private static int Main(string[] args)
        {
            var fireFox = false;
            if (args != null && (0 < args.Length))
            {
                // Firefox
                var processes = Process.GetProcessesByName("FireFox");
                // fireFox is true only when no process with that name is running; it gates the
                // extra profile-folder cleanup in DeleteAction and also selects the exit code at
                // the end.
                fireFox = (0 == processes.Length);

                // The switch is case-sensitive, so "t" falls to the default branch and behaves
                // like "T".
                switch (args[0])
                {
                    case "T": // Temporary Files
                        CleanInternetTemporaryFiles(alsoFireFox: fireFox, cookies: false);
                        break;
                    case "C": // Cookies
                        CleanInternetTemporaryFiles(alsoFireFox: fireFox, cookies: true);
                        break;
                    case "TE": // Temporary Files Cache Entries
                        // Only the cache-entry modes return here; they do none of the WMI or
                        // folder work.
                        return DeleteCachEntries(cookies: false);
                    case "CE": // Cookies Cache Entries
                        return DeleteCachEntries(cookies: true);
                    default:
                        // Temporary Files
                        CleanInternetTemporaryFiles(alsoFireFox: fireFox, cookies: false);
                        break;
                }
            }
            else
            {
                return 1;
            }

            // Reached only by the folder modes; a nonzero code means the process was found running
            // and the extra folders were skipped.
            if (!fireFox)
            {
                return 0x0F18EF08;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Empties the folder but keeps the folder itself: files go first, then each subfolder is
        /// emptied recursively and removed with Delete(true). step counts nesting depth; the start
        /// folder is step 0 and a call at step 101 returns at once, so 101 levels are walked file
        /// by file and anything deeper is left only to the Delete(true) called by its parent.
        /// </summary>
        private static void DeleteFolderContent(DirectoryInfo temporeryFolder, uint step = 0)
        {
            if (temporeryFolder == null)
            {
                return;
            }

            if (!temporeryFolder.Exists)
            {
                return;
            }

            if (100 < step)
            {
                return;
            }

            // An enumeration failure, such as access denied on the folder, skips all files here
            // but still lets the subfolder pass below run.
            try
            {
                var files = temporeryFolder.GetFiles();
                foreach (FileInfo fi in files)
                {
                    try
                    {
                        // A read-only file makes Delete throw, so that flag is cleared first, with
                        // Archive along with it. Each file has its own try, so a file in use skips
                        // only that file.
                        if ((0 != (fi.Attributes & FileAttributes.ReadOnly)) || (0 != (fi.Attributes & FileAttributes.Archive)))
                        {
                            fi.Attributes = fi.Attributes & ~FileAttributes.ReadOnly & ~FileAttributes.Archive;
                        }

                        fi.Delete();
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch
            {
            }

            try
            {
                var directories = temporeryFolder.GetDirectories();
                foreach (DirectoryInfo fi in directories)
                {
                    try
                    {
                        // Emptying first clears read-only flags that Delete(true) would otherwise
                        // fail on; if the inner call throws, deletion is still attempted.
                        DeleteFolderContent(fi, step + 1);
                    }
                    catch (Exception)
                    {
                    }

                    try
                    {
                        if ((0 != (fi.Attributes & FileAttributes.ReadOnly)) || (0 != (fi.Attributes & FileAttributes.Archive)))
                        {
                            fi.Attributes = fi.Attributes & ~FileAttributes.ReadOnly & ~FileAttributes.Archive;
                        }

                        // Delete(true) removes whatever the recursive call left; any failure is
                        // ignored and the folder stays.
                        fi.Delete(true);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Searches the tree below temporeryFolder for subfolders named folderName, ignoring case,
        /// down to the same depth limit of 100 as DeleteFolderContent. A match is emptied and not
        /// searched further, while other folders are searched recursively; the matched folder
        /// itself is kept. Example: with "cache", both profiles\x\cache and profiles\x\other\cache
        /// are emptied.
        /// </summary>
        private static void FindFolderAndDelete(DirectoryInfo temporeryFolder, string folderName, uint step = 0)
        {
            if (string.IsNullOrEmpty(folderName) || (temporeryFolder == null))
            {
                return;
            }

            if (100 < step)
            {
                return;
            }

            try
            {
                var directories = temporeryFolder.GetDirectories();
                foreach (DirectoryInfo d in directories)
                {
                    if (d.Name.Equals(folderName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        DeleteFolderContent(d);
                    }
                    else
                    {
                        FindFolderAndDelete(d, folderName, step + 1);
                    }
                }
            }
            catch (Exception)
            {
            }

            // delete cookies.sqlite
            if (folderName.Equals("cookies", StringComparison.OrdinalIgnoreCase))
            {
                // Runs in every recursive call, so a cookies.sqlite file is removed at each
                // visited level, including the start folder, even when listing its subfolders
                // failed. The loop stops after the first name match.
                try
                {
                    var files = temporeryFolder.GetFiles();
                    foreach (FileInfo fi in files)
                    {
                        try
                        {
                            if (fi.Name.Equals("cookies.sqlite", StringComparison.OrdinalIgnoreCase))
                            {
                                if ((0 != (fi.Attributes & FileAttributes.ReadOnly)) || (0 != (fi.Attributes & FileAttributes.Archive)))
                                {
                                    fi.Attributes = fi.Attributes & ~FileAttributes.ReadOnly & ~FileAttributes.Archive;
                                }

                                fi.Delete();
                                break;
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Returns only the name, not the full path, of the first folder under the profile's
        /// Packages folder whose path contains the filter text, or an empty string when the
        /// Packages folder or a match is missing. userFolder must not end in a separator, since the
        /// constant starts with one. Contains is case-sensitive here, unlike the other name checks
        /// in this class.
        /// </summary>
        private static string GetSpartan_Folder_Name(string userFolder)
        {
            var spartanFolder = userFolder + windowsUserPackages_Folder;
            if (System.IO.Directory.Exists(spartanFolder))
            {
                string[] directories = System.IO.Directory.GetDirectories(spartanFolder).Where(name => name.Contains("Microsoft.MicrosoftEdge")).ToArray();
                if (directories.Length < 1)
                {
                    return "";
                }

                spartanFolder = directories[0];
                var spartan_Folder = new DirectoryInfo(spartanFolder);
                return spartan_Folder.Name;
            }

            return "";
        }

        /// <summary>
        /// Picks one folder per profile and hands it to DeleteAction. Each Win32_UserProfile entry
        /// is matched against the HKEY_USERS subkey names by SID, ignoring case. Only loaded hives
        /// appear there, so profiles of users who are not logged on fall back to the value read
        /// from the S-1-5-18 hive.
        /// </summary>
        internal static void CleanInternetTemporaryFiles(bool alsoFireFox, bool cookies)
        {
            var query = new SelectQuery("Win32_UserProfile");
            var mos = new ManagementObjectSearcher(query);
            var profiles = mos.Get();
            var names = Registry.Users.GetSubKeyNames();
            // UserShellFoldersPath begins with a backslash, so appending it to a hive name such as
            // a SID yields a valid subkey path.
            var explorerKey = Registry.Users.OpenSubKey(@"S-1-5-18" + UserShellFoldersPath);

            string userIeFolder = string.Empty;
            // The values are read with DoNotExpandEnvironmentNames so a %USERPROFILE% placeholder
            // survives. Expanding it here would give the running account's profile rather than the
            // one being cleaned; DeleteAction substitutes each profile's LocalPath instead.
            string ieFolder = string.Empty;

            // using this as the default path in case we don't find anything
            ieFolder = cookies ? (explorerKey.GetValue("Cookies", string.Empty, RegistryValueOptions.DoNotExpandEnvironmentNames) as string) : (explorerKey.GetValue("Cache", string.Empty, RegistryValueOptions.DoNotExpandEnvironmentNames) as string);
            explorerKey.Close();
            foreach (var profile in profiles)
            {
                bool deleted = false;
                // The whole hive list is scanned again for every profile, so each value may be
                // read once per profile.
                foreach (string nm in names)
                {
                    explorerKey = Registry.Users.OpenSubKey(nm + UserShellFoldersPath);
                    if (explorerKey != null)
                    {
                        userIeFolder = cookies ? (explorerKey.GetValue("Cookies", string.Empty, RegistryValueOptions.DoNotExpandEnvironmentNames) as string) : (explorerKey.GetValue("Cache", string.Empty, RegistryValueOptions.DoNotExpandEnvironmentNames) as string);
                        explorerKey.Close();
                        // A hive without the value, or with an empty one, is passed over even when
                        // its SID matches, and that profile then uses the default.
                        if (!string.IsNullOrEmpty(userIeFolder))
                        {
                            if (nm.Equals((string)profile["SID"], StringComparison.InvariantCultureIgnoreCase))
                            {
                                // Delete User Cache
                                DeleteAction(alsoFireFox, cookies, userIeFolder, profile);
                                deleted = true;
                                break;
                            }
                        }
                    }
                }

                // Example: a profile whose user is not logged on has no hive under HKEY_USERS, so
                // deleted stays false and the S-1-5-18 value is applied with that profile's
                // LocalPath.
                if (!deleted)
                {
                    // then we delete in the default and hope it's good
                    userIeFolder = ieFolder;
                    DeleteAction(alsoFireFox, cookies, userIeFolder, profile);
                }
            }

            // Delete METRO APP Cookies/Cache
            if (cookies && WindowsVersion.Version >= OperatingSystemVersion.Windows8)
            {
                // Cookie mode on Windows 8 or later also empties the app-container cookie folder
                // of every profile.
                DeleteMetroCookies();
            }
        }

        private static IEnumerable<string> GetAppDataFolderForAllUsers()
        {
            var query = new SelectQuery("Win32_UserProfile");
            var mos = new ManagementObjectSearcher(query);
            var profiles = mos.Get();

            var myLocalFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData).ToLowerInvariant();
            if (string.IsNullOrEmpty(myLocalFolder))
            {
                yield break;
            }

            foreach (var profile in profiles)
            {
                var lut = ((string)profile["LocalPath"]).ToLower();
                if (myLocalFolder.Contains(lut))
                {
                    myLocalFolder = myLocalFolder.Substring(lut.Length);
                    break;
                }
            }

            foreach (var profile in profiles)
            {
                var profileSubPath = ((string)profile["LocalPath"]).ToLower() + myLocalFolder;
                yield return profileSubPath;
            }
        }

        /// <summary>
        /// Empties the INetCookies folder of the app container named in AppContainerPath for every
        /// profile, keeping the folder itself.
        /// </summary>
        private static void DeleteMetroCookies()
        {
            foreach (var f in GetAppDataFolderForAllUsers())
            {
                string cookiesF = Path.Combine(f, AppContainerPath);
                DeleteFolderContent(new DirectoryInfo(cookiesF));
            }
        }

        /// <summary>
        /// Works on the WinINet cache of the account running this process, in two passes. First
        /// every URL cache group is deleted with the flag that also flushes its URLs. Then each
        /// cache entry is enumerated and deleted when its type is cookie (cookies true) or anything
        /// else (cookies false). Returns 0 when the passes end with only end-of-list or not-found
        /// errors, and 1 for any other error or exception.
        /// </summary>
        private static int DeleteCachEntries(bool cookies)
        {
            // Url cache group: Is a collection of files stored on behalf of an URL or related URLs.
            string data = string.Empty;
            long cg = 0L;
            int cacheEntryInfoBufferSizeInitial = 0;
            int dwEntrySize = 0;
            IntPtr find = IntPtr.Zero;
            NativeMethods.INTERNET_CACHE_ENTRY_INFOA internetCacheEntry;
            IntPtr lpCacheEntryInfo = IntPtr.Zero;
            bool gotentry = false;

            try
            {
                find = NativeMethods.FindFirstUrlCacheGroup(0, NativeMethods.CACHEGROUP_SEARCH_ALL, IntPtr.Zero, 0, ref cg, IntPtr.Zero);
                // With no groups at all, the method returns 0 here, before the entry pass runs.
                if ((find == IntPtr.Zero) && (NativeMethods.ERROR_NO_MORE_ITEMS == Marshal.GetLastWin32Error()))
                {
                    return 0;
                }

                // The first group id comes from FindFirstUrlCacheGroup, so the loop deletes before
                // asking for the next one.
                do
                {
                    NativeMethods.DeleteUrlCacheGroup(cg, NativeMethods.CACHEGROUP_FLAG_FLUSHURL_ONDELETE, IntPtr.Zero);
                    gotentry = NativeMethods.FindNextUrlCacheGroup(find, ref cg, IntPtr.Zero);
                }
                while (gotentry);

                // The error is saved before FindCloseUrlCache runs, since that call could
                // overwrite it.
                int lastError = Marshal.GetLastWin32Error();
                if (find != IntPtr.Zero)
                {
                    NativeMethods.FindCloseUrlCache(find);
                }

                if (!gotentry && NativeMethods.ERROR_NO_MORE_ITEMS != lastError && NativeMethods.ERROR_FILE_NOT_FOUND != lastError)
                {
                    return 1;
                }

                // Get the first url cache entry
                find = NativeMethods.FindFirstUrlCacheEntry(null, (IntPtr)0, ref cacheEntryInfoBufferSizeInitial);
                // The call above passes no buffer and a size of 0 only to learn the size the first
                // entry needs, which WinINet writes back into cacheEntryInfoBufferSizeInitial. A
                // handle it returns is closed at once.
                if (find == IntPtr.Zero)
                {
                    if (NativeMethods.ERROR_NO_MORE_ITEMS == Marshal.GetLastWin32Error())
                    {
                        return 0;
                    }
                }
                else
                {
                    NativeMethods.FindCloseUrlCache(find);
                }

                dwEntrySize = cacheEntryInfoBufferSizeInitial;
                // Example: if the probe reports 600 bytes, a 600-byte buffer is allocated and the
                // enumeration restarts with it.
                lpCacheEntryInfo = Marshal.AllocHGlobal(dwEntrySize);
                find = NativeMethods.FindFirstUrlCacheEntry(null, lpCacheEntryInfo, ref cacheEntryInfoBufferSizeInitial);
                if (find == IntPtr.Zero)
                {
                    if (NativeMethods.ERROR_NO_MORE_ITEMS == Marshal.GetLastWin32Error())
                    {
                        Marshal.FreeHGlobal(lpCacheEntryInfo);
                        return 0;
                    }
                }

                do
                {
                    // Only the fixed head is copied out, and lpszSourceUrlName stays a raw
                    // pointer, so the buffer stays allocated until after DeleteUrlCacheEntry has
                    // used it.
                    internetCacheEntry = (NativeMethods.INTERNET_CACHE_ENTRY_INFOA)Marshal.PtrToStructure(lpCacheEntryInfo, typeof(NativeMethods.INTERNET_CACHE_ENTRY_INFOA));
                    // The size is reset each time because every Find call overwrites it with the
                    // size it used or needed.
                    cacheEntryInfoBufferSizeInitial = dwEntrySize;
                    if (cookies)
                    {
                        if (internetCacheEntry.CacheEntryType == NativeMethods.COOKIE_CACHE_ENTRY)
                        {
                            NativeMethods.DeleteUrlCacheEntry(internetCacheEntry.lpszSourceUrlName);
                        }
                    }
                    else
                    {
                        if (internetCacheEntry.CacheEntryType != NativeMethods.COOKIE_CACHE_ENTRY)
                        {
                            NativeMethods.DeleteUrlCacheEntry(internetCacheEntry.lpszSourceUrlName);
                        }
                    }

                    gotentry = NativeMethods.FindNextUrlCacheEntry(find, lpCacheEntryInfo, ref cacheEntryInfoBufferSizeInitial);
                    // A failure that reports a size larger than the buffer means the next entry
                    // did not fit. Example: a 900-byte entry with a 600-byte buffer grows the
                    // buffer to 900, and the call is retried once. Any other failure ends the
                    // loop.
                    if (!gotentry && (cacheEntryInfoBufferSizeInitial > dwEntrySize))
                    {
                        dwEntrySize = cacheEntryInfoBufferSizeInitial;
                        lpCacheEntryInfo = Marshal.ReAllocHGlobal(lpCacheEntryInfo, (IntPtr)dwEntrySize);
                        gotentry = NativeMethods.FindNextUrlCacheEntry(find, lpCacheEntryInfo, ref cacheEntryInfoBufferSizeInitial);
                    }
                }
                while (gotentry);

                // Captured before the handle is closed, for the same reason as lastError above.
                int lastEntryError = Marshal.GetLastWin32Error();
                if (find != IntPtr.Zero)
                {
                    NativeMethods.FindCloseUrlCache(find);
                }

                if (!gotentry && NativeMethods.ERROR_NO_MORE_ITEMS != lastEntryError && NativeMethods.ERROR_FILE_NOT_FOUND != lastEntryError)
                {
                    Marshal.FreeHGlobal(lpCacheEntryInfo);
                    return 1;
                }

                Marshal.FreeHGlobal(lpCacheEntryInfo);
            }
            catch
            {
                // FreeHGlobal does nothing for IntPtr.Zero, so this also covers an exception
                // thrown before the buffer was allocated.
                Marshal.FreeHGlobal(lpCacheEntryInfo);
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// Runs the same Win32_UserProfile WMI query that the other methods build inline and
        /// returns the collection, which yields one object per profile.
        /// </summary>
        private static ManagementObjectCollection GetAllProfiles()
        {
            var query = new SelectQuery("Win32_UserProfile");
            var mos = new ManagementObjectSearcher(query);
            return mos.Get();
        }

        private static void DeleteAction(bool alsoFireFox, bool cookies, string ieFolder, ManagementBaseObject profile)
        {
            if (ieFolder.Contains(@"%USERPROFILE%"))
            {
                ieFolder = ieFolder.Substring(ieFolder.IndexOf(@"\")).ToLower(CultureInfo.InvariantCulture);
                ieFolder = ((string)profile["LocalPath"]).ToLower(CultureInfo.InvariantCulture) + ieFolder;
            }

            DeleteFolderContent(new DirectoryInfo(ieFolder));

            var fFolder = "";
            var sFolder = "";
            if (alsoFireFox)
            {
                // Cookies are searched under the Roaming profiles folder and cache under the Local
                // one. Any subfolder named cookies or cache at any depth is emptied, and cookie
                // mode also removes cookies.sqlite files.
                fFolder = ((string)profile["LocalPath"]).ToLower(CultureInfo.InvariantCulture) + (cookies ? CookiesFireFoxFolder : TempFilesFireFoxFolder);
                FindFolderAndDelete(new DirectoryInfo(fFolder), cookies ? "cookies" : "cache");

                var spartan_Folder_Name = GetSpartan_Folder_Name(((string)profile["LocalPath"]).ToLower(CultureInfo.InvariantCulture));
                if (!string.IsNullOrEmpty(spartan_Folder_Name))
                {
                    sFolder = string.Format(
                        ((string)profile["LocalPath"]).ToLower(CultureInfo.InvariantCulture) + TempFilesAndCookiesSpartanFolder,
                        spartan_Folder_Name);

                    FindFolderAndDelete(new DirectoryInfo(sFolder), cookies ? "cookies" : "cache");
                }
            }
        }

        /// <summary>
        /// Declares the WinINet cache API with SetLastError so Marshal.GetLastWin32Error reports
        /// each call's failure. The entry functions bind to their ANSI exports, matching the
        /// INTERNET_CACHE_ENTRY_INFOA layout read from their buffers. Handles from either FindFirst
        /// function are released with FindCloseUrlCache.
        /// </summary>
        private class NativeMethods
        {
            public const int CACHEGROUP_SEARCH_ALL = 0;
            public const int CACHEGROUP_FLAG_FLUSHURL_ONDELETE = 2;
            /// <summary>
            /// Standard Win32 error codes; DeleteCachEntries treats both as a normal end of
            /// enumeration.
            /// </summary>
            public const int ERROR_FILE_NOT_FOUND = 2;
            public const int ERROR_NO_MORE_ITEMS = 259;
            /// <summary>
            /// Compared for equality with CacheEntryType to tell cookie entries from all others.
            /// </summary>
            public const int COOKIE_CACHE_ENTRY = 0x00100001;

            [DllImport("wininet", SetLastError = true, CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
            public static extern IntPtr FindFirstUrlCacheGroup(
                int dwFlags,
                int dwFilter,
                IntPtr lpSearchCondition,
                int dwSearchCondition,
                ref long lpGroupId,
                IntPtr lpReserved);

            [DllImport("wininet", SetLastError = true, CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
            public static extern bool FindNextUrlCacheGroup(
                IntPtr hFind,
                ref long lpGroupId,
                IntPtr lpReserved);

            [DllImport("wininet", SetLastError = true, CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
            public static extern bool DeleteUrlCacheGroup(
                long GroupId,
                int dwFlags,
                IntPtr lpReserved);

            [DllImport("wininet", EntryPoint = "FindFirstUrlCacheEntryA", SetLastError = true, CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
            public static extern IntPtr FindFirstUrlCacheEntry([MarshalAs(UnmanagedType.LPTStr)]string lpszUrlSearchPattern,
                IntPtr lpFirstCacheEntryInfo,
                ref int lpdwFirstCacheEntryInfoBufferSize);

            [DllImport("wininet", EntryPoint = "FindNextUrlCacheEntryA", SetLastError = true, CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
            public static extern bool FindNextUrlCacheEntry(
                IntPtr hFind,
                IntPtr lpNextCacheEntryInfo,
                ref int lpdwNextCacheEntryInfoBufferSize);

            [DllImport("wininet", EntryPoint = "DeleteUrlCacheEntryA", SetLastError = true, CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
            public static extern bool DeleteUrlCacheEntry(
                IntPtr lpszUrlName);

            [DllImport("wininet", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
            public static extern bool FindCloseUrlCache(
                IntPtr hEnumHandle);

            /// <summary>
            /// Both fields sit at offset 0, mirroring a native union, so the struct occupies four
            /// bytes whichever name is read.
            /// </summary>
            [StructLayout(LayoutKind.Explicit)]
            public struct ExemptDeltaOrReserverd
            {
                [FieldOffset(0)]
                public UInt32 dwReserved;

                [FieldOffset(0)]
                public UInt32 dwExemptDelta;
            }

            /// <summary>
            /// Laid out sequentially like the native structure so PtrToStructure can copy the head
            /// of an entry buffer. The pointer fields stay raw, and lpszSourceUrlName is passed
            /// back to DeleteUrlCacheEntry unchanged.
            /// </summary>
            public struct INTERNET_CACHE_ENTRY_INFOA
            {
                public uint dwStructSize;
                public IntPtr lpszSourceUrlName;
                public IntPtr lpszLocalFileName;
                public uint CacheEntryType;
                public uint dwUseCount;
                public uint dwHitRate;
                public uint dwSizeLow;
                public uint dwSizeHigh;
                public System.Runtime.InteropServices.ComTypes.FILETIME LastModifiedTime;
                public System.Runtime.InteropServices.ComTypes.FILETIME ExpireTime;
                public System.Runtime.InteropServices.ComTypes.FILETIME LastAccessTime;
                public System.Runtime.InteropServices.ComTypes.FILETIME LastSyncTime;
                public IntPtr lpHeaderInfo;
                public uint dwHeaderInfoSize;
                public IntPtr lpszFileExtension;
                public ExemptDeltaOrReserverd dwExemptDeltaOrReserved;
            }
        }

        // The following options are coded directly in the CleanupTool.
        // Can be added an application config file, but should be fine as they are.
        private const string UserShellFoldersPath = @"\Software\Microsoft\Windows\CurrentVersion\Explorer\User Shell Folders";

        // App packages
        private const string windowsUserPackages_Folder = @"\AppData\Local\Packages\";

        // Spartan
        private const string TempFilesAndCookiesSpartanFolder = @"\AppData\Local\Packages\{0}\AC";

        // Firefox
        private const string TempFilesFireFoxFolder = @"\AppData\Local\mozilla\fireFox\profiles";
        /// <summary>
        /// Cookies are under the Roaming tree and cache under the Local tree, so DeleteAction picks
        /// one of the two by mode.
        /// </summary>
        private const string CookiesFireFoxFolder = @"\AppData\Roaming\mozilla\fireFox\profiles";

        /// <summary>
        /// Relative, with no leading separator, so Path.Combine appends it to a local app-data path
        /// instead of replacing that path.
        /// </summary>
        private const string AppContainerPath = @"Packages\windows_ie_ac_001\AC\INetCookies";
    }
}
