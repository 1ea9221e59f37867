/*
 * Provides process helpers for a launcher and a helper it starts elevated, which exchange values
 * through per-user environment variables named after LaunchedProcEnvVariable members.
 * ThrowOnChildProcessError reads the two error variables after a child has run, rethrows them as
 * exceptions and clears them. The LaunchProcess overloads start a program with the runas verb and
 * can wait for it to exit. RevertToSelfContext drops thread impersonation until it is disposed.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Principal;
using Intel.EVLEVIA.ServiceManager.Common;

namespace Intel.EVLEVIA.Utils
{
    public static class ProcessUtils
    {
        /// <summary>
        ///     Environment variables used for launched processes
        /// </summary>
        public enum LaunchedProcEnvVariable
        {
            /// <summary>
            /// Members without initializers count up from the previous value. TL_SESSION_ID is 0
            /// and Data_START is 100, so Data_CommunicationLayerException is 102. Inserting a
            /// member shifts every later value and its aliases.
            /// </summary>
            TL_SESSION_ID,
            Command_Invoke,
            Data_START = 100,
            Data_FuncRetVal,
            Data_CommunicationLayerException,
            Data_SystemException,
            Data_Message,
            Data_ProductName,
            Data_RemediationAnswer,
            Data_RemediationQuestion,
            Data_NewPassword,
            Data_AppExeFileName,
            Data_AppStartMenuDirName,
            Data_AppStartMenuFileName,
            Data_AppDesktopIconFileName,
            Data_importProfileName,
            Data_importPassword,
            Data_importEncryptionPassword,
            Data_importAppsIDs,
            Data_importAppsResults,
            Data_isManager,
            Data_ComputerName,
            /// <summary>
            /// Numbering restarts at 200 here, so the two Data_Curren members declared after
            /// Method_ImportService take 203 and 204, not 120 and 121.
            /// </summary>
            Method_START = 200,
            Method_EnrollServiceFull,
            Method_ImportService,
            Data_CurrenHCData,
            Data_CurrenSWMonitorData,

            // Names that the UI and its elevated helper use for the variables above
            ProcTargetProcess = Command_Invoke,
            /// <summary>
            /// Aliases add no new numbers, only extra names for existing values. Because several
            /// names share one value, ToString on such a value returns one of the names that share
            /// it.
            /// </summary>
            ProcMessageResult = Data_FuncRetVal,
            ProcErrorException = Data_CommunicationLayerException,
            ProcMessageException = Data_SystemException,
            ProcUserWarningMessageText = Data_Message,
            INTEGRATION_INCOMPATIBLE = Data_Message,
            ProcUserWarningMessageCaption = Data_ProductName,
            INTEGRATION_INCOMPATIBLE_PRODUCT = Data_ProductName,
            ProcUserPassword = Data_RemediationAnswer,
            EVLEVIA_CHALLENGE_RESPONSE = Data_RemediationAnswer,
            ProcEnrollPolicyUrl = Data_RemediationQuestion,
            EVLEVIA_CHALLENGE_QUESTION = Data_RemediationQuestion,
            ProcUserSecret = Data_NewPassword,
            EVLEVIA_HSEC2_PASSWORD = Data_NewPassword,
            ProcImportAppExeFileName = Data_AppExeFileName,
            APPLICATION_EXE = Data_AppExeFileName,
            APPLICATION_EXE_NAME = Data_AppExeFileName,
            ProcImportAppStartUpProgramsDirName = Data_AppStartMenuDirName,
            APPLICATION_PROGRAMS_DIR = Data_AppStartMenuDirName,
            APPLICATION_START_MENU_DIR_NAME = Data_AppStartMenuDirName,
            ProcImportAppStartUpProgramsFileName = Data_AppStartMenuFileName,
            APPLICATION_PROGRAMS_LINK = Data_AppStartMenuFileName,
            APPLICATION_START_MENU_FILE_NAME = Data_AppStartMenuFileName,
            ProcImportAppDesktopIconFileName = Data_AppDesktopIconFileName,
            APPLICATION_DESKTOP_LINK = Data_AppDesktopIconFileName,
            APPLICATION_ICON_FILE_NAME = Data_AppDesktopIconFileName,
            ProcImportProfileZipFileName = Data_importProfileName,
            ELEVATION_FILE_PATH = Data_importProfileName,
            ProcImportProfileZipFilePassword = Data_importPassword,
            PASSWORD = Data_importPassword,
            ProcImportServiceProvisionPassword = Data_importEncryptionPassword,
            IMPORT_EXPORT_PASSWORD = Data_importEncryptionPassword,
            ProcImportServiceUuid = Data_importAppsIDs,
            APPS_IDS = Data_importAppsIDs,
            ProcImportProfileId = Data_importAppsResults,
            APPS_RESULTS = Data_importAppsResults,
            ProcAutoLaunchFlag = Data_isManager,
            IsManager = Data_isManager,
            ProcUserInstallGuid = Data_ComputerName,
            ComputerName = Data_ComputerName,
            ProcImportServiceProvisionPin = Data_CurrenHCData,
            PC_HEALTH_CENTER_CURRENT_DATA = Data_CurrenHCData,
            ProcImportServiceProvisionPsk = Data_CurrenSWMonitorData,
            SOFTWARE_MONITOR_CURRENT_DATA = Data_CurrenSWMonitorData,
            ProcLaunchEnrollment = Method_EnrollServiceFull,
            PASSWORD_SETTING = Method_EnrollServiceFull,
            ProcLaunchImport = Method_ImportService,
            ELEVATION_UPGRADE_PROFILE = Method_ImportService
        }

        public static bool IsUserAdmin
        {
            // Returns false when no identity is available. Unlike IsGuest, it lets exceptions from
            // GetCurrent or IsInRole reach the caller.
            get
            {
                WindowsIdentity wIdentity = WindowsIdentity.GetCurrent();
                if (wIdentity == null)
                {
                    return false;
                }

                WindowsPrincipal wPrincipal = new WindowsPrincipal(wIdentity);
                return wPrincipal.IsInRole(WindowsBuiltInRole.Administrator);
            }
        }

        /// <summary>
        /// Checks whether the process user is guest
        /// </summary>
        /// <returns>
        ///     true - if User is Guest
        ///     false - on all other cases
        ///     If something goes wrong, we're defenetly not Guest
        /// </returns>
        public static bool IsGuest
        {
            get
            {
                try
                {
                    WindowsIdentity wIdentity = WindowsIdentity.GetCurrent();
                    if (wIdentity == null)
                    {
                        return false;
                    }

                    WindowsPrincipal wPrincipal = new WindowsPrincipal(wIdentity);
                    return wPrincipal.IsInRole(WindowsBuiltInRole.Guest);
                }
                catch
                {
                    // Any failure is reported as not a guest.
                    return false;
                }
            }
        }

        /// <summary>
        /// Converts the error codes set by the child process to exceptions and throws them
        /// </summary>
        public static void ThrowOnChildProcessError()
        {
            // Both values are read from the persistent per-user environment, not this process's
            // block, so values a child wrote with the User target after this process started are
            // visible here.
            var tlExc = Environment.GetEnvironmentVariable(LaunchedProcEnvVariable.Data_CommunicationLayerException.ToString(), EnvironmentVariableTarget.User);
            var sysExc = Environment.GetEnvironmentVariable(LaunchedProcEnvVariable.Data_SystemException.ToString(), EnvironmentVariableTarget.User);
            try
            {
                if (!StringUtils.IsNullOrEmpty(tlExc))
                {
                    // Enum.Parse accepts a member name or a numeric string and throws
                    // ArgumentException otherwise, and the finally block still clears both
                    // variables. For example, "FW_CommunicationFail_NotAdmin" throws
                    // ProvisioningModeException before sysExc is examined, while Success throws
                    // nothing and checking continues.
                    var status = (Status)Enum.Parse(typeof(Status), tlExc);
                    status.ThrowOnError();
                }

                if (!StringUtils.IsNullOrEmpty(sysExc))
                {
                    // Text equal to this localized message becomes a ProvisioningModeException
                    // again; its default constructor uses the same message id. Any other text
                    // becomes a plain Exception.
                    if (sysExc == LocalizedMessages.GetMessage(MessagesId.ApplicationSettingsViewModel_OverrideSettingsAdminControl))
                    {
                        throw new ProvisioningModeException();
                    }
                    throw new Exception(sysExc);
                }
            }
            finally
            {
                // Setting a User variable to null deletes it, so the errors are consumed on every
                // call, whether or not anything was thrown.
                Environment.SetEnvironmentVariable(LaunchedProcEnvVariable.Data_SystemException.ToString(), null, EnvironmentVariableTarget.User);
                Environment.SetEnvironmentVariable(LaunchedProcEnvVariable.Data_CommunicationLayerException.ToString(), null, EnvironmentVariableTarget.User);
            }
        }

        /// <summary>
        ///     Launch a new process with runas verb and specified file path and arguments
        /// </summary>
        /// <param name="proc"></param>
        /// <param name="path">Command file path</param>
        /// <param name="arguments">Command arguments</param>
        /// <param name="ownerHandle">IntPtr window handle</param>
        /// <param name="waitForExit">Whether wait for process exit</param>
        /// <returns>Whether launch process successfully</returns>
        public static bool LaunchProcess(this Process proc, string path, string arguments = null, IntPtr ownerHandle = new IntPtr(), bool waitForExit = true)
        {
            // The runas verb takes effect only with UseShellExecute set to true. The working
            // directory is the executing assembly's folder.
            var startInfo = new ProcessStartInfo
            {
                UseShellExecute = true,
                WorkingDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location),
                FileName = path,
                Arguments = arguments,
                Verb = "runas"
            };

            try
            {
                // new IntPtr() equals IntPtr.Zero, so the default argument means no owner window.
                // The error dialog is configured only for a nonzero handle.
                if (ownerHandle != new IntPtr())
                {
                    if (ownerHandle != IntPtr.Zero)
                    {
                        startInfo.ErrorDialog = true;
                        startInfo.ErrorDialogParentHandle = ownerHandle;
                    }
                }

                return LaunchProcess(proc, startInfo, waitForExit);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        ///     Launch a new process with runas verb and specified file path and arguments
        /// </summary>
        /// <param name="proc"></param>
        /// <param name="startInfo">ProcessStartInfo</param>
        /// <param name="waitForExit">Whether wait for process exit</param>
        /// <returns>Whether launch process successfully</returns>
        public static bool LaunchProcess(this Process proc, ProcessStartInfo startInfo, bool waitForExit = true)
        {
            // Returns true once the process has started, and after it exits when waiting. The exit
            // code is not examined.
            try
            {
                if (startInfo == null)
                {
                    return false;
                }

                // This overrides any verb the caller set and replaces proc's StartInfo. Start
                // throws when elevation is declined or the file cannot run, and the catch turns
                // that, or a null proc, into false.
                startInfo.Verb = "runas";
                proc.StartInfo = startInfo;
                proc.Start();
                if (waitForExit)
                {
                    // Blocks with no timeout.
                    proc.WaitForExit();
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }


    /// <summary>
    /// Reverts the current thread to the security context of the process.
    /// </summary>
    public sealed class RevertToSelfContext : IDisposable
    {
        private readonly WindowsIdentity _windowsIdentity;

        /// <summary>
        /// Creates a new instance of the RevertToSelfContext class, remembering the current identity
        /// and reverting the thread to the security context of the process.
        /// </summary>
        public RevertToSelfContext()
        {
            // The identity is captured before reverting: GetCurrent returns the impersonation
            // token while one is active, otherwise the process token.
            _windowsIdentity = WindowsIdentity.GetCurrent();

            if (!NativeMethods.RevertToSelf())
            {
                // Valid because the import sets SetLastError. The constructor throws, so no
                // instance exists to dispose.
                int err = Marshal.GetLastWin32Error();
                throw new System.ComponentModel.Win32Exception(err);
            }
        }

        /// <summary>
        /// Releases the context.
        /// </summary>
        public void Dispose()
        {
            if (_windowsIdentity != null)
            {
                // Puts the thread back in the identity it had before construction. The returned
                // context is discarded, so this impersonation stays in effect after Dispose.
                _windowsIdentity.Impersonate();
            }
        }

        /// <summary>
        /// Provides some native methods.
        /// </summary>
        static class NativeMethods
        {
            [System.Runtime.InteropServices.DllImport("advapi32.dll", EntryPoint = "RevertToSelf", SetLastError = true)]
            internal static extern bool RevertToSelf();
        }
    }
}
