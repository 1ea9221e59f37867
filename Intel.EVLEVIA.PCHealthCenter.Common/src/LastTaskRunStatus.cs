/*
 * Outcome states for the last task run, from None through Error.
 */
namespace Intel.EVLEVIA.PCHealthCenter.Common
{
    enum LastTaskRunStatus
    {
        None,
        Success,
        Warning,
        Error
    }
}
