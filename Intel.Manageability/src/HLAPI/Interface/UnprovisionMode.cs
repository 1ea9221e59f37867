namespace HLAPI.Interface
{
    /// <summary>
    /// How far an unprovision goes.
    /// </summary>
    public enum UnprovisionMode
    {
        Complete,
        Partial
    }
}
