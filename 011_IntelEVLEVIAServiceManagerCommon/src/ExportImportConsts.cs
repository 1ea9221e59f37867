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
        isCcfDataChanged = 1 << 10
    }

    public class ExpImpAppStatus
    {
        #region Fields

        public string Name;
        public bool IsConfigured;
        public bool IsActive = true;

        #endregion
    }
}
