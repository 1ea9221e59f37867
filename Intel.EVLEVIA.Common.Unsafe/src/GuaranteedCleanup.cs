using System.Runtime.CompilerServices;

namespace Intel.EVLEVIA.Common.Unsafe
{
    /// <summary>
    /// Runs a body and then its cleanup, as RuntimeHelpers.ExecuteCodeWithGuaranteedCleanup does on
    /// .NET Framework. Mono implements that method as a no-op that runs neither delegate, so the secure
    /// string code goes through this try/finally to run the same on both.
    /// </summary>
    internal static class GuaranteedCleanup
    {
        public static void ExecuteCodeWithGuaranteedCleanup(System.Runtime.CompilerServices.RuntimeHelpers.TryCode code, System.Runtime.CompilerServices.RuntimeHelpers.CleanupCode backoutCode, object userData)
        {
            bool exceptionThrown = true;
            try
            {
                code(userData);
                exceptionThrown = false;
            }
            finally
            {
                backoutCode(userData, exceptionThrown);
            }
        }
    }
}
