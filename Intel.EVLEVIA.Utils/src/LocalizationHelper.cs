/*
 * The languages the product is shown in: en-US, which the message table is written in, and every
 * culture whose translation of the message table is installed beside this assembly (a
 * <culture>\Intel.EVLEVIA.Utils.resources.dll).
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Intel.EVLEVIA.Utils
{
    public static class LocalizationHelper
    {
        private const string DefaultLanguage = "en-US";

        private static readonly string[] _supportedLanguages = FindSupportedLanguages();

        public static IEnumerable<string> SupportedLanguages
        {
            get { return _supportedLanguages; }
        }

        public static string GetCurrentUILanguage
        {
            get { return CultureInfo.CurrentUICulture.Name; }
        }

        private static string[] FindSupportedLanguages()
        {
            var languages = new List<string> { DefaultLanguage };
            var assembly = typeof(LocalizationHelper).Assembly;
            var folder = Path.GetDirectoryName(assembly.Location);
            if (folder != null && Directory.Exists(folder))
            {
                var satelliteName = assembly.GetName().Name + ".resources.dll";
                languages.AddRange(Directory.GetDirectories(folder)
                                            .Where(directory => File.Exists(Path.Combine(directory, satelliteName)))
                                            .Select(Path.GetFileName)
                                            .Where(name => !name.Equals(DefaultLanguage, System.StringComparison.OrdinalIgnoreCase)));
            }
            return languages.ToArray();
        }
    }
}
