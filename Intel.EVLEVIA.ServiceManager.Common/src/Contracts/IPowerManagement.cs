/*
 * Declares internal power control: suspend after a delay in seconds, idle-timer deferral, per-app
 * system-required mode and power scheme reverting.
 */
namespace Intel.EVLEVIA.ServiceManager.Common.Contracts
{
    using System;

    internal interface IPowerManagement
    {
        bool Suspend(ulong secondsToSleepAfter, bool evenOnUserActivity);

        void DeferUnattendendIdleTimer();

        void SetSystemRequiredMode(Guid app, bool required);

        void ForceRevertPowerSchemeSettings();
    }
}
