namespace Intel.EVLEVIA.ServiceManager.Common
{
    public class SessionLockerData
    {
        /// <summary>
        /// Time stamp by which EVLEVIA screen was loaded.
        /// </summary>
        public long SessionStartTimeStamp { get; set; }

        /// <summary>
        /// Time stamp by which EVLEVIA screen will go unlocked.
        /// </summary>
        public long SessionUnlockTimeStamp { get; set; }

        /// <summary>
        /// Number of attempts to submit the password after which EVLEVIA screen will lock.
        /// </summary>
        public int NumAttempts { get; set; }
    }
}
