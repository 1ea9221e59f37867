/*
 * Failed-login throttle; Throttling sets CurrentlyThrottled at five failed attempts, for one
 * minute.
 */
namespace EvleviaServiceCore.AdminSettings
{
    public interface IThrottling
    {
        bool CurrentlyThrottled { get; }
        void IncrementInvalidCount();
        void ResetAttemptCount();
    }
}
