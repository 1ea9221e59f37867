/*
 * Runs work that needs administrator rights in the elevated helper (049, Shell.UI.Helper.exe
 * beside the program). The helper gets one argument: the name:value pairs (the target method and
 * the caller's values, each value in Base64) as UTF-8 text separated by spaces, protected for the
 * current user and written in Base64. It answers through the user's environment: the result
 * (ProcMessageResult) and any error, which ProcessUtils.ThrowOnChildProcessError throws here.
 * "UACCanceled" is returned when the helper could not be started, as when the user refuses the
 * elevation prompt.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.UI
{
    internal static class Launcher
    {
        private const string HelperFileName = "Shell.UI.Helper.exe";

        private const string UacCanceled = "UACCanceled";

        public static string LaunchUIHelper(ProcessUtils.LaunchedProcEnvVariable targetProcess, StringDictionary arguments)
        {
            arguments[ProcessUtils.LaunchedProcEnvVariable.ProcTargetProcess.ToString()] = targetProcess.ToString();
            var pairs = new StringBuilder();
            foreach (DictionaryEntry argument in arguments)
            {
                pairs.Append(argument.Key).Append(':')
                     .Append(Convert.ToBase64String(Encoding.UTF8.GetBytes((string)argument.Value ?? string.Empty))).Append(' ');
            }
            var protectedArgument = Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(pairs.ToString()), null, DataProtectionScope.CurrentUser));

            var helperPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) ?? string.Empty, HelperFileName);
            using (var helper = new Process())
            {
                if (!helper.LaunchProcess(helperPath, protectedArgument))
                {
                    return UacCanceled;
                }
            }

            ProcessUtils.ThrowOnChildProcessError();
            return Environment.GetEnvironmentVariable(ProcessUtils.LaunchedProcEnvVariable.ProcMessageResult.ToString(), EnvironmentVariableTarget.User);
        }
    }
}
