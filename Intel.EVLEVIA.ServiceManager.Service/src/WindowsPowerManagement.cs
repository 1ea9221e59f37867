/*
 * Makes the computer sleep by lowering the active power scheme's AC and DC sleep timeouts to a
 * requested number of seconds. The first Suspend saves the original timeouts in the service data
 * before changing them. ForceRevertPowerSchemeSettings writes them back and clears the record, and
 * it runs at service start and on resume. With evenOnUserActivity, a one-shot timer also calls
 * SetSuspendState when the time runs out. Separately, SetSystemRequiredMode keeps the system awake
 * while any registered application asks for it. One lock guards the saved settings, the timer and
 * the application set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using System.Threading;
using Intel.EVLEVIA.Common.Contracts;
using Intel.EVLEVIA.ConfigurationData;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.ServiceManager.Common.Contracts;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.ServiceManager.Service
{
    /// <summary>
    /// Puts the computer to sleep for the energy saver through the active Windows power scheme: the
    /// scheme's sleep timeouts are lowered to the warning period, and the settings they had are kept
    /// in the service data until they are reverted, at resume or when the service starts again.
    /// Also keeps the computer awake on request.
    /// </summary>
    [Export(typeof(IPowerManagement))]
    [Export(typeof(ServicePiece))]
    public class WindowsPowerManagement : ServicePiece, IPowerManagement
    {
        /// <summary>
        /// SetThreadExecutionState flags. SystemRequired resets the system idle timer. With
        /// Continuous it holds until Continuous is set alone.
        /// </summary>
        private const uint EsSystemRequired = 0x00000001;
        private const uint EsContinuous = 0x80000000;

        private static readonly Guid SleepSubgroup = new Guid("238C9FA8-0AAD-41ED-83F4-97BE242C8F20");
        private static readonly Guid StandbyTimeout = new Guid("29F6C1DB-86DA-48C5-9FDB-F2B67B1F44DA");

        private readonly object _syncObject = new object();
        private readonly WindowsPowerManagementData _data;
        private readonly IServiceData _serviceData;
        private readonly ILogger _logger;
        /// <summary>
        /// Applications that currently need the system awake. A HashSet, so registering twice and
        /// removing once clears the app.
        /// </summary>
        private readonly HashSet<Guid> _systemRequiredApps = new HashSet<Guid>();
        private Timer _suspendTimer;

        [ImportingConstructor]
        public WindowsPowerManagement(WindowsPowerManagementData data, IServiceData serviceData, ILogger logger)
        {
            _data = data;
            _serviceData = serviceData;
            _logger = logger;
        }

        /// <summary>
        /// Whether the platform uses connected standby, where the screen turning on is the resume.
        /// </summary>
        public static bool ConnectedStandByEnabled
        {
            get { return PlatformFeatureManager.Instance.HasFeature(PlatformFeature.UseConnectedStandbyInterfaceAPIs); }
        }

        /// <summary>
        /// Whether the computer can sleep (false where Windows power management is missing).
        /// </summary>
        public static bool SuspendEnabled()
        {
            try
            {
                return IsPwrSuspendAllowed();
            }
            catch (Exception ex)
            {
                EvleviaLogger.Instance.Verbose(ex);
                return false;
            }
        }

        /// <summary>
        /// The computer sleeps after secondsToSleepAfter idle seconds, and, with evenOnUserActivity,
        /// after that time whatever the user does.
        /// </summary>
        /// <returns>Whether the sleep was set.</returns>
        public bool Suspend(ulong secondsToSleepAfter, bool evenOnUserActivity)
        {
            if (!SuspendEnabled())
            {
                return false;
            }
            lock (_syncObject)
            {
                try
                {
                    Guid scheme = GetActiveScheme();
                    // Only the first Suspend saves the timeouts. Example: the original AC timeout
                    // is 1800 s, and Suspend(60) writes 60. A later Suspend(30) keeps 1800 as the
                    // saved value, not 60.
                    if (_data.PowerSchemeSettings == null)
                    {
                        _data.PowerSchemeSettings = new PowerSchemeSettings
                        {
                            SchemeGuid = scheme,
                            SleepAfterOnAC = ReadSleepTimeout(scheme, true),
                            SleepAfterOnDC = ReadSleepTimeout(scheme, false)
                        };
                        // The service data is saved before the scheme changes. A restart in
                        // between can then still revert the scheme in Start.
                        _serviceData.Save();
                    }
                    // The same value is written for both AC and DC power.
                    WriteSleepTimeouts(scheme, secondsToSleepAfter, secondsToSleepAfter);

                    if (evenOnUserActivity)
                    {
                        // The previous timer is disposed, so only the latest request can put the
                        // computer to sleep.
                        CancelSuspendTimer();
                        // Fires once: the period is infinite. SuspendNow runs on a thread-pool
                        // thread, outside the lock.
                        _suspendTimer = new Timer(state => SuspendNow(), null, TimeSpan.FromSeconds(secondsToSleepAfter), Timeout.InfiniteTimeSpan);
                    }
                    return true;
                }
                catch (Exception ex)
                {
                    _logger.Error(ex, "Failed to set the computer to sleep");
                    return false;
                }
            }
        }

        /// <summary>
        /// Restarts the idle time, so that the computer, woken by its alarm clock, stays awake.
        /// </summary>
        public void DeferUnattendendIdleTimer()
        {
            // Without Continuous this resets the idle timer once and keeps no lasting state.
            SetExecutionState(EsSystemRequired);
        }

        public void SetSystemRequiredMode(Guid app, bool required)
        {
            lock (_syncObject)
            {
                if (required)
                {
                    _systemRequiredApps.Add(app);
                }
                else
                {
                    _systemRequiredApps.Remove(app);
                }
                // The set is empty after the last removal, so Continuous alone clears the lasting
                // system-required request.
                SetExecutionState(_systemRequiredApps.Count > 0 ? EsContinuous | EsSystemRequired : EsContinuous);
            }
        }

        /// <summary>
        /// Cancels a pending sleep and gives the power scheme back the timeouts it had before.
        /// </summary>
        public void ForceRevertPowerSchemeSettings()
        {
            lock (_syncObject)
            {
                CancelSuspendTimer();
                PowerSchemeSettings saved = _data.PowerSchemeSettings;
                if (saved == null)
                {
                    return;
                }
                try
                {
                    WriteSleepTimeouts(saved.SchemeGuid, saved.SleepAfterOnAC, saved.SleepAfterOnDC);
                    // The record is cleared only after the write succeeds. A failed revert keeps
                    // it, so the next start or resume can try again.
                    _data.PowerSchemeSettings = null;
                    _serviceData.Save();
                }
                catch (Exception ex)
                {
                    _logger.Error(ex, "Failed to revert the power scheme settings");
                }
            }
        }

        public override void Start()
        {
            // Reverts timeouts left lowered by an earlier run, using the settings kept in the
            // service data.
            ForceRevertPowerSchemeSettings();
        }

        public override bool OnPowerEvent(PowerBroadcastStatus powerStatus)
        {
            // Both kinds of resume revert the scheme, so the lowered timeouts don't stay in place
            // after waking.
            if (powerStatus == PowerBroadcastStatus.ResumeSuspend || powerStatus == PowerBroadcastStatus.ResumeAutomatic)
            {
                ForceRevertPowerSchemeSettings();
            }
            return true;
        }

        private void SuspendNow()
        {
            try
            {
                _logger.Verbose("Suspending the computer");
                // Sleep, not hibernate, with wake events left enabled.
                SetSuspendState(false, false, false);
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Failed to set the computer to sleep");
            }
        }

        private void CancelSuspendTimer()
        {
            if (_suspendTimer != null)
            {
                _suspendTimer.Dispose();
                _suspendTimer = null;
            }
        }

        private void SetExecutionState(uint flags)
        {
            try
            {
                SetThreadExecutionState(flags);
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Failed to set the execution state");
            }
        }

        private static Guid GetActiveScheme()
        {
            IntPtr schemePointer;
            // The GUID returned by PowerGetActiveScheme is allocated by the system and must be
            // released with LocalFree, hence the finally block.
            Check(PowerGetActiveScheme(IntPtr.Zero, out schemePointer));
            try
            {
                return (Guid)Marshal.PtrToStructure(schemePointer, typeof(Guid));
            }
            finally
            {
                LocalFree(schemePointer);
            }
        }

        private static ulong ReadSleepTimeout(Guid scheme, bool onAc)
        {
            // Copied into locals because readonly static fields can't be passed by ref.
            Guid subgroup = SleepSubgroup;
            Guid setting = StandbyTimeout;
            uint seconds;
            Check(onAc
                ? PowerReadACValueIndex(IntPtr.Zero, ref scheme, ref subgroup, ref setting, out seconds)
                : PowerReadDCValueIndex(IntPtr.Zero, ref scheme, ref subgroup, ref setting, out seconds));
            return seconds;
        }

        private static void WriteSleepTimeouts(Guid scheme, ulong secondsOnAc, ulong secondsOnDc)
        {
            Guid subgroup = SleepSubgroup;
            Guid setting = StandbyTimeout;
            Check(PowerWriteACValueIndex(IntPtr.Zero, ref scheme, ref subgroup, ref setting, (uint)secondsOnAc));
            Check(PowerWriteDCValueIndex(IntPtr.Zero, ref scheme, ref subgroup, ref setting, (uint)secondsOnDc));
            // Setting the scheme as active again applies the values just written.
            Check(PowerSetActiveScheme(IntPtr.Zero, ref scheme));
        }

        private static void Check(uint result)
        {
            // A nonzero return is a Win32 error code, turned into a Win32Exception. Callers catch
            // and log it.
            if (result != 0)
            {
                throw new System.ComponentModel.Win32Exception((int)result);
            }
        }

        #region P/Invoke

        /// <summary>
        /// The U1 attribute marshals the one-byte BOOLEAN these functions use, not a four-byte
        /// BOOL.
        /// </summary>
        [DllImport("powrprof.dll")]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool IsPwrSuspendAllowed();

        [DllImport("powrprof.dll")]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool SetSuspendState([MarshalAs(UnmanagedType.U1)] bool hibernate, [MarshalAs(UnmanagedType.U1)] bool forceCritical, [MarshalAs(UnmanagedType.U1)] bool disableWakeEvent);

        [DllImport("powrprof.dll")]
        private static extern uint PowerGetActiveScheme(IntPtr userRootPowerKey, out IntPtr activePolicyGuid);

        [DllImport("powrprof.dll")]
        private static extern uint PowerSetActiveScheme(IntPtr userRootPowerKey, ref Guid schemeGuid);

        [DllImport("powrprof.dll")]
        private static extern uint PowerReadACValueIndex(IntPtr rootPowerKey, ref Guid schemeGuid, ref Guid subGroupGuid, ref Guid settingGuid, out uint value);

        [DllImport("powrprof.dll")]
        private static extern uint PowerReadDCValueIndex(IntPtr rootPowerKey, ref Guid schemeGuid, ref Guid subGroupGuid, ref Guid settingGuid, out uint value);

        [DllImport("powrprof.dll")]
        private static extern uint PowerWriteACValueIndex(IntPtr rootPowerKey, ref Guid schemeGuid, ref Guid subGroupGuid, ref Guid settingGuid, uint value);

        [DllImport("powrprof.dll")]
        private static extern uint PowerWriteDCValueIndex(IntPtr rootPowerKey, ref Guid schemeGuid, ref Guid subGroupGuid, ref Guid settingGuid, uint value);

        [DllImport("kernel32.dll")]
        private static extern uint SetThreadExecutionState(uint flags);

        [DllImport("kernel32.dll")]
        private static extern IntPtr LocalFree(IntPtr memory);

        #endregion
    }
}
