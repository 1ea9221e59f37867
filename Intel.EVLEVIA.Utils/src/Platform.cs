namespace Intel.EVLEVIA.Utils
{
    /// <summary>
    /// The platform names that the "Platform" setting takes. Two spellings of the tablet platform
    /// name the same platform.
    /// </summary>
    public static class Platform
    {
        public const string UNSPECIFIED = "UNSPECIFIED";
        public const string SBT = "SBT";
        public const string DEV_SBT = "DEV_SBT";
        public const string CLOVERTRAIL = "CLOVERTRAIL";
        public const string CloverTrail = CLOVERTRAIL;
        public const string STUB = "STUB";
        public const string SERVER = "SERVER";
        public const string Desktop = "Desktop";
        public const string Mobile = "Mobile";
        public const string Mtp = "Mtp";
        public const string Onecore = "Onecore";
    }
}
