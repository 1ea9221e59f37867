namespace Intel.Manageability.AlarmClock
{
    /// <summary>
    /// Whether the firmware deletes an alarm once it has fired.
    /// </summary>
    public enum DeleteOptions
    {
        NoAutoDelete,
        AutoDeleteOnCompletion
    }
}
