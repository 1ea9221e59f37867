using Intel.EVLEVIA.ServiceManager.Common;

namespace Intel.EVLEVIA.ServiceManager.Service
{
    /// <summary>
    /// The codes the CCF operations return: 0 on success, which their callers check for.
    /// </summary>
    internal static class ErrorCodes
    {
        public const int Success = (int)Status.Success;

        public const int UnspecifiedError = (int)Status.Failed;
    }
}
