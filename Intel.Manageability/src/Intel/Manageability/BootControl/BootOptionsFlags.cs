/*
 * Defines next-boot options as distinct bits so several can be combined into one value. For
 * example, LockKeyboard | BiosPause is 0x48, and NONE (0) sets no option.
 */
namespace Intel.Manageability.BootControl
{
    /// <summary>
    /// Options of the next boot; they can be combined.
    /// </summary>
    [System.Flags]
    public enum BootOptionsFlags
    {
        NONE = 0,
        UseSafeMode = 0x1,
        BiosReflash = 0x2,
        BiosSetup = 0x4,
        BiosPause = 0x8,
        LockPowerButton = 0x10,
        LockResetButton = 0x20,
        LockKeyboard = 0x40,
        LockSleepButton = 0x80,
        UserPasswordBypass = 0x100,
        ForceProgressEvents = 0x200,
        ConfigurationDataReset = 0x400,
        UseSOL = 0x800,
        EnforceSecureBoot = 0x1000,
    }
}
