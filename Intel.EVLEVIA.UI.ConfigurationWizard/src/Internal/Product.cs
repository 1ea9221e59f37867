namespace Intel.EVLEVIA.UI.ConfigurationWizard.Internal
{
    /// <summary>
    /// The product the wizard customizes.
    /// </summary>
    public enum Product
    {
        SynoLor
    }
}
