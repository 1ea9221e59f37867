using System;

namespace Intel.Manageability
{
    /// <summary>
    /// Features of the manageability library, combined as flags.
    /// </summary>
    [Flags]
    public enum Feature
    {
        None = 0,
        Power = 1,
        HardwareAsset = 2,
        Storage = 4,
        Redirection = 8
    }

    /// <summary>
    /// Features the Intel AMT device reports as supported.
    /// </summary>
    public enum AMTFeatures
    {
        KVM,
        UserConsent
    }
}
