/*
 * Checks how PlatformDetection maps a CPU id to SBB, SBC or EVLEVIA. FixedCpu replaces the
 * processor query, and a fake reports a legacy app as installed.
 */
using EvleviaServiceCore.PlatformDetection;
using Xunit;

namespace EvleviaService.Tests
{
    public class PlatformDetectionTests
    {
        [Theory]
        [InlineData("906E9", PlatformDetection.SBB)]   // Kaby Lake
        [InlineData("406E3", PlatformDetection.SBB)]   // Skylake
        [InlineData("306D4", PlatformDetection.SBB)]   // Broadwell
        [InlineData("306C3", PlatformDetection.SBC)]   // Haswell
        [InlineData("", PlatformDetection.SBC)]        // no processor information
        public void PlatformTypeFollowsTheProcessor(string cpuId, string expected)
        {
            Assert.Equal(expected, new PlatformDetection(new FixedCpu(cpuId), new LegacyEvleviaDetector()).GetEvleviaType());
        }

        [Fact]
        public void LegacyAppMakesASupportedPlatformEvlevia()
        {
            var legacy = new InstalledLegacyApp();
            // An installed legacy app turns a supported processor into EVLEVIA but leaves an SBC
            // processor as SBC.
            Assert.Equal(PlatformDetection.EVLEVIA, new PlatformDetection(new FixedCpu("906EA"), legacy).GetEvleviaType());
            Assert.Equal(PlatformDetection.SBC, new PlatformDetection(new FixedCpu("306A9"), legacy).GetEvleviaType());
            // The path comes from AppPath and is reported even on SBC.
            Assert.Equal(@"C:\Legacy\UI\EVLEVIA.exe", new PlatformDetection(new FixedCpu("306A9"), legacy).GetLegacyEvleviaPath());
        }

        private class InstalledLegacyApp : ILegacyEvleviaDetector
        {
            public AppInfo GetLegacyEvleviaAppInfo()
            {
                return new AppInfo { IsAppInstalled = true, AppInstallDirectory = @"C:\Legacy", AppPath = @"C:\Legacy\UI\EVLEVIA.exe" };
            }
        }
    }
}
