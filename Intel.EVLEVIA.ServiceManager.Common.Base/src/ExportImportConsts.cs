/*
 * Flags for an export/import profile: whether it passed the trust, signature and version checks,
 * and which settings areas it changed. A small record per application holds its name, its
 * configured state and its active state.
 */
using System;

namespace Intel.EVLEVIA.ServiceManager.Common
{
    [Flags]
    public enum ExpImpProfileStatus
    {
        None = 0,
        isTrusted = 1 << 0,
        isSign = 1 << 1,
        isVersionMatch = 1 << 2,
        isEVLEVIAConfigured = 1 << 3,
        isEnergySaverChanged = 1 << 4,
        isPcHealthChanged = 1 << 5,
        isSwMonitorChanged = 1 << 6,
        isEmailSettingChanged = 1 << 7,
        isUSBblockerChanged = 1 << 8,
        isSecuritySettingChanged = 1 << 9,
        isCcfDataChanged = 1 << 10,

        // Names that the profile check and the CheckData of each area use for the flags above
        Unknown = None,
        Verified = isTrusted,
        SameSignature = isSign,
        MatchServiceVersion = isVersionMatch,
        /// <summary>
        /// Every alias equal to None is zero, so a mask test (status &amp; x) == x passes for any
        /// status, and only an equality test tells these names apart from other states.
        /// </summary>
        NotConfigured = None,
        Configured = isEnergySaverChanged,
        SUCCESS = None,
        CONFIGURE_PAGE = isSwMonitorChanged,
        Default = None,
        EmailAlertSettings = isEmailSettingChanged,
        BAD_DATA = None,
        OK = isUSBblockerChanged,
        ExportFailed = None,
        AppDataOk = isCcfDataChanged,
        NoData = None,
        MatchCurrentProfile = isSecuritySettingChanged
    }

    public class ExpImpAppStatus
    {
        #region Fields

        public string Name;
        public bool IsConfigured;
        /// <summary>
        /// New entries start active but not configured.
        /// </summary>
        public bool IsActive = true;

        #endregion
    }
}
