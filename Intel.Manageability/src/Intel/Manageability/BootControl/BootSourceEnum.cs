namespace Intel.Manageability.BootControl
{
    /// <summary>
    /// Devices the next boot can come from.
    /// </summary>
    public enum BootSourceEnum
    {
        NONE,
        HardDriveBoot,
        CdOrDvdBoot,
        PXEBoot,
        DiagnosticsBoot,
        IDERCD,
        IDERFloppy,
        /// <summary>
        /// The name the older boot control uses for NONE.
        /// </summary>
        NoBootSourceSetting = NONE
    }
}
