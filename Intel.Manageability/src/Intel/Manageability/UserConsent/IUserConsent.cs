/*
 * Declares the user consent API, with enums for process state, display-code results, fallback
 * language, consent-requiring features and screen languages. It has a public interface, an
 * internal one and a local one for sprite language. DisplayConsentCode returns nothing and reports
 * its outcome through a callback, and the public Local property exposes the sprite language calls.
 */
using System;
using System.ComponentModel;

namespace Intel.Manageability.UserConsent
{
    /// <summary>
    /// States of the user consent process
    /// </summary>
    public enum ConsentProcessState
    {
        /// <summary>
        /// States are numbered explicitly from 0 to 4, and each carries display text in a
        /// Description attribute.
        /// </summary>
        [Description("Not Requested")]
        NotRequested = 0,
        [Description("Requested")]
        Requested = 1,
        [Description("Displayed")]
        Displayed = 2,
        [Description("Ready For Session Start")]
        ReadyForSessionStart = 3,
        [Description("In Session")]
        InSession = 4,
    }

    /// <summary>
    /// Result of a request to display the consent code
    /// </summary>
    public enum DisplayCodeRequestStatus
    {
        /// <summary>
        /// These values are what the callback passed to DisplayConsentCode receives.
        /// </summary>
        PowerUpRequired = 0,
        RebootRequired = 1,
        CodeDisplayed = 2,
    }

    /// <summary>
    /// Language used when the requested sprite language is not available
    /// </summary>
    public enum Fallback
    {
        PreviousLanguage = 0,
        English = 1,
    }

    /// <summary>
    /// Features that require user consent
    /// </summary>
    public enum FeaturesRequiringConsent : uint
    {
        /// <summary>
        /// The enum is uint-backed so that All can be 0xFFFFFFFF, with every bit set. Its
        /// Description names KVM, IDER and boot options, but only KVM, at 1, has its own member.
        /// </summary>
        [Description("None")]
        None = 0,
        [Description("KVM")]
        KVM = 1,
        [Description("KVM, IDER and set boot options")]
        All = 0xFFFFFFFF,
    }

    public interface IUserConsent
    {
        void DisplayConsentCode(Action<DisplayCodeRequestStatus> UpOnRequestStatus);
        void SendCode(string consentCode);
        void CancelConsentProcess();
        ConsentProcessState GetState();
        void ChangeScreen();
        UserConsentSettings GetSettings();
        void SetSettings(UserConsentSettings userConsentSettings);
        IUserConsentLocal Local { get; }
    }

    internal interface IUserConsentInternal
    {
        UserConsentSettings GetSettings();
        void SetSettings(UserConsentSettings userConsentSettings);
        ConsentProcessState GetState();
        void StartConsentFlow();
        void SendCode(string consentCode);
        void StopConsentFlow();
        void ChangeScreen();
        /// <summary>
        /// The internal setter takes a plain int, while the local one takes a SpriteLanguage plus a
        /// Fallback.
        /// </summary>
        void SetSpriteLanguage(int spriteLanguage);
        SpriteLanguageSettings GetSpriteLanguage();
    }

    public interface IUserConsentLocal
    {
        void SetSpriteLanguage(SpriteLanguage spriteLanguage, Fallback fallback);
        SpriteLanguageSettings GetSpriteLanguage();
    }

    /// <summary>
    /// Languages of the consent code screen
    /// </summary>
    public enum SpriteLanguage
    {
        /// <summary>
        /// Declaration order does not match the values: English is 0, French 1 and German 2, up to
        /// Turkish at 26. The numbers, not the member order, identify each language.
        /// </summary>
        Arabic = 11,
        ChineseSimplified = 10,
        ChineseTraditional = 3,
        Czech = 12,
        Dutch = 18,
        Danish = 13,
        English = 0,
        Finnish = 15,
        French = 1,
        German = 2,
        Greek = 14,
        Hebrew = 16,
        Hungarian = 17,
        Italian = 6,
        Japanese = 4,
        Korean = 9,
        Norwegian = 19,
        Polish = 20,
        PortugueseBrazil = 8,
        PortuguesePortugal = 21,
        Russian = 5,
        Slovak = 22,
        Slovenian = 23,
        Spanish = 7,
        Swedish = 24,
        Thai = 25,
        Turkish = 26,
    }
}
