/*
 * Runs the two installer programs through ProgramRunner and checks how each answers unknown or
 * conflicting flags, by exit code and by the text it prints.
 */
using Xunit;

namespace Tools.Tests
{
    public class InstallerTests
    {
        private const int Error = 255; // -1 as a process exit code

        [Fact]
        public void OemInstallerRefusesUnknownFlagAndNoIumWithout31()
        {
            string output;
            Assert.Equal(Error, ProgramRunner.Run("EldaRia.exe", "-log -bogus", out output));
            Assert.Contains("Unknown Flag.", output);

            Assert.Equal(Error, ProgramRunner.Run("EldaRia.exe", "-noium", out output));
            Assert.Contains("Invalid flag combination.", output);
        }

        [Fact]
        public void CompanionInstallerHelpWinsOverUnknownFlag()
        {
            string output;
            // Help is honoured even when an unknown flag follows it, so the exit code is 0 and the
            // usage text that names -noium is printed.
            Assert.Equal(0, ProgramRunner.Run("SynoLorCompanionInstaller.exe", "-help -bogus", out output));
            Assert.Contains("-noium", output);

            Assert.Equal(Error, ProgramRunner.Run("SynoLorCompanionInstaller.exe", "-SILENT -x", out output));
            Assert.Contains("Unknown Flag!", output);
        }
    }
}
