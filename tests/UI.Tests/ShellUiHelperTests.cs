using System;
using System.Collections.Specialized;
using System.Security.Cryptography;
using System.Text;
using Intel.EVLEVIA.Utils;
using Shell.UI.Helper;
using Xunit;

namespace UI.Tests
{
    /// <summary>
    /// The elevated helper's single argument as the main program hands it over: "name:value"
    /// pairs with Base64 values, protected for the current user, in Base64. Its results go to
    /// per-user environment variables, which Mono does not keep (EnvironmentVariableTarget.User
    /// reads and writes nothing there), so the tests stop at the decoded names and values.
    /// </summary>
    public class ShellUiHelperArgumentTests
    {
        private static string Protect(string pairs)
        {
            return Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(pairs), null, DataProtectionScope.CurrentUser));
        }

        private static string Pair(ProcessUtils.LaunchedProcEnvVariable name, string value)
        {
            return name + ":" + Convert.ToBase64String(Encoding.UTF8.GetBytes(value));
        }

        [Fact]
        public void TheProtectedArgumentGivesTheHelperTheValuesTheMainProgramNamed()
        {
            // Sent under the main program's names (042), read under the helper's (049).
            var arguments = new StringDictionary();
            ProtectedArguments.Decode(Protect(Pair(ProcessUtils.LaunchedProcEnvVariable.ProcTargetProcess, ProcessUtils.LaunchedProcEnvVariable.ELEVATION_UPGRADE_PROFILE.ToString()) + " " +
                                              Pair(ProcessUtils.LaunchedProcEnvVariable.PASSWORD, "pass word: é") + " " +
                                              Pair(ProcessUtils.LaunchedProcEnvVariable.IMPORT_EXPORT_PASSWORD, "profile") + " " +
                                              Pair(ProcessUtils.LaunchedProcEnvVariable.APPS_IDS, "1,2")), arguments);

            Assert.Equal(ProcessUtils.LaunchedProcEnvVariable.ProcLaunchImport.ToString(), arguments[ProcessUtils.LaunchedProcEnvVariable.ProcTargetProcess.ToString()]);
            Assert.Equal("pass word: é", arguments[ProcessUtils.LaunchedProcEnvVariable.ProcImportProfileZipFilePassword.ToString()]);
            Assert.Equal("profile", arguments[ProcessUtils.LaunchedProcEnvVariable.ProcImportServiceProvisionPassword.ToString()]);
            Assert.Equal("1,2", arguments[ProcessUtils.LaunchedProcEnvVariable.ProcImportServiceUuid.ToString()]);
            // Optional values that were not sent read as null.
            Assert.Null(arguments[ProcessUtils.LaunchedProcEnvVariable.ProcImportServiceProvisionPin.ToString()]);
        }

        [Fact]
        public void AnArgumentNotProtectedForTheUserOrAMalformedPairIsRefused()
        {
            var arguments = new StringDictionary();
            Assert.ThrowsAny<CryptographicException>(() => ProtectedArguments.Decode(Convert.ToBase64String(Encoding.UTF8.GetBytes("Key:YQ==")), arguments));
            Assert.Throws<IndexOutOfRangeException>(() => ProtectedArguments.Decode(Protect("Key"), arguments));
            Assert.Throws<ArgumentException>(() => ProtectedArguments.Decode(Protect("Key:YQ== key:Yg=="), arguments));
        }
    }
}
