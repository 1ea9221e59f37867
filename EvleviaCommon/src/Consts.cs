using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EvleviaCommon.Localization;

namespace EvleviaCommon
{
    public static class Consts
    {
        /// <summary>
        /// Path to the registry root.
        /// </summary>
        public const string RegistryRoot = @"SOFTWARE\Intel\EVLEVIA Next";

        /// <summary>
        /// Gets the path to the common program data folder
        /// </summary>
        public static string EvleviaProgramDataFolder
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                                    LocalizedUtils.GetMessage(NonLocalizedMessagesId.AppDataPath),
                                    LocalizedUtils.GetMessage(NonLocalizedMessagesId.ProgramDataFolderName));
            }
        }

        /// <summary>
        /// Gets all program data folders for all local user profiles
        /// </summary>
        public static string[] EvleviaAllUsersDataFolder
        {
            get
            {
                var evleviaAllUsersDataFolders = new List<string>();
                var userRoamingPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                var usersFolder = new DirectoryInfo(userRoamingPath);
                var userName = usersFolder;

                while (usersFolder.Parent != null && usersFolder.Parent.Name != usersFolder.Root.Name)
                {
                    userName = usersFolder;
                    usersFolder = usersFolder.Parent;
                }

                // if C:\users or C:\documents and settings folder exists
                if (usersFolder.Exists && userName.Exists)
                {
                    var userFolders = usersFolder.GetDirectories("*", SearchOption.TopDirectoryOnly);
                    foreach (var userFolder in userFolders)
                    {
                        var userDataFolder = Path.Combine(userFolder.FullName, userRoamingPath.Substring(userName.FullName.Length).TrimStart(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar),
                                                          LocalizedUtils.GetMessage(NonLocalizedMessagesId.AppDataPath),
                                                          LocalizedUtils.GetMessage(NonLocalizedMessagesId.ProgramDataFolderName));
                        evleviaAllUsersDataFolders.Add(userDataFolder);
                    }
                }
                return evleviaAllUsersDataFolders.ToArray();
            }
        }


        /// <summary>
        /// Return codes from Evlevia to the ui.  Add codes as needed.
        /// </summary>
        public enum ErrorCodes
        {
            /// <summary>
            /// The request was successful.
            /// </summary>
            Success = 0,

            /// <summary>
            /// For login attempts to EVLEVIA, log in did not work.
            /// </summary>
            LoginInvalid = -1,

            /// <summary>
            /// EVLEVIA has not yet had WIFI configuration data set.
            /// </summary>
            NotConfigured = -2,

            /// <summary>
            /// Too many login attempts, throttled.
            /// </summary>
            Throttled = -3,

            /// <summary>
            /// Some component has already been configured and cannot be configured again.
            /// </summary>
            AlreadyConfigured = -4,

            /// <summary>
            /// The input from the client was invalid.
            /// </summary>
            InvalidInput = -5,

            /// <summary>
            /// The service was not configured properly.
            /// </summary>
            NoService = -6,

            /// <summary>
            /// A critical error.  If given this the ui should display a message and attempt to continue.
            /// </summary>
            CriticalError = -7,

            /// <summary>
            /// Names the service components use for Success, InvalidInput and LoginInvalid.
            /// </summary>
            NoError = Success,
            InvalidInputParameter = InvalidInput,
            InvalidCredentials = LoginInvalid
        }
    }
}
