namespace Intel.EVLEVIA.IsvSdk.Common
{
    /// <summary>
    /// Status of an ISV health center task as the service publishes it (EVLEVIA_IsvHealthCenterTasks).
    /// </summary>
    public class IsvTaskStatusData
    {
        /// <summary>
        /// The health center reads the value as its TaskStatus flags: Active sets none, Compromised
        /// sets the Compromised flag (1 &lt;&lt; 27).
        /// </summary>
        public enum TaskStatusType
        {
            Active = 0,
            Compromised = 1 << 27
        }
    }
}
