/*
 * Declares locking of per-app actions by LockActionSetting and app id; RecordAction reports the
 * minutes a lock still has left through its ref argument.
 */
namespace Intel.EVLEVIA.ServiceManager.Common.Contracts
{
    using System;

    public interface IActionLocker
    {
        T ProcessAction<T>(LockActionSetting lockSetting, string appId, Func<T> runMe, T successValue, T failureValue);

        bool RecordAction(LockActionSetting lockSetting, string appId, ref double remainLockInMinutes);

        void RemoveActionLock(LockAction lockAction, string appId);
    }
}
