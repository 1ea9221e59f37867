namespace Intel.Manageability.InternalSPI.Realms
{
    /// <summary>
    /// Marks an implementation of one feature over one firmware interface.
    /// </summary>
    internal interface IRealm
    {
    }
}
