namespace Intel.Manageability
{
    /// <summary>
    /// Whose fully qualified domain name is asked for.
    /// </summary>
    public enum FQDN
    {
        AMT
    }
}
