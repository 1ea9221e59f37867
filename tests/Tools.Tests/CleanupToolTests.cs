/*
 * Runs the cleanup tool with no arguments and checks that its exit code is one.
 */
using Xunit;

namespace Tools.Tests
{
    public class CleanupToolTests
    {
        [Fact]
        public void WithoutAnArgumentNothingIsCleanedAndTheToolReturnsOne()
        {
            string output;
            Assert.Equal(1, ProgramRunner.Run("HealthCenter.CleanupTool.exe", string.Empty, out output));
        }
    }
}
