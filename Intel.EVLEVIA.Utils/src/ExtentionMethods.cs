using System;
using System.IO;
using System.Diagnostics;
using System.Windows;
using System.Security.Principal;
using System.Security.AccessControl;
using ProcessPrivileges;
using System.Globalization;
using System.ServiceProcess;

namespace Intel.EVLEVIA.Utils
{
    public static class DateTimeExtensions
    {
        private static readonly DateTime MinValue = new DateTime(1900, 1, 1);

        public static string ToTaskTime(this DateTime dt)
        {
            if (dt.CompareTo(MinValue) > 0)
            {
                return dt.ToString("g", CultureInfo.CurrentCulture);
            }
            else
            {
                return "--";
            }
        }
    }

	/// <summary>
	/// This class allows setting and clearing ACLs on files.
	/// This is a static wrapper for .NET native calls for:
	/// FileSecurity.SetAccessRule(), FileSecurity.AddAccessRule() & FileSecurity.RemoveAccessRule()
	/// </summary>
	public class FileSystemAccessControl
	{
	    readonly static SecurityIdentifier _worldSecurityIdentifier = new SecurityIdentifier(WellKnownSidType.WorldSid, null);

		/// <summary>
		/// Create directory according to the specified folder path and Set ACL.
		/// Owner has r/w/d/o/e rights (delete, create subfolder/files, execute)
		/// All other users: r/ cannot create subfolder/files
		/// </summary>
		/// <param name="foldername">Name of folder</param>
		/// <param name="allowAllToWrite">allow all users to write to the folder</param>
		public static void CreateDirectoryAndSetACL(string foldername, bool allowAllToWrite)
        {
            if(StringUtils.IsNullOrEmpty(foldername))
            {
                return;
            }

            DirectoryInfo directoryInfo = new DirectoryInfo(foldername);
            CreateDirectoryAndSetACL(directoryInfo, allowAllToWrite);
		}

	    public static void CreateDirectoryAndSetACL(DirectoryInfo directoryInfo, bool allowAllToWrite)
	    {
            if (directoryInfo.Exists)
            {
                //  enable new ownership to current PC administrator before make any changes
                FileSystemAccessControl.TakeDirectoryOwnership(directoryInfo);
            }
            else
            {
                directoryInfo.Create();
            }
            
            DirectorySecurity dirSecurity = directoryInfo.GetAccessControl();
            FileSystemAccessControl.CleanAccessControlRules(dirSecurity);

            SecurityIdentifier usersSecurityIdentifier = new SecurityIdentifier(WellKnownSidType.WorldSid, null);

            WindowsIdentity wi = WindowsIdentity.GetCurrent();
            if (wi != null)
            {
                SecurityIdentifier userSecurityIdentifier = wi.User;

                //  users are always allowed to read files in this folder
                dirSecurity.AddAccessRule(new FileSystemAccessRule(usersSecurityIdentifier, FileSystemRights.Read, AccessControlType.Allow));
                
                //  users are allowed to write ONLY in those folders which interact with end-user.
                if (allowAllToWrite)
                {
                    dirSecurity.AddAccessRule(new FileSystemAccessRule(usersSecurityIdentifier, FileSystemRights.Write, AccessControlType.Allow));
                }

                //  current windows identity is allowed to read & write in all folders.
                if (userSecurityIdentifier != null)
                {
                    dirSecurity.AddAccessRule(new FileSystemAccessRule(userSecurityIdentifier, FileSystemRights.Read, AccessControlType.Allow));
                    dirSecurity.AddAccessRule(new FileSystemAccessRule(userSecurityIdentifier, FileSystemRights.Write, AccessControlType.Allow));
                    dirSecurity.AddAccessRule(new FileSystemAccessRule(userSecurityIdentifier, FileSystemRights.ChangePermissions, AccessControlType.Allow));
                }
                else
                {
                    EvleviaLogger.Instance.Warning(string.Format("Failed to set access rule on {0} to the current user", directoryInfo.Name));
                }
            }

            //  update folder ACL on file system
            directoryInfo.SetAccessControl(dirSecurity);
        }

