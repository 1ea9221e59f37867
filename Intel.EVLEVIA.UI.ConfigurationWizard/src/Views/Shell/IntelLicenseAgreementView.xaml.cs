namespace Intel.EVLEVIA.UI.ConfigurationWizard.Views.Shell
{
    /// <summary>
    /// The licence agreement dialog; its result is the user's acceptance.
    /// </summary>
    public partial class IntelLicenseAgreementView
    {
        public IntelLicenseAgreementView()
        {
            InitializeComponent();
        }
    }
}
