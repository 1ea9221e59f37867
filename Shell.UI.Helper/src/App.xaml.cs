/*
 * Decodes a protected argument string into name/value pairs, then enrols the machine or imports a
 * profile package, depending on the target named in those pairs, and exits without showing a
 * window. DoElevatedWork fills the shared argument dictionary first, and every other method only
 * reads it. Results go back through per-user environment variables: ProcMessageResult holds "True"
 * or "False", alongside exception text, an error status or a profile id. Both working paths end by
 * creating a Start-menu shortcut.
 */
namespace Shell.UI.Helper
{
    using Intel.EVLEVIA.ServiceManager.Common;
    using Intel.EVLEVIA.Utils;
    using System;
    using System.Collections.Specialized;
    using System.Diagnostics;
    using System.IO;
    using System.Security;
    using System.Security.Cryptography;
    using System.Text;
    using System.Windows;
    using Intel.EVLEVIA.Common.UI.Controls;
    using Intel.EVLEVIA.Common.Configuration;

    public partial class App
    {
        /// <summary>
        /// Filled once by DoElevatedWork before any other method reads it. StringDictionary keys
        /// are case-insensitive, and its indexer returns null for a missing name, so absent
        /// optional values arrive as null.
        /// </summary>
        private readonly StringDictionary _arguments = new StringDictionary();

        /// <summary>
        /// Runs all work synchronously in the Startup handler and then shuts down, so the process
        /// exits once the result variables are written.
        /// </summary>
        private void ApplicationStartup(object sender, StartupEventArgs e)
        {
            DoElevatedWork(e);
            Shutdown();
        }

