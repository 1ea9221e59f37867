namespace Intel.Manageability.BootControl
{
    /// <summary>
    /// How much the firmware shows during the next boot.
    /// </summary>
    public enum FirmwareVerbosityEnum
    {
        NONE,
        SystemDefault,
        Quiet,
        Verbose,
        ScreenBlank
    }
}
