/*
 * Starts the programs that the screens open. A program checked by CheckSignatureThenLaunch starts
 * only when its file carries a trusted signature whose certificate names one of the given
 * subjects; otherwise nothing starts and the refusal is logged. Launch starts a command (a file or,
 * through the shell, a web address) as it is given; a failure is logged.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Intel.EVLEVIA.Security.Authenticode;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.Common.UI
{
    public static class CommandLauncher
    {
        public static void CheckSignatureThenLaunch(string command, string arguments, List<string> trustedSubjectCNs)
        {
            try
            {
                var signature = Authenticode.GetFileSignature(command);
                if (!signature.IsSign || !trustedSubjectCNs.Contains(signature.CN))
                {
                    EvleviaLogger.Instance.Error(string.Format(SupportInfo.UnsignedCustomApp, command));
                    return;
                }

                Process.Start(Environment.ExpandEnvironmentVariables(command), arguments);
            }
            catch (Exception ex)
            {
                EvleviaLogger.Instance.Error(ex);
            }
        }

        public static void Launch(string command, string arguments, string workingDirectory, bool waitForExit, bool runAsAdministrator, bool useShellExecute)
        {
            try
            {
                var startInfo = new ProcessStartInfo(Environment.ExpandEnvironmentVariables(command), arguments ?? string.Empty)
                {
                    WorkingDirectory = workingDirectory ?? string.Empty,
                    UseShellExecute = useShellExecute || runAsAdministrator,
                    Verb = runAsAdministrator ? "runas" : string.Empty
                };
                using (var process = Process.Start(startInfo))
                {
                    if (waitForExit && process != null)
                    {
                        process.WaitForExit();
                    }
                }
            }
            catch (Exception ex)
            {
                EvleviaLogger.Instance.Error(ex);
            }
        }
    }
}
