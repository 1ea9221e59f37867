using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Resources;

namespace EvleviaCommon.Localization
{
    public class LocalizedUtils
    {
        static readonly CultureInfo EnUsCulture = new CultureInfo("en-US", false);
        static readonly IEnumerable<string> SupportedLanguages = new List<string> { "en-US", "de-DE", "es-ES", "fr-FR", "id-ID", "it-IT", "ja-JP", "ko-KR", "pl-PL", "pt-BR", "ru-RU", "th-TH", "tr-TR", "zh-CN", "zh-TW" };

        static ResourceManager _resourceManager = null;
        static ResourceManager _nonLocalizedResourceManager = null;
        static CultureInfo _uiCulture;
        static CultureInfo _culture;

        static ResourceManager ResourceManager
        {
            get
            {
                if (_resourceManager != null)
                {
                    return _resourceManager;
                }

                _resourceManager = new ResourceManager("EvleviaCommon.Localization.StringTable", typeof(LocalizedUtils).Assembly);


                return _resourceManager;
            }
        }

        static ResourceManager NonLocalizedResourceManager
        {
            get
            {
                if (_nonLocalizedResourceManager != null)
                {
                    return _nonLocalizedResourceManager;
                }

                _nonLocalizedResourceManager = new ResourceManager("EvleviaCommon.Localization.NonLocalizedStringTable", typeof(LocalizedUtils).Assembly);

                return _nonLocalizedResourceManager;
            }
        }

        /// <summary>
        /// Gets and sets the UI culture.
        /// Gets the CultureInfo used by the ResourceManager when trying to locate a Strings resource file.
        /// Setting this will ensure that the value is either a supported culture or "en-US".
        /// 
        /// Also,the .NET utilities will use these value in the case when the "current" ui thread locale
        /// is not supported .NET.
        /// </summary>
        public static CultureInfo UiCulture
        {
            get
            {
                return _uiCulture;
            }
            set
            {
                _uiCulture = EnsureValidCulture(value.Name);
                CultureInfo.DefaultThreadCurrentUICulture = _uiCulture;
                Logger.WriteDebug(String.Format("Setting UI Culture to {0}", _uiCulture.Name));
            }
        }

        /// <summary>
        /// Gets and sets the Culture - including enum's like DateTimePattern, CurrencyNegativePattern, etc
        /// </summary>
        public static CultureInfo Culture
        {
            get
            {
                return _culture;
            }
            set
            {
                _culture = value;
                CultureInfo.DefaultThreadCurrentCulture = _culture;
                Logger.WriteDebug(String.Format("Setting Culture to {0}", _culture.Name));
            }
        }

        /// <summary>
        /// Gets a string from the Strings Resource table.
        /// Potential Exceptions: ArgumentNullException, MissingManifestResourceException
        /// </summary>
        /// <param name="msg">The resource key which identifies the resource to fetch.</param>
        /// <returns>The string resource correspond to the message Id.</returns>
        public static string GetMessage(LocalizedMessagesId msg)
        {
            if (Enum.IsDefined(typeof(LocalizedMessagesId), msg))
            {
                return ResourceManager.GetString(msg.ToString(), _uiCulture);
            }

            return string.Empty;
        }

        public static string GetMessage(NonLocalizedMessagesId msg)
        {
            if (Enum.IsDefined(typeof(NonLocalizedMessagesId), msg))
            {
                return NonLocalizedResourceManager.GetString(msg.ToString(), EnUsCulture);
            }

            return string.Empty;
        }

        /// <summary>
        /// Sets up the Locale for this process.
        /// </summary>
        /// <param name="args">Command-line arguments, which may include an overriding Locale (lang)</param>
        public static void SetupLocalization(string[] args)
        {
            CultureInfo uiCulture = CultureInfo.CurrentUICulture;
            CultureInfo culture = CultureInfo.CurrentCulture;

            CultureInfo overridingCulture = InputArgsToCulture(args);
            if (overridingCulture != null)
            {
                uiCulture = overridingCulture;
                culture = overridingCulture;
            }

            UiCulture = uiCulture;
            Culture = culture;
        }

        /// <summary>
        /// Returns the Locale to be returned, given the command-line arguments.
        /// </summary>
        /// <param name="args">Command-line args</param>
        /// <returns></returns>
        static CultureInfo InputArgsToCulture(IList<string> args)
        {
            string cultureStr = "";
            for (var i = 0; i < args.Count - 1; i++)
            {
                if (args[i].Equals("-lang", StringComparison.InvariantCultureIgnoreCase))
                {
                    cultureStr = args[i + 1];
                    break;
                }
            }

            // This will log an error if the culture string is invalid.
            if (String.IsNullOrEmpty(cultureStr))
            {
                return null;
            }
            return EnsureValidCulture(cultureStr);
        }

        /// <summary>
        /// Ensures that the culture is one that we support.
        /// </summary>
        /// <param name="cultureStr">Culture string</param>
        /// <returns>CultureInfo obj</returns>
        static CultureInfo EnsureValidCulture(string cultureStr)
        {
            if (SupportedLanguages.Any(lang => lang.Equals(cultureStr, StringComparison.InvariantCultureIgnoreCase)))
            {
                return new CultureInfo(cultureStr);
            }

            Logger.WriteInfo(LocalizedMessagesId.LocaleSettingError, cultureStr);
            return EnUsCulture;
        }
    }
}
