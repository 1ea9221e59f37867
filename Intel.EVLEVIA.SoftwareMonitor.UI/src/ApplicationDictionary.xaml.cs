/*
 * Resource dictionary tagged with ApplicationResources; its constructor loads the XAML markup
 * through InitializeComponent.
 */
namespace Intel.EVLEVIA.SoftwareMonitor.UI
{
    [Intel.EVLEVIA.Common.UI.Contracts.ApplicationResources]
    internal partial class ApplicationDictionary
    {
        public ApplicationDictionary()
        {
            InitializeComponent();
        }
    }
}
