/*
 * Checks that FwOperationRetryer.RetryIfFail calls a failing operation exactly the given number of
 * times. It returns the last failure status, or InternalError when the operation throws.
 */
using System;
using SynoLor;
using Xunit;

namespace Firmware.Tests
{
    public class FwOperationRetryerTests
    {
        [Fact]
        public void FailingOperationIsRetriedTheGivenNumberOfTimes()
        {
            int calls = 0;

            // A zero delay keeps the test fast. The assertion on calls shows that 3 is the total
            // number of calls, not the number of extra retries.
            var status = FwOperationRetryer.RetryIfFail("failing", () => { calls++; return Status.MeiDllFwReturnStatusNotReady; }, TimeSpan.Zero, 3, null);

            Assert.Equal(Status.MeiDllFwReturnStatusNotReady, status);
            Assert.Equal(3, calls);
        }

        [Fact]
        public void ThrowingOperationIsRetriedAsAnInternalError()
        {
            int calls = 0;

            // The exception never reaches the caller; each of the 4 throws is counted as a failed
            // attempt.
            var status = FwOperationRetryer.RetryIfFail("throwing", () => { calls++; throw new InvalidOperationException(); }, TimeSpan.Zero, 4, null);

            Assert.Equal(Status.InternalError, status);
            Assert.Equal(4, calls);
        }
    }
}
