namespace Intel.EVLEVIA.Common.Configuration
{
    public enum BackgroundColorTheme
    {
        Light,
        Dark,
    }

    public enum HybridBackgroundColorTheme
    {
        BlackAndRed
    }
}
