namespace Intel.Manageability.UserConsent
{
    /// <summary>
    /// Language of the user consent screen now and after the next reboot.
    /// </summary>
    public class SpriteLanguageSettings
    {
        public SpriteLanguage CurrentLanguage { get; internal set; }

        public SpriteLanguage LanguageAfterReboot { get; internal set; }
    }
}
