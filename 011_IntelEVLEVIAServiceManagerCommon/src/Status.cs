namespace Intel.EVLEVIA.ServiceManager.Common
{
    public enum Status
    {
        NoError = 0,
        Failed = -2146893823,
        InvalidParameter = -2146893822,
        SourceAlreadyRegistered = -2146893821,
        SwMonitorNotInitialized = -2146893820,
        InvalidOperation = -2146893819,
        PlatformNotSupported = -2146893818,
        InternalError = -2146893817,
        Unauthorized = -2146893816,
        FailedToAccessWmi = -2146893815,
        NullReturnValue = -2146893814,
        MaxSupportedSwToMonitorReached = 2146893813,
        PasswordLock = -2146893812,
        PasswordLockReboot = -2146893811,
        SecurityAnswerLock = -2146893810,
        SecurityAnswerReboot = -2146893809,
        AdminControlMode = -2146893808,

        SuspendNotSupported = -2146893807,
        ServiceNotReady = -2146893806,
        FwInIntegration = -2146893805,
        FwIntegrationIncompatible = -2146893804,
        OperationLocked = -2146893803,
    }
}
