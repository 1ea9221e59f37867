/*
 * The wizard's main window: the product it customizes, whether that product was installed when
 * the wizard started, and the UI settings the customization starts from.
 */
using System.ComponentModel.Composition;
using System.IO;
using Intel.EVLEVIA.Common.Configuration;
using Intel.EVLEVIA.UI.ConfigurationWizard.Internal;
using Intel.EVLEVIA.UI.ConfigurationWizard.Properties;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.UI.ConfigurationWizard.ViewModels.Shell
{
    [Export]
    public class ShellViewModel : ConfigurationWizardViewModelBase
    {
        private UiSettingsData _settings;

        public Product CurrentProduct { get; set; }

        public bool IsSynoLorInstalled { get; set; }

        public string Title
        {
            get { return string.Format(Resources_Wizard.ShellView_Title, ProductName); }
        }

        public UiSettingsData Settings
        {
            get { return _settings; }
            private set
            {
                _settings = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Reads the settings of the imported package's theme, else those of the product's data
        /// folder (which the wizard filled when the product was not installed).
        /// </summary>
        public void Load()
        {
            GlobalApplicationInfo.ResetData();
            var importedSettings = Path.Combine(SetupTempFolder, "Theme", LocalizedMessages.GetMessage(NonLocalizedMessagesId.UiSettingsFilename));
            Settings = File.Exists(importedSettings) ? UiSettingsData.Load(importedSettings) : UiSettingsData.Reload();
            NotifyPropertyChanged("Title");
        }
    }
}