        /// <summary>
        /// Set file ACL
        /// Current user is allowed to read & write & change permissions
        /// Users are allowed to read files/execute and are not allowed to modify files.
        /// </summary>
        /// <param name="fileName">full path to file name</param>
        /// <param name="allowOwnerToWrite">allow the current user to write to the file</param>
        /// <param name="allowAllToRead">allow all users to read the file</param>
        public static void SetFileACL(string fileName, bool allowOwnerToWrite, bool allowAllToRead)
        {
            if (StringUtils.IsNullOrEmpty(fileName))
            {
                return;
            }

            FileInfo fileInfo = new FileInfo(fileName);
            SetFileACL(fileInfo, allowOwnerToWrite, allowAllToRead);
        }

        public static void SetFileACL(FileInfo fileInfo, bool allowOwnerToWrite, bool allowAllToRead, bool allowAllToExecute = false)
        {
            FileSecurity fileSecurity = fileInfo.GetAccessControl();
            CleanAccessControlRules(fileSecurity);

            SecurityIdentifier usersSecurityIdentifier = new SecurityIdentifier(WellKnownSidType.WorldSid, null);

            WindowsIdentity wi = WindowsIdentity.GetCurrent();
            if (wi != null)
            {
                SecurityIdentifier ownerSecurityIdentifier = wi.User;

                if (ownerSecurityIdentifier != null)
                {
                    //  users are always allowed to read files
                    if (allowAllToRead)
                    {
                        fileSecurity.AddAccessRule(new FileSystemAccessRule(usersSecurityIdentifier, FileSystemRights.Read, AccessControlType.Allow));
                        if (allowAllToExecute)
                        {
                            fileSecurity.AddAccessRule(new FileSystemAccessRule(usersSecurityIdentifier, FileSystemRights.ExecuteFile, AccessControlType.Allow));
                        }
                    }

                    //  users are allowed to write ONLY files which interact with end-user.
                    if (allowOwnerToWrite)
                    {
                        fileSecurity.AddAccessRule(new FileSystemAccessRule(ownerSecurityIdentifier, FileSystemRights.Write, AccessControlType.Allow));
                    }

                    //  current windows identity is allowed to read & write in all files.
                    fileSecurity.AddAccessRule(new FileSystemAccessRule(ownerSecurityIdentifier, FileSystemRights.Read, AccessControlType.Allow));
                    fileSecurity.AddAccessRule(new FileSystemAccessRule(ownerSecurityIdentifier, FileSystemRights.ChangePermissions, AccessControlType.Allow));
                }
            }
            
            //  update file ACL on file system
            fileInfo.SetAccessControl(fileSecurity);
        }

        /// <summary>
        /// Create folder and Set ACL.
        /// Owner has r/w/d/o/e rights (delete, create subfolder/files, execute)
        /// All other users: r/ cannot create subfolder/files
        /// </summary>
        /// <param name="foldername">Name of TLS Runtime folder</param>
        public static void CreateServiceRootDataFolder(string foldername)
        {
            using (var privilege = new PrivilegeEnabler(Process.GetCurrentProcess(), Privilege.TakeOwnership))
            {
                if (StringUtils.IsNullOrEmpty(foldername))
                {
                    return;
                }

                CreateServiceDataSubFolder(foldername);
                foreach (var language in LocalizationHelper.SupportedLanguages)
                {
                    CreateServiceDataSubFolder(Path.Combine(foldername, language));
                }
            }
        }

        private static void CreateServiceDataSubFolder(string foldername)
        {
            DirectoryInfo directoryInfo = new DirectoryInfo(foldername);
            CreateDirectoryAndSetACL(directoryInfo, allowAllToWrite: false);

            //  users maintain read-only permission on xml files
            FileInfo[] dataFiles = directoryInfo.GetFiles("*.xml");
            foreach (var dataFile in dataFiles)
            {
                //  enable owner to change permission
                TakeFileOwnership(dataFile);

                //  set ACL for data xml files
                SetFileACL(dataFile, allowOwnerToWrite: false, allowAllToRead: true);
            }

            //  users are not allowed to read/write/execute on encrypted files
            dataFiles = directoryInfo.GetFiles("*.bin");
            foreach (var dataFile in dataFiles)
            {
                //  enable owner to change permission
                TakeFileOwnership(dataFile);

                //  set ACL for encrypted bin files
                SetFileACL(dataFile, allowOwnerToWrite: true, allowAllToRead: false);
            }
        }

