/*
 * The update manager (IUM) offers updates under the product name written in its registration
 * file, registryData.xml in the product's data folder.
 */
using System.IO;
using System.Xml.Linq;
using Intel.EVLEVIA.Common.Configuration;

namespace Intel.EVLEVIA.UI.ConfigurationWizard.Internal
{
    public static class IUMUtils
    {
        private static string RegistryXmlFileName
        {
            get { return GlobalApplicationInfo.ApplicationDataPath + "registryData.xml"; }
        }

        /// <summary>
        /// Writes the name into every ProductName element of the registration; without the file
        /// there is nothing to change.
        /// </summary>
        public static void ChangeTheProductNameInsideRegistryXML(string productName)
        {
            if (!File.Exists(RegistryXmlFileName))
            {
                return;
            }

            var document = XDocument.Load(RegistryXmlFileName);
            foreach (var element in document.Descendants("ProductName"))
            {
                element.Value = productName;
            }
            document.Save(RegistryXmlFileName);
        }
    }
}
