/*
 * Builds the full path of a program that sits next to the test assembly, runs it through mono with
 * every standard stream redirected, and hands back its exit code and its combined output.
 */
using System.Diagnostics;
using System.IO;

namespace Tools.Tests
{
    /// <summary>Starts a built console program under Mono, as a user would, and collects its exit code and output.</summary>
    internal static class ProgramRunner
    {
        public static int Run(string exeName, string arguments, out string output)
        {
            string exe = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, exeName);
            var info = new ProcessStartInfo("mono", "\"" + exe + "\" " + arguments)
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            using (Process process = Process.Start(info))
            {
                // Closing standard input at once gives a program that reads the console an end of
                // input, instead of leaving it waiting for text.
                process.StandardInput.Close();
                output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
                process.WaitForExit();
                return process.ExitCode;
            }
        }
    }
}