        /// <summary>
        /// Grant all users full control on a folder, its subfolders and files
        /// </summary>
        /// <param name="folderName">Name of folder to be opened to all users</param>
        public static void ClearFolderAcls(string folderName)
        {
            if (StringUtils.IsNullOrEmpty(folderName))
            {
                return;
            }

            DirectoryInfo directoryInfo = new DirectoryInfo(folderName);
            ClearFolderAcls(directoryInfo);
        }

        private static void ClearFolderAcls(DirectoryInfo directoryInfo)
        {
            if ((directoryInfo == null) || (!directoryInfo.Exists))
            {
                return;
            }

            // enable new ownership to current PC administrator before make any changes
            TakeDirectoryOwnership(directoryInfo);

            DirectorySecurity dirSecurity = directoryInfo.GetAccessControl();
            dirSecurity.AddAccessRule(new FileSystemAccessRule(_worldSecurityIdentifier, FileSystemRights.FullControl, AccessControlType.Allow));

            directoryInfo.SetAccessControl(dirSecurity);

            DirectoryInfo[] subDirInfos = directoryInfo.GetDirectories();
            foreach (var subDirInfo in subDirInfos)
            {
                ClearFolderAcls(subDirInfo);
            }

            FileInfo[] subFileInfos = directoryInfo.GetFiles();
            foreach (var subFileInfo in subFileInfos)
            {
                ClearFileAcls(subFileInfo);
            }
        }

        private static void TakeDirectoryOwnership(DirectoryInfo directoryInfo)
        {
            try
            {
                using (PrivilegeEnabler privilege = new PrivilegeEnabler(Process.GetCurrentProcess(), Privilege.TakeOwnership))
                {
                    DirectorySecurity ds = new DirectorySecurity();
                    ds.SetOwner(WindowsIdentity.GetCurrent().User);
                    Directory.SetAccessControl(directoryInfo.FullName, ds);
                }
            }
            catch (Exception e)
            {
                EvleviaLogger.Instance.Verbose(e);
            }
        }

        private static void TakeFileOwnership(FileInfo fileInfo)
        {
            try
            {
                using (PrivilegeEnabler privilege = new PrivilegeEnabler(Process.GetCurrentProcess(), Privilege.TakeOwnership))
                {
                    FileSecurity fs = new FileSecurity();
                    fs.SetOwner(WindowsIdentity.GetCurrent().User);
                    File.SetAccessControl(fileInfo.FullName, fs);
                }
            }
            catch (Exception e)
            {
                EvleviaLogger.Instance.Verbose(e);
            }
        }

	    public static void ClearFileAcls(string filename)
	    {
            ClearFileAcls(new FileInfo(filename));
	    }

	    public static void ClearFileAcls(string filename, bool takeFileOwnership)
	    {
	        ClearFileAcls(new FileInfo(filename), takeFileOwnership);
	    }

	    private static void ClearFileAcls(FileInfo file)
	    {
	        ClearFileAcls(file, takeFileOwnership: true);
	    }

        private static void ClearFileAcls(FileInfo file, bool takeFileOwnership)
        {
            try
            {
                if (takeFileOwnership)
                {
                    TakeFileOwnership(file);
                }

                var fileSecurity = file.GetAccessControl();
                fileSecurity.AddAccessRule(new FileSystemAccessRule(_worldSecurityIdentifier, FileSystemRights.FullControl, AccessControlType.Allow));
                file.SetAccessControl(fileSecurity);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
        }

        private static void CleanAccessControlRules(FileSystemSecurity fileSystemSecurity)
        {
            AuthorizationRuleCollection acrs = fileSystemSecurity.GetAccessRules(true, true, typeof(NTAccount));
            fileSystemSecurity.SetAccessRuleProtection(true, false);
            foreach (Object acr in acrs)
            {
                if (acr is FileSystemAccessRule)
                {
                    FileSystemAccessRule rule = (FileSystemAccessRule)acr;
                    try
                    {
                        fileSystemSecurity.RemoveAccessRuleAll(rule);
                    }
                    catch
                    {
                        //  ignored
                    }
                }
            }
        }
    }
}
