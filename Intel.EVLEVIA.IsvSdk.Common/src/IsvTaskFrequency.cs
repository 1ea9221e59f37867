/*
 * Frequency at which a scheduled ISV task runs: daily or weekly.
 */
namespace Intel.EVLEVIA.IsvSdk.Common
{
    public enum IsvTaskFrequency
    {
        Daily = 1,
        Weekly
    }
}
