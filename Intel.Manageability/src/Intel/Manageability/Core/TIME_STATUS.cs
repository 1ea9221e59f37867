namespace Intel.Manageability.Core
{
    /// <summary>
    /// Return values of the firmware's time synchronization methods; the first two are the
    /// PT_STATUS codes of the same meaning.
    /// </summary>
    public enum TIME_STATUS : uint
    {
        TIME_STATUS_ERROR = 1,
        TIME_STATUS_INVALID_PARAMETER = 2,
        /// <summary>
        /// Flash wear-out protection refused the write; PT_STATUS has no code for it.
        /// </summary>
        TIME_STATUS_NVRAM_WRITE_TOO_FREQUENT = 13
    }
}