        private void DoElevatedWork(StartupEventArgs e)
        {
            try
            {
                if (e.Args.Length == 0)
                {
                    // With no argument nothing is written, so the result variables keep whatever
                    // they held before.
                    return;
                }

                ProtectedArguments.Decode(e.Args[0], _arguments);

                // Clears the result before any work so that a value left from an earlier run
                // cannot be read as this run's outcome. A target name that matches neither case
                // below leaves it empty.
                Environment.SetEnvironmentVariable(ProcessUtils.LaunchedProcEnvVariable.ProcMessageResult.ToString(), null, EnvironmentVariableTarget.User);

                var targetProcessName = _arguments[ProcessUtils.LaunchedProcEnvVariable.ProcTargetProcess.ToString()];
                // A missing or unknown target name makes Enum.Parse throw, and the catch reports
                // it.
                var targetProcess = (ProcessUtils.LaunchedProcEnvVariable)Enum.Parse(typeof(ProcessUtils.LaunchedProcEnvVariable), targetProcessName);
                var serviceManager = new ServiceManager();

                switch (targetProcess)
                {
                    case ProcessUtils.LaunchedProcEnvVariable.ProcLaunchEnrollment:
                        EnrollServiceFull(serviceManager);
                        break;
                    case ProcessUtils.LaunchedProcEnvVariable.ProcLaunchImport:
                        ImportService(serviceManager);
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any exception not handled further down ends here: the result becomes "False" and
                // the full exception text goes to ProcMessageException.
                Environment.SetEnvironmentVariable(ProcessUtils.LaunchedProcEnvVariable.ProcMessageResult.ToString(), false.ToString(), EnvironmentVariableTarget.User);
                Environment.SetEnvironmentVariable(ProcessUtils.LaunchedProcEnvVariable.ProcMessageException.ToString(), ex.ToString(), EnvironmentVariableTarget.User);
            }
        }

        /// <summary>
        ///     Read EVLEVIA profile ZIP file as a file path from an INPUT arguments
        ///     Call IMPORT function of the Service
        /// </summary>
        private void ImportService(ServiceManager serviceManager)
        {
            var profileZipFileName =
                _arguments[ProcessUtils.LaunchedProcEnvVariable.ProcImportProfileZipFileName.ToString()];
            byte[] profileZipFileData;
            // Reads the whole file into one array sized from its length. A missing file throws out
            // to the catch in DoElevatedWork.
            using (var profileZipFile = File.OpenRead(profileZipFileName))
            {
                // set the BYTE[] array size 
                profileZipFileData = new byte[profileZipFile.Length];

                // read all the profile zip file data into the array
                profileZipFile.Read(profileZipFileData, 0, profileZipFileData.Length);
                profileZipFile.Close();
            }

            var profilePassword =
                SecurityUtils.ConvertToSecureString(
                    _arguments[ProcessUtils.LaunchedProcEnvVariable.ProcImportProfileZipFilePassword.ToString()]);
            var serviceProvisionPassword =
                SecurityUtils.ConvertToSecureString(
                    _arguments[ProcessUtils.LaunchedProcEnvVariable.ProcImportServiceProvisionPassword.ToString()]);
            var serviceUuid = _arguments[ProcessUtils.LaunchedProcEnvVariable.ProcImportServiceUuid.ToString()];

            // PIN and PSK are optional and default to empty strings. The import always receives
            // them in the order PIN, then PSK.
            var serviceProvisionPIN = string.Empty;
            var serviceProvisionPSK = string.Empty;
            if (_arguments.ContainsKey(ProcessUtils.LaunchedProcEnvVariable.ProcImportServiceProvisionPin
                .ToString()))
            {
                serviceProvisionPIN =
                    _arguments[ProcessUtils.LaunchedProcEnvVariable.ProcImportServiceProvisionPin.ToString()];
            }
            if (_arguments.ContainsKey(ProcessUtils.LaunchedProcEnvVariable.ProcImportServiceProvisionPsk
                .ToString()))
            {
                serviceProvisionPSK =
                    _arguments[ProcessUtils.LaunchedProcEnvVariable.ProcImportServiceProvisionPsk.ToString()];
            }

            var additionalTokens = new[] { serviceProvisionPIN, serviceProvisionPSK };

            var profileId = string.Empty;
            var importStatus = serviceManager.ImportProfileByIDs(serviceProvisionPassword, profileZipFileData,
                profilePassword, serviceUuid, additionalTokens, out profileId);

            // Only status 0 counts as success and writes "True". The profile id is written
            // whatever the status, and the shortcut is created in either case.
            Environment.SetEnvironmentVariable(ProcessUtils.LaunchedProcEnvVariable.ProcMessageResult.ToString(),
                (importStatus == 0).ToString(), EnvironmentVariableTarget.User);
            Environment.SetEnvironmentVariable(ProcessUtils.LaunchedProcEnvVariable.ProcImportProfileId.ToString(),
                profileId, EnvironmentVariableTarget.User);

            CreateStartMenuSBAlink();
        }

        private void CreateStartMenuSBAlink()
        {
            // Any of these four names that is absent yields null, which is passed on unchanged.
            string appExeFileName = _arguments[ProcessUtils.LaunchedProcEnvVariable.ProcImportAppExeFileName.ToString()];
            string appStartMenuDirName = _arguments[ProcessUtils.LaunchedProcEnvVariable.ProcImportAppStartUpProgramsDirName.ToString()];
            string appStartMenuFileName = _arguments[ProcessUtils.LaunchedProcEnvVariable.ProcImportAppStartUpProgramsFileName.ToString()];
            string appDesktopIconFileName = _arguments[ProcessUtils.LaunchedProcEnvVariable.ProcImportAppDesktopIconFileName.ToString()];
            AddEVLEVIAAppToStartMenu(appExeFileName, appStartMenuDirName, appStartMenuFileName, appDesktopIconFileName);
        }

        private void EnrollServiceFull(ServiceManager serviceManager)
        {
            try
            {
                // The warning is shown only when the firmware feature is present, the firmware is
                // configured and the service is in provisioning mode. Otherwise enrolment starts
                // at once.
                var sbFwLicensed = PlatformFeatureManager.Instance.HasFeature(PlatformFeature.SystemDefenseFirmware);
                if (sbFwLicensed && serviceManager.IsFwConfigured() && 
                    serviceManager.GetIntegrationMode() == IntegrationMode.Provisioning)
                {
                    var userMessageWarning = _arguments[ProcessUtils.LaunchedProcEnvVariable.ProcUserWarningMessageText.ToString()]; ;
                    var messageBoxCaption = _arguments[ProcessUtils.LaunchedProcEnvVariable.ProcUserWarningMessageCaption.ToString()];
                    // res starts true, and only a callback result of false or no value clears it.
                    // The caption also fills placeholder {0} in the warning text.
                    var res = true;
                    MessageBoxView.Ask(messageBoxCaption, string.Format(userMessageWarning, messageBoxCaption), result =>
                    {
                        if (!result.HasValue || result.Value == false)
                        {
                            res = false;
                        }
                    }, true);

                    if (!res)
                    {
                        // Declining writes "False" and skips both enrolment and the shortcut.
                        Environment.SetEnvironmentVariable(ProcessUtils.LaunchedProcEnvVariable.ProcMessageResult.ToString(), false.ToString(), EnvironmentVariableTarget.User);
                        return;
                    }
                }
                DoEnroll(serviceManager);
                CreateStartMenuSBAlink();
            }
            catch (CommunicationLayerException exception)
            {
                // Communication failures report their status code in ProcErrorException. Any other
                // exception passes up to DoElevatedWork and is reported as exception text instead.
                Environment.SetEnvironmentVariable(ProcessUtils.LaunchedProcEnvVariable.ProcMessageResult.ToString(), false.ToString(), EnvironmentVariableTarget.User);
                Environment.SetEnvironmentVariable(ProcessUtils.LaunchedProcEnvVariable.ProcErrorException.ToString(), exception.Status.ToString(), EnvironmentVariableTarget.User);
            }
        }

        private void DoEnroll(ServiceManager serviceManager)
        {
            var userPassword = _arguments[ProcessUtils.LaunchedProcEnvVariable.ProcUserPassword.ToString()];
            var userSecret = _arguments[ProcessUtils.LaunchedProcEnvVariable.ProcUserSecret.ToString()];
            var policyUrl = _arguments[ProcessUtils.LaunchedProcEnvVariable.ProcEnrollPolicyUrl.ToString()];
            var autoLaunchFlag = _arguments[ProcessUtils.LaunchedProcEnvVariable.ProcAutoLaunchFlag.ToString()];
            var installGuid = _arguments[ProcessUtils.LaunchedProcEnvVariable.ProcUserInstallGuid.ToString()];

            // Missing secrets become empty strings before conversion, while a missing policy URL
            // or install GUID is passed on as null.
            if (userSecret == null)
            {
                userSecret = string.Empty;
            }
            if (userPassword == null)
            {
                userPassword = string.Empty;
            }
            bool autoLaunch;
            // TryParse accepts "true" or "false" in any case. A missing or other value leaves
            // auto-launch off.
            if (!Boolean.TryParse(autoLaunchFlag, out autoLaunch))
            {
                autoLaunch = false; // if anything wrong happen, keep it FALSE
            }

            serviceManager.EnrollServiceFull(SecurityUtils.ConvertToSecureString(userPassword), policyUrl,
                SecurityUtils.ConvertToSecureString(userSecret), autoLaunch, true, installGuid);
            // "True" is written only after the enrolment call returns without throwing.
            Environment.SetEnvironmentVariable(ProcessUtils.LaunchedProcEnvVariable.ProcMessageResult.ToString(), true.ToString(), EnvironmentVariableTarget.User);
        }

        void AddEVLEVIAAppToStartMenu(string appExeFileName, string appStartMenuDirName, string appStartMenuFileName, string appDesktopIconFileName)
        {
            try
            {
                EvleviaShortcutHelper.CreateTile(appExeFileName, appStartMenuDirName, appStartMenuFileName, appDesktopIconFileName);
            }
            catch (Exception ex)
            {
                // A shortcut failure is only written to the console, so it never changes the
                // result variables already set.
                Console.WriteLine(ex.Message);
            }
        }

        [Conditional("LAUNCH_DEBUGGER")]
        public static void LaunchDebugger()
        {
            Debugger.Launch();
        }
    }
}
