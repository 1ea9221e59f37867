namespace HLAPI.Wireless
{
    /// <summary>
    /// How the server certificate's name is checked against the configured name.
    /// </summary>
    public enum ServerCertificateNamesComparison
    {
        FullName = 2,
        DomainSuffix = 3
    }
}
