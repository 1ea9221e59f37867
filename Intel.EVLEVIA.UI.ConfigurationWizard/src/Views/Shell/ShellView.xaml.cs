using System.ComponentModel.Composition;

namespace Intel.EVLEVIA.UI.ConfigurationWizard.Views.Shell
{
    /// <summary>
    /// The wizard's main window; its view model is set by the wizard program.
    /// </summary>
    [Export]
    public partial class ShellView
    {
        public ShellView()
        {
            InitializeComponent();
        }
    }
}
