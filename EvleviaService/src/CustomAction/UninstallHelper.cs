/*
 * Uninstall custom actions. UninstallUnconfigure logs the administrator in through the service's
 * admin settings pipe, asking for the password on the console when allowed, and has the service
 * unconfigure its plug-ins. UninstallDelete removes the data the service and its users left behind.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Text;
using EvleviaCommon;
using EvleviaCommon.Localization;
using EvleviaServiceCore;
using EvleviaServiceCore.AdminSettings;
using ErrorCodes = EvleviaCommon.Consts.ErrorCodes;

namespace CustomAction
{
    public static class UninstallHelper
    {
        /// <summary>
        /// Returns NoError once the service has unconfigured its plug-ins. Where an administrator
        /// password is set, the password (or, with promptForPassword, the one typed on the console
        /// until it is right) must log in first.
        /// </summary>
        public static ErrorCodes UninstallUnconfigure(IMesssages messages, string password, bool promptForPassword)
        {
            try
            {
                var adminSettings = new AdminUserSettingsProxy();
                var loginToken = string.Empty;
                if (adminSettings.IsAdminPasswordConfigured())
                {
                    while (true)
                    {
                        if (promptForPassword && string.IsNullOrEmpty(password))
                        {
                            Console.Write(StringTable.Uninstaller_EnterPassword);
                            password = Console.ReadLine() ?? string.Empty;
                        }

                        var response = adminSettings.Login(HashPassword(password));
                        var status = (ErrorCodes)response.StatusCode;
                        if (status == ErrorCodes.NoError)
                        {
                            loginToken = response.LoginToken;
                            break;
                        }
                        if (status == ErrorCodes.InvalidCredentials && promptForPassword)
                        {
                            messages.LogMessage(StringTable.Uninstaller_PasswordError);
                            password = null;
                            continue;
                        }

                        messages.ErrorMessageBox(LocalizedUtils.GetMessage(status == ErrorCodes.Throttled
                            ? LocalizedMessagesId.Uninstaller_Throttled_ExitError
                            : LocalizedMessagesId.Uninstaller_Password_ExitError));
                        return status;
                    }
                }

                var channel = ChannelFactory<IUninstallUnconfigure>.CreateChannel(WcfConsts.GetNamedPipeBinding(),
                    new EndpointAddress(EvleviaServiceCore.UninstallUnconfigure.WcfEndPoint));
                var result = (ErrorCodes)channel.Uninstall(loginToken);
                ((ICommunicationObject)channel).Close();
                messages.LogMessage("Unconfigure returned: " + result);
                return result;
            }
            catch (Exception e)
            {
                Logger.WriteDebug("UninstallUnconfigure could not reach the service.", e);
                messages.ErrorMessageBox(LocalizedUtils.GetMessage(LocalizedMessagesId.Uninstaller_NoService_ExitError));
                return ErrorCodes.NoService;
            }
        }

        /// <summary>
        /// Deletes the program data folder, every user's data folder and, when given, the install
        /// folder.
        /// </summary>
        public static void UninstallDelete(IMesssages messages, string installFolder)
        {
            var folders = new[] { Consts.EvleviaProgramDataFolder, installFolder }.Concat(Consts.EvleviaAllUsersDataFolder);
            foreach (var folder in folders.Where(folder => !string.IsNullOrEmpty(folder) && Directory.Exists(folder)))
            {
                try
                {
                    Directory.Delete(folder, true);
                    messages.LogMessage("Deleted " + folder);
                }
                catch (Exception e)
                {
                    messages.LogMessage("Unable to delete " + folder + ": " + e.Message);
                }
            }
        }

        /// <summary>
        /// The password as the admin settings take it: the hex SHA-256 hash of its UTF-8 bytes.
        /// </summary>
        private static string HashPassword(string password)
        {
            using (var sha256 = SHA256.Create())
            {
                var hash = sha256.ComputeHash(Encoding.UTF8.GetBytes(password ?? string.Empty));
                return string.Concat(hash.Select(b => b.ToString("x2")));
            }
        }
    }
}
