namespace Intel.EVLEVIA.BackupRecover.Common {
    /// <summary>
    /// Values are distinct bits (0, 2, 4) with 1 unused; NotConfigured is zero, so flag tests
    /// cannot detect it.
    /// </summary>
    public enum BackupRecoverConfigurationState {
        // user haven't done any account configuration for backup
        NotConfigured = 0x0,
        // user haven't configured cloud account, but be configured in the office
        ConfiguredInTheOffice = 0x1 << 1,
        // for 2013 client, backup and recory uses the windows FileHistory (Win8)
        FileHistory = 0x1 << 2,

        // Names that the backup service uses for the states above
        Configured = ConfiguredInTheOffice,
        FilealHistoryStarted = FileHistory
    }
}
