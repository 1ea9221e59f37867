namespace Intel.Manageability.ErrorCodes
{
    /// <summary>
    /// Text of firmware status codes for messages.
    /// </summary>
    internal static class StatusCodes
    {
        /// <summary>
        /// The status name with its number, for example "PT_STATUS_DUPLICATE (0x5)".
        /// </summary>
        internal static string ToString(PT_STATUS status)
        {
            return string.Format("{0} (0x{1:X})", status, (uint)status);
        }
    }
}
