using System;
using Intel.Manageability.Impl;
using Intel.Manageability.Power;

namespace Intel.Manageability.UserConsent
{
    /// <summary>
    /// User consent of an AMT instance: the code shown on the managed machine's screen that a
    /// remote operator must send back before redirection starts.
    /// </summary>
    internal class UserConsentManager : BaseImpl, IUserConsent, IUserConsentLocal
    {
        private readonly IUserConsentInternal userConsent;

        public UserConsentManager(AMTInstanceManager amtInstance)
            : base(amtInstance)
        {
            userConsent = new UserConsentWSMan(amtInstance);
        }

        /// <summary>
        /// Asks the firmware to show the code. A machine that is off must be powered up first, and
        /// one that is on but shows no code has to reboot into the firmware's screen.
        /// </summary>
        public void DisplayConsentCode(Action<DisplayCodeRequestStatus> UpOnRequestStatus)
        {
            if (AMTInstance.Power.CurrentPowerState == PowerState.Off)
            {
                UpOnRequestStatus(DisplayCodeRequestStatus.PowerUpRequired);
                return;
            }
            userConsent.StartConsentFlow();
            UpOnRequestStatus(userConsent.GetState() == ConsentProcessState.Displayed
                ? DisplayCodeRequestStatus.CodeDisplayed
                : DisplayCodeRequestStatus.RebootRequired);
        }

        public void SendCode(string consentCode)
        {
            userConsent.SendCode(consentCode);
        }

        public void CancelConsentProcess()
        {
            userConsent.StopConsentFlow();
        }

        public ConsentProcessState GetState()
        {
            return userConsent.GetState();
        }

        public void ChangeScreen()
        {
            userConsent.ChangeScreen();
        }

        public UserConsentSettings GetSettings()
        {
            return userConsent.GetSettings();
        }

        public void SetSettings(UserConsentSettings userConsentSettings)
        {
            userConsent.SetSettings(userConsentSettings);
        }

        public IUserConsentLocal Local
        {
            get { return this; }
        }

        /// <summary>
        /// With English as fallback the language must be supported, else the previous one stays.
        /// </summary>
        public void SetSpriteLanguage(SpriteLanguage spriteLanguage, Fallback fallback)
        {
            try
            {
                userConsent.SetSpriteLanguage((int)spriteLanguage);
            }
            catch (Exceptions.UserConsentManageabilityException)
            {
                if (fallback != Fallback.English)
                    throw;
                userConsent.SetSpriteLanguage((int)SpriteLanguage.English);
            }
        }

        public SpriteLanguageSettings GetSpriteLanguage()
        {
            return userConsent.GetSpriteLanguage();
        }
    }
}
