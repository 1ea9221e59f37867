namespace Intel.EVLEVIA.Common.Configuration
{
    /// <summary>
    /// The accent colour element of the UI settings; no part reads its content.
    /// </summary>
    public class AccentColor
    {
    }
}
