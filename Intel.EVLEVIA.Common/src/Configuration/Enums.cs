/*
 * Named color themes for the application background and the hybrid background.
 */
namespace Intel.EVLEVIA.Common.Configuration
{
    public enum BackgroundColorTheme
    {
        Light,
        Dark,
        Vanilla,
        WhiteAndTransparent
    }

    public enum HybridBackgroundColorTheme
    {
        BlackAndRed
    }
}
