/*
 * Checks that a partner application's carousel entry takes its id, title and description from its
 * registration, and that the summary's setup command runs the registered command with its
 * arguments. The command is a shell line that writes a marker into a temporary file, so the test
 * checks the launch by polling for that file and reading it back.
 */
using System;
using System.IO;
using System.Threading;
using Intel.EVLEVIA.Common.UI.Properties;
using Intel.EVLEVIA.ThirdPartyApp.UI;
using Intel.EVLEVIA.ThirdPartyApp.UI.ViewModel;
using Xunit;

namespace UI.Tests
{
    /// <summary>
    /// A partner application's carousel entry, as the main program builds it from the application's
    /// registration.
    /// </summary>
    public class ThirdPartyAppTests
    {
        [Fact]
        public void TheSummaryLaunchesTheApplicationsCommandWithItsArguments()
        {
            // A fresh GUID keeps separate runs from reading each other's marker file. The single
            // quotes around the path inside the shell line keep spaces in the temp folder intact.
            var output = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
            var model = new ApplicationModel
            {
                ApplicationName = "Inventory",
                Description = "Keeps the stock list.",
                Guid = Guid.NewGuid(),
                LaunchCommand = "/bin/sh",
                LaunchCommandArguments = "-c \"echo started > '" + output + "'\""
            };
            var entry = new ApplicationViewModel(model) { SummaryViewModel = new SummaryViewModel(model, null) };
            var summary = entry.SummaryViewModel;

            Assert.Equal(model.Guid, entry.Guid);
            Assert.Equal("Inventory", summary.SummaryTitleText);
            Assert.Equal("Keeps the stock list.", summary.SummaryText);
            Assert.Equal(Resources.SummaryViewModel_SummaryViewModel_Launch, summary.SetupEditSettingsText);

            try
            {
                summary.SetupCommand.Execute(null);
                // Execute may return before the shell has written the file, so the test polls for
                // at most 100 waits of 100 ms, about ten seconds. If the file is still missing
                // after that, ReadAllText throws FileNotFoundException.
                for (int wait = 0; wait < 100 && !File.Exists(output); wait++)
                {
                    Thread.Sleep(100);
                }

                Assert.Equal("started", File.ReadAllText(output).Trim());
            }
            finally
            {
                // This runs even when an assertion fails. File.Delete does nothing if the shell
                // never wrote the file.
                File.Delete(output);
            }
        }
    }
}
