namespace Intel.Manageability.ACL
{
    /// <summary>
    /// Access control list of an Intel AMT device.
    /// </summary>
    public interface IACL
    {
        void CreateOrUpdateDigestUser(DigestEntry user);

        DigestEntry GetDigestUser(string userName);
    }
}
